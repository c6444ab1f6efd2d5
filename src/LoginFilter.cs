using priviNo.Models;
using System;
using System.Web;
using System.Web.Mvc;

namespace priviNo.Controllers
{
    public class LoginFilter : ActionFilterAttribute
    {
        public override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            System.IO.StreamWriter writeText = new System.IO.StreamWriter("D:\\Mivivio\\Sample1.txt", true);
           
            UserReg U = (UserReg)filterContext.ActionParameters["U"];
            UserLoginController c = new UserLoginController();
            AdminLoginController id=new AdminLoginController();
            if (c.isvaliduser(U))
            {
                
                writeText.WriteLine(U.Username + " Logged in successfully at the time " + DateTime.Now.ToString());
            }
            else
            {
                writeText.WriteLine(U.Username + " Login Failed at the time " + DateTime.Now.ToString());
            }
            writeText.Flush();
            writeText.Close();
        }

    }
}
