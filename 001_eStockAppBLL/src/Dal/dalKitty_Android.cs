/*
 * Serves the mobile client's kitty queries and payment writes. Every method opens its own
 * connection from clsUtilities, calls one stored procedure and closes the connection in finally.
 * Five lookups are keyed only by the mobile number, one narrows by mobile number, code and kitty
 * id, and the system-rate lookup sends no parameters. The two save methods run their procedure
 * through getRecords_DT and return the empty string when they finish, so callers learn of failure
 * only through the rethrown exception.
 */
using eStockApp_BLL.Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace eStockApp_BLL.Dal
{
    public class dalKitty_Android
    {
        public DataTable FetchCustomerRecPayment(clsKitty_Android obj)
        {
            List<SqlParameter> paramList = new List<SqlParameter>();
            SqlConnection con = new SqlConnection();
            clsUtilities objUtil = new clsUtilities();
            DataTable dtLocData = new DataTable();
            try
            {
                con = objUtil.getSqlConnect();

                // Any state other than Open is turned into an exception, so a returned table
                // always comes from the procedure call.
                if (con.State == ConnectionState.Open)
                {
                    // The list is recreated before use, so the parameter array holds exactly
                    // @MobileNo.
                    paramList = new List<SqlParameter>();

                    paramList.Add(new SqlParameter("@MobileNo", obj.Mobile));
                    dtLocData = objUtil.getRecords_DT("sp_FetchCustomerRecPayment", paramList.ToArray(), con);
                }
                else
                {
                    throw new Exception("Connectivity Problem");
                }
            }
            catch (Exception ex)
            {
                // Rethrowing adds no handling; the finally block still closes the connection
                // before the exception reaches the caller.
                throw ex;
            }
            finally
            {
                // Close and Dispose run whether the procedure succeeded or threw, and
                // CloseSqlConnection is then called on the same helper instance.
                con.Close();
                con.Dispose();
                con = null;
                objUtil.CloseSqlConnection();
            }
            return dtLocData;
        }
        /// <summary>
        /// Same shape as FetchCustomerRecPayment but against sp_FetchGroupWisePayment; only the
        /// procedure name differs.
        /// </summary>
        public DataTable FetchGroupWisePayment(clsKitty_Android obj)
        {
            List<SqlParameter> paramList = new List<SqlParameter>();
            SqlConnection con = new SqlConnection();
            clsUtilities objUtil = new clsUtilities();
            DataTable dtLocData = new DataTable();
            try
            {
                con = objUtil.getSqlConnect();

                if (con.State == ConnectionState.Open)
                {
                    paramList = new List<SqlParameter>();

                    paramList.Add(new SqlParameter("@MobileNo", obj.Mobile));
                    dtLocData = objUtil.getRecords_DT("sp_FetchGroupWisePayment", paramList.ToArray(), con);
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

        /// <summary>
        /// Calls sp_FetchCustomerWiseDue with the mobile number and returns its table unchanged.
        /// </summary>
        public DataTable FetchCustomerWiseDue(clsKitty_Android obj)
        {
            List<SqlParameter> paramList = new List<SqlParameter>();
            SqlConnection con = new SqlConnection();
            clsUtilities objUtil = new clsUtilities();
            DataTable dtLocData = new DataTable();
            try
            {
                con = objUtil.getSqlConnect();

                if (con.State == ConnectionState.Open)
                {
                    paramList = new List<SqlParameter>();

                    paramList.Add(new SqlParameter("@MobileNo", obj.Mobile));
                    dtLocData = objUtil.getRecords_DT("sp_FetchCustomerWiseDue", paramList.ToArray(), con);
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


        public DataTable FetchGroupWiseDue(clsKitty_Android obj)
        {
            List<SqlParameter> paramList = new List<SqlParameter>();
            SqlConnection con = new SqlConnection();
            clsUtilities objUtil = new clsUtilities();
            DataTable dtLocData = new DataTable();
            try
            {
                con = objUtil.getSqlConnect();

                if (con.State == ConnectionState.Open)
                {
                    paramList = new List<SqlParameter>();

                    paramList.Add(new SqlParameter("@MobileNo", obj.Mobile));
                    dtLocData = objUtil.getRecords_DT("sp_FetchGroupWiseDue", paramList.ToArray(), con);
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




        public DataTable FetchCustomerWiseKitty(clsKitty_Android obj)
        {
            List<SqlParameter> paramList = new List<SqlParameter>();
            SqlConnection con = new SqlConnection();
            clsUtilities objUtil = new clsUtilities();
            DataTable dtLocData = new DataTable();
            try
            {
                con = objUtil.getSqlConnect();

                if (con.State == ConnectionState.Open)
                {
                    paramList = new List<SqlParameter>();

                    paramList.Add(new SqlParameter("@MobileNo", obj.Mobile));
                    dtLocData = objUtil.getRecords_DT("sp_FetchCustomerWiseKitty", paramList.ToArray(), con);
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

        public DataTable fetchCustomerKittyInstallment_And_Payment(clsKitty_Android obj)
        {
            List<SqlParameter> paramList = new List<SqlParameter>();
            SqlConnection con = new SqlConnection();
            clsUtilities objUtil = new clsUtilities();
            DataTable dtLocData = new DataTable();
            try
            {
                con = objUtil.getSqlConnect();

                if (con.State == ConnectionState.Open)
                {
                    paramList = new List<SqlParameter>();
                    paramList.Add(new SqlParameter("@MobileNo", obj.Mobile));
                    paramList.Add(new SqlParameter("@Code", obj.Code));
                    paramList.Add(new SqlParameter("@KittyId", obj.Kittyid));

                    // The method adds no filtering of its own; the rows returned are exactly what
                    // the procedure selects for these three values.
                    dtLocData = objUtil.getRecords_DT("sp_fetchCustomerKittyInstallment_And_Payment", paramList.ToArray(), con);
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

        /// <summary>
        /// Sends the eight payment fields, from the row id and kitty ids through amount, instalment
        /// month, transaction id and user id, to sp_Save_KittyHD_Payment on a connection opened for
        /// this call only.
        /// </summary>
        public string Save_KittyHD_Payment(clsKitty_Android obj)
        {
            string Message = "";
            List<SqlParameter> paramList = new List<SqlParameter>();
            SqlConnection con = new SqlConnection();
            clsUtilities objUtil = new clsUtilities();
            DataTable dtLocData = new DataTable();

            try
            {

                con = objUtil.getSqlConnect();

                // The save proceeds only on an open connection; otherwise nothing is written and
                // the caller gets a connectivity exception.
                if (con.State == ConnectionState.Open)
                {
                    paramList = new List<SqlParameter>();

                    paramList.Add(new SqlParameter("@id", obj.ID));
                    paramList.Add(new SqlParameter("@Kittyid", obj.Kittyid));
                    paramList.Add(new SqlParameter("@Customerid", obj.Customerid));
                    paramList.Add(new SqlParameter("@PartyKittyId", obj.PartyKittyId));
                    paramList.Add(new SqlParameter("@Amount", obj.Amount));
                    paramList.Add(new SqlParameter("@InstMonth", obj.InstMonth));
                    paramList.Add(new SqlParameter("@TxnID", obj.TxnID));
                    paramList.Add(new SqlParameter("@UserID", obj.UserID));

                    dtLocData = objUtil.getRecords_DT("sp_Save_KittyHD_Payment", paramList.ToArray(), con);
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
            // The returned string is empty on every normal completion; a failed save leaves
            // through the rethrown exception instead.
            return Message;
        }


        /// <summary>
        /// Sends the customer and kitty ids, the request and response JSON text and a status to
        /// sp_SavePaymentLog. It runs on its own connection, separate from Save_KittyHD_Payment, so
        /// a log row and a payment row are written by independent calls.
        /// </summary>
        public string SavePaymentLog(clsKitty_Android obj)
        {
            string Message = "";
            List<SqlParameter> paramList = new List<SqlParameter>();
            SqlConnection con = new SqlConnection();
            clsUtilities objUtil = new clsUtilities();
            DataTable dtLocData = new DataTable();

            try
            {

                con = objUtil.getSqlConnect();

                if (con.State == ConnectionState.Open)
                {
                    paramList = new List<SqlParameter>();

                    paramList.Add(new SqlParameter("@CustomerID", obj.Customerid));
                    paramList.Add(new SqlParameter("@Kittyid", obj.Kittyid));
                    paramList.Add(new SqlParameter("@PartyKittyId", obj.PartyKittyId));
                    // Both JSON bodies are passed as plain strings, and their content is not
                    // checked here.
                    paramList.Add(new SqlParameter("@RequestJson", obj.RequestJson));
                    paramList.Add(new SqlParameter("@ResponseJson", obj.ResponseJson));
                    paramList.Add(new SqlParameter("@Status", obj.Status));

                    dtLocData = objUtil.getRecords_DT("sp_SavePaymentLog", paramList.ToArray(), con);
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
            return Message;
        }

        /// <summary>
        /// Runs sp_fetchSystemRate_Android with an empty parameter array, so the result depends on
        /// nothing passed in.
        /// </summary>
        public DataTable fetchSystemRate_Android(clsKitty_Android obj)
        {
            List<SqlParameter> paramList = new List<SqlParameter>();
            SqlConnection con = new SqlConnection();
            clsUtilities objUtil = new clsUtilities();
            DataTable dtLocData = new DataTable();
            try
            {
                con = objUtil.getSqlConnect();

                if (con.State == ConnectionState.Open)
                {
                    // paramList is still the empty list created at the top, so ToArray yields zero
                    // parameters.
                    dtLocData = objUtil.getRecords_DT("sp_fetchSystemRate_Android", paramList.ToArray(), con);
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
