/*
 * Sends one HTML mail over SMTP, with the server, port, SSL flag, sender, its password and its
 * display name all read from appSettings. The body is Dokum.html from the application root with
 * the @1 and 2@ markers removed, and Gonder reports the outcome as a bool rather than throwing.
 */
using System.Net.Mail;
using System.Configuration;
using System.IO;
using System.Web;

namespace BraveNix.Helpers
{
    public class MailHelpers
    {
        public static bool Gonder(string baslik, string[] AliciListesi, string attachmentFilename)
        {
            SmtpClient istemci = new SmtpClient(ConfigurationManager.AppSettings["Mail Sunucu"], System.Convert.ToInt32(ConfigurationManager.AppSettings["Mail Port"]));
            istemci.EnableSsl = System.Convert.ToBoolean(ConfigurationManager.AppSettings["Mail SSL"]);
            // SmtpClient measures Timeout in milliseconds, so this value is 50 seconds.
            istemci.Timeout = 50000;
            istemci.UseDefaultCredentials = false;
            istemci.Credentials = new System.Net.NetworkCredential(ConfigurationManager.AppSettings["Mail Gonderici"], ConfigurationManager.AppSettings["Mail Gonderici Sifre"]);

            MailMessage mesaj = new MailMessage();
            mesaj.From = new MailAddress(ConfigurationManager.AppSettings["Mail Gonderici"], ConfigurationManager.AppSettings["Mail Gonderici Aciklama"]);

            string icerik = File.ReadAllText(HttpRuntime.AppDomainAppPath + "Dokum.html");
            mesaj.Body = icerik.Replace("@1", "").Replace("2@","");

            foreach (string alici in AliciListesi)
            {
                mesaj.To.Add(alici);
            }
            // An empty name means no attachment; any other value is opened as a file path.
            if (attachmentFilename != "")
            {
                mesaj.Attachments.Add(new Attachment(attachmentFilename));
            }
            mesaj.Subject = baslik;
            mesaj.IsBodyHtml = true;
            try
            {
                istemci.Send(mesaj);
                return true;
            }
            catch
            {
                // Every exception raised by Send becomes false, so the caller learns that the send
                // failed but not why.
                return false;
            }
            finally
            {
                // The message closes its attachments' files with it.
                mesaj.Dispose();
                istemci.Dispose();
            }
        }
    }
}
