/*
 * Handles permanent removal of a deleted-account record, and listing, viewing, editing and
 * deleting of home loans and education loans, with each edit or delete gated by a one-time code.
 * DeletedAccounts come from OBJ, home loans from OBJDB and education loans from Loan. Each gated
 * flow starts in an Edit or Delete action. That action emails a code to the address on the record,
 * stores it in Session["Otp"] and registers the target action name and Id with OtpSentFor. It then
 * redirects to a VerifyOtp page. Its POST passes the stored and entered codes to OtpTaken, and the
 * target GET and POST actions refuse with 403 unless OtpPassed accepts the same name and Id pair.
 */
using priviNo.Models;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Net;
using System.Web.Mvc;

namespace priviNo.Controllers
{
    public partial class AllDetailsController : Controller
    {

        /// <summary>
        /// Only the posted DeletedAccountId is used for the lookup; a missing row gives 404. After
        /// removal the view is rendered with the posted model D rather than the removed entity.
        /// </summary>
        [HttpPost]
        public ActionResult DeleteAccountDetails(DeletedAccounts D)
        {
            DeletedAccounts T = OBJ.DeletedAccounts.Find(D.DeletedAccountId);
            if (T == null)
            {
                return HttpNotFound();
            }
            OBJ.DeletedAccounts.Remove(T);
            OBJ.SaveChanges();
            ViewBag.Message = "Account Deleted Permantly Successfully";
            return View(D);
        }

        // Home Loan Crud


        public ActionResult DisplayHomeLoan()
        {

            // ToList materialises every home loan row before rendering; there is no filtering or
            // paging.
            return View(OBJDB.HomeLoan.ToList());
        }

        public ActionResult ViewHome(int Id)
        {
            // Find searches by primary key; when nothing matches it yields null, which is passed
            // straight to the view as the model.
            return View(OBJDB.HomeLoan.Find(Id));
        }


        public ActionResult EditHome(int Id)
        {
            // The record is loaded first so the code goes to the Email stored on the loan, not to
            // an address supplied by the request.
            HomeLoan H = OBJDB.HomeLoan.FirstOrDefault(u => u.Application_id == Id);
            if (H == null)
            {
                return HttpNotFound();
            }

            string Otp = GenerateOtp();

            SendOtpToUser(H.Email, Otp);

            // Session holds a single "Otp" slot, so starting another edit or delete in the same
            // session overwrites this code before it is verified.
            Session["Otp"] = Otp;


            // The string "EditHomeDetails" must match the one passed to OtpTaken in VerifyOtp5 and
            // to OtpPassed in both EditHomeDetails actions, or verification will never unlock the
            // edit.
            OtpSentFor("EditHomeDetails", Id);
            return RedirectToAction("VerifyOtp5", new { Id = Id });

        }




        public ActionResult VerifyOtp5(int Id)
        {
            // The Id is handed to the view so the entered code can be posted back together with
            // the loan it belongs to.
            ViewBag.Id = Id;
            return View();
        }

        [HttpPost]
        public ActionResult VerifyOtp5(int Id,string enteredOtp)
    {
            // If the session expired or no code was sent, the null-conditional makes Otp null, and
            // that null goes to OtpTaken unchanged.
            string Otp = Session["Otp"]?.ToString();

            if (OtpTaken(Otp, enteredOtp, "EditHomeDetails", Id))
            {
                return RedirectToAction("EditHomeDetails", new { Id = Id });
            }
            else
            {
                // On a rejected code the same form is shown again with the Id preserved, so the
                // user can retry without restarting the flow.
                ViewBag.ErrorMessage = "Invalid OTP. Please try again.";
                ViewBag.Id = Id;
                return View();
            }


        }

        public ActionResult EditHomeDetails(int Id)
        {
            // A direct request that skipped verification is refused with 403 before the database
            // is touched.
            if (!OtpPassed("EditHomeDetails", Id))
            {
                return new HttpStatusCodeResult(HttpStatusCode.Forbidden);
            }

                HomeLoan Home = OBJDB.HomeLoan.FirstOrDefault(u => u.Application_id == Id);
            if (Home == null)
            {
                return HttpNotFound();
            }

            return View(Home);
        }

        [HttpPost]
        public ActionResult EditHomeDetails(HomeLoan H)
        {
            // The check uses the Application_id from the posted form, so the posted Id must equal
            // the one that was verified.
            if (!OtpPassed("EditHomeDetails", H.Application_id))
            {
                return new HttpStatusCodeResult(HttpStatusCode.Forbidden);
            }
            HomeLoan B = OBJDB.HomeLoan.Find(H.Application_id);
            if (B == null)
            {
                return HttpNotFound();
            }
            // When validation fails, B is returned untouched, so the form shows the stored values
            // rather than the user's input.
            if (ModelState.IsValid)
            {
                // Fields are copied one by one onto the tracked entity, so only the listed
                // properties change; a new HomeLoan property needs its own line here to be saved.
                B.Application_id = H.Application_id;
                B.Full_Name = H.Full_Name;
                B.Email = H.Email;
                B.Phone_number = H.Phone_number;
                B.laon_amount=H.laon_amount;
                B.loan_term = H.loan_term;
                B.additional_info = H.additional_info;
                B.Status = H.Status;
                // SaveChanges writes the modifications made to the tracked entity B.
                OBJDB.SaveChanges();
                ViewBag.Message = "HomeLoan Details Updated";
            }

            return View(B);

        }


        public ActionResult DeleteHome(int Id)
        {
            HomeLoan Home = OBJDB.HomeLoan.FirstOrDefault(u => u.Application_id == Id);
            if (Home == null)
            {
                return HttpNotFound();
            }

            string Otp = GenerateOtp();

            SendOtpToUser(Home.Email, Otp);

            Session["Otp"] = Otp;


            // Registers the pair ("DeleteHomeDetails", Id), which VerifyOtp6 and both
            // DeleteHomeDetails actions must repeat exactly.
            OtpSentFor("DeleteHomeDetails", Id);
            return RedirectToAction("VerifyOtp6", new { Id = Id });


        }

        public ActionResult DeleteHomeDetails(int Id)
        {
            if (!OtpPassed("DeleteHomeDetails", Id))
            {
                return new HttpStatusCodeResult(HttpStatusCode.Forbidden);
            }
            // Query syntax with FirstOrDefault behaves the same as the lambda lookups used
            // elsewhere in this controller.
            HomeLoan Home = (from u in OBJDB.HomeLoan where u.Application_id == Id select u).FirstOrDefault();
            if (Home == null)
            {
                return HttpNotFound();
            }
            return View(Home);
        }

        [HttpPost]
        public ActionResult DeleteHomeDetails(HomeLoan H)
        {
            if (!OtpPassed("DeleteHomeDetails", H.Application_id))
            {
                return new HttpStatusCodeResult(HttpStatusCode.Forbidden);
            }
            HomeLoan Home = OBJDB.HomeLoan.Find(H.Application_id);
            if (Home == null)
            {
                return HttpNotFound();
            }
            // Removal happens only with a valid model state. Afterwards the view still receives
            // the removed Home object, so it can display what was deleted.
            if (ModelState.IsValid)
            {
                OBJDB.HomeLoan.Remove(Home);
                OBJDB.SaveChanges();
                ViewBag.Message = "Delete Application Details Successfully";
            }
            return View(Home);
        }

        public ActionResult VerifyOtp6(int Id)
        {
            ViewBag.Id = Id;
            return View();
        }

        [HttpPost]
        public ActionResult VerifyOtp6(int Id, string enteredOtp)
        {
            string Otp = Session["Otp"]?.ToString();

            // Success unlocks DeleteHomeDetails for this Id; any other result re-renders the entry
            // form with an error.
            if (OtpTaken(Otp, enteredOtp, "DeleteHomeDetails", Id))
            {
                return RedirectToAction("DeleteHomeDetails", new { Id = Id });
            }
            else
            {
                ViewBag.ErrorMessage = "Invalid OTP. Please try again.";
                ViewBag.Id = Id;
                return View();
            }

        }


        // Education Loan Crud

        public ActionResult DisplayEducationLoan()
        {

            // Education loans are read through the Loan context, not OBJDB, and ToList loads them
            // all.
            return View(Loan.EducationLoan.ToList());
        }

        public ActionResult ViewEducation(int Id)
        {
            return View(Loan.EducationLoan.Find(Id));
        }

        public ActionResult EditEducation(int Id)
        {
            // The lookup uses LoanID; the code is sent to the Email stored on that education loan.
            EducationLoan E = Loan.EducationLoan.FirstOrDefault(u => u.LoanID == Id);
            if (E == null)
            {
                return HttpNotFound();
            }

            string Otp = GenerateOtp();

            SendOtpToUser(E.Email, Otp);

            Session["Otp"] = Otp;

            // The pair ("EditEducationDetails", Id) must match what VerifyOtp19 passes to OtpTaken
            // and what both EditEducationDetails actions check.
            OtpSentFor("EditEducationDetails", Id);
            return RedirectToAction("VerifyOtp19", new { Id = Id });


        }


        public ActionResult EditEducationDetails(int Id)
        {
            if (!OtpPassed("EditEducationDetails", Id))
            {
                return new HttpStatusCodeResult(HttpStatusCode.Forbidden);
            }

            EducationLoan E = Loan.EducationLoan.FirstOrDefault(u => u.LoanID == Id);
            if (E == null)
            {
                return HttpNotFound();
            }

            return View(E);
        }

        [HttpPost]
        public ActionResult EditEducationDetails(EducationLoan E)
        {
            // The gate reads LoanID from the posted form, so a post for a different loan than the
            // verified one is refused.
            if (!OtpPassed("EditEducationDetails", E.LoanID))
            {
                return new HttpStatusCodeResult(HttpStatusCode.Forbidden);
            }
            EducationLoan B = Loan.EducationLoan.Find(E.LoanID);
            if (B == null)
            {
                return HttpNotFound();
            }
            if (ModelState.IsValid)
            {
                // Each EducationLoan field is copied explicitly; properties not listed here keep
                // their stored values.
                B.LoanID = E.LoanID;
                B.BorrowerName = E.BorrowerName;
                B.LoanAmount = E.LoanAmount;
                B.InterestRate = E.InterestRate;
                B.LoanTerm = E.LoanTerm;
                B.MonthlyPayment = E.MonthlyPayment;
                B.StartDate = E.StartDate;
                B.InstitutionName= E.InstitutionName;
                B.DegreeProgram= E.DegreeProgram;
                B.Email = E.Email;
                B.Phone = E.Phone;
                B.Status = E.Status;
                Loan.SaveChanges();
                ViewBag.Message = "Education Loan Details Updated";
            }
            // On invalid input B is returned unchanged, so the user's edits are not redisplayed.
            return View(B);

        }

        public ActionResult VerifyOtp19(int Id)
        {
            ViewBag.Id = Id;
            return View();
        }

        [HttpPost]
        public ActionResult VerifyOtp19(int Id, string enteredOtp)
        {
            string Otp = Session["Otp"]?.ToString();

            // Verification is tied to "EditEducationDetails" and this Id, so a code confirmed for
            // one loan does not unlock another.
            if (OtpTaken(Otp, enteredOtp, "EditEducationDetails", Id))
            {
                return RedirectToAction("EditEducationDetails", new { Id = Id });
            }
            else
            {
                ViewBag.ErrorMessage = "Invalid OTP. Please try again.";
                ViewBag.Id = Id;
                return View();
            }

        }


        public ActionResult DeleteEducation(int Id)
        {
            EducationLoan E = Loan.EducationLoan.FirstOrDefault(u => u.LoanID == Id);
            if (E == null)
            {
                return HttpNotFound();
            }

            string Otp = GenerateOtp();

            SendOtpToUser(E.Email, Otp);

            Session["Otp"] = Otp;


            // The code sent here is checked against the pair ("DeleteEducationDetails", Id) before
            // either DeleteEducationDetails action proceeds.
            OtpSentFor("DeleteEducationDetails", Id);
            return RedirectToAction("VerifyOtp20", new { Id = Id });

        }

        public ActionResult DeleteEducationDetails(int Id)
        {
            if (!OtpPassed("DeleteEducationDetails", Id))
            {
                return new HttpStatusCodeResult(HttpStatusCode.Forbidden);
            }
            EducationLoan E = Loan.EducationLoan.FirstOrDefault(u => u.LoanID == Id);
            if (E == null)
            {
                return HttpNotFound();
            }
            return View(E);
        }

        [HttpPost]
        public ActionResult DeleteEducationDetails(EducationLoan E)
        {
            // The posted LoanID must be the one verified; otherwise the request ends with 403.
            if (!OtpPassed("DeleteEducationDetails", E.LoanID))
            {
                return new HttpStatusCodeResult(HttpStatusCode.Forbidden);
            }
            EducationLoan Edu = Loan.EducationLoan.Find(E.LoanID);
            if (Edu == null)
            {
                return HttpNotFound();
            }
            if (ModelState.IsValid)
            {
                // Deletion happens only when model validation passes. The removed entity is still
                // handed to the view afterwards.
                Loan.EducationLoan.Remove(Edu);
                Loan.SaveChanges();
                ViewBag.Message = "Delete Application Details Successfully";
            }
            return View(Edu);
        }
        public ActionResult VerifyOtp20(int Id)
        {
            // The Id is put in ViewBag so the code-entry form for the education-loan delete flow
            // can post it back with the code.
            ViewBag.Id = Id;
            return View();
        }


    }
}
