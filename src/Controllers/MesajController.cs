/*
 * Shows a message page behind AksiyonKontrol and passes an optional mesaj value to the view
 * through ViewBag.Mesaj.
 */
using BraveNix.Helpers;
using System;
using System.Web;
using System.Web.Mvc;

namespace BraveNix.Controllers
{
    [AksiyonKontrol]
    public class MesajController : Controller
    {
        // GET: Mesaj
        public ActionResult Index(string mesaj)
        {
            if (mesaj != null)
                ViewBag.Mesaj = mesaj;
            return View();

        }
    }
}
