/*
 * Shows the login page and checks posted credentials against the user table. Login finds the user
 * whose kod equals the username, runs that user's stored sifre through Cry.Decrypt with the shared
 * key and compares the result with the posted password. On a match it sets the un and pw cookies
 * from Cry.Encrypt. When F-Mobile.dll exists in the application root, it also fills the Menu
 * cookie from that file. The reply is "True" on success and "False" for an unknown user or a wrong
 * password.
 */
using BraveNix.Entity;
using BraveNix.Models;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace BraveNix.Controllers
{
    public class LoginController : Controller
    {
        private const string sifrelemebitesu = "CRYPTO_KEY_PLACEHOLDER";

        public ActionResult Index()
        {
            return View();
        }

        [HttpPost]
        public JsonResult Login(string username, string password)
        {
            using (var db = new MobileContext())
            {
                mdlUser User = db.User.Where(x => x.kod == username).FirstOrDefault();
                if (User != null)
                {
                    if (Entity.Cry.Decrypt(User.sifre, sifrelemebitesu) == password)
                    {
                        // HomeController.DBCheck decrypts this un cookie to find the user's
                        // startform.
                        Response.Cookies["un"].Value = Entity.Cry.Encrypt(username, sifrelemebitesu);
                        Response.Cookies["pw"].Value = Entity.Cry.Encrypt(password, sifrelemebitesu);
                        string fileName = HttpRuntime.AppDomainAppPath + "F-Mobile.dll";
                        if (System.IO.File.Exists(fileName))
                        {
                            // Index 3 is the fourth line of the file, and a file with fewer lines
                            // throws IndexOutOfRangeException.
                            string data = Cry.Decrypt(System.IO.File.ReadAllLines(fileName)[3], sifrelemebitesu);
                            Response.Cookies["Menu"].Value = data;
                        }
                        return Json("True");
                    }
                    else
                    {
                        return Json("False");
                    }
                }
                else
                {
                    return Json("False");
                }
                
            }

        }
    }
}
