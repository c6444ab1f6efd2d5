/*
 * Takes applications for car, education, personal and business loans and shows their stored
 * status. Each loan kind follows the same path. A GET shows the blank form, and a POST validates
 * the entity and inserts it through the shared context. A CheckApplicationId action looks up an ID
 * and redirects, and a ViewStatus action loads that row again for display. The context lives as
 * long as the controller instance and is released in Dispose.
 */
using priviNo.Models;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace priviNo.Controllers
{ 
    public class LoansController : Controller
    {
        /// <summary>
        /// There is one context per controller instance, and every action on this instance reads
        /// and writes through it.
        /// </summary>
        Tordaria_Project_Mivivio_BankingEntities10 OBJDb= new Tordaria_Project_Mivivio_BankingEntities10();
        public ActionResult Carloan()
        {
           return View();
        }
        [HttpPost]
        public ActionResult Carloan(CarLoan C)
        {
            // When validation fails, nothing is saved and the form is shown again with the posted
            // values and their errors.
            if (!ModelState.IsValid)
            {
                return View(C);
            }
            // Add only stages the row and SaveChanges writes it. LoanID is read afterward, so a
            // key the database assigns on insert is already set on C.
            OBJDb.CarLoan.Add(C);
            OBJDb.SaveChanges();
            ViewBag.Message = "Application for CarLoan Apply successfully ";
            ViewBag.me = "Your Loan ID is "+C.LoanID.ToString();
            // On success the same view is returned instead of a redirect, so the posted values
            // stay in the form beside both messages.
            return View(C);
        }
        [HttpPost]
        public ActionResult CheckApplicationId(int LoanID)
        {
            // FirstOrDefault gives null when no row has this ID. For example, ID 42 with no row
            // sends the user back to the car loan form, while a matching row redirects to
            // ViewStatus1 carrying LoanID=42.
            var result = OBJDb.CarLoan.FirstOrDefault(h => h.LoanID == LoanID);
            if (result is null)
            {
                // Unlike ViewBag, TempData survives the redirect, so the form action's view can
                // still read this message.
                TempData["Message"] = "Application ID not found.";
                return RedirectToAction("Carloan");
            }
            return RedirectToAction("ViewStatus1", new { LoanID });

        }
        public ActionResult ViewStatus1(int LoanID)
        {
            // The row is queried again because this action can also be requested directly with any
            // ID, not only after the check above.
            var result = OBJDb.CarLoan.FirstOrDefault(h => h.LoanID == LoanID);
            if (result is null)
            {
                ViewBag.Message = "Application ID not found.";
                // An unknown ID renders the Error view, so the status view is only ever given a
                // row that was found.
                return View("Error");
            }
            return View(result);
        }

        public ActionResult EducationLoan()
        {
            return View();
        }
        [HttpPost]
        public ActionResult EducationLoan(EducationLoan E)
        {
            if (!ModelState.IsValid)
            {
                return View(E);
            }
            OBJDb.EducationLoan.Add(E);
            OBJDb.SaveChanges();
            ViewBag.Message = "Application for EducationLoan Apply Successfully ";
            ViewBag.me = "Your Loan ID is " +E.LoanID.ToString();
            return View(E);
        }
        [HttpPost]
        public ActionResult CheckApplicationId1(int LoanID)
        {
            // The education, personal and business checks differ only in table and targets. A miss
            // returns to that loan kind's form with the message in TempData.
            var result = OBJDb.EducationLoan.FirstOrDefault(h => h.LoanID == LoanID);
            if (result is null)
            {
                TempData["Message"] = "Application ID not found.";
                return RedirectToAction("EducationLoan");
            }
            return RedirectToAction("ViewStatus2",new {LoanID});

        }
        public ActionResult ViewStatus2(int LoanID)
        {
            var result = OBJDb.EducationLoan.FirstOrDefault(h => h.LoanID == LoanID);
            if (result is null)
            {
                ViewBag.Message = "Application ID not found.";
                return View("Error");
            }
            return View(result);
        }
        public ActionResult PersonalLoan()
        {
            return View();
        }
        [HttpPost]
        public ActionResult PersonalLoan(PersonalLoan P)
        {
            if (!ModelState.IsValid)
            {
                return View(P);
            }
            OBJDb.PersonalLoan.Add(P);
            OBJDb.SaveChanges();
            ViewBag.Message = "Application for PersonalLoan Apply Successfully";
            ViewBag.me = "Your Loan ID is "+P.LoanID.ToString();
            return View(P);
        }
        [HttpPost]
        public ActionResult CheckApplicationId2(int LoanID)
        {
            var result = OBJDb.PersonalLoan.FirstOrDefault(h => h.LoanID == LoanID);
            if (result is null)
            {
                TempData["Message"] = "Application ID not found.";
                return RedirectToAction("PersonalLoan");
            }
            return RedirectToAction("ViewStatus3", new { LoanID });

        }
        public ActionResult ViewStatus3(int LoanID)
        {
            var result = OBJDb.PersonalLoan.FirstOrDefault(h => h.LoanID == LoanID);
            if (result is null)
            {
                ViewBag.Message = "Application ID not found.";
                return View("Error");
            }
            return View(result);
        }


        /// <summary>
        /// CheckApplicationId3 redirects to this action name on a miss, so renaming it means
        /// changing that redirect too.
        /// </summary>
        public ActionResult BuissnessLoan()
        {
            return View();
        }
        [HttpPost]
        public ActionResult BuissnessLoan(BusinessLoan B)
        {
            if (!ModelState.IsValid)
            {
                return View(B);
            }
            OBJDb.BusinessLoan.Add(B);
            OBJDb.SaveChanges();
            ViewBag.Message = "Application for BuissnessLoan Apply Successfully";
            ViewBag.me = "Your Loan ID is "+B.LoanID.ToString();
            return View(B);
        }
        [HttpPost]
        public ActionResult CheckApplicationId3(int LoanID)
        {
            var result = OBJDb.BusinessLoan.FirstOrDefault(h => h.LoanID == LoanID);
            if (result is null)
            {
                TempData["Message"] = "Application ID not found.";
                return RedirectToAction("BuissnessLoan");
            }
            return RedirectToAction("ViewStatus4", new { LoanID });
        }
        public ActionResult ViewStatus4(int LoanID)
        {
           var result = OBJDb.BusinessLoan.FirstOrDefault(h => h.LoanID == LoanID);
            if (result is null)
            {
                ViewBag.Message = "Application ID not found.";
                return View("Error");
            }
            return View(result);
        }

        /// <summary>
        /// The context is disposed only when disposing is true, and this happens before the base
        /// class cleans up.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                OBJDb.Dispose();
            }
            base.Dispose(disposing);
        }
    }
    
}
