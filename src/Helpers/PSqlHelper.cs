/*
 * Runs PostgreSQL commands through Npgsql with a connection string supplied by the caller. It
 * takes SqlParameter arrays and copies each one's name and value into an NpgsqlParameter.
 * ExecuteNonQuery and ExecuteScalar open and close their own connection on each call.
 * ExecuteReader leaves its connection open inside the returned reader, which closes it when the
 * reader is closed, so callers must close or dispose that reader.
 */
using System.Configuration;
using System.Data.SqlClient;
using Npgsql;
using System.Data;

namespace BraveNix.Helpers
{
    public class PSqlHelper
    {
        #region Connection String

        /// <summary>
        /// Read once, when the class is first used; only DBName uses it, because each Execute
        /// method's constr parameter hides this field.
        /// </summary>
        protected static readonly string constr = ConfigurationManager.ConnectionStrings["FConnection"].ConnectionString;

        #endregion

        #region DBName

        /// <summary>
        /// Returns the database name taken from the FConnection string, without opening a
        /// connection.
        /// </summary>
        public static string DBName()
        {
            SqlConnection cn = new SqlConnection(constr);
            return cn.Database;
        }

        #endregion

        #region ExecuteNonQuery

        public static int ExecuteNonQuery(string sqlstr, CommandType type, SqlParameter[] parameters, string constr)
        {
            NpgsqlConnection cn = new NpgsqlConnection(constr);

            NpgsqlParameter[] Parameters = null;

            NpgsqlCommand cmd = new NpgsqlCommand(sqlstr, cn);
            cmd.CommandType = type;
            if (parameters!=null)
            {
                Parameters = new NpgsqlParameter[parameters.Length];
                for (int i = 0; i < parameters.Length; i++)
                {
                    // Only the name and the value are copied, so the SqlParameter's type, size and
                    // direction are not carried over and Npgsql works out the type from the value.
                    Parameters[i] = new NpgsqlParameter(parameters[i].ParameterName, parameters[i].Value);
                }
                cmd.Parameters.AddRange(Parameters);
            }


            int result = 0;
            try
            {
                cn.Open();
                result = cmd.ExecuteNonQuery();
            }
            catch (NpgsqlException sqlex)
            {
                throw sqlex;
            }
            finally
            {
                // Closes the connection whether or not the command failed.
                if (cn.State.ToString() != "Closed") { cn.Close(); }
            }
            return result;
        }

        #endregion

        #region ExecuteScalar

        public static object ExecuteScalar(string sqlstr, CommandType type, SqlParameter[] parameters, string constr)
        {
            NpgsqlConnection cn = new NpgsqlConnection(constr);
            NpgsqlParameter[] Parameters = null;

            NpgsqlCommand cmd = new NpgsqlCommand(sqlstr, cn);
            cmd.CommandType = type;
            if (parameters != null)
            {
                Parameters = new NpgsqlParameter[parameters.Length];
                for (int i = 0; i < parameters.Length; i++)
                {
                    Parameters[i] = new NpgsqlParameter(parameters[i].ParameterName, parameters[i].Value);
                }
                cmd.Parameters.AddRange(Parameters);
            }


            System.Object result = null;
            try
            {
                cn.Open();
                // Gives the first column of the first row, or null when the command returns no
                // rows.
                result = cmd.ExecuteScalar();
            }
            catch (NpgsqlException sqlex)
            {
                throw sqlex;
            }
            finally
            {
                if (cn.State.ToString() != "Closed") { cn.Close(); }
            }
            return result;
        }

        #endregion

        #region ExecuteReader

        public static NpgsqlDataReader ExecuteReader(string sqlstr, CommandType type, SqlParameter[] parameters, string constr)
        {
            NpgsqlConnection cn = new NpgsqlConnection(constr);

            NpgsqlParameter[] Parameters = null;

            NpgsqlCommand cmd = new NpgsqlCommand(sqlstr, cn);
            cmd.CommandType = type;
            if (parameters != null)
            {
                Parameters = new NpgsqlParameter[parameters.Length];
                for (int i = 0; i < parameters.Length; i++)
                {
                    Parameters[i] = new NpgsqlParameter(parameters[i].ParameterName, parameters[i].Value);
                }
                cmd.Parameters.AddRange(Parameters);
            }

            try
            {
                cn.Open();
                // CloseConnection ties the connection to the reader, which is why nothing closes
                // it here when the call succeeds.
                NpgsqlDataReader dr = cmd.ExecuteReader(CommandBehavior.CloseConnection);
                return dr;
            }
            catch (NpgsqlException SQLex)
            {
                // When the call fails there is no reader to own the connection, so it is closed
                // here before the exception is thrown again.
                if (cn.State.ToString() != "Closed") { cn.Close(); }
                throw SQLex;
            }
        }

        #endregion
    }
}
