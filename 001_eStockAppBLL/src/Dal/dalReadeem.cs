/*
 * Reads, saves and deletes records through three stored procedures built from a clsReadeem. Each
 * method opens its own connection through clsUtilities, fills the shared parameter list and closes
 * the connection in finally. Fetch returns the procedure's DataTable as is, while Save and Delete
 * run without a transaction, return an empty string and raise failures as exceptions.
 */
using eStockApp_BLL.Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;


namespace eStockApp_BLL.Dal
{
    public class dalReadeem
    {
        /// <summary>
        /// Shared by all three methods; each one assigns a new list before adding parameters, so
        /// values from an earlier call on this instance are not sent again.
        /// </summary>
        List<SqlParameter> paramList = new List<SqlParameter>();
        /// <summary>
        /// Returns the rows of Sp_FetchReadeem for obj.Id unchanged, with no mapping into model
        /// objects.
        /// </summary>
        public DataTable FetchReadeem(clsReadeem obj)
        {
            SqlConnection myConnection = new SqlConnection();
            clsUtilities util = new clsUtilities();
            DataTable dt = new DataTable();
            try
            {
                // If getSqlConnect throws, myConnection still holds the initial empty
                // SqlConnection, so the Close in finally has an object to act on.
                myConnection = util.getSqlConnect();
                // A connection that is not open raises the Connectivity Problem exception.
                if (myConnection.State == ConnectionState.Open)
                {
                    paramList = new List<SqlParameter>();
                    paramList.Add(new SqlParameter("@Id", obj.Id));
                    dt = util.getRecords_DT("Sp_FetchReadeem", paramList.ToArray(), myConnection);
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
                myConnection.Close();
                myConnection.Dispose();
                myConnection = null;
                util.CloseSqlConnection();
            }
            return dt;
        }

        /// <summary>
        /// Sends all twenty fields of obj to Sp_SaveReadeem in one call, with no transaction, and
        /// returns an empty string once the call completes.
        /// </summary>
        public string SaveReadeem(clsReadeem obj)
        {
            SqlConnection myConnection = new SqlConnection();
            clsUtilities util = new clsUtilities();
            string result = "";
            try
            {
                myConnection = util.getSqlConnect();
                if (myConnection.State == ConnectionState.Open)
                {
                    paramList = new List<SqlParameter>();
                    paramList.Add(new SqlParameter("@Id", obj.Id));
                    paramList.Add(new SqlParameter("@PartyId", obj.PartyId));
                    paramList.Add(new SqlParameter("@ContactNo", obj.ContactNo));
                    paramList.Add(new SqlParameter("@EmailId", obj.EmailId));
                    paramList.Add(new SqlParameter("@KittyId", obj.KittyId));
                    paramList.Add(new SqlParameter("@StartDate", obj.StartDate));
                    paramList.Add(new SqlParameter("@RecAmt", obj.RecAmt));
                    paramList.Add(new SqlParameter("@Remarks", obj.Remarks));
                    paramList.Add(new SqlParameter("@Status", obj.Status));
                    paramList.Add(new SqlParameter("@Mode", obj.Mode));
                    paramList.Add(new SqlParameter("@RefNo", obj.RefNo));
                    paramList.Add(new SqlParameter("@RDate", obj.RDate));
                    paramList.Add(new SqlParameter("@RAmt", obj.RAmt));
                    paramList.Add(new SqlParameter("@RRemarks", obj.RRemarks));
                    paramList.Add(new SqlParameter("@BranchId", obj.BranchId));
                    paramList.Add(new SqlParameter("@CompId", obj.CompId));
                    paramList.Add(new SqlParameter("@CreateUid", obj.CreateUid));
                    paramList.Add(new SqlParameter("@CreateDate", obj.CreateDate));
                    paramList.Add(new SqlParameter("@EditUid", obj.EditUid));
                    paramList.Add(new SqlParameter("@EditDate", obj.EditDate));
                    util.RunNonQuery("Sp_SaveReadeem", paramList.ToArray(), myConnection);
                    result = "";
                }
                else
                {
                    throw new Exception("Connectivity Problem");
                }
            }
            catch (Exception ex)
            {
                // The message is stored, but the exception is rethrown, so errors reach the caller
                // as exceptions after finally closes the connection.
                result = ex.Message.ToString();
                throw ex;
            }
            finally
            {
                myConnection.Close();
                myConnection.Dispose();
                myConnection = null;
                util.CloseSqlConnection();
            }
            return result;
        }

        /// <summary>
        /// Only obj.Id is sent; the other fields of obj play no part in the delete.
        /// </summary>
        public string DeleteReadeem(clsReadeem obj)
        {
            SqlConnection myConnection = new SqlConnection();
            clsUtilities util = new clsUtilities();
            string result = "";
            try
            {
                myConnection = util.getSqlConnect();
                if (myConnection.State == ConnectionState.Open)
                {
                    paramList = new List<SqlParameter>();
                    paramList.Add(new SqlParameter("@Id", obj.Id));
                    util.RunNonQuery("Sp_DeleteReadeem", paramList.ToArray(), myConnection);
                    result = "";
                }
                else
                {
                    throw new Exception("Connectivity Problem");
                }
            }
            catch (Exception ex)
            {
                // Failures are rethrown as exceptions, and the connection is still closed in
                // finally.
                result = ex.Message.ToString();
                throw ex;
            }
            finally
            {
                myConnection.Close();
                myConnection.Dispose();
                myConnection = null;
                util.CloseSqlConnection();
            }
            return result;
        }
    }
}
