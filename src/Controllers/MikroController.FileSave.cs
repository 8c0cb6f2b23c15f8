using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using BraveNix.Mikro;
using Newtonsoft.Json;
using System.IO;
using BraveNix.Models;
using BraveNix.Helpers;
using System.Timers;

namespace BraveNix.Controllers
{
    public partial class MikroController : Controller
    {

        private void FileSave(string liste, string cari)
        {
            // Path is app root\Listeler\"yyyyMMdd HHmmss guid Æ cari", e.g. "20240101 093000
            // 0f8fad5bd9cb469fa16570867728950e Æ C01": each list gets a file of its own, also two
            // lists of one account in the same second.
            FileStream fs = new FileStream(string.Format(@"{2}\Listeler\{0} {3} Æ {1}", DateTime.Now.ToString("yyyyMMdd HHmmss"), cari, System.Web.HttpRuntime.AppDomainAppPath, Guid.NewGuid().ToString("N")), FileMode.CreateNew);
            StreamWriter sw = new StreamWriter(fs);

            sw.WriteLine(liste);

            // Closing the writer flushes buffered text before the stream closes.
            sw.Close();
            fs.Close();
        }
    }
}
