using BraveNix.Entity;
using BraveNix.Helpers;
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Web;

namespace BraveNix.Tests
{
    /// <summary>
    /// The app as start.sh runs it, and the rows the tests write into its database.
    /// </summary>
    public static class App
    {
        public const string Url = "http://127.0.0.1:8080/";

        /// <summary>
        /// The key with which LoginController and AksiyonKontrol encrypt passwords and cookies.
        /// </summary>
        public const string Key = "CRYPTO_KEY_PLACEHOLDER";

        /// <summary>
        /// The app's folder, which the host gives as HttpRuntime.AppDomainAppPath.
        /// </summary>
        public static readonly string Src = AppPath();

        public static readonly string FConnection = ConfigurationManager.ConnectionStrings["FConnection"].ConnectionString;

        static string AppPath()
        {
            string src = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "src")) + "/";
            AppDomain.CurrentDomain.SetData(".appPath", src);
            // Mono's HttpRuntime, started outside a host, puts in a web configuration system that
            // finds only machine.config; the tests' own (the app's Web.config) is put back.
            FieldInfo system = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.Static | BindingFlags.NonPublic);
            object own = system.GetValue(null);
            RuntimeHelpers.RunClassConstructor(typeof(HttpRuntime).TypeHandle);
            system.SetValue(null, own);
            return src;
        }

        /// <summary>
        /// Adds a user with the given password; answers its kod.
        /// </summary>
        public static string AddUser(string password, string startform = null, int mikroNo = 1, bool proformaMesaj = false, string telefon = null)
        {
            string kod = "u" + Guid.NewGuid().ToString("N").Substring(0, 12);
            SqlHelper.ExecuteNonQuery("INSERT INTO [User] (kod, sifre, startform, mikro_no, plasiyer, proforma_mesaj, telefon) VALUES (@kod, @sifre, @startform, @mikro_no, @plasiyer, @proforma_mesaj, @telefon)", CommandType.Text, new[]
            {
                new SqlParameter("@kod", kod),
                new SqlParameter("@sifre", Cry.Encrypt(password, Key)),
                new SqlParameter("@startform", (object)startform ?? DBNull.Value),
                new SqlParameter("@mikro_no", mikroNo),
                new SqlParameter("@plasiyer", "P1"),
                new SqlParameter("@proforma_mesaj", proformaMesaj),
                new SqlParameter("@telefon", (object)telefon ?? DBNull.Value)
            }, FConnection);
            return kod;
        }
    }
}
