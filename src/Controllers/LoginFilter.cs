/*
 * Appends one line per login attempt to a text log before the action runs. The line marks the
 * attempt as successful or failed according to UserLoginController.isvaliduser.
 */
using priviNo.Models;
using System;
using System.Web;
using System.Web.Mvc;

namespace priviNo.Controllers
{
    public class LoginFilter : ActionFilterAttribute
    {
        // One login at a time writes the log: the file is opened for one writer only.
        private static readonly object LogLock = new object();

        public override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            lock (LogLock)
            using (System.IO.StreamWriter writeText = new System.IO.StreamWriter("D:\\Mivivio\\Sample1.txt", true))
            {
                // The filtered action must take a UserReg parameter named U. If none is bound, the
                // lookup or the cast throws before any line is written.
                UserReg U = (UserReg)filterContext.ActionParameters["U"];
                UserLoginController c = new UserLoginController();
                if (c.isvaliduser(U))
                {
                
                    writeText.WriteLine(U.Username + " Logged in successfully at the time " + DateTime.Now.ToString());
                }
                else
                {
                    writeText.WriteLine(U.Username + " Login Failed at the time " + DateTime.Now.ToString());
                }
                // Flush and Close write the line to disk while the lock is still held.
                writeText.Flush();
                writeText.Close();
            }
        }

    }
}
