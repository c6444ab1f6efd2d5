/*
 * Handles the login form: the GET action returns an empty model, and the POST action looks up the
 * account by username, refuses sign-in while a failure block is active, checks the credentials,
 * then resets or raises the failure counter and emails the account holder. Both actions and the
 * helpers share one entity context, so counter changes on the loaded row are saved through it.
 */
using System;
using System.Configuration;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.Security;
using System.Net.Mail;
using priviNo.Models;

namespace priviNo.Controllers
{
    public class UserLoginController : Controller
    {
        /// <summary>
        /// Rows loaded through this context are tracked, so setting fields on them and calling
        /// SaveChanges writes those changes back.
        /// </summary>
        Tordaria_Project_Mivivio_BankingEntities objdb = new Tordaria_Project_Mivivio_BankingEntities();

        // GET: UserLogin
        public ActionResult ULogin()
        {
            // An empty model gives the view blank fields to bind.
            UserReg u = new UserReg();
            return View(u);
        }

        [HttpPost, LoginFilter]
        public ActionResult ULogin(string C1, UserReg U)
        {
            // Matches on username only and yields null when no row has it.
            var U1 = objdb.UserReg.FirstOrDefault(u => u.Username == U.Username);

            if (U1 != null)
            {
                // Check if the account is blocked
                if (U1.FailedLoginAttempts >= 3 && U1.LastFailedLogin != null && DateTime.Now < U1.LastFailedLogin.Value.AddHours(24))
                {
                    // Send email notification about account blocked
                    SendAccountBlockedNotification(U1.Email);

                    ViewBag.Message = "Your account is temporarily blocked due to multiple failed login attempts. Please try again after 24 hours.";
                    // The block check runs before the credentials, so even a correct password is
                    // refused; e.g. a third failure at 10:00 refuses every attempt until 10:00 the
                    // next day.
                    return View(U);
                }

                // Check login credentials
                if (isvaliduser(U))
                {
                    // Reset failed login attempts on successful login
                    U1.FailedLoginAttempts = 0;
                    U1.LastFailedLogin = null;
                    objdb.SaveChanges();

                    // C1 decides whether the auth cookie is persistent; "true" gives a persistent
                    // cookie, and a null C1 gives false.
                    FormsAuthentication.RedirectFromLoginPage(U.Username, Convert.ToBoolean(C1));
                    return RedirectToAction("ContentPage", "Home");
                }
                else
                {
                    // Increase failed login attempts, counting anew once a block has run out
                    if (U1.FailedLoginAttempts >= 3)
                    {
                        // A count still at 3 here means the 24-hour window has passed, so counting
                        // restarts: 3 becomes 0, then 1, and three fresh failures are needed to
                        // block again.
                        U1.FailedLoginAttempts = 0;
                    }
                    // From 2 this reaches 3, and with the timestamp below it starts the 24-hour
                    // block on the next request.
                    U1.FailedLoginAttempts = U1.FailedLoginAttempts + 1;
                    U1.LastFailedLogin = DateTime.Now;
                    objdb.SaveChanges();

                    // Send email notification about login attempt
                    SendLoginAttemptNotification(U.Username);

                    // The message matches the unknown-username case, so the reply does not show
                    // which part was wrong.
                    ViewBag.Message = "Invalid Username/Password";
                    return View(U);
                }
            }
            else
            {
                ViewBag.Message = "Invalid Username/Password";
                return View(U);
            }
        }

        // Send email notification about account blocked
        private void SendAccountBlockedNotification(string email)
        {
            string subject = "Account Blocked Notification";
            string body = "Dear user, your account has been temporarily blocked due to multiple failed login attempts. Please try again after 24 hours.";
            using (SmtpClient smtpClient = new SmtpClient())
            {
                // The parameterless SmtpClient takes host and port from the application's mail
                // settings; the password comes from the NoReplyMailPassword app setting.
                smtpClient.Credentials = new System.Net.NetworkCredential("noreply@mail.example", ConfigurationManager.AppSettings["NoReplyMailPassword"]);
                MailMessage mailMessage = new MailMessage("noreply@mail.example", email, subject, body);
                smtpClient.Send(mailMessage);
            }
        }

        // Send email notification about login attempt
        private void SendLoginAttemptNotification(string username)
        {
            // The account is looked up again by username, and no mail is sent if none matches.
            var user = objdb.UserReg.FirstOrDefault(u => u.Username == username);
            if (user != null)
            {
                string email = user.Email;
                string subject = "Login Attempt Notification";
                string body = "Dear user, someone tried to log in to your account with the username " + username + ". If this was not you, please secure your account.";
                using (SmtpClient smtpClient = new SmtpClient())
                {
                    smtpClient.Credentials = new System.Net.NetworkCredential("noreply@mail.example", ConfigurationManager.AppSettings["NoReplyMailPassword"]);
                    MailMessage mailMessage = new MailMessage("noreply@mail.example", email, subject, body);
                    smtpClient.Send(mailMessage);
                }
            }
        }

        [NonAction]
        public bool isvaliduser(UserReg usr)
        {
            // Both username and stored password must match exactly; Any is true when at least one
            // row qualifies.
            var v = objdb.UserReg.Where(U => U.Username.Equals(usr.Username) && U.Passwords.Equals(usr.Passwords));
            return v.Any();
        }
    }
}
