using System.Web.Mvc;

namespace priviNo.Controllers
{
    public class AdminLoginController : Controller
    {
    }
}
