/*
 * Reads, saves and deletes category records through stored procedures keyed on the category Id;
 * each record carries an HSN code and GST, CGST, SGST and IGST values. Each method gets its own
 * connection from clsUtilities, fills a new list in the shared paramList field, and closes the
 * connection in finally whether the call succeeded or threw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using System.Data;
using eStockApp_BLL.Model;

namespace eStockApp_BLL.Dal
{
    public class dalCategory
    {
        /// <summary>
        /// Shared by all three methods, but each one replaces it with a new list before adding
        /// parameters, so values from an earlier call are not sent again.
        /// </summary>
        List<SqlParameter> paramList = new List<SqlParameter>();
        /// <summary>
        /// Returns sp_fetchCategory's result table unchanged; which rows come back for a given Id
        /// is decided by the procedure.
        /// </summary>
        public DataTable fetchCategory(clsCategory obj)
        {
            SqlConnection conn = new SqlConnection();
            clsUtilities objclsUtil = new clsUtilities();
            DataTable dt = new DataTable();
            try
            {

                conn = objclsUtil.getSqlConnect();

                // Any connection state other than Open throws "Connectivity Problem", which the
                // catch rethrows to the caller.
                if (conn.State == ConnectionState.Open)
                {
                    paramList = new List<SqlParameter>();
                    paramList.Add(new SqlParameter("@Id", (obj.Id)));
                    dt = objclsUtil.getRecords_DT("sp_fetchCategory", paramList.ToArray(), conn);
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
        /// Sends Id together with the six category fields to sp_SaveCategory. Returns an empty
        /// string on success; failures reach the caller as exceptions rather than through the
        /// return value.
        /// </summary>
        public string SaveCategory(clsCategory obj)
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
                    paramList.Add(new SqlParameter("@Id", (obj.Id)));
                    paramList.Add(new SqlParameter("@Category", (obj.Category)));
                    paramList.Add(new SqlParameter("@HSN", (obj.HSN)));
                    paramList.Add(new SqlParameter("@GST", (obj.GST)));
                    paramList.Add(new SqlParameter("@CGST", (obj.CGST)));
                    paramList.Add(new SqlParameter("@SGST", (obj.SGST)));
                    paramList.Add(new SqlParameter("@IGST", (obj.IGST)));

                    objclsUtil.RunNonQuery("sp_SaveCategory", paramList.ToArray(), conn);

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
        /// Passes only the Id to Sp_DeleteCategory. Returns an empty string on success and
        /// otherwise throws.
        /// </summary>
        public string DeleteCategory(clsCategory obj)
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
                    paramList.Add(new SqlParameter("@Id", (obj.Id)));

                    objclsUtil.RunNonQuery("Sp_DeleteCategory", paramList.ToArray(), conn);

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
                // Runs even when the procedure call threw, so the connection is closed and
                // disposed on every path.
                conn.Close();
                conn.Dispose();
                conn = null;
                objclsUtil.CloseSqlConnection();
            }

            return ReturnValue;
        }
    }
}
