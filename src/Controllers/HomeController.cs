/*
 * Serves the start page and a JSON check of whether the application's database exists on the SQL
 * Server named by the FConnection connection string. DBCheck first passes the "un" cookie through
 * Cry.Decrypt with the shared key and looks up that user's startform. It then opens a connection
 * to master on the same server and counts the sys.databases rows named SqlHelper.DBName(). The
 * reply is "False" when the count is zero, otherwise "True" followed by the startform, which stays
 * empty when there is no cookie, no matching user or no stored value.
 */
using BraveNix.Entity;
using BraveNix.Helpers;
using BraveNix.Models;
using Npgsql;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace BraveNix.Controllers
{
    public class HomeController : Controller
    {
        private const string sifrelemebitesu = "CRYPTO_KEY_PLACEHOLDER";

        public ActionResult Index()
        {
            Cry.Encrypt("2", sifrelemebitesu);
            Cry.Encrypt("3", sifrelemebitesu);
            Cry.Encrypt("7", sifrelemebitesu);
            Cry.Encrypt("8", sifrelemebitesu);
            Cry.Encrypt("16", sifrelemebitesu);
            Cry.Encrypt("10", sifrelemebitesu);
            Cry.Encrypt("13", sifrelemebitesu);
            Cry.Encrypt("12", sifrelemebitesu);
            Cry.Encrypt("14", sifrelemebitesu);
            Cry.Encrypt("15", sifrelemebitesu);
            // Builds a $-separated string whose two middle fields are the moment 90 days before
            // now and one year after now, both formatted dd.MM.yyyy HH:mm:ss, and passes it to
            // Cry.Encrypt with the shared key.
            Cry.Encrypt(@"ZA48X0L5${0}${1}$Full".Replace("{0}", Convert.ToDateTime(DateTime.Now.AddDays(-90)).ToString("dd.MM.yyyy HH:mm:ss")).Replace("{1}", Convert.ToDateTime(DateTime.Now.AddYears(1)).ToString("dd.MM.yyyy HH:mm:ss")).ToString(), sifrelemebitesu);
            return View();
        }

        public JsonResult DBCheck()
        {
            string startform = "";
            if (Request.Cookies["un"] != null)
            {
                using (var db = new MobileContext())
                {
                    string kod = Cry.Decrypt(Request.Cookies["un"].Value, sifrelemebitesu);
                    var User = db.User.Where(x => x.kod == kod).FirstOrDefault();
                    // A null or empty startform leaves the result as plain "True".
                    if (User != null)
                        if (User.startform != null && User.startform != "")
                        {
                            startform = User.startform;
                        }
                }
            }

            // Takes the first ';' segment that contains Initial Catalog=, so "Server=s;Initial
            // Catalog=App" gives "App".
            string[] ConnStringSplit = System.Configuration.ConfigurationManager.ConnectionStrings["FConnection"].ConnectionString.Split(';');
            string InitialCatalog = "";
            foreach (string item in ConnStringSplit)
            {
                if (item.Contains("Initial Catalog="))
                {
                    InitialCatalog = item.Replace("Initial Catalog=", "");
                    break;
                }
            }

            // The catalog name found above is replaced by master, so the count query runs against
            // master rather than the application's own database.
            SqlConnection masterconn = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["FConnection"].ConnectionString.Replace(InitialCatalog, "master"));
            SqlConnection.ClearAllPools();
            int DBCount;
            using (masterconn)
            using (SqlCommand countcmd = new SqlCommand("Select Count(*) From sys.databases Where name = @name", masterconn))
            {
                masterconn.Open();
                masterconn.ChangeDatabase("master");
                // A null DBName is sent as an empty string, which matches no database name, so the
                // count is 0 and the reply is "False".
                countcmd.Parameters.AddWithValue("@name", SqlHelper.DBName() ?? "");
                DBCount = (int)countcmd.ExecuteScalar();
                masterconn.Close();
            }
            if (DBCount == 0)
            {
                return Json("False", JsonRequestBehavior.AllowGet);
            }
            else
            {
                return Json("True" + startform, JsonRequestBehavior.AllowGet);
            }
        }
    }
}
