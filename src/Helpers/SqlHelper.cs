/*
 * Runs SQL Server commands, each on a connection of its own opened from the given connection
 * string. Every public method builds its command through Command. All but ExecuteReader run it
 * through Execute, which disposes the connection once the delegate has returned. ExecuteReader
 * leaves the connection open and hands it to the caller through the reader.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;

namespace BraveNix.Helpers
{
    /// <summary>
    /// The SQL Server twin of PSqlHelper, whose connection string and DBName it shares.
    /// </summary>
    public class SqlHelper : PSqlHelper
    {
        #region ExecuteNonQuery

        public static new int ExecuteNonQuery(string sqlstr, CommandType type, SqlParameter[] parameters, string constr)
        {
            return Execute(sqlstr, type, parameters, constr, cmd => cmd.ExecuteNonQuery());
        }

        /// <summary>
        /// Runs the command once for each parameter set, all in one transaction: when one run
        /// fails, none of them is kept.
        /// </summary>
        public static int ExecuteNonQueryInTransaction(string sqlstr, CommandType type, List<SqlParameter[]> parameterSets, string constr)
        {
            // Null parameters are passed so that Command adds none, because each set is attached
            // inside the loop instead.
            return Execute(sqlstr, type, null, constr, cmd =>
            {
                int result = 0;
                // If any run throws, Commit is never reached, and disposing the uncommitted
                // transaction rolls back every earlier run.
                using (SqlTransaction tran = cmd.Connection.BeginTransaction())
                {
                    cmd.Transaction = tran;
                    foreach (SqlParameter[] parameters in parameterSets)
                    {
                        // Clearing first keeps one set's parameters from being sent with the next.
                        cmd.Parameters.Clear();
                        cmd.Parameters.AddRange(parameters);
                        // Affected rows add up across the sets, so three sets touching one row
                        // each give 3. An empty list commits nothing and returns 0.
                        result += cmd.ExecuteNonQuery();
                    }
                    tran.Commit();
                }
                return result;
            });
        }

        #endregion

        #region ExecuteScalar

        public static new object ExecuteScalar(string sqlstr, CommandType type, SqlParameter[] parameters, string constr)
        {
            return Execute(sqlstr, type, parameters, constr, cmd => cmd.ExecuteScalar());
        }

        #endregion

        #region ExecuteReader

        /// <summary>
        /// The connection closes with the reader.
        /// </summary>
        public static new SqlDataReader ExecuteReader(string sqlstr, CommandType type, SqlParameter[] parameters, string constr)
        {
            SqlConnection cn = new SqlConnection(constr);
            try
            {
                SqlCommand cmd = Command(sqlstr, type, parameters, cn);
                cn.Open();
                // CloseConnection closes the connection when the caller disposes the reader, which
                // is why this method cannot go through Execute.
                return cmd.ExecuteReader(CommandBehavior.CloseConnection);
            }
            catch
            {
                // On failure no reader exists to close the connection, so it is closed here before
                // rethrowing.
                cn.Close();
                throw;
            }
        }

        #endregion

        private static T Execute<T>(string sqlstr, CommandType type, SqlParameter[] parameters, string constr, Func<SqlCommand, T> run)
        {
            using (SqlConnection cn = new SqlConnection(constr))
            {
                SqlCommand cmd = Command(sqlstr, type, parameters, cn);
                cn.Open();
                // The connection is disposed as soon as run returns, so run must finish its work
                // and return nothing that still reads from the connection.
                return run(cmd);
            }
        }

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
