using System.Web;
using System.Web.Mvc;

using priviNo.Models;

namespace priviNo.Controllers
{
    public partial class AllDetailsController : Controller
    {
        // A mailed OTP opens one page for one record. Session["OtpFor"] names the page and record that the OTP was sent for;
        // the right OTP is taken once and leaves them in Session["OtpPassed"], which the page checks. Three wrong tries use the OTP up.
        private void OtpSentFor(string page, object id)
        {
            Session["OtpFor"] = page + "/" + id;
            Session["OtpTries"] = 0;
        }

        private bool OtpTaken(string sentOtp, string enteredOtp, string page, object id)
        {
            if (sentOtp == null || Session["OtpFor"] as string != page + "/" + id)
            {
                return false;
            }
            if (enteredOtp != sentOtp)
            {
                Session["OtpTries"] = (int)Session["OtpTries"] + 1;
                if ((int)Session["OtpTries"] >= 3)
                {
                    Session.Remove("OtpFor");
                }
                return false;
            }
            Session.Remove("OtpFor");
            Session["OtpPassed"] = page + "/" + id;
            return true;
        }

        private bool OtpPassed(string page, object id)
        {
            return Session["OtpPassed"] as string == page + "/" + id;
        }
    }
}
