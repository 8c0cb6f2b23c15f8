using BraveNix.Controllers;
using BraveNix.Entity;
using BraveNix.Helpers;
using BraveNix.Models;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace BraveNix.Tests
{
    /// <summary>
    /// A user whose Mikro connection row names an ERP database of its own on the stand-in, and
    /// the rows a test writes into that database.
    /// </summary>
    public class Erp
    {
        public readonly string Kod;
        public readonly string ConStr;

        public Erp() : this(1, false, null)
        {
        }

        public Erp(int mikroNo, bool proformaMesaj, string telefon)
        {
            Kod = App.AddUser("p", mikroNo: mikroNo, proformaMesaj: proformaMesaj, telefon: telefon);
            SqlHelper.ExecuteNonQuery("INSERT INTO [Mikro] (sqlserver, version, dbname, sqluser, sqlpassword, kullanici) SELECT @sqlserver, @version, @dbname, @sqluser, @sqlpassword, RECno FROM [User] WHERE kod = @kod", CommandType.Text, new[]
            {
                new SqlParameter("@sqlserver", "127.0.0.1"),
                new SqlParameter("@version", "V16xx"),
                new SqlParameter("@dbname", "T" + Guid.NewGuid().ToString("N").Substring(0, 12)),
                new SqlParameter("@sqluser", "sa"),
                new SqlParameter("@sqlpassword", "sa"),
                new SqlParameter("@kod", Kod)
            }, App.FConnection);
            ConStr = ConnectionString.GetConnectionString((mdlMikro)Controller().ViewBag.Mikro);
        }

        /// <summary>
        /// The controller as AksiyonKontrol leaves it after a passed check.
        /// </summary>
        public MikroController Controller()
        {
            MikroController controller = new MikroController();
            using (MobileContext db = new MobileContext())
            {
                mdlUser User = db.User.Where(x => x.kod == Kod).FirstOrDefault();
                controller.ViewBag.User = User;
                controller.ViewBag.Mikro = db.Mikro.Where(x => x.kullanici == User.RECno || x.kullanici == 0).ToList().LastOrDefault();
            }
            return controller;
        }

        /// <summary>
        /// Runs SQL on the ERP database with the values as @p0, @p1, ...
        /// </summary>
        public int Sql(string sql, params object[] values)
        {
            return SqlHelper.ExecuteNonQuery(sql, CommandType.Text, Parameters(values), ConStr);
        }

        public object Scalar(string sql, params object[] values)
        {
            return SqlHelper.ExecuteScalar(sql, CommandType.Text, Parameters(values), ConStr);
        }

        static SqlParameter[] Parameters(object[] values)
        {
            return values.Select((v, i) => new SqlParameter("@p" + i, v ?? DBNull.Value)).ToArray();
        }
    }
}
