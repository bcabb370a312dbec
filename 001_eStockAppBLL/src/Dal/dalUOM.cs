/*
 * Reads, saves and deletes units of measure keyed by clsUOM.ID. Each method opens its own
 * connection through clsUtilities, runs one stored procedure and closes the connection in finally.
 * fetchUOM returns the procedure's DataTable. SaveUOM and DeleteUOM return an empty string on
 * success and let every failure propagate as an exception.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;

using eStockApp_BLL.Model;

namespace eStockApp_BLL.Dal
{
    public class dalUOM
    {
        /// <summary>
        /// Each method assigns a new list before adding parameters, so parameters never leak from
        /// one call into the next on the same instance.
        /// </summary>
        private List<SqlParameter> paramList = new List<SqlParameter>();

        //fetch UOM Details
        public DataTable fetchUOM(clsUOM obj)
        {
            SqlConnection con = new SqlConnection();
            clsUtilities objClsUtilities = new clsUtilities();
            DataTable dtResult = new DataTable();

            try
            {
                // If the connection is not open, the method throws "Connectivity Problem" instead
                // of returning an empty table.
                con = objClsUtilities.getSqlConnect();
                if (con.State == ConnectionState.Open)
                {
                    paramList = new List<SqlParameter>();
                    // Only ID is sent; how an ID selects rows is decided by Sp_fetchUOM.
                    paramList.Add(new SqlParameter("@Id", obj.ID));

                    dtResult = objClsUtilities.getRecords_DT("Sp_fetchUOM", paramList.ToArray(), con);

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

        //submit UOM Details

        public string SaveUOM(clsUOM obj)
        {
            SqlConnection con = new SqlConnection();//initialising connection class
            clsUtilities objClsUtilities = new clsUtilities();//initialising utitlity class

            string msg = "";
            try
            {

                // Opens the connection inside the try, so the finally runs even when connecting
                // fails.
                con = objClsUtilities.getSqlConnect();
                if (con.State == ConnectionState.Open)
                {
                    paramList = new List<SqlParameter>();
                    // ID, Unit and Description are all sent to sp_SaveUOM. Whether a given ID
                    // inserts or updates a record is up to the procedure.
                    paramList.Add(new SqlParameter("@Id", obj.ID));
                   

                    paramList.Add(new SqlParameter("@Unit", obj.Unit));
                    paramList.Add(new SqlParameter("@Description", obj.Description));

                    objClsUtilities.RunNonQuery("sp_SaveUOM", paramList.ToArray(), con);
                    msg = "";

                }
                else
                    throw new Exception("Connectivity Problem");
            }
            catch (System.Exception ex)
            {
                // msg gets the message here, but the rethrow means the caller receives the
                // exception, not the string.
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
        public string DeleteUOM(clsUOM obj)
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
                    // Deletes by ID alone; Unit and Description are not sent.
                    paramList.Add(new SqlParameter("@Id", obj.ID));               
                    objClsUtilities.RunNonQuery("Sp_DeleteUOM", paramList.ToArray(), con);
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
                // Closes and disposes the local connection, then the utility's connection, on
                // every path out of the try.
                con.Close();
                con.Dispose();
                con = null;

                objClsUtilities.CloseSqlConnection();
            }
            return msg;
        }
    }
}
