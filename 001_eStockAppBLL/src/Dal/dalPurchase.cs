using eStockApp_BLL.Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace eStockApp_BLL.Dal
{
    /// <summary>
    /// Data access for purchase orders: saves a header with its line items in one transaction and
    /// reads headers back with their lines.
    /// </summary>
    public class dalPurchase
    {
        /// <summary>
        /// Saves the header, then every line under the order id the header procedure returns, all
        /// on one connection and transaction. An empty line list rolls back and throws, so a header
        /// is never committed without lines. On success the result is an empty string; every
        /// failure is rethrown, so callers see exceptions rather than a message.
        /// </summary>
        public string SavePurchase(clsPurchase objPur)
        {
            List<SqlParameter> paramList = new List<SqlParameter>();
            string result = "";
            DataTable dt = new DataTable();
            SqlConnection myConnection = new SqlConnection();
            SqlTransaction dbTrans;
            clsUtilities util = new clsUtilities();
            string orderId = "";
            myConnection = util.getSqlConnect();
            // The transaction begins before the try block, so a failure in getSqlConnect or
            // BeginTransaction skips the finally and leaves the connection to the utility class.
            dbTrans = myConnection.BeginTransaction();
            try
            {
                // A null OrderDetail throws at the Count check below, after the header procedure
                // has run inside the transaction that is never committed.
                List<clsPurchaseDT> lstPurDT = objPur.OrderDetail;
                if (myConnection.State == ConnectionState.Open)
                {
                    paramList.Add(new SqlParameter("@PartyID", objPur.DebitAcc));
                    paramList.Add(new SqlParameter("@OrderDate", objPur.OrderDate));
                    paramList.Add(new SqlParameter("@DelivryDate", objPur.DeliveryDate));
                    paramList.Add(new SqlParameter("@CustomerName", objPur.Name));
                    paramList.Add(new SqlParameter("@BillingAdd", objPur.Address));
                    paramList.Add(new SqlParameter("@TotalQty", objPur.TotalQty));
                    paramList.Add(new SqlParameter("@Discount", objPur.Discount));
                    paramList.Add(new SqlParameter("@GrossAmt", objPur.GrossAmt));
                    paramList.Add(new SqlParameter("@TaxAmt", objPur.TaxAmt));
                    paramList.Add(new SqlParameter("@NetAmt", objPur.NetAmt));
                    paramList.Add(new SqlParameter("@Cash", objPur.Cash));
                    paramList.Add(new SqlParameter("@CCAmt", objPur.CCAmt));
                    paramList.Add(new SqlParameter("@ChqAmt", objPur.ChqAmt));
                    paramList.Add(new SqlParameter("@Balance", objPur.Balance));
                    paramList.Add(new SqlParameter("@StaffID", objPur.Staff));
                    paramList.Add(new SqlParameter("@CreateUid", objPur.CreateUid));
                    // sp_SavePurchaseHD writes the new order id back through this InputOutput
                    // parameter. The lines below need that id, so the header must be saved first.
                    SqlParameter idParam = new SqlParameter();
                    idParam.Direction = ParameterDirection.InputOutput;
                    idParam.ParameterName = "@OrderID";
                    idParam.Value = "";
                    // Size is required for a variable-length output; a returned id longer than 50
                    // characters comes back cut to 50.
                    idParam.Size = 50;
                    paramList.Add(idParam);
                    util.RunNonQuery("sp_SavePurchaseHD", paramList.ToArray(), myConnection, dbTrans);
                    // Read only after RunNonQuery returns, because output values are filled in
                    // when the command completes.
                    orderId = idParam.Value.ToString();
                    if (lstPurDT.Count > 0)
                    {
                        // Each line gets a fresh parameter list, because a SqlParameter can belong
                        // to only one command's collection at a time.
                        foreach (clsPurchaseDT objDT in lstPurDT)
                        {
                            paramList = new List<SqlParameter>();
                            paramList.Add(new SqlParameter("@OrderID", orderId));
                            paramList.Add(new SqlParameter("@Barcode", objDT.Barcode));
                            paramList.Add(new SqlParameter("@ItemId", objDT.ItemId));
                            paramList.Add(new SqlParameter("@Qty", objDT.Qty));
                            paramList.Add(new SqlParameter("@Rate", objDT.Rate));
                            paramList.Add(new SqlParameter("@TaxableValue", objDT.TaxableValue));
                            paramList.Add(new SqlParameter("@TotalAmount", objDT.TotalAmount));
                            util.RunNonQuery("sp_SavePurchaseDT", paramList.ToArray(), myConnection, dbTrans);
                        }
                    }
                    else
                    {
                        // The transaction is rolled back here, before the throw, so the header
                        // saved above is discarded.
                        dbTrans.Rollback();
                        result = "Error";
                        throw new Exception("Order Deail Not Found");
                    }
                    // Commit happens only after every line has been saved, so a failing line
                    // discards the header and any lines already saved.
                    dbTrans.Commit();
                    paramList = new List<SqlParameter>();
                    paramList.Add(new SqlParameter("@InvoiceNo", orderId));
                    // Runs after Commit but still passes the committed transaction. Its rows are
                    // thrown away, and any error here is rethrown even though the order is already
                    // saved.
                    util.getRecords_DT("sp_FetchPurchase_Invoice", paramList.ToArray(), myConnection, dbTrans);
                }
            }
            catch (Exception ex)
            {
                result = ex.Message;
                // throw ex resets the stack trace to this method; use plain throw if the original
                // trace is needed.
                throw ex;
            }
            finally
            {
                // Runs on success and on failure, so the connection is always closed, and
                // CloseSqlConnection is also called on the utility object.
                myConnection.Close();
                myConnection.Dispose();
                myConnection = null;
                util.CloseSqlConnection();
            }
            return result;
        }


        /// <summary>
        /// Reads order headers for the Id and date range in obj, then for each header loads its
        /// lines with a separate call. Every column is turned into a string. A DBNull value becomes
        /// an empty string. No matching headers gives an empty list.
        /// </summary>
        public List<clsPurchase> fetchPurDetail(clsPurchase obj)
        {
            List<SqlParameter> paramList = new List<SqlParameter>();
            SqlConnection myConnection = new SqlConnection();
            clsUtilities util = new clsUtilities();
            DataTable dtHD = new DataTable();
            DataTable dtDT = new DataTable();
            List<clsPurchase> lstPurchase = new List<clsPurchase>();
            try
            {
                myConnection = util.getSqlConnect();
                if (myConnection.State == ConnectionState.Open)
                {
                    paramList = new List<SqlParameter>();
                    paramList.Add(new SqlParameter("@Id", obj.ID));
                    paramList.Add(new SqlParameter("@FromDate", obj.FromDate));
                    paramList.Add(new SqlParameter("@ToDate", obj.ToDate));
                    // Which headers come back is decided inside sp_fetchPurchaseHD from the Id and
                    // date range; this code does no filtering of its own.
                    dtHD = util.getRecords_DT("sp_fetchPurchaseHD", paramList.ToArray(), myConnection);
                    if (dtHD.Rows.Count > 0)
                    {
                        foreach (DataRow dr in dtHD.Rows)
                        {
                            clsPurchase _enqHd = new clsPurchase();
                            _enqHd.ID = dr["ID"].ToString();
                            _enqHd.ONo = dr["ONo"].ToString();
                            // The header columns ODate and ODDate map to OrderDate and
                            // DeliveryDate.
                            _enqHd.OrderDate = dr["ODate"].ToString();
                            _enqHd.DeliveryDate = dr["ODDate"].ToString();
                            _enqHd.Name = dr["Name"].ToString();
                            _enqHd.Address = dr["Address"].ToString();
                            _enqHd.Phone = dr["Phone"].ToString();
                            _enqHd.GrossAmt = dr["GrossAmt"].ToString();
                            _enqHd.Discount = dr["Discount"].ToString();
                            _enqHd.TaxAmt = dr["TaxAmt"].ToString();
                            _enqHd.NetAmt = dr["NetAmt"].ToString();
                            _enqHd.DebitAcc = dr["DebitAcc"].ToString();
                            _enqHd.OtherAmt = dr["OtherAmt"].ToString();
                            _enqHd.CreateUid = dr["CreateUid"].ToString();
                            _enqHd.CreateDate = dr["CreateDate"].ToString();
                            _enqHd.EditUid = dr["EditUid"].ToString();
                            _enqHd.EditDate = dr["EditDate"].ToString();
                            _enqHd.Staff = dr["Staff"].ToString();
                            _enqHd.Remarks = dr["Remarks"].ToString();
                            _enqHd.TotalQty = dr["TotalQty"].ToString();
                            _enqHd.TotalBag = dr["TotalBag"].ToString();
                            _enqHd.Status = dr["Status"].ToString();
                            _enqHd.InvoiceNo = dr["InvoiceNo"].ToString();
                            _enqHd.IDate = dr["IDate"].ToString();
                            _enqHd.ITime = dr["ITime"].ToString();
                            _enqHd.Cash = dr["Cash"].ToString();
                            _enqHd.CardId = dr["CardId"].ToString();
                            _enqHd.CCAmt = dr["CCAmt"].ToString();
                            _enqHd.ChqId = dr["ChqId"].ToString();
                            _enqHd.ChqAmt = dr["ChqAmt"].ToString();
                            _enqHd.Balance = dr["Balance"].ToString();
                            _enqHd.Prefix = dr["Prefix"].ToString();
                            _enqHd.RecAmt = dr["RecAmt"].ToString();
                            _enqHd.OtherCharge = dr["OtherCharge"].ToString();
                            _enqHd.Branchid = dr["Branchid"].ToString();
                            _enqHd.Companyid = dr["Companyid"].ToString();
                            _enqHd.State = dr["State"].ToString();
                            _enqHd.Cess = dr["Cess"].ToString();
                            _enqHd.Commission = dr["Commission"].ToString();
                            _enqHd.ROff = dr["ROff"].ToString();
                            _enqHd.PartyBillNo = dr["PartyBillNo"].ToString();
                            _enqHd.IsExports = dr["IsExports"].ToString();
                            _enqHd.Membership = dr["Membership"].ToString();
                            _enqHd.BillAmt = dr["BillAmt"].ToString();
                            _enqHd.BillDiscPerc = dr["BillDiscPerc"].ToString();
                            _enqHd.BillDiscAmt = dr["BillDiscAmt"].ToString();
                            _enqHd.PartyBal = dr["PartyBal"].ToString();
                            _enqHd.VType = dr["VType"].ToString();
                            _enqHd.FieldType1 = dr["FieldType1"].ToString();
                            _enqHd.Field1 = dr["Field1"].ToString();
                            _enqHd.FieldType2 = dr["FieldType2"].ToString();
                            _enqHd.Field2 = dr["Field2"].ToString();
                            _enqHd.FieldType3 = dr["FieldType3"].ToString();
                            _enqHd.Field3 = dr["Field3"].ToString();
                            _enqHd.FieldType4 = dr["FieldType4"].ToString();
                            _enqHd.Field4 = dr["Field4"].ToString();
                            _enqHd.Points = dr["Points"].ToString();
                            _enqHd.Redeem = dr["Redeem"].ToString();
                            _enqHd.PointRate = dr["PointRate"].ToString();
                            _enqHd.PointValue = dr["PointValue"].ToString();
                            _enqHd.OrderDetail = new List<clsPurchaseDT>();
                            paramList = new List<SqlParameter>();
                            paramList.Add(new SqlParameter("@OrderID", dr["ID"].ToString()));
                            // One database call per header, on the same open connection, so N
                            // headers cost N+1 calls.
                            dtDT = util.getRecords_DT("sp_fetchPurchaseDT", paramList.ToArray(), myConnection);
                            if (dtDT.Rows.Count > 0)
                            {
                                foreach (DataRow _dr in dtDT.Rows)
                                {
                                    clsPurchaseDT _enqDT = new clsPurchaseDT();
                                    _enqDT.Id = _dr["Id"].ToString();
                                    _enqDT.OrderID = _dr["OrderID"].ToString();
                                    // The line column TagNo maps to the Barcode property.
                                    _enqDT.Barcode = _dr["TagNo"].ToString();
                                    _enqDT.ItemId = _dr["ItemId"].ToString();
                                    _enqDT.HSN = _dr["HSN"].ToString();
                                    _enqDT.ItemName = _dr["ItemName"].ToString();
                                    _enqDT.Free = _dr["Free"].ToString();
                                    _enqDT.ItemRemarks = _dr["ItemRemarks"].ToString();
                                    _enqDT.Size = _dr["Size"].ToString();
                                    _enqDT.Bag = _dr["Bag"].ToString();
                                    _enqDT.Qty = _dr["Qty"].ToString();
                                    _enqDT.Rate = _dr["Rate"].ToString();
                                    _enqDT.MRP = _dr["MRP"].ToString();
                                    _enqDT.DisPerc = _dr["DisPerc"].ToString();
                                    _enqDT.DisAmt = _dr["DisAmt"].ToString();
                                    _enqDT.GSTType = _dr["GSTType"].ToString();
                                    _enqDT.TaxRate = _dr["TaxRate"].ToString();
                                    _enqDT.CGST = _dr["CGST"].ToString();
                                    _enqDT.SGST = _dr["SGST"].ToString();
                                    _enqDT.IGST = _dr["IGST"].ToString();
                                    _enqDT.TotalGST = _dr["TotalGST"].ToString();
                                    _enqDT.TaxableValue = _dr["TaxableValue"].ToString();
                                    _enqDT.TotalAmount = _dr["TotalAmount"].ToString();
                                    _enqDT.CreditAcc = _dr["CreditAcc"].ToString();
                                    _enqDT.RecAmt = _dr["RecAmt"].ToString();
                                    _enqDT.PurPrice = _dr["PurPrice"].ToString();
                                    _enqDT.Date = _dr["Date"].ToString();
                                    _enqDT.ONo = _dr["ONo"].ToString();
                                    _enqDT.CessAmt = _dr["CessAmt"].ToString();
                                    _enqDT.CessPer = _dr["CessPer"].ToString();
                                    _enqDT.CommAmt = _dr["CommAmt"].ToString();
                                    _enqDT.CommPer = _dr["CommPer"].ToString();
                                    _enqDT.IsGarment = _dr["IsGarment"].ToString();
                                    _enqDT.IsExport = _dr["IsExport"].ToString();
                                    _enqDT.MfgDate = _dr["MfgDate"].ToString();
                                    _enqDT.ExpDate = _dr["ExpDate"].ToString();
                                    _enqDT.LotNo = _dr["LotNo"].ToString();
                                    _enqDT.RackNo = _dr["RackNo"].ToString();
                                    _enqDT.BoxNo = _dr["BoxNo"].ToString();
                                    _enqDT.BoxSuq = _dr["BoxSuq"].ToString();
                                    _enqDT.Disc2Per = _dr["Disc2Per"].ToString();
                                    _enqDT.Disc2Amt = _dr["Disc2Amt"].ToString();
                                    // MfgDate is assigned a second time from the same column, so
                                    // the earlier value is simply written again.
                                    _enqDT.MfgDate = _dr["MfgDate"].ToString();
                                    _enqHd.OrderDetail.Add(_enqDT);
                                }
                            }
                            lstPurchase.Add(_enqHd);
                        }
                    }
                }
                else
                {
                    // Raised when getSqlConnect returns a connection that is not open.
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
            return lstPurchase;
        }
    }
}
