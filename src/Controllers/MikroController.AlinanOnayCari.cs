/*
 * Runs MVC actions against the Mikro database whose connection string comes from ViewBag.Mikro:
 * listing received orders, approving one order, showing balances filtered by q, and listing
 * movements from a start date. Results reach views through ViewBag, or the caller as JSON.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Mvc;
using BraveNix.Mikro.DAL;
using BraveNix.Helpers;
using BraveNix.Models;
using System.Management;
using System.Net.Mail;
using OnBarcode.Barcode;

namespace BraveNix.Controllers
{
    public partial class MikroController : Controller
    {
        //
        // GET: /Mikro/AlinanOnay/

        public ActionResult AlinanOnay()
        {
            ViewBag.Siparis = dalAlinanSiparisOnay.AlinanSiparisListesi(BraveNix.Helpers.ConnectionString.GetConnectionString(ViewBag.Mikro));
            return View();
        }

        public JsonResult AlinanOnayla(Guid proRECno)
        {
            // Approval requires a user in ViewBag; otherwise "False" is returned.
            mdlUser u = ViewBag.User;

            if (u != null)
            {
                // A mikro_no of 0 counts as having no Mikro user.
                if (u.mikro_no != 0)
                    {
                        // Records the approver, the update time (e.g. "20240131 14:05"), and sets
                        // sip_cagrilabilir_fl to 1 for the order matching sip_Guid.
                        SqlHelper.ExecuteNonQuery(string.Format("Update SIPARISLER Set sip_lastup_date = '{2}', sip_OnaylayanKulNo = {0}, sip_cagrilabilir_fl = 1 Where sip_Guid = '{1}'",u.mikro_no, proRECno, DateTime.Now.ToString("yyyyMMdd HH:mm") ), CommandType.Text, null, BraveNix.Helpers.ConnectionString.GetConnectionString(ViewBag.Mikro));

                        // An empty string signals success; "False" signals refusal.
                        return Json("");
                    }

                   return Json("False");

            }
            return Json("False");
        }

        public ActionResult CariBakiye(string q)
        {
            ViewBag.Bakiyeler = BraveNix.Mikro.DAL.dalCariBakiye.Bakiye(BraveNix.Helpers.ConnectionString.GetConnectionString(ViewBag.Mikro),q);

            return View();
        }

        public ActionResult Hareketler(string  t)
        {
            // Convert.ToDateTime uses the current culture and throws FormatException on
            // unparseable text.
            ViewBag.Baslangic = Convert.ToDateTime(t);
            ViewBag.Hareket = BraveNix.Mikro.DAL.dalHareket.Hareketler(BraveNix.Helpers.ConnectionString.GetConnectionString(ViewBag.Mikro),Convert.ToDateTime(t));

            return View();
        }




    }
}
