/*
 * Reads, saves and deletes kitty master records through stored procedures, each call opening a
 * connection from clsUtilities and closing it in finally. The paramList field is shared by all
 * methods of an instance, and each method replaces it with a new list before filling it, so
 * parameters from an earlier call never reach a later one. SelectKittyMaster fills in a default
 * for a missing active flag before querying. Save and delete return the empty string when they
 * complete and surface failures as rethrown exceptions.
 */
using eStockApp_BLL.Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace eStockApp_BLL.Dal
{
    public class dalKittyMaster
    {
        /// <summary>
        /// Holds only the parameters of the most recent call made on this instance.
        /// </summary>
        private List<SqlParameter> paramList = new List<SqlParameter>();

        public DataTable fetchKittyMaster(clsKittyMaster obj)
        {
            SqlConnection con = new SqlConnection();
            clsUtilities objUtil = new clsUtilities();
            DataTable dtLocData = new DataTable();
            try
            {
                con = objUtil.getSqlConnect();

                if (con.State == ConnectionState.Open)
                {
                    paramList = new List<SqlParameter>();
                    paramList.Add(new SqlParameter("@Kid", obj.KId));

                    dtLocData = objUtil.getRecords_DT("sp_fatchKittyMaster", paramList.ToArray(), con);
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
                objUtil.CloseSqlConnection();
            }
            return dtLocData;

        }

        public DataTable SelectKittyMaster(clsKittyMaster obj)
        {
            SqlConnection con = new SqlConnection();
            clsUtilities objUtil = new clsUtilities();
            DataTable dtLocData = new DataTable();
            try
            {
                // A null IsActive is replaced with "N" on the caller's own object, so after the
                // call obj.IsActive reads "N" instead of null. A non-null value, including an
                // empty string, is passed unchanged.
                if (obj.IsActive == null)
                { obj.IsActive = "N"; }
                con = objUtil.getSqlConnect();

                if (con.State == ConnectionState.Open)
                {
                    paramList = new List<SqlParameter>{

                new SqlParameter("@Kid", obj.KId),
                 new SqlParameter("@isActive", obj.IsActive)
            };

                    dtLocData = objUtil.getRecords_DT("sp_SelectKittyMaster", paramList.ToArray(), con);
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
                objUtil.CloseSqlConnection();
            }
            return dtLocData;

        }
        /// <summary>
        /// Sends all eight master fields, KId included, to sp_SavetblKittyMaster as one non-query
        /// call without a transaction.
        /// </summary>
        public string SaveKittyMaster(clsKittyMaster obj)
        {
            SqlConnection con = new SqlConnection();
            clsUtilities objUtil = new clsUtilities();
            string Message = "";
            try
            {
                con = objUtil.getSqlConnect();

                if (con.State == ConnectionState.Open)
                {
                    paramList = new List<SqlParameter>{

                new SqlParameter("@KId", obj.KId),
                new SqlParameter("@KittyName", obj.KittyName),
                  new SqlParameter("@SDate", obj.SDate),
                  new SqlParameter("@EDate", obj.EDate),
                  new SqlParameter("@Duration", obj.Duration),
                  new SqlParameter("@Installment", obj.Installment),
                  new SqlParameter("@TValue", obj.TValue),
                  new SqlParameter("@Remarks", obj.Remarks)
            };
                    objUtil.RunNonQuery("sp_SavetblKittyMaster", paramList.ToArray(), con);
                    Message = "";

                }
                else
                {
                    throw new Exception("Connectivity Problem");
                }
            }
            catch (Exception ex)
            {
                // The text is stored but the exception is rethrown, so a caller only ever sees the
                // empty string as a return value.
                Message = ex.Message.ToString();
                throw ex;
            }
            finally
            {
                con.Close();
                con.Dispose();
                con = null;
                objUtil.CloseSqlConnection();
            }
            return Message;
        }

        /// <summary>
        /// Deletes a kitty master by KId through sp_DeleteKittyMaster.
        /// </summary>
        public string DeleteKittyMaster(clsKittyMaster obj)
        {
            SqlConnection con = new SqlConnection();
            clsUtilities objUtil = new clsUtilities();
            string Message = "";
            try
            {
                con = objUtil.getSqlConnect();

                if (con.State == ConnectionState.Open)
                {
                    paramList = new List<SqlParameter>();

                    paramList.Add(new SqlParameter("@Kid", obj.KId));

                    // Uses the RunNonQuery overload without a transaction, so this delete stands
                    // on its own and is not grouped with any other write.
                    objUtil.RunNonQuery("sp_DeleteKittyMaster", paramList.ToArray(), con);

                    Message = "";

                }
                else
                {
                    throw new Exception("Connectivity Problem");
                }
            }
            catch (Exception ex)
            {
                Message = ex.Message.ToString();
                throw ex;
            }
            finally
            {
                con.Close();
                con.Dispose();
                con = null;
                objUtil.CloseSqlConnection();
            }
            return Message;
        }

    }
}
