/*
 * Runs three retirement-plan kinds (basic, enhance, premium) through the same web flow, each with
 * its own operations object held in a field. A GET action shows the empty form. The POST action
 * hands the bound model to the operations object, then redisplays it with a status message and its
 * Id. A check action looks an Id up and either returns to the form with a TempData message or
 * redirects to a status action. That action looks the Id up again and renders the record or the
 * Error view.
 */
using priviNo.Models;
using System.Web;
using System.Web.Mvc;

namespace priviNo.Controllers
{
    public class RetirnmentPlanController : Controller
    {
        /// <summary>
        /// Handles storing and fetching basic plans for the actions below.
        /// </summary>
        BasicPlanOperation BOP = new BasicPlanOperation();
        // GET: RetirnmentPlan
        public ActionResult BasicPlan()
        {
            return View();
        }
        [HttpPost]
        public ActionResult BasicPlan(BasicPlan B)
        {
            // The message below depends only on whether binding produced a model, not on anything
            // this call reports.
            BOP.AddBasicPlan(B);
            {
                if (B == null)
                    ViewBag.Message = "Error Occured";
                else
                    ViewBag.Message = "Form Submitted Successfully";
            }
            // The Id is read after the add call returns, so a model with Id 42 yields
            // "...Investment ID is 42".
            ViewBag.me = "Your Basic Retirnment Plan Investment ID is " + B.Id.ToString();
            return View(B);
        }
        [HttpPost]
        public ActionResult CheckApplicationId7(int Id)
        {
            var typeData = BOP.GetBasicPlan(Id);

            if (typeData == null)
            {
                // TempData is used because the message must survive the redirect into the next
                // request, which ViewBag does not.
                TempData["Message"] = "Application ID not found.";
                return RedirectToAction("BasicPlan");
            }

            // The Id travels as a route value, so the status action must fetch the record again.
            return RedirectToAction("ViewStatus8", new { Id = Id });
        }
        public ActionResult ViewStatus8(int Id)
        {
            // This action can also be reached directly with any Id, so the earlier check does not
            // cover it.
            var typeData = BOP.GetBasicPlan(Id);

            if (typeData == null)
            {
                ViewBag.Message = "Application ID not found.";
                return View("Error");
            }

            return View(typeData);
        }

        /// <summary>
        /// Handles the enhance plan, with the same flow as the basic plan above.
        /// </summary>
        EnhanceOperation EOP = new EnhanceOperation();
        // GET: RetirnmentPlan
        public ActionResult EnhancePlan()
        {
            return View();
        }
        [HttpPost]
        public ActionResult EnhancePlan(EnhancePlan E)
        {
            EOP.AddEnhancePlan(E);
            {
                if (E == null)
                    ViewBag.Message = "Error Occured";
                else
                    ViewBag.Message = "Form Submitted Successfully";
            }
            ViewBag.me = "Your Enhance Retirnment Plan Investment ID is " + E.Id.ToString();
            return View(E);
        }
        [HttpPost]
        public ActionResult CheckApplicationId8(int Id)
        {
            var typeData = EOP.GetEnhancePlan(Id);

            if (typeData == null)
            {
                TempData["Message"] = "Application ID not found.";
                return RedirectToAction("EnhancePlan");
            }

            // Same redirect pattern as the basic plan, here into ViewStatus9.
            return RedirectToAction("ViewStatus9", new { Id = Id });
        }
        public ActionResult ViewStatus9(int Id)
        {
            var typeData = EOP.GetEnhancePlan(Id);

            if (typeData == null)
            {
                ViewBag.Message = "Application ID not found.";
                return View("Error");
            }

            return View(typeData);
        }

        /// <summary>
        /// Handles the premium plan, with the same flow as the two plans above.
        /// </summary>
        PremiumOperation POP = new PremiumOperation();
        // GET: RetirnmentPlan
        public ActionResult PremiumPlan()
        {
            return View();
        }
        [HttpPost]
        public ActionResult PremiumPlan(PremiumPlans P)
        {
            POP.AddPremiumPlan(P);
            {
                if (P == null)
                    ViewBag.Message = "Error Occured";
                else
                    ViewBag.Message = "Form Submitted Successfully";
            }
            ViewBag.me = "Your Premium Retirnment Plan Investment ID is " + P.Id.ToString();
            return View(P);
        }
        [HttpPost]
        public ActionResult CheckApplicationId9(int Id)
        {
            var typeData = POP.GetPremiumPlan(Id);

            if (typeData == null)
            {
                TempData["Message"] = "Application ID not found.";
                return RedirectToAction("PremiumPlan");
            }

            return RedirectToAction("ViewStatus10", new { Id = Id });
        }
        public ActionResult ViewStatus10(int Id)
        {
            var typeData = POP.GetPremiumPlan(Id);

            if (typeData == null)
            {
                ViewBag.Message = "Application ID not found.";
                // The shared Error view shows the not-found text from ViewBag.
                return View("Error");
            }

            return View(typeData);
        }
    }
}
