/*
 * Serves the public pages, the login and content pages that require an authenticated user, and
 * sign-up, which stores a new user through the controller's data context. Signup and CheckUsername
 * both test whether a username is already stored. The form can check a name before it is posted,
 * and the server checks it again on submit.
 */
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Security.Cryptography;

namespace priviNo.Controllers
{
    public class HomeController : Controller
    {
        /// <summary>
        /// Used by the user queries and the insert, and released in Dispose.
        /// </summary>
        priviNo.Models.Tordaria_Project_Mivivio_BankingEntities obj = new priviNo.Models.Tordaria_Project_Mivivio_BankingEntities();

        public ActionResult HomePage()
        {
            return View();
        }
        [Authorize]
        public ActionResult AdminLogin()
        {
            return View();
        }

        [Authorize]
        [HttpPost]
        public ActionResult AdminLogin(int Id)
        {
            return View();
        }

        [Authorize]
        public ActionResult UserLogin()
        {
            return View();
        }
        [HttpPost]
        [Authorize]
        public ActionResult UserLogin(int Id)
        {
            return View();
        }

        [HttpGet]
        public ActionResult Signup()
        {
            return View();
        }
        [HttpPost]
        public ActionResult Signup(priviNo.Models.UserReg U)
        {
            // A taken name becomes an error on the Username field, which makes ModelState invalid.
            // The record is then not saved and the form is shown again with the message.
            if (obj.UserReg.Any(user => user.Username == U.Username))
            {
                ModelState.AddModelError("Username", "This username is already taken Please Enter Another Username.");

            }

            if (ModelState.IsValid)
            {
                obj.UserReg.Add(U);
                obj.SaveChanges();
                ViewBag.Message = "Register Successful";
                return RedirectToAction("ContentPage");


            }
            return View(U);
        }
        public JsonResult CheckUsername(string username)
        {
            // The JSON value is true only when no stored user has this name, so true means the
            // name is free.
            bool exists = obj.UserReg.Any(u => u.Username == username);
            return Json(!exists);
        }

        [Authorize]
        public ActionResult ContentPage()
        {
            return View();
        }

        public ActionResult ViewPlans()
        {
            return View();
        }
        public ActionResult RetirnmentPlan()
        {
            return View();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                obj.Dispose();
            }
            base.Dispose(disposing);
        }

    }
}
