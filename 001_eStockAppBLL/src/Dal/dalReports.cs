/*
 * Runs report queries through stored procedures and returns each result as a DataTable. Every
 * public method follows the same path. It gets a connection from clsUtilities and builds a fresh
 * parameter list from fields of the model object passed in. It then calls getRecords_DT with a
 * procedure name. In finally it closes and disposes the connection and calls CloseSqlConnection.
 * The only state shared between calls is the paramList field, which each method replaces before
 * adding to it. A connection that is not open makes the call throw "Connectivity Problem" instead
 * of returning a table.
 */
using eStockApp_BLL.Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace eStockApp_BLL.Dal
{
    public class dalReports
    {
        /// <summary>
        /// Each method replaces this list with a new one before use, so parameters from an earlier
        /// call on the same instance are not sent again.
        /// </summary>
        List<SqlParameter> paramList = new List<SqlParameter>();

        public DataTable fetchKittyWisePaymentReport(clsKittyWisePaymentReport obj)
        {
            // This starts as a new, unopened SqlConnection, so the Close and Dispose in finally
            // still have an object to act on if getSqlConnect throws before conn is reassigned.
            SqlConnection conn = new SqlConnection();
            clsUtilities cWrapper = new clsUtilities();
            DataTable dt = new DataTable();
            try
            {
                conn = cWrapper.getSqlConnect();
                // Work goes on only when the returned connection reports Open; any other state is
                // turned into an exception.
                if (conn.State == ConnectionState.Open)
                {
                    paramList = new List<SqlParameter>();
                    paramList.Add(new SqlParameter("@Kid", obj.KId));
                    paramList.Add(new SqlParameter("@MonthId", obj.MonthId));

                    // dt is replaced by whatever table getRecords_DT returns. The empty table
                    // created above is never what the method returns.
                    dt = cWrapper.getRecords_DT("Sp_FetchKittyWisePayment", paramList.ToArray(), conn);
                }
                else
                {
                    throw new Exception("Connectivity Problem");
                }
            }
            catch (Exception ex)
            {
                // The exception is rethrown to the caller after the finally block has run, so a
                // failed query never returns a table.
                throw ex;
            }
            finally
            {
                // Runs on both success and failure, so the connection is closed and disposed
                // whichever way the try block ends.
                conn.Close();
                conn.Dispose();
                conn = null;
                // Also tells the utilities object to close its own connection, after the local
                // reference has been released.
                cWrapper.CloseSqlConnection();
            }
            return dt;
        }

        public DataTable fetchKittyWiseTotelCust(clsKittyWiseTotelCust obj)
        {
            SqlConnection conn = new SqlConnection();
            clsUtilities cWrapper = new clsUtilities();
            DataTable dt = new DataTable();
            try
            {
                conn = cWrapper.getSqlConnect();
                if (conn.State == ConnectionState.Open)
                {
                    paramList = new List<SqlParameter>();
                    paramList.Add(new SqlParameter("@Kid", obj.KId));

                    dt = cWrapper.getRecords_DT("Sp_FetchKittyTotelCust", paramList.ToArray(), conn);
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
                conn.Close();
                conn.Dispose();
                conn = null;
                cWrapper.CloseSqlConnection();
            }
            return dt;
        }

        public DataTable fetchKittyWiseMasterReport(clsKittyWiseTotelCust obj)
        {
            SqlConnection conn = new SqlConnection();
            clsUtilities cWrapper = new clsUtilities();
            DataTable dt = new DataTable();
            try
            {
                conn = cWrapper.getSqlConnect();
                if (conn.State == ConnectionState.Open)
                {
                    paramList = new List<SqlParameter>();
                    paramList.Add(new SqlParameter("@Kid", obj.KId));
                    // @Month comes from obj.Month, while the payment report above sends
                    // obj.MonthId as @MonthId.
                    paramList.Add(new SqlParameter("@Month", obj.Month));
                    dt = cWrapper.getRecords_DT("Sp_FetchKittyMasterReport", paramList.ToArray(), conn);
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
                conn.Close();
                conn.Dispose();
                conn = null;
                cWrapper.CloseSqlConnection();
            }
            return dt;
        }

        public DataTable fetchMembersEnrolled(clsMembersEnrolled obj)
        {
            SqlConnection conn = new SqlConnection();
            clsUtilities cWrapper = new clsUtilities();
            DataTable dt = new DataTable();
            try
            {
                conn = cWrapper.getSqlConnect();
                if (conn.State == ConnectionState.Open)
                {
                    paramList = new List<SqlParameter>();
                    paramList.Add(new SqlParameter("@SDate", obj.SDate));
                    paramList.Add(new SqlParameter("@EDate", obj.EDate));
                    dt = cWrapper.getRecords_DT("Sp_FetchKittyWiseMember", paramList.ToArray(), conn);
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
                conn.Close();
                conn.Dispose();
                conn = null;
                cWrapper.CloseSqlConnection();
            }
            return dt;
        }


        public DataTable fetchTodayPaymentModeWise(clsPaymentModeWise obj)
        {
            SqlConnection conn = new SqlConnection();
            clsUtilities cWrapper = new clsUtilities();
            DataTable dt = new DataTable();
            try
            {
                conn = cWrapper.getSqlConnect();
                if (conn.State == ConnectionState.Open)
                {
                    paramList = new List<SqlParameter>();
                    // The procedure receives SDate under the parameter name @Date, not @SDate.
                    paramList.Add(new SqlParameter("@Date", obj.SDate));
                    dt = cWrapper.getRecords_DT("Sp_FetchTodayPaymentModeWise", paramList.ToArray(), conn);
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
                conn.Close();
                conn.Dispose();
                conn = null;
                cWrapper.CloseSqlConnection();
            }
            return dt;
        }




        public DataTable fetchPaymentModeWise(clsPaymentModeWise obj)
        {
            SqlConnection conn = new SqlConnection();
            clsUtilities cWrapper = new clsUtilities();
            DataTable dt = new DataTable();
            try
            {
                conn = cWrapper.getSqlConnect();
                if (conn.State == ConnectionState.Open)
                {
                    paramList = new List<SqlParameter>();
                    paramList.Add(new SqlParameter("@Kid", obj.KId));
                    paramList.Add(new SqlParameter("@SDate", obj.SDate));
                    paramList.Add(new SqlParameter("@EDate", obj.EDate));
                    dt = cWrapper.getRecords_DT("Sp_FetchPaymentModeWise", paramList.ToArray(), conn);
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
                conn.Close();
                conn.Dispose();
                conn = null;
                cWrapper.CloseSqlConnection();
            }
            return dt;
        }



        public DataTable fetchCancelReport(clsPaymentModeWise obj)
        {
            SqlConnection conn = new SqlConnection();
            clsUtilities cWrapper = new clsUtilities();
            DataTable dt = new DataTable();
            try
            {
                conn = cWrapper.getSqlConnect();
                if (conn.State == ConnectionState.Open)
                {
                    paramList = new List<SqlParameter>();
                    paramList.Add(new SqlParameter("@Kid", obj.KId));

                    dt = cWrapper.getRecords_DT("sp_FetchCancelReport", paramList.ToArray(), conn);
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
                conn.Close();
                conn.Dispose();
                conn = null;
                cWrapper.CloseSqlConnection();
            }
            return dt;
        }



        /// <summary>
        /// Reads only KId from the clsPaymentModeWise object, as the cancel report does, and passes
        /// it to sp_FetchRedeemReport.
        /// </summary>
        public DataTable fetchRedeemReport(clsPaymentModeWise obj)
        {
            SqlConnection conn = new SqlConnection();
            clsUtilities cWrapper = new clsUtilities();
            DataTable dt = new DataTable();
            try
            {
                conn = cWrapper.getSqlConnect();
                if (conn.State == ConnectionState.Open)
                {
                    paramList = new List<SqlParameter>();
                    paramList.Add(new SqlParameter("@Kid", obj.KId));

                    dt = cWrapper.getRecords_DT("sp_FetchRedeemReport", paramList.ToArray(), conn);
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
                conn.Close();
                conn.Dispose();
                conn = null;
                // Same cleanup as every other method here: close, dispose and null the local
                // connection, then call CloseSqlConnection.
                cWrapper.CloseSqlConnection();
            }
            return dt;
        }

    }
}
