/*
 * Takes home loan applications, saves them through the controller's data context, and looks an
 * application up by its ID. A valid posted application is saved, its ID is shown, and an empty
 * form comes back. A lookup goes through CheckApplicationId, which redirects to ViewStatus when
 * the ID exists or back to Index with a message when it does not.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using priviNo.Models;

namespace priviNo.Controllers
{
    public class HomeLoanController : Controller
    {
        private Tordaria_Project_Mivivio_BankingEntities1 OBJ = new Tordaria_Project_Mivivio_BankingEntities1();

        // GET: HomeLoan
        public ActionResult Index()
        {
            return View();
        }

        // POST: HomeLoan
        [HttpPost]
        public ActionResult Index(HomeLoan H)
        {
            if (ModelState.IsValid)
            {
                OBJ.HomeLoan.Add(H);
                OBJ.SaveChanges();
                ViewBag.Message = "Loan successfully applied.";
                // The ID is read after SaveChanges, so any value the store assigns on insert
                // appears in the message.
                ViewBag.me = "Your Loan ID is " + H.Application_id.ToString();
                
                // Without this, the HTML helpers would refill the new empty model's fields from
                // the posted values.
                ModelState.Clear();
                return View(new HomeLoan());
            }

            return View(H);
        }

        [HttpPost]
        public ActionResult CheckApplicationId(int applicationId)
        {
            var loan = OBJ.HomeLoan.FirstOrDefault(h => h.Application_id == applicationId);
            if (loan == null)
            {
                // TempData keeps the message across the redirect to Index.
                TempData["Message"] = "Application ID not found.";
                return RedirectToAction("Index");
            }

            return RedirectToAction("ViewStatus", new { applicationId = applicationId });
        }

        // GET: HomeLoan/ViewStatus
        public ActionResult ViewStatus(int applicationId)
        {
            // The query runs again here because ViewStatus can also be requested directly with any
            // ID.
            var loan = OBJ.HomeLoan.FirstOrDefault(h => h.Application_id == applicationId);
            if (loan == null)
            {
                ViewBag.Message = "Application ID not found.";
                return View("Error");
            }
            return View(loan);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                OBJ.Dispose();
            }
            base.Dispose(disposing);
        }


    }
}
