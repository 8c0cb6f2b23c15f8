/*
 * Builds a connection string from ViewBag.Mikro and uses it to load four lookup lists into ViewBag
 * before returning the default view.
 */
using BraveNix.Helpers;
using BraveNix.Mikro.DAL;
using BraveNix.Models;
using System.Web;
using System.Web.Mvc;

namespace BraveNix.Controllers
{
    public partial class MikroController : Controller
    {
        public ActionResult ProformaGiris()
        {
            ViewBag.Uyari = "Mesaj";
            // ViewBag.User must already be set before this action runs, and its plasiyer value is
            // passed to narrow the Cari list.
            ViewBag.Cariler = dalCari.CarilerPlasiyerDetayli(ConnectionString.GetConnectionString(ViewBag.Mikro), ViewBag.User.plasiyer.ToString());
            ViewBag.TeslimTurleri = dalTeslimTuru.TeslimTurleri(ConnectionString.GetConnectionString(ViewBag.Mikro));
            ViewBag.Stoklar = dalStok.StokListesi("", ConnectionString.GetConnectionString(ViewBag.Mikro));
            ViewBag.Dovizler = dalDoviz.Dovizler(ConnectionString.GetConnectionString(ViewBag.Mikro));
            return View();
        }
    }
}
