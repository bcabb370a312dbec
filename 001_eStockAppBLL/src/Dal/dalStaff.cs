/*
 * Reads, saves and deletes staff records by passing a clsStaff's fields to stored procedures
 * through clsUtilities. Each method opens its own connection with getSqlConnect and throws
 * "Connectivity Problem" if it is not open. It then runs one procedure and, in finally, closes
 * both the local connection and the utility's connection. The fetch returns the procedure's
 * DataTable as it comes; save and delete return an empty string on success and raise every failure
 * as an exception.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;

using eStockApp_BLL.Model;

namespace eStockApp_BLL.Dal
{
    public class dalStaff
    {
        /// <summary>
        /// Shared by the methods of one instance. Each method assigns a new list before adding
        /// parameters, so parameters from an earlier call are never sent again.
        /// </summary>
        private List<SqlParameter> paramList = new List<SqlParameter>();
    
        /// <summary>
        /// Returns the sp_fetchStaff rows for obj.Sid in whatever shape the procedure gives them.
        /// Which rows a given id selects is decided by the procedure.
        /// </summary>
        public DataTable fatchStaff(clsStaff obj)
        {
            SqlConnection con = new SqlConnection();//initialising connection class
            clsUtilities objClsUtilities = new clsUtilities();//initialising utitlity class
            // Starts empty and is replaced only when the procedure call succeeds. Any failure
            // throws instead of returning this empty table.
            DataTable dtResult = new DataTable();

            try
            {
                con = objClsUtilities.getSqlConnect();
                if (con.State == ConnectionState.Open)
                {
                    paramList = new List<SqlParameter>();
                    paramList.Add(new SqlParameter("@StaffId", obj.Sid));
                    dtResult = objClsUtilities.getRecords_DT("sp_fetchStaff", paramList.ToArray(), con);



                }
                else
                    throw new Exception("Connectivity Problem");
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            finally
            {
                con.Close();
                con.Dispose();
                con = null;

                objClsUtilities.CloseSqlConnection();
            }
            return dtResult;
        }
        /// <summary>
        /// Sends all five staff fields to sp_SaveStaff; whether a given Sid inserts or updates a
        /// record is left to the procedure. The returned string is empty whenever the method
        /// returns, because the catch rethrows.
        /// </summary>
        public string SaveStaff(clsStaff obj)
        {
            SqlConnection con = new SqlConnection();//initialising connection class
            clsUtilities objClsUtilities = new clsUtilities();//initialising utitlity class

            string msg = "";


            try
            {
                con = objClsUtilities.getSqlConnect();
                if (con.State == ConnectionState.Open)
                {
                    paramList = new List<SqlParameter>();
                    paramList.Add(new SqlParameter("@Sid", obj.Sid));
                    paramList.Add(new SqlParameter("@SType", obj.SType));
                    paramList.Add(new SqlParameter("@Sname", obj.Sname));
                    paramList.Add(new SqlParameter("@MobileNo", obj.MobileNo));
                    paramList.Add(new SqlParameter("@Commission", obj.Commission));
                    objClsUtilities.RunNonQuery("sp_SaveStaff", paramList.ToArray(), con);
                    msg = "";

                }
                else
                    throw new Exception("Connectivity Problem");
            }
            catch (System.Exception ex)
            {
                // The message is stored, then the rethrow below hands the exception itself to the
                // caller.
                msg = ex.Message.ToString();
                throw ex;
            }
            finally
            {
                con.Close();
                con.Dispose();
                con = null;

                objClsUtilities.CloseSqlConnection();
            }
            return msg;
        }


        /// <summary>
        /// Deletes by Sid alone, so no other clsStaff field affects which record is removed.
        /// </summary>
        public string DeleteStaff(clsStaff obj)
        {
            SqlConnection con = new SqlConnection();//initialising connection class
            clsUtilities objClsUtilities = new clsUtilities();//initialising utitlity class
            string msg = "";

            try
            {
                con = objClsUtilities.getSqlConnect();
                if (con.State == ConnectionState.Open)
                {
                    paramList = new List<SqlParameter>();
                    paramList.Add(new SqlParameter("@Sid", obj.Sid));
                    objClsUtilities.RunNonQuery("Sp_DeleteStaff", paramList.ToArray(), con);
                    msg = "";

                }
                else
                    throw new Exception("Connectivity Problem");
            }
            catch (System.Exception ex)
            {
                msg = ex.Message.ToString();
                throw ex;
            }
            finally
            {
                // Runs whether or not the procedure failed, so a thrown exception never leaves the
                // connection open.
                con.Close();
                con.Dispose();
                con = null;

                objClsUtilities.CloseSqlConnection();
            }
            return msg;
        }
    }
}
