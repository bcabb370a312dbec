/*
 * Reads, saves and deletes brands through three stored procedures, each keyed by BrandId. Each
 * method opens a connection through clsUtilities and goes on only when it is Open. It fills the
 * shared paramList with a fresh list, runs one procedure, and closes and disposes the connection
 * in finally. The fetch returns the procedure's rows as a DataTable; save and delete return an
 * empty string on completion and pass failures on as exceptions.
 */
using eStockApp_BLL.Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace eStockApp_BLL.Dal
{
    public class dalBrand
    {

        /// <summary>
        /// Reassigned at the start of every method, so parameters from one procedure call never
        /// leak into another.
        /// </summary>
        private List<SqlParameter> paramList = new List<SqlParameter>();

        public DataTable fetchBrand(clsBrand obj)
        {
            SqlConnection con = new SqlConnection();
            clsUtilities objUtility = new clsUtilities();
            DataTable dt = new DataTable();
            try
            {
                con = objUtility.getSqlConnect();
                if (con.State == ConnectionState.Open)
                {
                    paramList = new List<SqlParameter>();
                    paramList.Add(new SqlParameter("@BrandId", obj.BrandId));

                    dt = objUtility.getRecords_DT("Sp_fetchBrand", paramList.ToArray(), con);
                }
                else
                {
                    throw new Exception("Connectivity Problem");

                }

                return dt;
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
                objUtility.CloseSqlConnection();
            }


        }

        /// <summary>
        /// Sends BrandId, BrandName and Description to Sp_SaveBrand; whether a row is inserted or
        /// updated is decided by the procedure from those values. Returns an empty string when it
        /// completes.
        /// </summary>
        public string SaveBrand(clsBrand obj)
        {
            SqlConnection con = new SqlConnection();
            clsUtilities objUtility = new clsUtilities();
            string message = "";

            try
            {
                con = objUtility.getSqlConnect();
                if (con.State == ConnectionState.Open)
                {
                    paramList = new List<SqlParameter>();
                    paramList.Add(new SqlParameter("@BrandId", obj.BrandId));
                    paramList.Add(new SqlParameter("@BrandName", obj.BrandName));
                    paramList.Add(new SqlParameter("@Description", obj.Description));

                    objUtility.RunNonQuery("Sp_SaveBrand", paramList.ToArray(), con);
                    message = "";
                }
                else
                {
                    throw new Exception("Connectivity Problem");
                }

                return message;
            }
            catch (Exception ex)
            {
                message = ex.Message.ToString();
                throw ex;

            }
            finally
            {
                con.Close();
                con.Dispose();
                con = null;
                objUtility.CloseSqlConnection();
            }

        }

        /// <summary>
        /// Removes the brand identified by obj.BrandId through Sp_DeleteBrand; only BrandId is
        /// sent, and no affected-row count is checked, so a missing brand is not reported.
        /// </summary>
        public string DeleteBrand(clsBrand obj)
        {
            SqlConnection con = new SqlConnection();
            clsUtilities objUtility = new clsUtilities();
            string message = "";

            try
            {
                con = objUtility.getSqlConnect();
                if (con.State == ConnectionState.Open)
                {
                    paramList = new List<SqlParameter>();
                    paramList.Add(new SqlParameter("@BrandId", obj.BrandId));

                    objUtility.RunNonQuery("Sp_DeleteBrand", paramList.ToArray(), con);
                    message = "";
                }
                else
                {
                    throw new Exception("Connectivity Problem");
                }

                return message;
            }
            catch (Exception ex)
            {
                message = ex.Message.ToString();
                throw ex;

            }
            finally
            {
                con.Close();
                con.Dispose();
                con = null;
                objUtility.CloseSqlConnection();
            }

        }

    
    }
}
