using priviNo.Models;
using System.Net;
using System.Web.Mvc;
using System.Linq;

namespace priviNo.Controllers
{
    public partial class AllDetailsController : Controller
    {
        [HttpPost]
        public ActionResult VerifyOtp20(int Id, string enteredOtp)
        {
            string storedOtp = Session["Otp"]?.ToString();

            if (OtpTaken(storedOtp, enteredOtp, "DeleteEducationDetails", Id))
            {
                // OTP is correct, proceed with the action
                return RedirectToAction("DeleteEducationDetails", new { Id });
            }
            else
            {
                // OTP is incorrect, return to the OTP verification view with an error message
                ViewBag.ErrorMessage = "Invalid OTP. Please try again.";
                ViewBag.Id = Id;
                return View();
            }
        }

        public ActionResult DisplayPersonalLoan()
        {
            return View(Loan.PersonalLoan.ToList());
        }

        public ActionResult ViewPersonal(int Id)
        {
            return View(Loan.PersonalLoan.Find(Id));
        }

        

        public ActionResult EditPersonal(int Id)
        {
            var data = Loan.PersonalLoan.FirstOrDefault(u => u.LoanID == Id);

            if (data == null)
            {
                return HttpNotFound();
            }

            // Send OTP to the user's email
            string otp = GenerateOtp();
            SendOtpToUser(data.Email, otp);

            // Store the OTP in the session
            Session["Otp"] = otp;

            OtpSentFor("EditPersonalDetails", Id);
            // Redirect to OTP verification page
            return RedirectToAction("VerifyOtp21", new { Id });
        }

        public ActionResult EditPersonalDetails(int Id)
        {
            if (!OtpPassed("EditPersonalDetails", Id))
            {
                return new HttpStatusCodeResult(HttpStatusCode.Forbidden);
            }
            var data = Loan.PersonalLoan.FirstOrDefault(u => u.LoanID == Id);
            if (data == null)
            {
                return HttpNotFound();
            }
            return View(data);

        }

        [HttpPost]
      
        public ActionResult EditPersonalDetails(PersonalLoan P)
        {
            if (!OtpPassed("EditPersonalDetails", P.LoanID))
            {
                return new HttpStatusCodeResult(HttpStatusCode.Forbidden);
            }
            var E = Loan.PersonalLoan.Find(P.LoanID);
            if (E == null)
            {
                return HttpNotFound();
            }
            if (ModelState.IsValid)
            {
                E.LoanID = P.LoanID;
                E.BorrowerName = P.BorrowerName;
                E.LoanAmount = P.LoanAmount;
                
                E.InterestRate = P.InterestRate;
                E.LoanTerm = P.LoanTerm;
                E.MonthlyPayment = P.MonthlyPayment;
                E.StartDate = P.StartDate;
                E.Purpose = P.Purpose;
                E.Email = P.Email;
                E.Phone = P.Phone;
                E.Status = P.Status;
                Loan.SaveChanges();
                
                ViewBag.Message = "Personal Loan Details Updated";
            }
            return View(E);
        }

        public ActionResult VerifyOtp21(int Id)
        {
            ViewBag.Id = Id;
            return View();
        }

        [HttpPost]
        public ActionResult VerifyOtp21(int Id, string enteredOtp)
        {
            string storedOtp = Session["Otp"]?.ToString();

            if (OtpTaken(storedOtp, enteredOtp, "EditPersonalDetails", Id))
            {
                return RedirectToAction("EditPersonalDetails", new { Id });
            }
            else
            {
                ViewBag.ErrorMessage = "Invalid OTP. Please try again.";
                ViewBag.Id = Id;
                return View();
            }
        }

        public ActionResult VerifyOtp22(int Id)
        {

            ViewBag.Id = Id;// Store ID for the POST action
            return View();
        }

        [HttpPost]
        public ActionResult VerifyOtp22(int Id, string enteredOtp)
        {
            // Retrieve the stored OTP from session
            string storedOtp = Session["Otp"]?.ToString();

            // Check if the entered OTP is correct
            if (OtpTaken(storedOtp, enteredOtp, "DeletePersonalDetails", Id))
            {
                // OTP is correct, proceed with the action
                return RedirectToAction("DeletePersonalDetails", new { Id });
            }
            else
            {
                // OTP is incorrect, return to the OTP verification view with an error message
                ViewBag.ErrorMessage = "Invalid OTP. Please try again.";
                ViewBag.Id = Id;
                return View();
            }
        }

        public ActionResult VerifyOtp23(int Id)
        {

            ViewBag.Id = Id;// Store ID for the POST action
            return View();
        }

        [HttpPost]
        public ActionResult VerifyOtp23(int Id, string enteredOtp)
        {
            // Retrieve the stored OTP from session
            string storedOtp = Session["Otp"]?.ToString();

            // Check if the entered OTP is correct
            if (OtpTaken(storedOtp, enteredOtp, "EditCarDetails", Id))
            {
                // OTP is correct, proceed with updating the Car details
                return RedirectToAction("EditCarDetails", new { Id });
            }
            else
            {
                // OTP is incorrect, return to the OTP verification view with an error message
                ViewBag.ErrorMessage = "Invalid OTP. Please try again.";
                ViewBag.Id = Id;
                return View();
            }
        }
        public ActionResult VerifyOtp24(int Id)
        { // Store ID for the POST action
            ViewBag.Id = Id;
            return View();
        }

        [HttpPost]
        public ActionResult VerifyOtp24(int Id, string enteredOtp)
        {
            // Retrieve the stored OTP from session
            string storedOtp = Session["Otp"]?.ToString();

            // Check if the entered OTP is correct
            if (OtpTaken(storedOtp, enteredOtp, "DeleteCarDetails", Id))
            {
                // OTP is correct, proceed with deleting Car details
                return RedirectToAction("DeleteCarDetails", new { Id });
            }
            else
            {
                // OTP is incorrect, return to the OTP verification view with an error message
                ViewBag.ErrorMessage = "Invalid OTP. Please try again.";
                ViewBag.Id = Id;
                return View();
            }
        }

        public ActionResult VerifyOtp25(int Id)
        {

            ViewBag.Id = Id;// Store ID for the POST action
            return View();
        }

        [HttpPost]
        public ActionResult VerifyOtp25(int Id, string enteredOtp)
        {
            // Retrieve the stored OTP from session
            string storedOtp = Session["Otp"]?.ToString();

            // Check if the entered OTP is correct
            if (OtpTaken(storedOtp, enteredOtp, "EditBussinessDetails", Id))
            {
                // OTP is correct, proceed with updating the Business details
                return RedirectToAction("EditBussinessDetails", new { Id });
            }
            else
            {
                // OTP is incorrect, return to the OTP verification view with an error message
                ViewBag.ErrorMessage = "Invalid OTP. Please try again.";
                ViewBag.Id = Id;
                return View();
            }
        }
        public ActionResult VerifyOtp26(int Id)
        { // Store ID for the POST action
            ViewBag.Id = Id;
            return View();
        }
    }
}
