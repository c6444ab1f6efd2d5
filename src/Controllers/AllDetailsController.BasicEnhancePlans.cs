/*
 * Edits and deletes of bond, basic plan and enhance plan records sit behind a one-time code sent
 * by email. A starting action such as EditBasicPlan or DeleteEnhancePlan makes a code and stores
 * it in Session["GeneratedOtp"]. It emails the code to the record's address, calls OtpSentFor with
 * the target action name and Id, and redirects to a VerifyOtpNN page. That page's POST passes the
 * stored and entered codes to OtpTaken with the same name and Id, then redirects to the target
 * action. The target checks OtpPassed with that pair before showing or changing anything, so the
 * name string must match across all three calls.
 */
using priviNo.Models;
using System.Collections.Generic;
using System.Linq;
using System.Net.Mail;
using System.Net;
using System.Web.Mvc;

namespace priviNo.Controllers
{
    public partial class AllDetailsController : Controller
    {
        [HttpPost]
        public ActionResult DeleteBondDetails(BondInvestments M)
        {
            // The action name and posted Id must match the pair VerifyOtp12 passes to OtpTaken, or
            // the request gets 403 even after a correct code.
            if (!OtpPassed("DeleteBondDetails", M.Id))
            {
                return new HttpStatusCodeResult(HttpStatusCode.Forbidden);
            }
            BondInvestments BI = Investment.BondInvestments.Find(M.Id);
            if (BI == null)
            {
                return HttpNotFound();
            }
            // With invalid model state the record is found but not removed, and the view renders
            // without a message.
            if (ModelState.IsValid)
            {
                Investment.BondInvestments.Remove(BI);
                Investment.SaveChanges();
                ViewBag.Message = "Delete Application Details Successfully";

            }
            // The view gets the entity loaded from the database, not the posted model.
            return View(BI);
        }

        public ActionResult VerifyOtp12(int Id)
        {
            ViewBag.Id = Id;
            return View();
        }

        [HttpPost]
        public ActionResult VerifyOtp12(string enteredOtp, int Id)
        {
            // This reads the "Otp" session key, while the plan flows below use "GeneratedOtp". The
            // null-conditional call gives null when the key is absent, and that null goes to
            // OtpTaken.
            string sentOtp = Session["Otp"]?.ToString(); // Retrieve OTP from session

            // On success OtpTaken receives the action name and Id that the redirected action later
            // checks with OtpPassed.
            if (OtpTaken(sentOtp, enteredOtp, "DeleteBondDetails", Id))
            {
                return RedirectToAction("DeleteBondDetails",new { Id=Id }); // Redirect after successful verification
            }
            else
            {
                ViewBag.ErrorMessage = "Invalid OTP. Please try again.";
                // Id is put back in ViewBag so the form can post it again on retry. The plan
                // verify actions below do not do this on failure.
                ViewBag.Id = Id;
                return View(); // If OTP is invalid, return to the same page with an error message
            }
        }

        // Basic Plan Operations
        public ActionResult AllDetailsBasicPlan()
        {
            return View(BPO.GetAllBasicPlan());
        }
        public ActionResult ViewBasicPlan(int Id)
        {
            return View(BPO.GetBasicPlan(Id));
        }


        public ActionResult EditBasicPlan(int Id)
        {
            // The code is generated and stored before the lookup. An unknown Id still replaces any
            // pending code in the shared "GeneratedOtp" key, and starting any other flow replaces
            // this one's code.
            string otp = GenerateOtp();
            Session["GeneratedOtp"] = otp;
            BasicPlan getbasicplan = BPO.GetBasicPlan(Id);
            if (getbasicplan == null)
            {
                return HttpNotFound();
            }
            // The code is mailed first, then the target action and Id are registered for
            // verification.
            SendOtpToUser(getbasicplan.Email, otp);
            OtpSentFor("EditBasicPlanDetails", Id);
            return RedirectToAction("VerifyOtp13", new { Id = Id });
        }
        public ActionResult EditBasicPlanDetails(int Id)
        {
            // The GET form opens only for an Id that passed verification under
            // "EditBasicPlanDetails".
            if (!OtpPassed("EditBasicPlanDetails", Id))
            {
                return new HttpStatusCodeResult(HttpStatusCode.Forbidden);
            }
            BasicPlan BP = BPO.GetBasicPlan(Id);
            if (BP == null)
            {
                return HttpNotFound();
            }
            return View(BP);
        }


        [HttpPost]
        public ActionResult EditBasicPlanDetails(BasicPlan M)
        {
            if (!OtpPassed("EditBasicPlanDetails", M.Id))
            {
                return new HttpStatusCodeResult(HttpStatusCode.Forbidden);
            }
            // UpdateBasicPlan runs only for a valid model, so a stays 0 otherwise. The message is
            // set only when valid, so an invalid form comes back with its validation errors and no
            // message.
            int a = ModelState.IsValid ? BPO.UpdateBasicPlan(M) : 0;
            if (ModelState.IsValid)
            {
                // A zero result counts as nothing updated; any other value counts as success.
                if (a == 0)
                {
                    ViewBag.Message = "Data not Updated";
                }
                else
                {
                    ViewBag.Message = "Basic Retirment Form Details Updated";
                }
            }
            // The posted model is returned, so the view shows what the user submitted.
            return View(M);
        }

        public ActionResult VerifyOtp13(int Id)
        {
            ViewBag.Id = Id;
            return View();
        }


        [HttpPost]
        public ActionResult VerifyOtp13(string enteredOtp, int Id)
        {
            // The `as` cast gives null when the key is missing or holds a non-string.
            string sentOtp = Session["GeneratedOtp"] as string; // Retrieve the OTP from session

            // "EditBasicPlanDetails" must match the name EditBasicPlan gave OtpSentFor and the
            // name both EditBasicPlanDetails actions check.
            if (OtpTaken(sentOtp, enteredOtp, "EditBasicPlanDetails", Id))
            {
                return RedirectToAction("EditBasicPlanDetails", new { Id = Id }); // Redirect after successful verification
            }
            else
            {
                ViewBag.ErrorMessage = "Invalid OTP. Please try again.";
                // On failure ViewBag.Id is not set again, so the view gets no Id from this path.
                return View(); // If OTP is invalid, return to the same page with an error message
            }
        }


        /// <summary>
        /// Same sequence as EditBasicPlan, but it registers "DeleteBasicPlanDetails" and goes to
        /// VerifyOtp14.
        /// </summary>
        public ActionResult DeleteBasicPlan(int Id)
        {
            string otp = GenerateOtp (); 
            Session["GeneratedOtp"] = otp;
            BasicPlan getbasicplan = BPO.GetBasicPlan(Id);
            if (getbasicplan == null)
            {
                return HttpNotFound();
            }
            SendOtpToUser(getbasicplan.Email, otp);
            OtpSentFor("DeleteBasicPlanDetails", Id);
            return RedirectToAction("VerifyOtp14", new { Id = Id });
        }

        public ActionResult DeleteBasicPlanDetails(int Id)
        {
            if (!OtpPassed("DeleteBasicPlanDetails", Id))
            {
                return new HttpStatusCodeResult(HttpStatusCode.Forbidden);
            }
            BasicPlan BP = BPO.GetBasicPlan(Id);
            if (BP == null)
            {
                return HttpNotFound();
            }
            return View(BP);
        }

        [HttpPost]
        public ActionResult DeleteBasicPlanDetails(BasicPlan M)
        {
            if (!OtpPassed("DeleteBasicPlanDetails", M.Id))
            {
                return new HttpStatusCodeResult(HttpStatusCode.Forbidden);
            }
            // The delete runs before the ModelState check. Invalid posted fields do not stop it;
            // they only suppress the message.
            int a = BPO.DeleteBasicPlan(M.Id);
            if (ModelState.IsValid)
            {
                // Zero from DeleteBasicPlan is reported as an error; any other value is reported
                // as deleted.
                if (a == 0)
                {
                    ViewBag.Message = "Error Occured";
                }
                else
                {
                    ViewBag.Message = "Basic Retirnment Form Details Deleted";
                }
            }
            return View(M);
        }
        public ActionResult VerifyOtp14(int Id)
        {
            ViewBag.Id = Id;
            return View();
        }

        [HttpPost]
        public ActionResult VerifyOtp14(string enteredOtp,int Id)
        {
            string sentOtp = Session["GeneratedOtp"] as string; // Retrieve the OTP from session

            // The name must match the one DeleteBasicPlan registered, or DeleteBasicPlanDetails
            // returns 403.
            if (OtpTaken(sentOtp, enteredOtp, "DeleteBasicPlanDetails", Id))
            {
                return RedirectToAction("DeleteBasicPlanDetails", new {Id=Id}); // Redirect after successful verification
            }
            else
            {
                ViewBag.ErrorMessage = "Invalid OTP. Please try again.";
                return View(); // If OTP is invalid, return to the same page with an error message
            }
        }


        // Enhance Plan Operations
        public ActionResult AllDetailsEnhancePlan()
        {
            // Lists enhance plans through EOP, mirroring the basic plan listing through BPO.
            return View(EOP.GetAllEnhancePlan());
        }
        public ActionResult ViewEnhancePlan(int Id)
        {
            // The view gets whatever GetEnhancePlan returns, with no not-found check here.
            return View(EOP.GetEnhancePlan(Id));
        }
        public ActionResult EditEnhancePlan(int Id)
        {
            // As in EditBasicPlan, the shared session code is overwritten before the Id is looked
            // up.
            string otp = GenerateOtp();
            Session["GeneratedOtp"] = otp;
            EnhancePlan getenhanceplan = EOP.GetEnhancePlan(Id);
            if (getenhanceplan == null)
            {
                return HttpNotFound();
            }
            SendOtpToUser(getenhanceplan.Email, otp);
            // Registers "EditEnhancePlanDetails", the name VerifyOtp15 and both
            // EditEnhancePlanDetails actions use.
            OtpSentFor("EditEnhancePlanDetails", Id);
            return RedirectToAction("VerifyOtp15", new { Id = Id });
        }

        public ActionResult EditEnhancePlanDetails(int Id)
        {
            // Blocks direct navigation to the edit form unless this name and Id pair passed
            // verification.
            if (!OtpPassed("EditEnhancePlanDetails", Id))
            {
                return new HttpStatusCodeResult(HttpStatusCode.Forbidden);
            }
            EnhancePlan EN = EOP.GetEnhancePlan(Id);
            if (EN == null)
            {
                return HttpNotFound();
            }
            return View(EN);
        }


        [HttpPost]
        public ActionResult EditEnhancePlanDetails(EnhancePlan M)
        {
            if (!OtpPassed("EditEnhancePlanDetails", M.Id))
            {
                return new HttpStatusCodeResult(HttpStatusCode.Forbidden);
            }
            // The update is skipped for an invalid model, leaving a at 0 with no message shown.
            int a = ModelState.IsValid ? EOP.UpdateEnhancePlan(M) : 0;
            if (ModelState.IsValid)
            {
                if (a == 0)
                {
                    ViewBag.Message = "Data not Updated";
                }
                else
                {
                    ViewBag.Message = "Enhance Retirment Form Details Updated";
                }
            }
            return View(M);
        }


        public ActionResult VerifyOtp15(int Id)
        {
            ViewBag.Id = Id;
            return View();
        }
        [HttpPost]
        public ActionResult VerifyOtp15(string enteredOtp,int Id)
        {
            string sentOtp = Session["GeneratedOtp"] as string; // Retrieve the OTP from session

            // The entered code is compared against the current "GeneratedOtp" value. If another
            // flow started since, that flow's code is the one expected here.
            if (OtpTaken(sentOtp, enteredOtp, "EditEnhancePlanDetails", Id))
            {
                return RedirectToAction("EditEnhancePlanDetails", new{ Id = Id } ); // Redirect after successful verification
            }
            else
            {
                ViewBag.ErrorMessage = "Invalid OTP. Please try again.";
                return View(); // If OTP is invalid, return to the same page with an error message
            }
        }

        public ActionResult DeleteEnhancePlan(int Id)
        {
            // A fresh code replaces any pending one, even when the enhance plan turns out not to
            // exist.
            string otp = GenerateOtp();
            Session["GeneratedOtp"] = otp;
            EnhancePlan getenhanceplan = EOP.GetEnhancePlan(Id);
            if (getenhanceplan == null)
            {
                return HttpNotFound();
            }
            SendOtpToUser(getenhanceplan.Email, otp);
            // Registers "DeleteEnhancePlanDetails" for the VerifyOtp16 step.
            OtpSentFor("DeleteEnhancePlanDetails", Id);
            return RedirectToAction("VerifyOtp16", new { Id = Id }); 
        }
        public ActionResult DeleteEnhancePlanDetails(int Id)
        {
            // Without a passed check for this Id, the confirmation page returns 403.
            if (!OtpPassed("DeleteEnhancePlanDetails", Id))
            {
                return new HttpStatusCodeResult(HttpStatusCode.Forbidden);
            }
            EnhancePlan EN = EOP.GetEnhancePlan(Id);
            if (EN == null)
            {
                return HttpNotFound();
            }
            return View(EN);
        }
        [HttpPost]
        public ActionResult DeleteEnhancePlanDetails(EnhancePlan M)
        {
            if (!OtpPassed("DeleteEnhancePlanDetails", M.Id))
            {
                return new HttpStatusCodeResult(HttpStatusCode.Forbidden);
            }
            // As with basic plans, the record is deleted before model validity is checked.
            int a = EOP.DeleteEnhancePlan(M.Id);
            if (ModelState.IsValid)
            {
                if (a == 0)
                {
                    ViewBag.Message = "Error Occured";
                }
                else
                {
                    ViewBag.Message = "Enhance Retirnment Form Details Deleted";
                }
            }
            return View(M);
        }

        /// <summary>
        /// Renders the code entry page for the enhance plan delete, handing the view the Id to post
        /// back.
        /// </summary>
        public ActionResult VerifyOtp16(int Id)
        {
            ViewBag.Id = Id;
            return View();
        }
    }
}
