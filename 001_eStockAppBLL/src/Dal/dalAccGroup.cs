/*
 * Looks up account-group rows by group code through a stored procedure and returns them as a
 * DataTable. The method gets a connection from clsUtilities and requires it to be open. It then
 * runs the procedure, and in finally it closes and disposes the connection.
 */
using eStockApp_BLL.Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace eStockApp_BLL.Dal
{
    public class dalAccGroup
    {
        /// <summary>
        /// Replaced with a fresh list at the start of fatchAccGroup, so only the current call's
        /// group code is sent.
        /// </summary>
        private List<SqlParameter> paramList = new List<SqlParameter>();
        public DataTable fatchAccGroup(clsAccGroup obj)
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
                    paramList.Add(new SqlParameter("@Acc_GrpCode", obj.Acc_GrpCode));

                    dt = Util.getRecords_DT("Sp_fetchAccGroup", paramList.ToArray(), con);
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
