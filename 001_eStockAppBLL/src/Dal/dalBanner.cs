/*
 * Reads all banner rows through the sp_fetchBanner stored procedure into a DataTable, using
 * clsUtilities to open the connection and run the procedure, and closes that connection whether
 * the read succeeds or fails.
 */
using eStockApp_BLL.Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace eStockApp_BLL.Dal
{
    public class dalBanner 
    {
        public DataTable fetchBanner(clsBanner obj)
        {
            List<SqlParameter> _param = new List<SqlParameter>();           
            // Created up front so the finally block always has a non-null object to close, even
            // when getSqlConnect throws before assigning the opened connection.
            SqlConnection sqlConnection = new SqlConnection();
            clsUtilities objUtil = new clsUtilities();
            DataTable dt = new DataTable();
            try
            {
                sqlConnection = objUtil.getSqlConnect();
                if (sqlConnection.State == ConnectionState.Open)
                {
                    _param = new List<SqlParameter>();
                 
                    dt = objUtil.getRecords_DT("sp_fetchBanner", _param.ToArray(), sqlConnection);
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
                sqlConnection.Close();
                sqlConnection.Dispose();
                sqlConnection = null;               
                // getSqlConnect also kept this same connection in objUtil's own field, so this
                // call closes it there and clears that field.
                objUtil.CloseSqlConnection();
            }           
        }
    }

}
