/*
 * Handles mutual fund, stock and bond investment applications: users submit them and later look
 * them up by ID. Each kind has the same set of actions, and all of them share one context field. A
 * GET shows the form, and a POST validates the model, saves it and reports its ID. A lookup POST
 * checks that the ID exists and redirects to a status action, which loads the record and displays
 * it. The context lasts as long as the controller and is released in Dispose.
 */
using System.Linq;
using System.Web;
using System.Web.Mvc;
using priviNo.Models;

namespace priviNo.Controllers
{
    public class InvestmentController : Controller
    {
        /// <summary>
        /// Created with the controller, used by every action, and disposed in Dispose below.
        /// </summary>
        Tordaria_Project_Mivivio_BankingEntities12 Investment = new Tordaria_Project_Mivivio_BankingEntities12();
        
        [HttpGet]
        public ActionResult MutualFund()
        {
            return View();
        }
      

        [HttpPost]
        public ActionResult MutualFund(MutualFundInvestments M)
        {
            // On invalid input nothing is saved, and the form view is returned with no messages
            // set.
            if (ModelState.IsValid)
            {
                Investment.MutualFundInvestments.Add(M);
                Investment.SaveChanges();
                // Id is read after SaveChanges, so the message can carry a key that the save
                // itself filled in.
                ViewBag.me = "Your Mutual Fund Investment ID is " + M.Id;
                ViewBag.Message = "Application for MutualFund Apply Successfully";
            }
            return View();
        }

        [HttpPost]
        public ActionResult CheckApplicationId4(int Id)
        {
            
            // FirstOrDefault gives null rather than throwing when no row has this Id.
            var application = Investment.MutualFundInvestments.FirstOrDefault(h => h.Id == Id);
            if (application == null)
            {
                // TempData survives the redirect, so the form view can show this message on the
                // next request.
                TempData["Message"] = "ID not found.";
                return RedirectToAction("MutualFund");
            }

            // Redirecting gives the status page its own GET request, with Id passed as a route or
            // query value.
            return RedirectToAction("ViewStatus5", new { Id = Id });
        }

        public ActionResult ViewStatus5(int Id)
        {
            // The lookup is repeated because this action can be requested directly without going
            // through CheckApplicationId4.
            var application = Investment.MutualFundInvestments.FirstOrDefault(h => h.Id == Id);

            if (application == null)
            {
                ViewBag.Message = "Application ID not found.";
                return View("Error");
            }

            return View(application);
        }
       

        public ActionResult StockInvestments()
        {
            return View();
        }

        [HttpPost]
        public ActionResult StockInvestments(StockInvestments S)
        {
            // Same save-and-report flow as the mutual fund POST, but writes to the
            // StockInvestments set.
            if (ModelState.IsValid)
            {
                Investment.StockInvestments.Add(S);
                Investment.SaveChanges();
                ViewBag.me = "Your Stock Investment ID is " + S.Id;
                ViewBag.Message = "Application for StockInvestment Apply Successfully";
            }
            return View();
        }


        [HttpPost]
        public ActionResult CheckApplicationId5(int Id)
        {

            var application = Investment.StockInvestments.FirstOrDefault(h => h.Id == Id);
            if (application == null)
            {
                TempData["Message"] = "ID not found.";
                return RedirectToAction("StockInvestments");
            }

            // Unlike the other lookups, a miss here sends the user back to the stock form.
            return RedirectToAction("ViewStatus6", new { Id = Id });
        }

        public ActionResult ViewStatus6(int Id)
        {
            var application = Investment.StockInvestments.FirstOrDefault(h => h.Id == Id);

            if (application == null)
            {
                ViewBag.Message = "Application ID not found.";
                return View("Error");
            }

            return View(application);
        }



        public ActionResult BondInvestments()
        {
            return View();
        }

        [HttpPost]
        public ActionResult BondInvestments(BondInvestments B)
        {
            // Same save-and-report flow, but writes to the BondInvestments set.
            if (ModelState.IsValid)
            {
                Investment.BondInvestments.Add(B);
                Investment.SaveChanges();
                ViewBag.me = "Your Bond Investment ID is " + B.Id;
                ViewBag.Message = "Application for BondInvestment Apply Successfully";
            }
            return View();
        }


        [HttpPost]
        public ActionResult CheckApplicationId6(int Id)
        {

            var application = Investment.BondInvestments.FirstOrDefault(h => h.Id == Id);
            if (application == null)
            {
                TempData["Message"] = "ID not found.";
                return RedirectToAction("BondInvestments");
            }

            return RedirectToAction("ViewStatus7", new { Id = Id });
        }

        public ActionResult ViewStatus7(int Id)
        {
            var application = Investment.BondInvestments.FirstOrDefault(h => h.Id == Id);

            if (application == null)
            {
                ViewBag.Message = "Application ID not found.";
                return View("Error");
            }

            return View(application);
        }

        protected override void Dispose(bool disposing)
        {
            // The context is disposed only on explicit disposal, and base.Dispose runs in both
            // cases.
            if (disposing)
            {
                Investment.Dispose();
            }
            base.Dispose(disposing);
        }



    }
}
