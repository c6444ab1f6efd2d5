/*
 * Serves pages that list, show, edit and delete bank account records and registered user records,
 * plus read-only views of deleted accounts. Every edit or delete runs in three steps. A GET action
 * finds the record, mails a six-digit code to its email, stores the code in Session["Otp"] and
 * calls OtpSentFor with the target action name and key. A VerifyOtp action then compares the typed
 * code, and the target GET and POST actions check OtpPassed for that same name and key before
 * showing or changing anything. Accounts and deleted accounts go through OBJ, users through obj,
 * and each change is committed with SaveChanges on the matching context.
 */
using priviNo.Models;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Net.Mail;
using System.Net;
using System.Security.Cryptography;
using System.Web;
using System.Web.Mvc;

namespace priviNo.Controllers
{
    public partial class AllDetailsController : Controller
    {
        /// <summary>
        /// Context for Accounts and DeletedAccounts, while obj serves UserReg. SaveChanges on one
        /// context commits only the changes it tracks, so each action saves through the context it
        /// read from.
        /// </summary>
        Tordaria_Project_Mivivio_BankingEntities3 OBJ = new Tordaria_Project_Mivivio_BankingEntities3();
        Tordaria_Project_Mivivio_BankingEntities obj = new Tordaria_Project_Mivivio_BankingEntities();
        public ActionResult AllViews()
        {
            return View();
        }
        public ActionResult AccountDetails()
        {
            return View(OBJ.Accounts.ToList());
        }
        public ActionResult EditAccount(int Id)
        {
            var user = OBJ.Accounts.FirstOrDefault(u => u.AccountId == Id);
            if (user == null)
            {
                return HttpNotFound();
            }
            // Mail is sent before the session is written, so if SendOtpToUser throws, the request
            // fails and neither Session["Otp"] nor OtpSentFor is reached for this account.
            string otp = GenerateOtp();
            SendOtpToUser(user.Email, otp);

            // The session holds a single code for all four flows, so starting another edit or
            // delete in the same session replaces this one.
            Session["Otp"] = otp;
            // The same name, "EditAccountDetails", and the same Id are passed to OtpTaken in
            // VerifyOtp3 and to OtpPassed in both EditAccountDetails actions.
            OtpSentFor("EditAccountDetails", Id);
            return RedirectToAction("VerifyOtp3", new { Id = Id });
        }
        public ActionResult VerifyOtp3(int Id)
        {
            ViewBag.Id = Id;
            return View();
        }
        [HttpPost]
        public ActionResult VerifyOtp3(int Id, string enteredOtp)
        {
            // The null-conditional turns a missing session entry into a null string, which is
            // passed to OtpTaken unchanged.
            var sessionOtp = Session["Otp"]?.ToString();
            if (OtpTaken(sessionOtp, enteredOtp, "EditAccountDetails", Id))
            {
                return RedirectToAction("EditAccountDetails", new { Id = Id });
            }
            else
            {
                // The Id is put back in ViewBag so the re-shown view has it again, as the GET
                // action supplies it.
                ViewBag.ErrorMessage = "Invalid OTP. Please try again.";
                ViewBag.Id = Id;
                return View();
            }
        }
        public ActionResult EditAccountDetails(int Id)
        {
            // This is checked on GET as well as on POST, so opening this URL directly returns 403
            // whenever OtpPassed is false for this Id.
            if (!OtpPassed("EditAccountDetails", Id))
            {
                return new HttpStatusCodeResult(HttpStatusCode.Forbidden);
            }
            var user = OBJ.Accounts.FirstOrDefault(u => u.AccountId == Id);


            if (user == null)
            {
                return HttpNotFound();
            }
            return View(user);
        }

        [HttpPost]
        public ActionResult EditAccountDetails([Bind] Accounts A)
        {
            // The key comes from the posted form, so the check runs against the Id being saved
            // rather than the one in the URL.
            if (!OtpPassed("EditAccountDetails", A.AccountId))
            {
                return new HttpStatusCodeResult(HttpStatusCode.Forbidden);
            }

            Accounts accounts = OBJ.Accounts.Find(A.AccountId);
            if (accounts == null)
            {
                return HttpNotFound();
            }
            // With invalid model state nothing is copied or saved, and the stored record is shown
            // again unchanged.
            if (ModelState.IsValid)
            {
                // Every bound field, CreatedAt included, is overwritten from the form. Assigning
                // AccountId again leaves it equal to the key Find used.
                accounts.AccountId = A.AccountId;
                accounts.AccountNumber = A.AccountNumber;
                accounts.Email = A.Email;
                accounts.FirstName = A.FirstName;
                accounts.LastName = A.LastName;
                accounts.PhoneNumber = A.PhoneNumber;
                accounts.Addres = A.Addres;
                accounts.City = A.City;
                accounts.States = A.States;
                accounts.Country = A.Country;
                accounts.CreatedAt = A.CreatedAt;
          

                OBJ.SaveChanges();
                ViewBag.Message = "Account Updated";

            }

            return View(accounts);
        }
        public ActionResult ViewAccount(int Id)
        {
            // Find returns null for an unknown Id, so the view then gets a null model instead of a
            // 404.
            return View(OBJ.Accounts.Find(Id));
        }
        public ActionResult DeleteAccount(int Id)
        {
            var user = OBJ.Accounts.FirstOrDefault(u => u.AccountId == Id);
            if (user == null)
            {
                return HttpNotFound();
            }
            // As in EditAccount, a mail failure stops the request before the code is stored.
            string otp = GenerateOtp();
            SendOtpToUser(user.Email, otp);

            Session["Otp"] = otp;
            OtpSentFor("DeleteAccDetails", Id);
            return RedirectToAction("VerifyOtp4", new { Id = Id });
        }
        public ActionResult VerifyOtp4(int Id)
        {
            ViewBag.Id = Id;
            return View();
        }
        [HttpPost]
        public ActionResult VerifyOtp4(int Id, string enteredOtp)
        {
            var sessionOtp = Session["Otp"]?.ToString();
            if (OtpTaken(sessionOtp, enteredOtp, "DeleteAccDetails", Id))
            {
                return RedirectToAction("DeleteAccDetails", new { Id = Id });
            }
            else
            {
                ViewBag.ErrorMessage = "Invalid OTP. Please try again.";
                ViewBag.Id = Id;
                return View();
            }
        }

        public ActionResult DeleteAccDetails(int Id) 
        {
            if (!OtpPassed("DeleteAccDetails", Id))
            {
                return new HttpStatusCodeResult(HttpStatusCode.Forbidden);
            }
            var user = OBJ.Accounts.FirstOrDefault(u => u.AccountId == Id);
            if (user == null)
            {
                return HttpNotFound();
            }
            return View(user);
        }

        [HttpPost]
        public ActionResult DeleteAccDetails(Accounts A)
        {
            // The key is taken from the posted model, so it must match the Id that VerifyOtp4
            // accepted.
            if (!OtpPassed("DeleteAccDetails", A.AccountId))
            {
                return new HttpStatusCodeResult(HttpStatusCode.Forbidden);
            }

            Accounts a = OBJ.Accounts.Find(A.AccountId);
            if (a == null)
            {
                return HttpNotFound();
            }
            OBJ.Accounts.Remove(a);
            OBJ.SaveChanges();
            ViewBag.Message = "Account Deleted Successfully";
            // The posted model is returned because the tracked entity has just been removed.
            return View(A);
        }
        public ActionResult AllUser()
        {
            return View(obj.UserReg.ToList());
        }
        public ActionResult ViewUser(string username)
        {
            // UserReg is looked up by Username, so Find takes the name string. An unknown name
            // gives a null model.
            return View(obj.UserReg.Find(username));
        }
        /// <summary>
        /// Code entry for the edit-user flow started by EditUser. The delete-user flow uses
        /// VerifyOtp2 instead.
        /// </summary>
        public ActionResult VerifyOtp(string username )
        {
            ViewBag.Username = username;
            return View();
        }
        [HttpPost]
        public ActionResult VerifyOtp(string username, string enteredOtp)
        {
            var sessionOtp = Session["Otp"]?.ToString();
            // The edit-user flow is checked under the name "EditUserDetails", the same string
            // EditUser passes to OtpSentFor.
            if (OtpTaken(sessionOtp, enteredOtp, "EditUserDetails", username))
            {
                return RedirectToAction("EditUserDetails", new { username = username });
            }
            else
            {
                ViewBag.ErrorMessage = "Invalid OTP. Please try again.";
                ViewBag.Username = username;
                return View();
            }
        }
        public ActionResult EditUserDetails(string username)
        {
            if (!OtpPassed("EditUserDetails", username))
            {
                return new HttpStatusCodeResult(HttpStatusCode.Forbidden);
            }


            var user = obj.UserReg.FirstOrDefault(u => u.Username == username);


            if (user == null)
            {
                return HttpNotFound();
            }
            return View(user);
        }
        [HttpPost]
        public ActionResult EditUserDetails([Bind] UserReg U)
        {
            if (!OtpPassed("EditUserDetails", U.Username))
            {
                return new HttpStatusCodeResult(HttpStatusCode.Forbidden);
            }

            // The stored record is found by the posted Username, which is the lookup key and is
            // never changed here.
            UserReg userReg = obj.UserReg.Find(U.Username);
            if (userReg == null)
            {
                return HttpNotFound();
            }
            if (ModelState.IsValid)
            {
                // Only these five fields replace the stored ones, so an omitted or empty form
                // field overwrites the stored value.
                userReg.Passwords = U.Passwords;
                userReg.Mobile = U.Mobile;
                userReg.Email = U.Email;
                userReg.DOB = U.DOB;
                userReg.Address = U.Address;


                obj.SaveChanges();
                ViewBag.Message = "User Details Updated";

            }

            return View(userReg);
        }
      
        /// <summary>
        /// Builds the code from four cryptographically random bytes read as an unsigned int. The
        /// modulo keeps the offset in 0..899998, giving 100000..999998, so the result always has
        /// six digits. For example, an int of 1,000,000 leaves 100,001 and yields "200001".
        /// </summary>
        private string GenerateOtp()
        {

            using (RandomNumberGenerator rand = RandomNumberGenerator.Create())
            {
                byte[] bytes = new byte[4];
                rand.GetBytes(bytes);
                return (100000 + BitConverter.ToUInt32(bytes, 0) % 899999).ToString();
            }
        }

        private void SendOtpToUser(string email, string otp)
        {

            string smtpUsername = "otp-sender@bank.example"; // Your email address
            string smtpPassword = ConfigurationManager.AppSettings["OtpMailPassword"]; // Your email password, a setting of Web.config

            // The parameterless client takes its host and port from the application's mail
            // configuration, and only the credentials are set here.
            using (SmtpClient smtpClient = new SmtpClient())
            {
                smtpClient.Credentials = new NetworkCredential(smtpUsername, smtpPassword);

                MailMessage mailMessage = new MailMessage
                {
                    From = new MailAddress(smtpUsername),
                    Subject = "Your OTP Code",
                    Body = $"Your OTP code is: {otp}",
                    IsBodyHtml = false,
                };
                mailMessage.To.Add(email);

                // Failures are written to the console and rethrown, so the calling action ends
                // before it stores the code or calls OtpSentFor.
                try
                {
                    smtpClient.Send(mailMessage);
                }
                catch (Exception ex)
                {
                    Console.WriteLine($"Error sending OTP email: {ex.Message}");
                    throw;
                }
            }
        }
        /// <summary>
        /// Starts the edit-user flow, and VerifyOtp then checks the code under "EditUserDetails".
        /// </summary>
        public ActionResult EditUser(string username)
        {
            var user = obj.UserReg.Find(username);
            if (user == null)
            {
                return HttpNotFound();
            }
            string otp = GenerateOtp();
            SendOtpToUser(user.Email, otp);

            Session["Otp"] = otp;

            OtpSentFor("EditUserDetails", username);
            return RedirectToAction("VerifyOtp", new { username = username });
        }
        /// <summary>
        /// Code entry for the delete-user flow started by DeleteUser.
        /// </summary>
        public ActionResult VerifyOtp2( string username)
        {
            ViewBag.Username = username;
            return View();
        }
        [HttpPost]
        public ActionResult VerifyOtp2(string username, string enteredOtp)
        {
            var sessionOtp = Session["Otp"]?.ToString();
            // Checked under "DeleteUserDetails", the name DeleteUser passes to OtpSentFor, so a
            // code from another flow's mark is not matched here.
            if (OtpTaken(sessionOtp, enteredOtp, "DeleteUserDetails", username))
            {
                return RedirectToAction("DeleteUserDetails", new { username = username });
            }
            else
            {
                ViewBag.ErrorMessage = "Invalid OTP. Please try again.";
                ViewBag.Username = username;
                return View();
            }
        }
        public ActionResult DeleteUser(string username) 
        {
            var user = obj.UserReg.Find(username);
            if (user == null)
            {
                return HttpNotFound();
            }

            string otp = GenerateOtp();
            SendOtpToUser(user.Email, otp);

            Session["Otp"] = otp;
            // This is the same name and key that DeleteUserDetails later checks with OtpPassed.
            OtpSentFor("DeleteUserDetails", username);
            return RedirectToAction("VerifyOtp2", new { username = username });
        }
        public ActionResult DeleteUserDetails(string username)
        {
            if (!OtpPassed("DeleteUserDetails", username))
            {
                return new HttpStatusCodeResult(HttpStatusCode.Forbidden);
            }

            var user = obj.UserReg.FirstOrDefault(u => u.Username == username);


            if (user == null)
            {
                return HttpNotFound();
            }
            return View(user);
        }

        [HttpPost]
        public ActionResult DeleteUserDetails(UserReg U)
        {
            // The key comes from the posted model, so removal is refused unless OtpPassed holds
            // for that Username.
            if (!OtpPassed("DeleteUserDetails", U.Username))
            {
                return new HttpStatusCodeResult(HttpStatusCode.Forbidden);
            }
            UserReg userReg = obj.UserReg.Find(U.Username);
            if (userReg == null)
            {
                return HttpNotFound();
            }
            obj.UserReg.Remove(userReg);
            obj.SaveChanges();
            ViewBag.Message = "User Details Deleted Successfully";
            // The posted model is returned because the tracked record has been removed.
            return View(U);
        }

        public ActionResult AllDeleteAccountDetails()
        {

            // Lists the DeletedAccounts set. DeleteAccDetails removes from Accounts without
            // writing to this set.
            return View(OBJ.DeletedAccounts.ToList());
        }

        public ActionResult ViewDeleteAccount( int Id)
        {
            return View(OBJ.DeletedAccounts.Find(Id));
        }

        public ActionResult DeleteAccountDetails(int Id) 
        {
            // Only displays the deleted record. No removal or save happens here, and no code is
            // required.
            return View(OBJ.DeletedAccounts.Find(Id));
        }
    }
}
