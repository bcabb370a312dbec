/*
 * Reads, saves and deletes scheme records through three stored procedures, mapping clsScheme
 * fields to parameters. The read returns the procedure's rows as a DataTable. Save and delete run
 * non-queries and return an empty string on success, and any failure is rethrown to the caller.
 * The three methods share the paramList field and reset it to a new list before adding parameters.
 * Each obtains, checks and finally releases its own connection.
 */
using eStockApp_BLL.Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace eStockApp_BLL.Dal
{
    public class dalScheme
    {
        /// <summary>
        /// Reset at the start of every method, so a call never sends parameters left by an earlier
        /// one.
        /// </summary>
        private List<SqlParameter> paramList = new List<SqlParameter>();
        /// <summary>
        /// Returns the rows Sp_fetchScheme selects for obj.SchemeId.
        /// </summary>
        public DataTable fetchScheme(clsScheme obj)
        {
            SqlConnection con = new SqlConnection();
            clsUtilities Util = new clsUtilities();
            DataTable dt = new DataTable();

            try
            {
                con = Util.getSqlConnect();
                if (con.State == ConnectionState.Open)
                {
                    paramList = new List<SqlParameter>();
                    paramList.Add(new SqlParameter("SchemeId", obj.SchemeId));
                    dt = Util.getRecords_DT("Sp_fetchScheme", paramList.ToArray(), con);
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
                con.Close();
                con.Dispose();
                con = null;
                Util.CloseSqlConnection();
            }
            return dt;
        }

        /// <summary>
        /// Sends twelve clsScheme fields: id, name, start and end dates, file name, state, company,
        /// branch, and the create and edit audit values. All are strings, so dates reach the
        /// procedure as text in whatever form the caller set.
        /// </summary>
        public string SaveScheme(clsScheme obj)
        {
            SqlConnection con = new SqlConnection();
            clsUtilities Util = new clsUtilities();
            string srtn = "";
            try
            {
                con = Util.getSqlConnect();
                // A connection returned in any state other than open becomes a "Connectivity
                // Problem" exception before any parameter is built.
                if (con.State == ConnectionState.Open)
                {
                    paramList = new List<SqlParameter>();
                    paramList.Add(new SqlParameter("@SchemeId", obj.SchemeId));
                    paramList.Add(new SqlParameter("@SchemeName", obj.SchemeName));
                    paramList.Add(new SqlParameter("@StartDate", obj.StartDate));
                    paramList.Add(new SqlParameter("@EndDate", obj.EndDate));
                    paramList.Add(new SqlParameter("@FileName", obj.FileName));
                    paramList.Add(new SqlParameter("@State", obj.State));
                    paramList.Add(new SqlParameter("@CompId", obj.CompId));
                    paramList.Add(new SqlParameter("@BranchId", obj.BranchId));
                    paramList.Add(new SqlParameter("@CreateUid", obj.CreateUid));
                    paramList.Add(new SqlParameter("@CreateDate", obj.CreateDate));
                    paramList.Add(new SqlParameter("@EditUid", obj.EditUid));
                    paramList.Add(new SqlParameter("@EditDate", obj.EditDate));

                    Util.RunNonQuery("Sp_SaveScheme", paramList.ToArray(), con);
                    srtn = "";
                }
                else
                {
                    throw new Exception("Connectivity Problem");
                }
            }
            catch (Exception ex)
            {
                // On failure the exception itself reaches the caller; the string result is only
                // returned after a successful run.
                srtn = ex.Message.ToString();
                throw ex;
            }
            finally
            {
                // Executed after success or failure, so both this connection and the helper's are
                // released.
                con.Close();
                con.Dispose();
                con = null;
                Util.CloseSqlConnection();
            }
            return srtn;
        }

        /// <summary>
        /// Deletes by SchemeId alone.
        /// </summary>
        public string DeleteScheme(clsScheme obj)
        {
            SqlConnection con = new SqlConnection();
            clsUtilities Util = new clsUtilities();
            string srtn = "";
            try
            {
                con = Util.getSqlConnect();
                if (con.State == ConnectionState.Open)
                {
                    paramList = new List<SqlParameter>();
                    paramList.Add(new SqlParameter("@SchemeId", obj.SchemeId));
                    Util.RunNonQuery("Sp_DeleteScheme", paramList.ToArray(), con);
                    srtn = "";
                }
                else
                {
                    throw new Exception("Connectivity Problem");
                }
            }
            catch (Exception ex)
            {
                srtn = ex.Message.ToString();
                throw ex;
            }
            finally
            {
                con.Close();
                con.Dispose();
                con = null;
                Util.CloseSqlConnection();
            }
            return srtn;
        }
    }
}
