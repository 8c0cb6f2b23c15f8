/*
 * Two actions pass their input and a connection string resolved from ViewBag.Mikro to dalStok, and
 * return the stock result serialized as JSON.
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
        public JsonResult DepoDagilimIcinStokArama(string modelkodu)
        {
            // Json without JsonRequestBehavior.AllowGet makes MVC reject GET requests here and in
            // BarkodBul, so callers must POST.
            return Json(dalStok.ModeleGoreStokListesi(modelkodu, ConnectionString.GetConnectionString(ViewBag.Mikro)));
        }

        /// <summary>
        /// Stok Koduna göre Bilgileri Getirir.
        /// </summary>
        public JsonResult BarkodBul(string Barkod)
        {
            return Json(dalStok.StokBilgisi(Barkod, ConnectionString.GetConnectionString(ViewBag.Mikro)));
        }
    }
}
