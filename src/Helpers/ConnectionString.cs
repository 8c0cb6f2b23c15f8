/*
 * Builds connection strings from stored settings records: SQL Server strings for the Mikro,
 * SmartPOS and FastSell overloads, and a PostgreSQL string on the fixed port 5432 for FastRest.
 * Every overload returns null for a null record, so callers must handle a missing configuration.
 */
using BraveNix.Models;

namespace BraveNix.Helpers
{
    public class ConnectionString
    {
        public static string GetConnectionString(mdlMikro Mikro)
        {
            // The Mikro catalog name is composed from the version and the dbname; for example,
            // version 16xx with dbname ABC gives MikroDB_16_ABC.
            if (Mikro != null)
                return string.Format("Data Source={0};Initial Catalog={1};User ID={2};Password={3}", Mikro.sqlserver, "MikroDB_" + Mikro.version.Replace("xx","") + "_" + Mikro.dbname, Mikro.sqluser, Mikro.sqlpassword);
            else
                return null;
        }

        public static string GetConnectionString(mdlSmartPOS SmartPOS)
        {
            if (SmartPOS != null)
                return string.Format("Data Source={0};Initial Catalog={1};User ID={2};Password={3}", SmartPOS.sqlserver, SmartPOS.dbname, SmartPOS.sqluser, SmartPOS.sqlpassword);
            else
                return null;
        }

        public static string GetConnectionString(mdlFastSell FastSell)
        {
            if (FastSell != null)
                return string.Format("Data Source={0};Initial Catalog={1};User ID={2};Password={3}", FastSell.sqlserver, FastSell.dbname, FastSell.sqluser, FastSell.sqlpassword);
            else
                return null;
        }

        public static string GetConnectionString(mdlFastRest FastRest)
        {
            // The format indexes are reordered, so the arguments keep the same order as in the
            // other overloads while user and password come first in the string.
            if (FastRest != null)
                return string.Format("User ID={2};Password={3};Host={0};Port=5432;Database={1};Pooling=true;", FastRest.sqlserver, FastRest.dbname, FastRest.sqluser, FastRest.sqlpassword);
            else
                return null;
        }
    }
}
