using eStockApp_BLL.Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace eStockApp_BLL.Dal
{
    /// <summary>
    /// Data access for purchase returns. It follows the same save and fetch flow as dalPurchase,
    /// using the return procedures.
    /// </summary>
    public class dalPurReturn
    {
        

        /// <summary>
        /// Saves the return header, then each line under the order id the header procedure returns,
        /// in one transaction. An empty line list rolls back and throws. On success the result is
        /// an empty string; failures are rethrown.
        /// </summary>
        public string SavePurReturn(clsPurReturn objPur)
        {
            List<SqlParameter> paramList = new List<SqlParameter>();
            string result = "";
            DataTable dt = new DataTable();
            SqlConnection myConnection = new SqlConnection();
            SqlTransaction dbTrans;
            clsUtilities util = new clsUtilities();
            string orderId = "";
            myConnection = util.getSqlConnect();
            try
            {
                dbTrans = myConnection.BeginTransaction();
                // A null OrderDetail throws at the Count check, after the header procedure has run
                // inside the transaction that is never committed.
                List<clsPurReturnDT> lstPurDT = objPur.OrderDetail;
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
                    // sp_SavePurReturnHD writes the new id back through this InputOutput
                    // parameter, capped at 50 characters by Size. The lines need it, so the header
                    // must be saved first.
                    SqlParameter idParam = new SqlParameter();
                    idParam.Direction = ParameterDirection.InputOutput;
                    idParam.ParameterName = "@OrderID";
                    idParam.Value = "";
                    idParam.Size = 50;
                    paramList.Add(idParam);
                    util.RunNonQuery("sp_SavePurReturnHD", paramList.ToArray(), myConnection, dbTrans);
                    // The output value is available only after the command has finished.
                    orderId = idParam.Value.ToString();
                    if (lstPurDT.Count > 0)
                    {
                        foreach (clsPurReturnDT objDT in lstPurDT)
                        {
                            // A new list for every line, because a SqlParameter cannot be added to
                            // a second command while it belongs to another.
                            paramList = new List<SqlParameter>();
                            paramList.Add(new SqlParameter("@OrderID", orderId));
                            paramList.Add(new SqlParameter("@Barcode", objDT.Barcode));
                            paramList.Add(new SqlParameter("@ItemId", objDT.ItemId));
                            paramList.Add(new SqlParameter("@Qty", objDT.Qty));
                            paramList.Add(new SqlParameter("@Rate", objDT.Rate));
                            paramList.Add(new SqlParameter("@TaxableValue", objDT.TaxableValue));
                            paramList.Add(new SqlParameter("@TotalAmount", objDT.TotalAmount));
                            // The return lines are saved through sp_SaveSaleReturnDT, not a
                            // procedure with PurReturn in its name. Changing this name changes
                            // which table the lines are written to.
                            util.RunNonQuery("sp_SaveSaleReturnDT", paramList.ToArray(), myConnection, dbTrans);
                        }
                    }
                    else
                    {
                        // The rollback discards the saved header before the throw.
                        dbTrans.Rollback();
                        result = "Error";
                        throw new Exception("Order Deail Not Found");
                    }
                    // Commit happens only after all lines succeed, so a failing line discards the
                    // whole return.
                    dbTrans.Commit();
                    paramList = new List<SqlParameter>();
                    paramList.Add(new SqlParameter("@InvoiceNo", orderId));
                    // Runs after the commit; its result is discarded, and an error here still
                    // reaches the caller as an exception.
                    util.getRecords_DT("sp_FetchPurRet_Invoice", paramList.ToArray(), myConnection, dbTrans);
                }
            }
            catch (Exception ex)
            {
                result = ex.Message;
                // throw ex replaces the original stack trace.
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
        /// Reads return headers for the Id and date range, with their lines loaded by one call per
        /// header. All values are turned into strings, DBNull becomes an empty string, and no
        /// matches gives an empty list.
        /// </summary>
        public List<clsPurReturn> fetchPurRetDetail(clsPurReturn obj)
        {
            List<SqlParameter> paramList = new List<SqlParameter>();
            SqlConnection myConnection = new SqlConnection();
            clsUtilities util = new clsUtilities();
            DataTable dtHD = new DataTable();
            DataTable dtDT = new DataTable();
            List<clsPurReturn> lstPurReturn = new List<clsPurReturn>();
            try
            {
                myConnection = util.getSqlConnect();
                if (myConnection.State == ConnectionState.Open)
                {
                    paramList = new List<SqlParameter>();
                    paramList.Add(new SqlParameter("@Id", obj.ID));
                    paramList.Add(new SqlParameter("@FromDate", obj.FromDate));
                    paramList.Add(new SqlParameter("@ToDate", obj.ToDate));
                    dtHD = util.getRecords_DT("sp_fetchPurReturnHD", paramList.ToArray(), myConnection);
                    if (dtHD.Rows.Count > 0)
                    {
                        foreach (DataRow dr in dtHD.Rows)
                        {
                            clsPurReturn _enqHd = new clsPurReturn();
                            _enqHd.ID = dr["ID"].ToString();
                            _enqHd.ONo = dr["ONo"].ToString();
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
                            _enqHd.OrderDetail = new List<clsPurReturnDT>();
                            paramList = new List<SqlParameter>();
                            paramList.Add(new SqlParameter("@OrderID", dr["ID"].ToString()));
                            // One extra database call for each header on the shared connection.
                            dtDT = util.getRecords_DT("sp_fetchPurReturnDT", paramList.ToArray(), myConnection);
                            if (dtDT.Rows.Count > 0)
                            {
                                foreach (DataRow _dr in dtDT.Rows)
                                {
                                    clsPurReturnDT _enqDT = new clsPurReturnDT();
                                    _enqDT.Id = _dr["Id"].ToString();
                                    _enqDT.OrderID = _dr["OrderID"].ToString();
                                    // The TagNo column fills Barcode.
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
                                    // MfgDate is set a second time from the same column.
                                    _enqDT.MfgDate = _dr["MfgDate"].ToString();
                                    _enqHd.OrderDetail.Add(_enqDT);
                                }
                            }
                            lstPurReturn.Add(_enqHd);
                        }
                    }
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
            return lstPurReturn;
        }
    }
}
