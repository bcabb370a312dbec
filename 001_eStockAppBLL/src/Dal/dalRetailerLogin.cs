/*
 * Checks a retailer's login by passing LoginID and Password to sp_ValidateRetailer and returning
 * whatever rows it selects as a DataTable. The method does not inspect those rows, so the caller
 * decides whether the login succeeded.
 */
using eStockApp_BLL.Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace eStockApp_BLL.Dal
{
    public class dalRetailerLogin
    {
        /// <summary>
        /// Replaced by a new list on each call, so only the current credentials are sent.
        /// </summary>
        private List<SqlParameter> paramList = new List<SqlParameter>();
        public DataTable ValidateRetailer(clsRetailerLogin obj)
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
                    paramList.Add(new SqlParameter("@LoginID", obj.LoginID));
                    paramList.Add(new SqlParameter("@Password", obj.Password));

                    dt = Util.getRecords_DT("sp_ValidateRetailer", paramList.ToArray(), con);
                }
                else
                {
                    throw new Exception("Connectivity Problem");
                }
            }
            catch(Exception ex)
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
    }
}
