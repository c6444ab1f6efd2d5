using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Net;
using System.Web.Mvc;
using priviNo.Models;

namespace priviNo.Controllers
{
    public partial class AllDetailsController : Controller
    {
        [HttpPost]
        public ActionResult DeleteMutualDetails(MutualFundInvestments B)
        {
            if (!OtpPassed("DeleteMutualDetails", B.Id))
            {
                return new HttpStatusCodeResult(HttpStatusCode.Forbidden);
            }
            var MutualinvestmentDetails = Investment.MutualFundInvestments.Find(B.Id);
            if (MutualinvestmentDetails == null)
            {
                return HttpNotFound();
            }
            if (ModelState.IsValid)
            {
                Investment.MutualFundInvestments.Remove(MutualinvestmentDetails);
                Investment.SaveChanges();
                ViewBag.Message = "Delete Application Details Successfully";
            }
            return View(MutualinvestmentDetails);
        }

        public ActionResult VerifyOtp8(int Id)
        {
            ViewBag.Id = Id;
            return View();
        }

        [HttpPost]
        public ActionResult VerifyOtp8(string enteredOtp, int Id)
        {
            var savedOtp = Session["Otp"]?.ToString();

            // Compare the entered OTP with the saved OTP
            if (OtpTaken(savedOtp, enteredOtp, "DeleteMutualDetails", Id))
            {
                // OTP is correct, proceed to the next action
                return RedirectToAction("DeleteMutualDetails", new { Id = Id });
            }
            else
            {
                // OTP is incorrect
                ViewBag.ErrorMessage = "Invalid OTP. Please try again.";
            }

            // Pass the investment details back to the view in case of error
            ViewBag.Id = Id;
            return View();
        }



        public ActionResult AllDetailsStock()
        {
            return View(Investment.StockInvestments.ToList());
        }


        public ActionResult ViewStock(int Id)
        {
            return View(Investment.StockInvestments.Find(Id));
        }

        public ActionResult EditStock(int Id)
        {
            var investment = Investment.StockInvestments.FirstOrDefault(u => u.Id == Id);
            if (investment == null)
            {
                return HttpNotFound();
            }
            // Generate the OTP
            var otp = GenerateOtp();

            // Send the OTP via email (or SMS)
            SendOtpToUser(investment.Email, otp);

            // Store OTP in session or a secure storage to verify later
            Session["Otp"] = otp; // Store OTP in session

            OtpSentFor("EditStockDetails", Id);
            // Redirect to OTP verification page
            return RedirectToAction("VerifyOtp9", new { Id = Id }); // Redirect to OTP verification view
        }

        public ActionResult EditStockDetails(int Id)
        {
            if (!OtpPassed("EditStockDetails", Id))
            {
                return new HttpStatusCodeResult(HttpStatusCode.Forbidden);
            }
            var investment = Investment.StockInvestments.FirstOrDefault(u => u.Id == Id);
            if (investment == null)
            {
                return HttpNotFound();
            }

            return View(investment);
        }

        [HttpPost]
        public ActionResult EditStockDetails(StockInvestments B )
        {
            if (!OtpPassed("EditStockDetails", B.Id))
            {
                return new HttpStatusCodeResult(HttpStatusCode.Forbidden);
            }
            var StockInvestmentsDetails = Investment.StockInvestments.Find(B.Id);
            if (StockInvestmentsDetails == null)
            {
                return HttpNotFound();
            }
            if (ModelState.IsValid)
            {
                StockInvestmentsDetails.Id = B.Id;
                StockInvestmentsDetails.StockName = B.StockName;
                StockInvestmentsDetails.FirstName = B.FirstName;
                StockInvestmentsDetails.LastName = B.LastName;
                StockInvestmentsDetails.Email = B.Email;
                StockInvestmentsDetails.Phone = B.Phone;
                StockInvestmentsDetails.AmountInvested = B.AmountInvested;
                StockInvestmentsDetails.Shares = B.Shares;
                StockInvestmentsDetails.ExpectedReturn = B.ExpectedReturn;
                StockInvestmentsDetails.CreatedAt = B.CreatedAt;
                StockInvestmentsDetails.status = B.status;
                Investment.SaveChanges();
                ViewBag.Message = "Stock Investment Details Updated";
            }
            return View(StockInvestmentsDetails);
        }
        public ActionResult VerifyOtp9(int Id)
        {
            ViewBag.Id = Id;
            return View();
        }

        [HttpPost]
        public ActionResult VerifyOtp9(string enteredOtp, int Id)
        {
            // Check if OTP is entered correctly
            var savedOtp = Session["Otp"] as string;

            // Compare the entered OTP with the saved OTP
            if (OtpTaken(savedOtp, enteredOtp, "EditStockDetails", Id))
            {
                // OTP is correct, proceed to the next action
                return RedirectToAction("EditStockDetails", new { Id = Id });
            }
            else
            {
                // OTP is incorrect
                ViewBag.ErrorMessage = "Invalid OTP. Please try again.";
            }

            // Pass the investment details back to the view in case of error
            ViewBag.Id = Id;
            return View();
        }

        public ActionResult DeleteStock(int Id)
        {
            var investment = Investment.StockInvestments.FirstOrDefault(u => u.Id == Id);
            if (investment == null)
            {
                return HttpNotFound();
            }
            // Generate the OTP
            var otp = GenerateOtp();

            // Send the OTP via email (or SMS)
            SendOtpToUser(investment.Email, otp);

            // Store OTP in session or a secure storage to verify later
            Session["Otp"] = otp; // Store OTP in session

            OtpSentFor("DeleteStockDetails", Id);
            // Redirect to OTP verification page
            return RedirectToAction("VerifyOtp10", new { Id = Id }); // Redirect to OTP verification view
        }

        public ActionResult DeleteStockDetails(int Id)
        {
            if (!OtpPassed("DeleteStockDetails", Id))
            {
                return new HttpStatusCodeResult(HttpStatusCode.Forbidden);
            }
            var investment = Investment.StockInvestments.FirstOrDefault(u => u.Id == Id);
            if (investment == null)
            {
                return HttpNotFound();
            }

            return View(investment);
        }

        [HttpPost]
        public ActionResult DeleteStockDetails(StockInvestments B)
        {
            if (!OtpPassed("DeleteStockDetails", B.Id))
            {
                return new HttpStatusCodeResult(HttpStatusCode.Forbidden);
            }
            var StockInvestmentsDetails = Investment.StockInvestments.Find(B.Id);
            if (StockInvestmentsDetails == null)
            {
                return HttpNotFound();
            }
            if (ModelState.IsValid)
            {
                Investment.StockInvestments.Remove(StockInvestmentsDetails);
                Investment.SaveChanges();
                ViewBag.Message = "Delete Application Details Successfully";
            }
            return View(StockInvestmentsDetails);
        }

        public ActionResult VerifyOtp10(int Id)
        {
            ViewBag.Id = Id;
            return View();
        }

        [HttpPost]
        public ActionResult VerifyOtp10(string enteredOtp, int Id)
        {
            var savedOtp = Session["Otp"]?.ToString();

            // Compare the entered OTP with the saved OTP
            if (OtpTaken(savedOtp, enteredOtp, "DeleteStockDetails", Id))
            {
                // OTP is correct, proceed to the next action
                return RedirectToAction("DeleteStockDetails", new { Id = Id });
            }
            else
            {
                // OTP is incorrect
                ViewBag.ErrorMessage = "Invalid OTP. Please try again.";
            }

            // Pass the investment details back to the view in case of error
            ViewBag.Id = Id;
            return View();
        }



        public ActionResult AllDetailsBond()
        {
            return View(Investment.BondInvestments.ToList());
        }


        public ActionResult ViewBond(int Id)
        {
            return View(Investment.BondInvestments.Find(Id));
        }

        public ActionResult EditBond(int Id)
        {
            var investment = Investment.BondInvestments.FirstOrDefault(u => u.Id == Id);
            if (investment == null)
            {
                return HttpNotFound();
            }
            // Generate the OTP
            var otp = GenerateOtp();

            // Send the OTP via email (or SMS)
            SendOtpToUser(investment.Email, otp);

            // Store OTP in session or a secure storage to verify later
            Session["Otp"] = otp; // Store OTP in session

            OtpSentFor("EditBonddetails", Id);
            // Redirect to OTP verification page
            return RedirectToAction("VerifyOtp11", new { Id = Id }); // Redirect to OTP verification view
        }

        public ActionResult EditBonddetails(int Id)
        {
            if (!OtpPassed("EditBonddetails", Id))
            {
                return new HttpStatusCodeResult(HttpStatusCode.Forbidden);
            }
            var investment = Investment.BondInvestments.FirstOrDefault(u => u.Id == Id);
            if (investment == null)
            {
                return HttpNotFound();
            }

            return View(investment);
        }

        [HttpPost]
        public ActionResult EditBonddetails(BondInvestments B)
        {
            if (!OtpPassed("EditBonddetails", B.Id))
            {
                return new HttpStatusCodeResult(HttpStatusCode.Forbidden);
            }
            var BondInvestmentsDetails = Investment.BondInvestments.Find(B.Id);
            if (BondInvestmentsDetails == null)
            {
                return HttpNotFound();
            }
            if (ModelState.IsValid)
            {
                BondInvestmentsDetails.Id = B.Id;
                BondInvestmentsDetails.FirstName = B.FirstName;
                BondInvestmentsDetails.LastName = B.LastName;
                BondInvestmentsDetails.Email = B.Email;
                BondInvestmentsDetails.Phone = B.Phone;
                BondInvestmentsDetails.BondName = B.BondName;
                BondInvestmentsDetails.AmountInvested = B.AmountInvested;
                BondInvestmentsDetails.InterestRate = B.InterestRate;
                BondInvestmentsDetails.MaturityYears = B.MaturityYears;
                BondInvestmentsDetails.CreatedAt = B.CreatedAt;
                BondInvestmentsDetails.status = B.status;
                Investment.SaveChanges();
                ViewBag.Message = "Bond Investment Details Updated";
            }
            return View(BondInvestmentsDetails);
        }

        public ActionResult VerifyOtp11(int Id)
        {
            ViewBag.Id = Id;
            return View();
        }

        [HttpPost]
        public ActionResult VerifyOtp11(string enteredOtp, int Id)
        {
            // Check if OTP is entered correctly
            var savedOtp = Session["Otp"] as string;

            // Compare the entered OTP with the saved OTP
            if (OtpTaken(savedOtp, enteredOtp, "EditBonddetails", Id))
            {
                // OTP is correct, proceed to the next action
                return RedirectToAction("EditBonddetails", new { Id = Id });
            }
            else
            {
                // OTP is incorrect
                ViewBag.ErrorMessage = "Invalid OTP. Please try again.";
            }

            // Pass the investment details back to the view in case of error
            ViewBag.Id = Id;
            return View();
        }

        public ActionResult DeleteBond(int Id)
        {
            var investment = Investment.BondInvestments.FirstOrDefault(u => u.Id == Id);
            if (investment == null)
            {
                return HttpNotFound();
            }
            // Generate the OTP
            var otp = GenerateOtp();

            // Send the OTP via email (or SMS)
            SendOtpToUser(investment.Email, otp);

            // Store OTP in session or a secure storage to verify later
            Session["Otp"] = otp; // Store OTP in session

            OtpSentFor("DeleteBondDetails", Id);
            // Redirect to OTP verification page
            return RedirectToAction("VerifyOtp12", new { Id = Id }); // Redirect to OTP verification view
        }

        public ActionResult DeleteBondDetails(int Id)
        {
            if (!OtpPassed("DeleteBondDetails", Id))
            {
                return new HttpStatusCodeResult(HttpStatusCode.Forbidden);
            }
            var investment = Investment.BondInvestments.FirstOrDefault(u => u.Id == Id);
            if (investment == null)
            {
                return HttpNotFound();
            }

            return View(investment);
        }
    }
}
