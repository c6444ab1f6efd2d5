/*
 * Runs a two-step, email-code-gated edit or delete for car, business and mutual-fund records, plus
 * the delete of personal loans. A starter action (such as EditCar or DeleteMutual) looks up the
 * record and sends a generated code to the record's email. It stores that code in Session["Otp"],
 * records the target action name and Id with OtpSentFor, and redirects to a numbered VerifyOtp
 * action. The verify action passes the stored and entered codes, with the same name and Id, to
 * OtpTaken and redirects to the target on success. Each target action, GET and POST, returns 403
 * unless OtpPassed accepts that name and Id, so the string must match in all three steps.
 */
using System.Linq;
using System.Net.Mail;
using System.Web;
using System.Net;
using System.Web.Mvc;
using priviNo.Models;
using System.Collections.Generic;

namespace priviNo.Controllers
{
    public partial class AllDetailsController : Controller
    {
        /// <summary>
        /// Handles the code form for business-loan deletion. On failure it re-renders with
        /// ViewBag.Id so the form can post the same Id again. Session["Otp"]?.ToString() gives null
        /// when no code has been stored.
        /// </summary>
        [HttpPost]
        public ActionResult VerifyOtp26(int Id, string enteredOtp)
        {
            string storedOtp = Session["Otp"]?.ToString();

            if (OtpTaken(storedOtp, enteredOtp, "DeleteBussinessDetails", Id))
            {
                // For example, Id 9 goes to DeleteBussinessDetails?Id=9, whose OtpPassed check
                // uses the same name and Id given to OtpTaken above.
                return RedirectToAction("DeleteBussinessDetails", new { Id = Id });
            }

            ViewBag.ErrorMessage = "Invalid OTP. Please try again.";
            ViewBag.Id = Id;

            return View();
        }


        /// <summary>
        /// Starter for personal-loan deletion: an unknown Id gives 404 before any code is generated
        /// or sent.
        /// </summary>
        public ActionResult DeletePersonal(int Id)
        {

            var q = Loan.PersonalLoan.FirstOrDefault(u => u.LoanID == Id);
            if (q == null)
            {
                return HttpNotFound();
            }


            string otp = GenerateOtp();
            // The code is sent before it is stored. If sending throws, nothing is written to
            // Session["Otp"] and no redirect happens.
            SendOtpToUser(q.Email, otp);

            // One session slot is shared by every flow here, so starting a second edit or delete
            // replaces the code from the first.
            Session["Otp"] = otp;


            // "DeletePersonalDetails" must match the name checked in both DeletePersonalDetails
            // actions, or they answer 403 even after a correct code.
            OtpSentFor("DeletePersonalDetails", Id);
            return RedirectToAction("VerifyOtp22", new { Id = Id });
        }
        public ActionResult DeletePersonalDetails(int Id)
        {
            // The check is repeated on GET and POST because either can be requested directly by
            // URL.
            if (!OtpPassed("DeletePersonalDetails", Id))
            {
                return new HttpStatusCodeResult(HttpStatusCode.Forbidden);
            }
            var q = Loan.PersonalLoan.FirstOrDefault(u => u.LoanID == Id);

            if (q == null)
            {
                return HttpNotFound();
            }
            return View(q);
        }
        [HttpPost]
        public ActionResult DeletePersonalDetails(PersonalLoan P)
        {
            // The check uses the LoanID from the posted form, so permission is tied to the record
            // being removed, not to a route value.
            if (!OtpPassed("DeletePersonalDetails", P.LoanID))
            {
                return new HttpStatusCodeResult(HttpStatusCode.Forbidden);
            }
            // Find looks up by primary key. A record removed between the steps gives 404 here.
            var a = Loan.PersonalLoan.Find(P.LoanID);
            if (a == null)
            {
                return HttpNotFound();
            }

            // When model binding reports errors, nothing is removed and the page shows the record
            // again without a message.
            if (ModelState.IsValid)
            {

                Loan.PersonalLoan.Remove(a);
                Loan.SaveChanges();
                ViewBag.Message = "Delete Application Details Successfully";
            }

            // After SaveChanges, a still holds the deleted row's values, so the view can show what
            // was removed.
            return View(a);
        }


        /// <summary>
        /// Listing and viewing car loans require no code; only the edit and delete paths are gated.
        /// </summary>
        public ActionResult DisplayCarLoan()
        {
            return View(Loan.CarLoan.ToList());
        }
        public ActionResult ViewCar(int Id)
        {
            return View(Loan.CarLoan.Find(Id));
        }
        public ActionResult EditCar(int Id)
        {
            var q = Loan.CarLoan.FirstOrDefault(u => u.LoanID == Id);
            if (q == null)
            {
                return HttpNotFound();
            }


            string otp = GenerateOtp();
            SendOtpToUser(q.Email, otp);

            Session["Otp"] = otp;


            // Trace: EditCar(5) mails a code to loan 5's email, records ("EditCarDetails", 5) and
            // redirects to VerifyOtp23?Id=5.
            OtpSentFor("EditCarDetails", Id);
            return RedirectToAction("VerifyOtp23", new { Id = Id });
        }
        public ActionResult EditCarDetails(int Id)
        {
            if (!OtpPassed("EditCarDetails", Id))
            {
                return new HttpStatusCodeResult(HttpStatusCode.Forbidden);
            }
            var q = Loan.CarLoan.FirstOrDefault(u => u.LoanID == Id);

            if (q == null)
            {
                return HttpNotFound();
            }
            return View(q);
        }
        [HttpPost]
        public ActionResult EditCarDetails(CarLoan C)
        {
            // Both GET and POST of the edit page check the same name and Id recorded by EditCar.
            if (!OtpPassed("EditCarDetails", C.LoanID))
            {
                return new HttpStatusCodeResult(HttpStatusCode.Forbidden);
            }
            var a = Loan.CarLoan.Find(C.LoanID);
            if (a == null)
            {
                return HttpNotFound();
            }

            if (ModelState.IsValid)
            {
                // Posted values are copied onto the tracked entity one field at a time. Properties
                // not listed here keep their stored values when SaveChanges runs.
                a.LoanID = C.LoanID;
                a.BorrowerName = C.BorrowerName;
                a.LoanAmount = C.LoanAmount;
                a.InterestRate = C.InterestRate;
                a.LoanTerm = C.LoanTerm;
                a.MonthlyPayment = C.MonthlyPayment;
                a.StartDate = C.StartDate;
                a.VehicleMake = C.VehicleMake;
                a.VehicleModel = C.VehicleModel;
                a.VehicleYear = C.VehicleYear;
                a.Email = C.Email;
                a.Phone = C.Phone;
                a.Status = C.Status;

                // Only the columns whose values changed on the tracked entity are written.
                Loan.SaveChanges();
                ViewBag.Message = "CarLoan Details Updated";
            }

            return View(a);
        }
        public ActionResult DeleteCar(int Id)
        {
            var q = Loan.CarLoan.FirstOrDefault(u => u.LoanID == Id);

            if (q == null)
            {
                return HttpNotFound();
            }


            string otp = GenerateOtp();
            SendOtpToUser(q.Email, otp);

            Session["Otp"] = otp;


            // The delete flow uses its own name, so passing the edit flow's code does not open the
            // delete page for the same loan.
            OtpSentFor("DeleteCarDetails", Id);
            return RedirectToAction("VerifyOtp24", new { Id = Id });
        }
        public ActionResult DeleteCarDetails(int Id)
        {
            if (!OtpPassed("DeleteCarDetails", Id))
            {
                return new HttpStatusCodeResult(HttpStatusCode.Forbidden);
            }
            var q = Loan.CarLoan.FirstOrDefault(u => u.LoanID == Id);

            if (q == null)
            {
                return HttpNotFound();
            }
            return View(q);
        }
        [HttpPost]
        public ActionResult DeleteCarDetails(CarLoan C)
        {
            if (!OtpPassed("DeleteCarDetails", C.LoanID))
            {
                return new HttpStatusCodeResult(HttpStatusCode.Forbidden);
            }
            var a = Loan.CarLoan.Find(C.LoanID);
            if (a == null)
            {
                return HttpNotFound();
            }

            if (ModelState.IsValid)
            {

                Loan.CarLoan.Remove(a);
                Loan.SaveChanges();
                ViewBag.Message = "Delete Application Details Successfully";
            }

            return View(a);
        }



        /// <summary>
        /// Business loans follow the same pattern as car loans, with BusinessName and Purpose in
        /// place of the vehicle fields.
        /// </summary>
        public ActionResult DisplayBussiness()
        {
            return View(Loan.BusinessLoan.ToList());
        }
        public ActionResult ViewBussiness(int Id)
        {
            return View(Loan.BusinessLoan.Find(Id));
        }
        public ActionResult EditBussiness(int Id)
        {
            var q = Loan.BusinessLoan.FirstOrDefault(u => u.LoanID == Id);

            if (q == null)
            {
                return HttpNotFound();
            }


            string otp = GenerateOtp();
            SendOtpToUser(q.Email, otp);

            Session["Otp"] = otp;


            // The verify step for this edit is VerifyOtp25; it must be given
            // "EditBussinessDetails" with the same Id.
            OtpSentFor("EditBussinessDetails", Id);
            return RedirectToAction("VerifyOtp25", new { Id = Id });
        }
        public ActionResult EditBussinessDetails(int Id)
        {
            if (!OtpPassed("EditBussinessDetails", Id))
            {
                return new HttpStatusCodeResult(HttpStatusCode.Forbidden);
            }
            var q = Loan.BusinessLoan.FirstOrDefault(u => u.LoanID == Id);

            if (q == null)
            {
                return HttpNotFound();
            }
            return View(q);
        }
        [HttpPost]
        public ActionResult EditBussinessDetails(BusinessLoan B)
        {
            if (!OtpPassed("EditBussinessDetails", B.LoanID))
            {
                return new HttpStatusCodeResult(HttpStatusCode.Forbidden);
            }
            var a = Loan.BusinessLoan.Find(B.LoanID);
            if (a == null)
            {
                return HttpNotFound();
            }

            if (ModelState.IsValid)
            {
                // As with car loans, only the listed fields are overwritten; the row keeps its key
                // because it was found by B.LoanID.
                a.LoanID = B.LoanID;
                a.BorrowerName = B.BorrowerName;
                a.BusinessName = B.BusinessName;
                a.LoanAmount = B.LoanAmount;
                a.InterestRate = B.InterestRate;
                a.LoanTerm = B.LoanTerm;
                a.MonthlyPayment = B.MonthlyPayment;
                a.StartDate = B.StartDate;
                a.Purpose = B.Purpose;
                a.Email = B.Email;
                a.Phone = B.Phone;
                a.Status = B.Status;

                Loan.SaveChanges();
                ViewBag.Message = "Buissness Loan Details Updated";
            }

            return View(a);
        }
        public ActionResult DeleteBussiness(int Id)
        {
            var q = Loan.BusinessLoan.FirstOrDefault(u => u.LoanID == Id);

            if (q == null)
            {
                return HttpNotFound();
            }


            string otp = GenerateOtp();
            SendOtpToUser(q.Email, otp);

            Session["Otp"] = otp;


            // This pairs with VerifyOtp26 at the top of the file, which redirects to
            // DeleteBussinessDetails on success.
            OtpSentFor("DeleteBussinessDetails", Id);
            return RedirectToAction("VerifyOtp26", new { Id = Id });
        }
        public ActionResult DeleteBussinessDetails(int Id)
        {
            if (!OtpPassed("DeleteBussinessDetails", Id))
            {
                return new HttpStatusCodeResult(HttpStatusCode.Forbidden);
            }
            var q = Loan.BusinessLoan.FirstOrDefault(u => u.LoanID == Id);

            if (q == null)
            {
                return HttpNotFound();
            }
            return View(q);
        }
        [HttpPost]
        public ActionResult DeleteBussinessDetails(BusinessLoan B)
        {
            if (!OtpPassed("DeleteBussinessDetails", B.LoanID))
            {
                return new HttpStatusCodeResult(HttpStatusCode.Forbidden);
            }
            var a = Loan.BusinessLoan.Find(B.LoanID);
            if (a == null)
            {
                return HttpNotFound();
            }

            if (ModelState.IsValid)
            {

                Loan.BusinessLoan.Remove(a);
                Loan.SaveChanges();
                ViewBag.Message = "Delete Application Details Successfully";
            }

            return View(a);
        }

        /// <summary>
        /// Mutual funds come from the Investment context and are keyed by Id, not LoanID, but the
        /// code flow is the same.
        /// </summary>
        public ActionResult AllDetailsMutual()
        {

            return View(Investment.MutualFundInvestments.ToList());
        }
        public ActionResult ViewMutual(int Id)
        {

            return View(Investment.MutualFundInvestments.Find(Id));
        }

        public ActionResult EditMutual(int Id)
        {
            var q = Investment.MutualFundInvestments.FirstOrDefault(u => u.Id == Id);

            if (q == null)
            {
                return HttpNotFound();
            }


            string otp = GenerateOtp();
            SendOtpToUser(q.Email, otp);

            Session["Otp"] = otp;


            OtpSentFor("EditMutualDetails", Id);
            // VerifyOtp7 below completes this flow and sends the user on to EditMutualDetails.
            return RedirectToAction("VerifyOtp7", new { Id = Id });
        }
        public ActionResult EditMutualDetails(int Id)
        {
            if (!OtpPassed("EditMutualDetails", Id))
            {
                return new HttpStatusCodeResult(HttpStatusCode.Forbidden);
            }

            var mutualFund = Investment.MutualFundInvestments.FirstOrDefault(u => u.Id == Id);


            if (mutualFund == null)
            {
                return HttpNotFound();
            }

            return View(mutualFund);
        }


        [HttpPost]
        public ActionResult EditMutualDetails(MutualFundInvestments B)
        {
            // B.Id comes from the posted form and must equal the Id recorded by EditMutual.
            if (!OtpPassed("EditMutualDetails", B.Id))
            {
                return new HttpStatusCodeResult(HttpStatusCode.Forbidden);
            }
            var a = Investment.MutualFundInvestments.Find(B.Id);
            if (a == null)
            {
                return HttpNotFound();
            }

            if (ModelState.IsValid)
            {
                // The status property is lower-case on this model, unlike Status on the loan
                // models.
                a.Id = B.Id;
                a.FirstName = B.FirstName;
                a.LastName = B.LastName;
                a.Email = B.Email;
                a.Phone = B.Phone;
                a.FundName = B.FundName;
                a.AmountInvested = B.AmountInvested;
                a.ExpectedReturn = B.ExpectedReturn;
                a.RiskLevel = B.RiskLevel;
                a.CreatedAt = B.CreatedAt;
                a.status = B.status;

                // Changes are saved through Investment, not Loan, because this entity was loaded
                // from that context.
                Investment.SaveChanges();
                ViewBag.Message = "Mutual Fund Details Updated";
            }

            return View(a);
        }
        /// <summary>
        /// Renders the code form. ViewBag.Id carries the record Id so the POST below receives it
        /// back.
        /// </summary>
        public ActionResult VerifyOtp7(int Id)
        {
            ViewBag.Id = Id;
            return View();
        }

        [HttpPost]
        public ActionResult VerifyOtp7(string enteredOtp, int Id)
        {
            // "as string" yields null both when no code is stored and when the slot holds a
            // non-string value.
            string storedOtp = Session["Otp"] as string;

            // The same name, "EditMutualDetails", is checked later by OtpPassed in both
            // EditMutualDetails actions.
            if (OtpTaken(storedOtp, enteredOtp, "EditMutualDetails", Id))
            {
                return RedirectToAction("EditMutualDetails", new { Id = Id });
            }

            ViewBag.ErrorMessage = "Invalid OTP. Please try again.";
            ViewBag.Id = Id;
            // A wrong code leaves Session["Otp"] unchanged here, so the user can retry with the
            // same emailed code.
            return View();
        }

        public ActionResult DeleteMutual(int Id)
        {
            var q = Investment.MutualFundInvestments.FirstOrDefault(u => u.Id == Id);

            if (q == null)
            {
                return HttpNotFound();
            }

            string otp = GenerateOtp();
            SendOtpToUser(q.Email, otp);

            Session["Otp"] = otp;


            // Recorded for DeleteMutualDetails, reached after the code step in VerifyOtp8.
            OtpSentFor("DeleteMutualDetails", Id);
            return RedirectToAction("VerifyOtp8", new { Id = Id });
        }
        public ActionResult DeleteMutualDetails(int Id)
        {
            // Without a passed code for this exact name and Id, the delete page returns 403
            // instead of the record.
            if (!OtpPassed("DeleteMutualDetails", Id))
            {
                return new HttpStatusCodeResult(HttpStatusCode.Forbidden);
            }
            var mutualFund = Investment.MutualFundInvestments.FirstOrDefault(u => u.Id == Id);


            if (mutualFund == null)
            {
                return HttpNotFound();
            }

            return View(mutualFund);
        }

    }
}
