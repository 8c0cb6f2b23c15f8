using System.Data.SqlClient;
using System.Data;

namespace BraveNix.Helpers
{
    /// <summary>
    /// The SQL Server twin of PSqlHelper, whose connection string and DBName it shares.
    /// </summary>
    public class SqlHelper : PSqlHelper
    {
        #region ExceuteNonQuery

        public static new int ExceuteNonQuery(string sqlstr, CommandType type, SqlParameter[] parameters, string constr)
        {
            SqlConnection cn = new SqlConnection(constr);
            SqlCommand cmd = Command(sqlstr, type, parameters, cn);

            try
            {
                cn.Open();
                return cmd.ExecuteNonQuery();
            }
            finally
            {
                if (cn.State.ToString() != "Closed") { cn.Close(); }
            }
        }

        #endregion

        #region ExecuteScalar

        public static new object ExecuteScalar(string sqlstr, CommandType type, SqlParameter[] parameters, string constr)
        {
            SqlConnection cn = new SqlConnection(constr);
            SqlCommand cmd = Command(sqlstr, type, parameters, cn);

            try
            {
                cn.Open();
                return cmd.ExecuteScalar();
            }
            finally
            {
                if (cn.State.ToString() != "Closed") { cn.Close(); }
            }
        }

        #endregion

        #region ExecuteReader

        public static new SqlDataReader ExecuteReader(string sqlstr, CommandType type, SqlParameter[] parameters, string constr)
        {
            SqlConnection cn = new SqlConnection(constr);
            SqlCommand cmd = Command(sqlstr, type, parameters, cn);

            try
            {
                cn.Open();
                return cmd.ExecuteReader(CommandBehavior.CloseConnection);
            }
            catch (SqlException)
            {
                if (cn.State.ToString() != "Closed") { cn.Close(); }
                throw;
            }
        }

        #endregion

        private static SqlCommand Command(string sqlstr, CommandType type, SqlParameter[] parameters, SqlConnection cn)
        {
            SqlCommand cmd = new SqlCommand(sqlstr, cn);
            cmd.CommandType = type;
            if (parameters != null)
            {
                cmd.Parameters.AddRange(parameters);
            }
            return cmd;
        }
    }
}
