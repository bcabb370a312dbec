/*
 * Stores and queries invoice records through stored procedures run via clsUtilities.
 * SaveInvoiceData is the one multi-step path: it writes the invoice inside a transaction and reads
 * the procedure-assigned id from an output parameter. It then commits and fetches the saved
 * invoice by that id. The other three methods are single read queries by retailer and date range,
 * dealer name or invoice number. Every method builds its own parameter list, rethrows any error,
 * and closes and disposes its connection in finally.
 */
using eStockApp_BLL.Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace eStockApp_BLL.Dal
{
    public class dalInvoiceData
    {
        /// <summary>
        /// Returns the saved invoice as read back by sp_FetchInvoiceData_InvoiceID, so the caller
        /// sees the stored row, including the generated id, rather than only what it sent.
        /// </summary>
        public DataTable SaveInvoiceData(clsInvoiceData objInvData)
        {
            List<SqlParameter> paramList = new List<SqlParameter>();
            DataTable dt = new DataTable();
            SqlConnection con = new SqlConnection();
            SqlTransaction tran;
            clsUtilities Util = new clsUtilities();

            string InvoiceID = "";
            // The connection is obtained outside the try, so an exception thrown here propagates
            // without entering the finally below.
            con = Util.getSqlConnect();
            try
            {
                tran = con.BeginTransaction();
                if (con.State == ConnectionState.Open)
                {
                    paramList.Add(new SqlParameter("@InvoiceID", objInvData.InvoiceID));
                    paramList.Add(new SqlParameter("@InvoiceDate", objInvData.InvoiceDate));
                    paramList.Add(new SqlParameter("@DealerID", objInvData.DealerID));
                    paramList.Add(new SqlParameter("@RetailerID", objInvData.RetailerID));
                    paramList.Add(new SqlParameter("@InvoiceNo", objInvData.InvoiceNo));
                    paramList.Add(new SqlParameter("@InvoiceAmount", objInvData.InvoiceAmount));
                    paramList.Add(new SqlParameter("@ItemQty", objInvData.ItemQty));
                    paramList.Add(new SqlParameter("@Remarks", objInvData.Remarks));
                    // The model's CreatedBy and InvoicePath are sent under the procedure's @UserID
                    // and @ImagePath names.
                    paramList.Add(new SqlParameter("@UserID", objInvData.CreatedBy));
                    paramList.Add(new SqlParameter("@ImagePath", objInvData.InvoicePath));

                    // InputOutput parameter through which sp_SaveInvoiceData returns the invoice
                    // id. Size 50 is set because SqlClient rejects a variable-length string output
                    // parameter without a size, and values longer than 50 characters come back
                    // truncated.
                    SqlParameter invId = new SqlParameter();
                    invId.Direction = ParameterDirection.InputOutput;
                    invId.ParameterName = "@InvoiceID_temp";
                    invId.Value = "";
                    invId.Size = 50;
                    paramList.Add(invId);

                    Util.RunNonQuery("sp_SaveInvoiceData", paramList.ToArray(), con, tran);

                    // Read after the non-query completes, when SqlClient has copied the
                    // procedure's output value into invId.Value.
                    InvoiceID = invId.Value.ToString();
                    // Commit happens before the read-back, so the invoice stays saved even if the
                    // fetch below throws.
                    tran.Commit();

                    paramList = new List<SqlParameter>();
                    paramList.Add(new SqlParameter("@InvoiceID", InvoiceID));
                    dt = Util.getRecords_DT("sp_FetchInvoiceData_InvoiceID", paramList.ToArray(), con, tran);

                }
            }
            catch(Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Closes the single connection used by both the save and the read-back.
                con.Close();
                con.Dispose();
                con = null;
                Util.CloseSqlConnection();
            }
            return dt;
        }

        /// <summary>
        /// Returns one retailer's invoices between FromDate and ToDate. All three values are
        /// strings, so the date format is left to the procedure.
        /// </summary>
        public DataTable FetchInvoiceData_DateRange(clsInvoiceData obj)
        {
            List<SqlParameter> paramList = new List<SqlParameter>();
            SqlConnection con = new SqlConnection();
            clsUtilities Util = new clsUtilities();
            DataTable dt = new DataTable();

            try
            {
                con = Util.getSqlConnect();
                if (con.State == ConnectionState.Open)
                {
                    paramList = new List<SqlParameter>();
                    paramList.Add(new SqlParameter("@RetailerID", obj.RetailerID));
                    paramList.Add(new SqlParameter("@FromDate", obj.FromDate));
                    paramList.Add(new SqlParameter("@ToDate", obj.ToDate));

                    dt = Util.getRecords_DT("sp_FetchInvoiceData_DateRange", paramList.ToArray(), con);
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

        public DataTable FetchDealer(clsInvoiceData obj)
        {
            List<SqlParameter> paramList = new List<SqlParameter>();
            SqlConnection con = new SqlConnection();
            clsUtilities Util = new clsUtilities();
            DataTable dt = new DataTable();

            try
            {
                con = Util.getSqlConnect();
                if (con.State == ConnectionState.Open)
                {
                    paramList = new List<SqlParameter>();
                    paramList.Add(new SqlParameter("@DealerName", obj.Dealer));

                    dt = Util.getRecords_DT("sp_FetchDealer", paramList.ToArray(), con);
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

        /// <summary>
        /// Returns the rows Sp_fetchInvoiceData_Detail selects for obj.InvoiceNo; InvoiceID is not
        /// sent.
        /// </summary>
        public DataTable fetchInvoiceData_Detail(clsInvoiceData obj)
        {
            List<SqlParameter> paramList = new List<SqlParameter>();
            SqlConnection con = new SqlConnection();
            clsUtilities Util = new clsUtilities();
            DataTable dt = new DataTable();

            try
            {
                con = Util.getSqlConnect();
                if (con.State == ConnectionState.Open)
                {
                    paramList = new List<SqlParameter>();
                    paramList.Add(new SqlParameter("@InvoiceNo", obj.InvoiceNo));

                    dt = Util.getRecords_DT("Sp_fetchInvoiceData_Detail", paramList.ToArray(), con);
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
