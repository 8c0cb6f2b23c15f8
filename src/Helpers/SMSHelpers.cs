using System;
using System.Collections.Specialized;
using System.Configuration;
using System.Net;
using System.Text;

namespace BraveNix.Helpers
{
    /// <summary>
    /// Sends text messages through the SMS gateway at the "SMS Adres" setting, signed in with the
    /// account's number and password and sent under its header (baslik).
    /// </summary>
    public class SMSHelpers : IDisposable
    {
        private readonly WebClient istemci = new WebClient { Encoding = Encoding.UTF8 };
        private readonly string numara;
        private readonly string sifre;
        private readonly string baslik;

        public SMSHelpers(string numara, string sifre, string baslik)
        {
            this.numara = numara;
            this.sifre = sifre;
            this.baslik = baslik;
        }

        public void SendSMS(string[] numaralar, string mesaj)
        {
            NameValueCollection veri = new NameValueCollection
            {
                { "numara", numara },
                { "sifre", sifre },
                { "baslik", baslik },
                { "numaralar", string.Join(",", numaralar) },
                { "mesaj", mesaj }
            };
            istemci.UploadValues(ConfigurationManager.AppSettings["SMS Adres"], veri);
        }

        public void Dispose()
        {
            istemci.Dispose();
        }
    }
}
