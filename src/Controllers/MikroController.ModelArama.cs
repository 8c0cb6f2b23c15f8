/*
 * Controller actions that query stock models and accounts through dalStokModel and dalCari, each
 * using a connection string built from ViewBag.Mikro; results reach a view through ViewBag or go
 * back as JSON, and Scan decodes a DataMatrix code from an uploaded image.
 */
using System.Web.Mvc;
using BraveNix.Helpers;
using BraveNix.Models;
using BraveNix.Mikro.DAL;
using System.Drawing;
using OnBarcode.Barcode.BarcodeScanner;
using System.Web;

namespace BraveNix.Controllers
{
    public partial class MikroController : Controller
    {
        public ActionResult ModelArama(string model_kod)
        {
            ViewBag.Modeller = dalStokModel.ModelListesi(model_kod, ConnectionString.GetConnectionString(ViewBag.Mikro));
            return View();
        }

        public ActionResult ModelCariArama(string cari_kod)
        {
            ViewBag.Modeller = dalCari.CariListesi(cari_kod, ConnectionString.GetConnectionString(ViewBag.Mikro));
            return View();
        }

        public ActionResult ModelAramaTarihli(string cari_kod)
        {
            ViewBag.Modeller = dalStokModel.ModelCariListe(cari_kod, ConnectionString.GetConnectionString(ViewBag.Mikro));
            return View();
        }

        public JsonResult Scan(HttpPostedFileBase file)
        {
            string kod = "";
            // A null file, an unreadable image or an empty or null scan result (on which [0]
            // throws) are all caught here, so the client receives an empty string instead of an
            // error.
            try
            {
                using (Image resim = Image.FromStream(file.InputStream, true, true))
                using (Bitmap bitmap = new Bitmap(resim))
                    kod = BarcodeScanner.Scan(bitmap, BarcodeType.DataMatrix)[0];

            }
            catch { }
            return Json(kod);
        }

        public ActionResult DepoDagilimSiparis()
        {
            ViewBag.Cariler = dalCari.CariListesi("", ConnectionString.GetConnectionString(ViewBag.Mikro));
            return View();
        }

        public JsonResult DepoDagilimIcinModelArama(string modelkodu)
        {
            // Same lookup as ModelArama, but the list is returned as JSON for callers that fetch
            // it without rendering a view.
            return Json(dalStokModel.ModelListesi(modelkodu, ConnectionString.GetConnectionString(ViewBag.Mikro)));
        }
    }
}
