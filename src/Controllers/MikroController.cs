/*
 * Serves the Mikro pages for looking up stock by code or name and for listing and approving
 * proformas. Each call builds a connection string from ViewBag.Mikro and passes it to data-access
 * helpers. ViewBag.Mikro and ViewBag.User are read here but never set, so they must already be in
 * ViewBag when these actions run.
 */
using System;
using System.Web;
using System.Web.Mvc;

namespace BraveNix.Controllers
{
    [BraveNix.Helpers.AksiyonKontrol]
    public partial class MikroController : Controller
    {
        // GET: /Mikro/
        public ActionResult Index()
        {
            return View();
        }

        public ActionResult StokSorgula(string sto_kod)
        {
            // With no code given, the page renders without stock data.
            if (sto_kod == null)
            {
                return View();
            }

            ViewBag.Barkod = sto_kod;
            ViewBag.StokBilgi = BraveNix.Mikro.DAL.dalStok.StokBilgisi(sto_kod, BraveNix.Helpers.ConnectionString.GetConnectionString(ViewBag.Mikro));

            return View();
        }

        public JsonResult PStokSorgula()
        {

            return Json("");
        }

        public ActionResult IsmeGoreUrunArama(string sto_isim)
        {
            ViewBag.Stoklar = BraveNix.Mikro.DAL.dalStok.StokListesi(sto_isim, BraveNix.Helpers.ConnectionString.GetConnectionString(ViewBag.Mikro));

            return View();
        }

        public ActionResult ProformaOnay()
        {

            ViewBag.Proformalar = BraveNix.Mikro.DAL.dalAlinanProformaOnay.ProformaListesi(BraveNix.Helpers.ConnectionString.GetConnectionString(ViewBag.Mikro));

            return View();
        }

        public JsonResult ProformaOnayla(Guid proRECno)
        {
            BraveNix.Models.mdlUser user = ViewBag.User;
            if (user != null)
            {
                // A mikro_no of 0 yields "False", as does a missing user, while success returns an
                // empty string, so callers must check the content.
                if (user.mikro_no != 0)
                {
                    // Marks the proforma as callable, recording the approver number and the local
                    // time formatted yyyyMMdd HH:mm.
                    BraveNix.Helpers.SqlHelper.ExecuteNonQuery(string.Format("Update PROFORMA_SIPARISLER Set pro_lastup_date = '{2}', pro_onaylayanKul_no = {0},pro_cagrilabilir_fl = 1 Where pro_Guid = '{1}'", user.mikro_no, proRECno, DateTime.Now.ToString("yyyyMMdd HH:mm")), System.Data.CommandType.Text, null, BraveNix.Helpers.ConnectionString.GetConnectionString(ViewBag.Mikro));
                    return Json("");
                }
                else
                {
                    return Json("False");
                }
            }
            return Json("False");
        }
	}
}
