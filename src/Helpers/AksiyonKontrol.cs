/*
 * An MVC action filter that runs before every action except Login/Index, Setup/License and
 * Home/Index, and decides whether the request may go on. It reads four encrypted lines from
 * F-Mobile.dll in the application root (serial, start date, end date, permission). It checks the
 * time from Cry.GetNistTime against that date window and the serial against Cry.HDDSeri. It then
 * looks up the user named by the encrypted un and pw request values in MobileContext. Any failed
 * check sets a redirect result that replaces the action, and a full pass puts the user and its
 * settings into ViewBag.
 */
using BraveNix.Entity;
using System;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using BraveNix.Models;

namespace BraveNix.Helpers
{
    public class AksiyonKontrol : ActionFilterAttribute
    {
        /// <summary>
        /// Key for every Cry.Decrypt call here: the license lines, the un and pw request values and
        /// the stored user password all go through it, so each must have been encrypted with the
        /// same key for the comparisons to match.
        /// </summary>
        private const string rkey = "CRYPTO_KEY_PLACEHOLDER";

        public override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            string action = filterContext.ActionDescriptor.ActionName;
            string controller = filterContext.ActionDescriptor.ControllerDescriptor.ControllerName;

            // These actions are exempt so a user with no license or no login can still reach the
            // pages the redirects below point to; without this, Login/Index and Setup/License
            // would keep redirecting to themselves.
            if ((action == "Index" && controller == "Login") || (action == "License" && controller == "Setup") || (action == "Index" && controller == "Home"))
            {
                return;
            }

            string fileName = HttpRuntime.AppDomainAppPath + "F-Mobile.dll";
            string[] fileContent = null;

            if (File.Exists(fileName))
                fileContent = File.ReadAllLines(fileName);

            // A missing file leaves fileContent null and sends the request to Setup/License; an
            // existing file must have at least four lines in the order serial, start date, end
            // date, permission.
            if (fileContent != null)
            {
                string HardlockSerial = Cry.Decrypt(fileContent[0], rkey);
                DateTime startDate = Convert.ToDateTime(Cry.Decrypt(fileContent[1], rkey));
                DateTime endDate = Convert.ToDateTime(Cry.Decrypt(fileContent[2], rkey));
                string persmisions = Cry.Decrypt(fileContent[3], rkey);
                // The window is inclusive at both ends: a time equal to endDate still passes,
                // while a time one day after endDate goes to Setup/License.
                if (startDate <= Cry.GetNistTime() && endDate >= Cry.GetNistTime())
                {
                    if (HardlockSerial == Cry.HDDSeri())
                    {
                        // Both values must be present; the HttpRequest indexer looks in the query
                        // string, form, cookies and server variables, and if either is missing the
                        // user goes to Login/Index.
                        if (filterContext.RequestContext.HttpContext.Request["un"] != null && filterContext.RequestContext.HttpContext.Request["pw"] != null)
                        {
                            string usern = Cry.Decrypt(filterContext.RequestContext.HttpContext.Request["un"], rkey);
                            string id = Cry.Decrypt(filterContext.RequestContext.HttpContext.Request["pw"], rkey);
                            // Once the credentials are present and decrypted, Menu/Index and
                            // Menu/MenuSave return here without the database lookup or the
                            // permission check.
                            if (action == "Index" || action == "MenuSave")
                                if (controller == "Menu") return;

                            {
                                // Names the module being requested; when it is absent, the
                                // permission comparison below is skipped.
                                string menu = filterContext.RequestContext.HttpContext.Request["Menu"];
                                using (MobileContext db = new MobileContext())
                                {
                                    // Matches the user by kod; FirstOrDefault yields null when no
                                    // row matches, which leads to Login/Index.
                                    mdlUser User = db.User.Where(x => x.kod == usern).FirstOrDefault();
                                    if (User != null)
                                    {
                                        // Stored passwords are kept encrypted, so the stored value
                                        // is decrypted and compared with the decrypted pw.
                                        if (Cry.Decrypt(User.sifre, rkey) == id)
                                        {
                                            filterContext.Controller.ViewBag.User = User;
                                            // Mikro and SmartPOS settings also match rows with
                                            // kullanici 0, which apply to every user, while
                                            // FastRest has no such fallback; ToList runs the query
                                            // and LastOrDefault keeps the last row returned, or
                                            // null.
                                            filterContext.Controller.ViewBag.Mikro = db.Mikro.Where(x => x.kullanici == User.RECno || x.kullanici == 0).ToList().LastOrDefault();
                                            filterContext.Controller.ViewBag.SmartPOS = db.FastSell.Where(x => x.kullanici == User.RECno || x.kullanici == 0).ToList().LastOrDefault();
                                            filterContext.Controller.ViewBag.FastRest = db.FastRest.Where(x => x.kullanici == User.RECno).ToList().LastOrDefault();

                                            // The license permission must equal the requested menu
                                            // or be Full; for example, a license permission X with
                                            // Menu=Y sends the user back to Menu/Index.
                                            if (menu == null || persmisions == menu || persmisions == "Full")
                                            {
                                                return;
                                            }
                                            else
                                            {

                                                filterContext.Result = new RedirectResult("~/Menu/Index");
                                            }

                                        }
                                        else
                                        {
                                            filterContext.Result = new RedirectResult("~/Login/Index");
                                        }
                                    }
                                    else
                                    {
                                        filterContext.Result = new RedirectResult("~/Login/Index");
                                    }
                                }
                            }
                        }
                        else
                        {
                            filterContext.Result = new RedirectResult("~/Login/Index");
                        }
                    }
                    else
                    {
                        filterContext.Result = new RedirectResult("~/Setup/License");
                    }
                }
                else
                {
                    filterContext.Result = new RedirectResult("~/Setup/License");
                }
            }
            else
            {
                filterContext.Result = new RedirectResult("~/Setup/License");
            }
            base.OnActionExecuting(filterContext);
        }
    }
}
