/*
 * Loads team dashboard rows for one date by passing obj.Date to sp_fetchTeamDashboard and
 * returning the resulting DataTable. It uses the same open check, rethrow and finally cleanup as
 * the other data classes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using eStockApp_BLL.Model;


namespace eStockApp_BLL.Dal
{
    public class dalTeamDashboard
    {
        List<SqlParameter> paramList = new List<SqlParameter>();

        public DataTable fetchTeamDashboard(clsTeamDashboard obj)
        {
            SqlConnection connection = new SqlConnection();
            clsUtilities utilities = new clsUtilities();
            DataTable detailsTable = new DataTable();

            try
            {
                connection = utilities.getSqlConnect();

                // A connection in any state other than Open raises a Connectivity Problem
                // exception. The catch rethrows it, and the finally block still closes both
                // connections.
                if (connection.State == System.Data.ConnectionState.Open)
                {
                    paramList = new List<SqlParameter>();
                    paramList.Add(new SqlParameter("@Date", obj.Date));
                    detailsTable = utilities.getRecords_DT("sp_fetchTeamDashboard", paramList.ToArray(), connection);


                }
                else
                    throw new Exception("Connectivity Problem");
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                connection.Close();
                connection.Dispose();
                connection = null;
                utilities.CloseSqlConnection();
            }

            return detailsTable;
        }

    }
}
