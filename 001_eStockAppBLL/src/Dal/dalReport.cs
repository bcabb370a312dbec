/*
 * Runs two report queries: a daily summary keyed by a start date and a monthly summary keyed by
 * month and year. Each goes through a stored procedure that clsUtilities executes and returns as a
 * DataTable. Both methods follow the same sequence: obtain a connection, require it to be Open,
 * build a fresh parameter list from the clsReports fields, fetch the rows, and close and release
 * the connection in finally. Errors reach the caller as exceptions rather than as an empty table.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using eStockApp_BLL.Model;

namespace eStockApp_BLL.Dal
{
    public class dalReport
    {
        List<SqlParameter> paramList = new List<SqlParameter>();


        public DataTable fetchDailySummary(clsReports obj)
        {
            SqlConnection objConnection = new SqlConnection();
            clsUtilities objclsUtilities = new clsUtilities();
            // This empty table is returned only after the query has run, because every failure
            // path rethrows instead of falling through to the return.
            DataTable dt = new DataTable();
            try
            {
                objConnection = objclsUtilities.getSqlConnect();
                if (objConnection.State == ConnectionState.Open)
                {
                    paramList = new List<SqlParameter>();
                    paramList.Add(new SqlParameter("@Date", obj.StartDate));
                    dt = objclsUtilities.getRecords_DT("sp_fetchDailySummary", paramList.ToArray(), objConnection);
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
                objConnection.Close();
                objConnection.Dispose();
                objConnection = null;
                objclsUtilities.CloseSqlConnection();
            }
            return dt;
        }

        /// <summary>
        /// Reads Month and Year from obj and leaves StartDate unused; both are passed as the
        /// strings stored on the model.
        /// </summary>
        public DataTable fetchMonthlySummary(clsReports obj)
        {
            SqlConnection objConnection = new SqlConnection();
            clsUtilities objclsUtilities = new clsUtilities();
            DataTable dt = new DataTable();
            try
            {
                objConnection = objclsUtilities.getSqlConnect();
                if (objConnection.State == ConnectionState.Open)
                {
                    paramList = new List<SqlParameter>();
                    paramList.Add(new SqlParameter("@Month", obj.Month));
                    paramList.Add(new SqlParameter("@Year", obj.Year));
                    dt = objclsUtilities.getRecords_DT("sp_fetchMonthlySummary", paramList.ToArray(), objConnection);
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
                objConnection.Close();
                objConnection.Dispose();
                objConnection = null;
                objclsUtilities.CloseSqlConnection();
            }
            return dt;
        }
    }
}
