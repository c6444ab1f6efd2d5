using System.Web;
using System.Web.Mvc;

using priviNo.Models;

namespace priviNo.Controllers
{
    public partial class AllDetailsController : Controller
    {
    }
}
