/*
 * Gives callers read, save and delete access to target records through stored procedures. Each
 * call gets its own connection from clsUtilities and tears it down in a finally block. The fetch
 * method returns the procedure's rows as a DataTable. Save and delete run non-queries and return
 * an empty string on success. Any failure, including a connection that is not open, reaches the
 * caller as a rethrown exception.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using eStockApp_BLL.Model;

namespace eStockApp_BLL.Dal
{
    public class dalTarget
    {
        /// <summary>
        /// Shared by the methods of an instance. Each method assigns a new list before adding
        /// parameters, so values from an earlier call never reach the next procedure.
        /// </summary>
        List<SqlParameter> paramList = new List<SqlParameter>();


        /// <summary>
        /// Passes only obj.TargetId to Sp_FetchTarget and returns the table produced by
        /// getRecords_DT. Other fields of obj are ignored.
        /// </summary>
        public DataTable fetchTarget(clsTarget obj)
        {
            // Starts as an unopened connection so the finally block can call Close and Dispose
            // even when getSqlConnect throws before assigning a real one.
            SqlConnection connection = new SqlConnection();
            clsUtilities utilities = new clsUtilities();
            DataTable detailsTable = new DataTable();

            try
            {
                connection = utilities.getSqlConnect();

                // getSqlConnect is expected to return an open connection. Any other state becomes
                // a Connectivity Problem exception and the procedure is not run.
                if (connection.State == System.Data.ConnectionState.Open)
                {
                   paramList = new List<SqlParameter>();
                    paramList.Add(new SqlParameter("TargetId", obj.TargetId));
                     detailsTable = utilities.getRecords_DT("Sp_FetchTarget", paramList.ToArray(), connection);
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
                // Runs on success and failure alike. The local connection is closed and disposed,
                // then clsUtilities is asked to close the connection it tracks.
                connection.Close();
                connection.Dispose();
                connection = null;
                utilities.CloseSqlConnection();
            }


            return detailsTable;
        }


        /// <summary>
        /// Sends every target field, plus company, branch and audit fields, to Sp_SaveTarget in a
        /// single call with no transaction.
        /// </summary>
        public String SaveTarget(clsTarget obj)
        {
            SqlConnection connection = new SqlConnection();
            clsUtilities utilities = new clsUtilities();
            string retMsg = "";
            try
            {
                connection = utilities.getSqlConnect();

                if (connection.State == System.Data.ConnectionState.Open)
                {
                    paramList = new List<SqlParameter>();
                    paramList.Add(new SqlParameter("@TargetId", obj.TargetId));
                    paramList.Add(new SqlParameter("@StaffName", obj.StaffName));
                    paramList.Add(new SqlParameter("@Designation", obj.Designation));
                    paramList.Add(new SqlParameter("@ZoneId", obj.ZoneId));
                    paramList.Add(new SqlParameter("@TargetAmt", obj.TargetAmt));
                    paramList.Add(new SqlParameter("@ExPartyVisit", obj.ExPartyVisit));
                    paramList.Add(new SqlParameter("@NewPartyVisit", obj.NewPartyVisit));
                    paramList.Add(new SqlParameter("@OtherVisit", obj.OtherVisit));
                    paramList.Add(new SqlParameter("@TotalVisitTarget", obj.TotalVisitTarget));


                    paramList.Add(new SqlParameter("@CompId", obj.CompId));
                    paramList.Add(new SqlParameter("@BranchId", obj.BranchId));
                    paramList.Add(new SqlParameter("@CreateUid", obj.CreateUid));
                    paramList.Add(new SqlParameter("@CreateDate", obj.CreateDate));
                    paramList.Add(new SqlParameter("@EditUid", obj.EditUid));
                    paramList.Add(new SqlParameter("@EditDate", obj.EditDate));


                    utilities.RunNonQuery("Sp_SaveTarget", paramList.ToArray(), connection);
                    retMsg = "";
                }
                else
                    throw new Exception("Connectivity Problem");
            }
            catch (Exception e)
            {
                // The message is stored, but the exception is still rethrown. Callers therefore
                // see either an empty string or an exception, never the message as a return value.
                retMsg = e.Message.ToString();
                throw e;
            }
            finally
            {
                connection.Close();
                connection.Dispose();
                connection = null;
                utilities.CloseSqlConnection();
            }
            return retMsg;
        }


        /// <summary>
        /// Deletes through Sp_DeleteTarget using obj.TargetId alone, so the rest of obj has no
        /// effect on which row is removed.
        /// </summary>
        public String DeleteTarget(clsTarget obj)
        {
            SqlConnection connection = new SqlConnection();
            clsUtilities utilities = new clsUtilities();
            string retMsg = "";
            try
            {
                connection = utilities.getSqlConnect();

                if (connection.State == System.Data.ConnectionState.Open)
                {
                    paramList = new List<SqlParameter>();
                    paramList.Add(new SqlParameter("@TargetId", obj.TargetId));
                    utilities.RunNonQuery("Sp_DeleteTarget", paramList.ToArray(), connection);
                    retMsg = "";
                }
                else
                    throw new Exception("Connectivity Problem");
            }
            catch (Exception e)
            {
                retMsg = e.Message.ToString();
                throw e;
            }
            finally
            {
                connection.Close();
                connection.Dispose();
                connection = null;
                utilities.CloseSqlConnection();
            }
            return retMsg;
        }

    }
}
