/*
 * Reads, saves and deletes floor records through three stored procedures, passing clsFloor fields
 * as parameters. Fetch returns the procedure's rows. Save and delete run non-queries and return an
 * empty string on success; on failure they rethrow the exception instead of returning a message.
 * The three methods share the paramList field, and each replaces it with a new list before adding
 * parameters.
 */
using eStockApp_BLL.Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace eStockApp_BLL.Dal
{
    public class dalFloor
    {
        /// <summary>
        /// Holds only the current call's parameters; each method assigns a new list first, so
        /// nothing from an earlier call is sent.
        /// </summary>
        List<SqlParameter> paramList = new List<SqlParameter>();

        /// <summary>
        /// Returns the floor rows Sp_fetchFloor selects for obj.Id.
        /// </summary>
        public DataTable fetchFloor(clsFloor obj)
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
                    paramList.Add(new SqlParameter("Id", obj.Id));
                    dt = Util.getRecords_DT("Sp_fetchFloor", paramList.ToArray(), con);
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
        /// Sends all nine clsFloor fields, including both create and edit audit values, in one
        /// procedure call. Whether that inserts or updates is decided inside Sp_SaveFloor, not
        /// here.
        /// </summary>
        public string SaveFloor(clsFloor obj)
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
                    paramList.Add(new SqlParameter("@Id", obj.Id));
                    paramList.Add(new SqlParameter("@FloorName", obj.FloorName));
                    paramList.Add(new SqlParameter("@Description", obj.Description));
                    paramList.Add(new SqlParameter("@BranchId", obj.BranchId));
                    paramList.Add(new SqlParameter("@CompId", obj.CompId));
                    paramList.Add(new SqlParameter("@CreateUid", obj.CreateUid));
                    paramList.Add(new SqlParameter("@CreateDate", obj.CreateDate));
                    paramList.Add(new SqlParameter("@EditUid", obj.EditUid));
                    paramList.Add(new SqlParameter("@EditDate", obj.EditDate));

                    Util.RunNonQuery("Sp_SaveFloor", paramList.ToArray(), con);
                    srtn = "";
                }
                else
                {
                    throw new Exception("Connectivity Problem");
                }
            }
            catch (Exception ex)
            {
                // The exception itself reaches the caller; the method's string result is only
                // returned after a successful run, where it is empty.
                srtn = ex.Message.ToString();
                throw ex;
            }
            finally
            {
                // Always runs, closing and disposing the connection and telling the helper to
                // close its own, whether the procedure succeeded or threw.
                con.Close();
                con.Dispose();
                con = null;
                Util.CloseSqlConnection();
            }
            return srtn;
        }

        /// <summary>
        /// Deletes by obj.Id alone; no other clsFloor field is sent.
        /// </summary>
        public string DeleteFloor(clsFloor obj)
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
                    paramList.Add(new SqlParameter("@Id", obj.Id));

                    Util.RunNonQuery("Sp_DeleteFloor", paramList.ToArray(), con);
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
