/*
 * Looks up states by passing a clsState's StateCode to Sp_fetchState through clsUtilities and
 * returns the resulting DataTable unchanged, on a connection it opens itself and closes in
 * finally.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;

using eStockApp_BLL.Model;

namespace eStockApp_BLL.Dal
{
    public class dalState
    {
        /// <summary>
        /// Replaced with a new list inside the method before use, so nothing from an earlier call
        /// is sent.
        /// </summary>
        private List<SqlParameter> paramList = new List<SqlParameter>();
        public DataTable fatchState(clsState obj)
        {
            SqlConnection con = new SqlConnection();
            clsUtilities objClsUtilities = new clsUtilities();
            DataTable dtResult = new DataTable();

            try
            {
                // A connection that is not open leads to the "Connectivity Problem" exception.
                // dtResult is replaced only after the procedure call succeeds.
                con = objClsUtilities.getSqlConnect();
                if (con.State == ConnectionState.Open)
                {
                    paramList = new List<SqlParameter>();
                    paramList.Add(new SqlParameter("@StateCode", obj.StateCode));
                    dtResult = objClsUtilities.getRecords_DT("Sp_fetchState", paramList.ToArray(), con);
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
                // Runs on success and on failure, closing both the local connection and the one
                // clsUtilities holds.
                con.Close();
                con.Dispose();
                con = null;

                objClsUtilities.CloseSqlConnection();
            }
            return dtResult;
        }


    }
}
