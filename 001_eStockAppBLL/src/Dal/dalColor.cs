/*
 * Reads, saves and deletes color records, each with a Color name and a Code, through stored
 * procedures keyed on the ID field. Each method gets its own connection from clsUtilities, fills a
 * new list in the shared paramList field, and closes the connection in finally whether the call
 * succeeded or threw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using System.Data;
using eStockApp_BLL.Model;

namespace eStockApp_BLL.Dal
{
    public class dalColor
    {
        /// <summary>
        /// Shared by all three methods, but each one replaces it with a new list before adding
        /// parameters, so values from an earlier call are not sent again.
        /// </summary>
        List<SqlParameter> paramList = new List<SqlParameter>();
        /// <summary>
        /// Returns Sp_fetchColor's result table unchanged; which rows a given ID selects is decided
        /// by the procedure.
        /// </summary>
        public DataTable fetchColor(clsColor obj)
        {
            SqlConnection conn = new SqlConnection();
            clsUtilities objclsUtil = new clsUtilities();
            DataTable dt = new DataTable();
            try
            {

                conn = objclsUtil.getSqlConnect();

                // Any connection state other than Open throws "Connectivity Problem", which the
                // catch rethrows.
                if (conn.State == ConnectionState.Open)
                {
                    paramList = new List<SqlParameter>();
                    paramList.Add(new SqlParameter("@ID", (obj.ID)));
                    dt = objclsUtil.getRecords_DT("Sp_fetchColor", paramList.ToArray(), conn);
                }
                else
                {
                    throw new Exception("Connectivity Problem");
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                conn.Close();
                conn.Dispose();
                conn = null;
                objclsUtil.CloseSqlConnection();
            }
            return dt;
        }

        /// <summary>
        /// Sends ID, Color and Code to Sp_SaveColor. Returns an empty string on success; errors
        /// reach the caller as exceptions, not through the return value.
        /// </summary>
        public string SaveColor(clsColor obj)
        {
            SqlConnection conn = new SqlConnection();
            clsUtilities objclsUtil = new clsUtilities();
            string ReturnValue = "";

            try
            {
                conn = objclsUtil.getSqlConnect();

                if (conn.State == ConnectionState.Open)
                {
                    paramList = new List<SqlParameter>();
                    paramList.Add(new SqlParameter("@ID", (obj.ID)));
                    paramList.Add(new SqlParameter("@Color", (obj.Color)));
                    paramList.Add(new SqlParameter("@Code", (obj.Code)));

                    objclsUtil.RunNonQuery("Sp_SaveColor", paramList.ToArray(), conn);

                    ReturnValue = "";
                }
                else
                {
                    throw new Exception("Connectivity Problem");
                }
            }
            catch (Exception ex)
            {
                ReturnValue = ex.Message.ToString();
                throw ex;
            }
            finally
            {
                conn.Close();
                conn.Dispose();
                conn = null;
                objclsUtil.CloseSqlConnection();
            }

            return ReturnValue;
        }
        /// <summary>
        /// Passes only the ID to Sp_DeleteColor. Returns an empty string on success and otherwise
        /// throws.
        /// </summary>
        public string DeleteColor(clsColor obj)
        {
            SqlConnection conn = new SqlConnection();
            clsUtilities objclsUtil = new clsUtilities();
            string ReturnValue = "";

            try
            {
                conn = objclsUtil.getSqlConnect();

                if (conn.State == ConnectionState.Open)
                {
                    paramList = new List<SqlParameter>();
                    paramList.Add(new SqlParameter("@ID", (obj.ID)));

                    objclsUtil.RunNonQuery("Sp_DeleteColor", paramList.ToArray(), conn);

                    ReturnValue = "";
                }
                else
                {
                    throw new Exception("Connectivity Problem");
                }
            }
            catch (Exception ex)
            {
                ReturnValue = ex.Message.ToString();
                throw ex;
            }
            finally
            {
                // Runs even after an exception, so the connection is closed and disposed on every
                // path.
                conn.Close();
                conn.Dispose();
                conn = null;
                objclsUtil.CloseSqlConnection();
            }

            return ReturnValue;
        }
    }
}
