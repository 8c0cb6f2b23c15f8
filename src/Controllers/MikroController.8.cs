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
            // Path is app root\Listeler\"yyyyMMdd HHmmss Æ cari", e.g. "20240101 093000 Æ C01".
            // Append mode adds to an existing file for the same second and account.
            FileStream fs = new FileStream(string.Format(@"{2}\Listeler\{0} Æ {1}", DateTime.Now.ToString("yyyyMMdd HHmmss"), cari, System.Web.HttpRuntime.AppDomainAppPath), FileMode.Append);
            StreamWriter sw = new StreamWriter(fs);

            sw.WriteLine((liste));

            // Closing the writer flushes buffered text before the stream closes.
            sw.Close();
            fs.Close();
        }
    }
}
