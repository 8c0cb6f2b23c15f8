/*
 * Returns the menu-related views and a post action that refills the Menu cookie, with every action
 * going through the AksiyonKontrol attribute.
 */
using BraveNix.Helpers;
using System.IO;
using System.Web;
using System.Web.Mvc;

namespace BraveNix.Controllers
{
    [AksiyonKontrol]
    public class MenuController : Controller
    {
        private const string sifrelemebitesu = "CRYPTO_KEY_PLACEHOLDER";

        // GET: Menu
        public ActionResult Index()
        {
            return View();
        }

        public ActionResult Mikro()
        {
            return View();
        }

        public ActionResult SmartPOS()
        {
            return View();
        }

        public ActionResult FastSell()
        {
            return View();
        }

        public ActionResult Setup()
        {
            return View();
        }

        public ActionResult Settings()
        {
            return View();
        }

        [HttpPost]
        public JsonResult MenuSave(string SelectedMenu)
        {
            // The Menu cookie is rebuilt from the fourth line of F-Mobile.dll through Cry.Decrypt,
            // as at login.
            string fileName = HttpRuntime.AppDomainAppPath + "F-Mobile.dll";
            if (System.IO.File.Exists(fileName))
            {
                string data = Entity.Cry.Decrypt(System.IO.File.ReadAllLines(fileName)[3], sifrelemebitesu);
                Response.Cookies["Menu"].Value = data;
            }
            // The reply is "True" whether or not the file exists.
            return Json("True");
        }

    }
}
