/*
 * Fetches passbook and daily balance tables through stored procedures, each call opening its own
 * connection from clsUtilities and closing it in finally. Both methods overwrite the shared
 * paramList field with a new list before adding parameters.
 */
using eStockApp_BLL.Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace eStockApp_BLL.Dal
{
    public class dalPassBook
    {
        private List<SqlParameter> paramList = new List<SqlParameter>();
        public DataTable fetchPassbook(clsPassbook obj)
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
                    paramList.Add(new SqlParameter("@PartyID", obj.PartyID));
                    paramList.Add(new SqlParameter("@Code", obj.Code));

                    dtLocData = objUtil.getRecords_DT("sp_FatchPassBook", paramList.ToArray(), con);
                }
                else
                {
                    throw new Exception("Connectivity Problem");
                }
            }
            catch (Exception ex)
            {
                // Connection cleanup still happens in finally before the exception reaches the
                // caller.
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
        public DataTable fetchDailyBalance(clsDailyBalance obj)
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
                    paramList.Add(new SqlParameter("@SDate", obj.Date));
                    paramList.Add(new SqlParameter("@EDate", obj.Date));
                    paramList.Add(new SqlParameter("@KId", obj.KId));

                    dtLocData = objUtil.getRecords_DT("sp_FetchDayWiseBalance", paramList.ToArray(), con);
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
    }
}
