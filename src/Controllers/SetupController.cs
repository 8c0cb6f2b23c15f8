/*
 * Serves the licence page that the gate sends protected pages to.
 */
using System.Web.Mvc;

namespace BraveNix.Controllers
{
    public class SetupController : Controller
    {
        // GET: Setup/License
        public ActionResult License()
        {
            return View();
        }
    }
}
