/*
 * Serves the premium plan pages and puts an emailed one-time code in front of editing and
 * deleting. Listing and viewing call POP directly. Editing and deleting run in three steps: an
 * entry action stores a new code in Session["GeneratedOtp"], sends it to the plan's email and
 * records the target action and Id with OtpSentFor. Then a VerifyOtp page checks the entered code
 * with OtpTaken. Only after that do the details actions pass their OtpPassed check. VerifyOtp16
 * guards DeleteEnhancePlanDetails in the same way.
 */
using System.Web;
using System.Net;
using System.Web.Mvc;
using priviNo.Models;

namespace priviNo.Controllers
{
    public partial class AllDetailsController : Controller
    {
        Tordaria_Project_Mivivio_BankingEntities1 OBJDB = new Tordaria_Project_Mivivio_BankingEntities1();
        Tordaria_Project_Mivivio_BankingEntities10 Loan = new Tordaria_Project_Mivivio_BankingEntities10();
        Tordaria_Project_Mivivio_BankingEntities12 Investment = new Tordaria_Project_Mivivio_BankingEntities12();
        /// <summary>
        /// MVC normally creates a new controller for each request, so these contexts and operation
        /// objects last only for one request; POP is the one the premium actions use.
        /// </summary>
        BasicPlanOperation BPO = new BasicPlanOperation();
        EnhanceOperation EOP = new EnhanceOperation();
        PremiumOperation POP = new PremiumOperation();
        [HttpPost]
        public ActionResult VerifyOtp16(string enteredOtp, int Id)
        {
            string actualOtp = Session["GeneratedOtp"] as string;

            // The action name and Id are passed along so that a correct code only unlocks the
            // action and record it was sent for.
            if (OtpTaken(actualOtp, enteredOtp, "DeleteEnhancePlanDetails", Id))
            {
                return RedirectToAction("DeleteEnhancePlanDetails", new { Id });
            }
            else
            {
                ViewBag.ErrorMessage = "Invalid OTP. Please try again.";
                return View();
            }
        }

        public ActionResult AllDetailsPremiumPlan()
        {
            return View(POP.GetAllPremiumPlan());
        }
        public ActionResult ViewPremiumPlan(int Id)
        {
            return View(POP.GetPremiumPlan(Id));
        }
        public ActionResult EditPremiumPlan(int Id)
        {
            // The code is stored in the session before the plan lookup, so a request for an
            // unknown Id still replaces any code that is waiting.
            string generatedOtp = GenerateOtp();
            Session["GeneratedOtp"] = generatedOtp;
            PremiumPlans getpremiumplan = POP.GetPremiumPlan(Id);
            if (getpremiumplan == null)
            {
                return HttpNotFound();
            }
            SendOtpToUser(getpremiumplan.Email, generatedOtp);
            // Records which action and Id this code unlocks; EditPremiumPlanDetails checks the
            // same pair with OtpPassed.
            OtpSentFor("EditPremiumPlanDetails", Id);
            return RedirectToAction("VerifyOtp17", new { Id });
        }
        public ActionResult EditPremiumPlanDetails(int Id)
        {
            // Opening the details URL directly without a verified code returns 403 instead of the
            // form.
            if (!OtpPassed("EditPremiumPlanDetails", Id))
            {
                return new HttpStatusCodeResult(HttpStatusCode.Forbidden);
            }
            PremiumPlans obj = POP.GetPremiumPlan(Id);
            if (obj == null)
            {
                return HttpNotFound();
            }
            return View(obj);
        }

        [HttpPost]
        public ActionResult EditPremiumPlanDetails(PremiumPlans M)
        {
            // The check is repeated on POST and keyed on the posted M.Id, so a form cannot change
            // a record other than the one that was verified.
            if (!OtpPassed("EditPremiumPlanDetails", M.Id))
            {
                return new HttpStatusCodeResult(HttpStatusCode.Forbidden);
            }
            // An invalid model is never sent to UpdatePremiumPlan; result then stays 0 and no
            // message is set.
            int result = ModelState.IsValid ? POP.UpdatePremiumPlan(M) : 0;
            if (ModelState.IsValid)
            {
                if (result == 0)
                {
                    ViewBag.Message = "Data not Updated";
                }
                else
                {
                    ViewBag.Message = "Premium Retirment Form Details Updated";
                }
            }
            return View(M);
        }
        /// <summary>
        /// Gives the verification view the Id so it can post it back along with the entered code.
        /// </summary>
        public ActionResult VerifyOtp17(int Id)
        {
            ViewBag.Id = Id;
            return View();
        }
        [HttpPost]
        public ActionResult VerifyOtp17(string enteredOtp, int Id)
        {
            string actualOtp = Session["GeneratedOtp"] as string;

            // If the check fails, the same view is shown with an error and the session code is
            // left as it is.
            if (OtpTaken(actualOtp, enteredOtp, "EditPremiumPlanDetails", Id))
            {
                return RedirectToAction("EditPremiumPlanDetails", new { Id });
            }
            else
            {
                ViewBag.ErrorMessage = "Invalid OTP. Please try again.";
                return View();
            }
        }

        public ActionResult DeletePremiumPlan(int Id)
        {
            string generatedOtp = GenerateOtp();
            Session["GeneratedOtp"] = generatedOtp;
            PremiumPlans getpremiumplan = POP.GetPremiumPlan(Id);
            if (getpremiumplan == null)
            {
                return HttpNotFound();
            }
            SendOtpToUser(getpremiumplan.Email, generatedOtp);
            OtpSentFor("DeletePremiumPlanDetails", Id);
            return RedirectToAction("VerifyOtp18", new { Id });
        }
        public ActionResult DeletePremiumPlanDetails(int Id)
        {
            if (!OtpPassed("DeletePremiumPlanDetails", Id))
            {
                return new HttpStatusCodeResult(HttpStatusCode.Forbidden);
            }
            PremiumPlans obj = POP.GetPremiumPlan(Id);
            if (obj == null)
            {
                return HttpNotFound();
            }
            return View(obj);
        }

        [HttpPost]
        public ActionResult DeletePremiumPlanDetails(PremiumPlans M)
        {
            if (!OtpPassed("DeletePremiumPlanDetails", M.Id))
            {
                return new HttpStatusCodeResult(HttpStatusCode.Forbidden);
            }
            // The delete uses only M.Id and runs before ModelState is looked at; ModelState only
            // decides whether a message is shown.
            int result = POP.DeletePremiumPlan(M.Id);
            if (ModelState.IsValid)
            {
                if (result == 0)
                {
                    ViewBag.Message = "Error Occured";
                }
                else
                {
                    ViewBag.Message = "Premium Retirnment Form Details Deleted";
                }
            }
            // The posted model is shown back, because after a successful delete the record can no
            // longer be loaded.
            return View(M);
        }
        public ActionResult VerifyOtp18(int Id)
        {
            ViewBag.Id = Id;
            return View();
        }
        [HttpPost]
        public ActionResult VerifyOtp18(string enteredOtp, int Id)
        {
            string actualOtp = Session["GeneratedOtp"] as string;

            // The same as VerifyOtp17, but a correct code leads to the delete confirmation instead
            // of the edit form.
            if (OtpTaken(actualOtp, enteredOtp, "DeletePremiumPlanDetails", Id))
            {
                return RedirectToAction("DeletePremiumPlanDetails", new { Id });
            }
            else
            {
                ViewBag.ErrorMessage = "Invalid OTP. Please try again.";
                return View();
            }
        }


    }
}
