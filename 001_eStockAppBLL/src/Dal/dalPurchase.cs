/*
 * Saves and reads purchases, each stored as a header row with a list of detail lines, through
 * stored procedures. SavePurchase inserts the header within a transaction, takes the order id the
 * header procedure returns through an InputOutput parameter, inserts each detail line under it and
 * commits once at the end. fetchPurDetail queries headers by id and date range, then issues one
 * detail query per header on the same connection, turning every column into a string on
 * clsPurchase and clsPurchaseDT objects. Each method gets its own connection from clsUtilities,
 * closes it in finally and rethrows errors.
 */
using eStockApp_BLL.Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace eStockApp_BLL.Dal
{
    /// <summary>
    /// Has no fields; each call creates its own clsUtilities and connection, so nothing is shared
    /// between calls.
    /// </summary>
    public class dalPurchase
    {
        /// <summary>
        /// Writes one purchase, header and detail lines, atomically and returns an empty string on
        /// success. Errors, including an empty detail list, surface as exceptions. Example: two
        /// detail lines mean one header call, two detail calls and one commit, all on one
        /// transaction.
        /// </summary>
        public string SavePurchase(clsPurchase objPur)
        {
            List<SqlParameter> paramList = new List<SqlParameter>();
            string result = "";
            SqlConnection myConnection = new SqlConnection();
            SqlTransaction dbTrans;
            clsUtilities util = new clsUtilities();
            string orderId = "";
            myConnection = util.getSqlConnect();
            // The transaction is begun before the try block, so if getSqlConnect or
            // BeginTransaction throws, the exception leaves at once without passing through the
            // catch or finally below.
            dbTrans = myConnection.BeginTransaction();
            try
            {
                // If OrderDetail is null, the Count check below throws NullReferenceException, and
                // the open transaction is rolled back when finally closes the connection.
                List<clsPurchaseDT> lstPurDT = objPur.OrderDetail;
                if (myConnection.State == ConnectionState.Open)
                {
                    // Several names are mapped across: DebitAcc becomes @PartyID, Name becomes
                    // @CustomerName and Address becomes @BillingAdd.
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
                    // This parameter carries the new order id back. It starts as an empty string,
                    // which makes its inferred type NVarChar. Being InputOutput, it has its Value
                    // replaced by the procedure's output, and Size 50 limits that output to 50
                    // characters.
                    SqlParameter idParam = new SqlParameter();
                    idParam.Direction = ParameterDirection.InputOutput;
                    idParam.ParameterName = "@OrderID";
                    idParam.Value = "";
                    idParam.Size = 50;
                    paramList.Add(idParam);
                    util.RunNonQuery("sp_SavePurchaseHD", paramList.ToArray(), myConnection, dbTrans);
                    // The returned id becomes the foreign key for every detail line and the key
                    // for the invoice lookup.
                    orderId = idParam.Value.ToString();
                    // With no detail lines, the header insert is rolled back and an exception is
                    // thrown, which the catch passes on unchanged.
                    if (lstPurDT.Count > 0)
                    {
                        foreach (clsPurchaseDT objDT in lstPurDT)
                        {
                            // A new list per line ensures only this line's seven parameters are
                            // sent.
                            paramList = new List<SqlParameter>();
                            paramList.Add(new SqlParameter("@OrderID", orderId));
                            paramList.Add(new SqlParameter("@Barcode", objDT.Barcode));
                            paramList.Add(new SqlParameter("@ItemId", objDT.ItemId));
                            paramList.Add(new SqlParameter("@Qty", objDT.Qty));
                            paramList.Add(new SqlParameter("@Rate", objDT.Rate));
                            paramList.Add(new SqlParameter("@TaxableValue", objDT.TaxableValue));
                            paramList.Add(new SqlParameter("@TotalAmount", objDT.TotalAmount));
                            // All lines run on the header's transaction, so a failure on any one
                            // of them prevents the commit and the whole purchase is discarded.
                            util.RunNonQuery("sp_SavePurchaseDT", paramList.ToArray(), myConnection, dbTrans);
                        }
                    }
                    else
                    {
                        dbTrans.Rollback();
                        result = "Error";
                        throw new Exception("Order Deail Not Found");
                    }
                    // Commit happens once, after the header and every line have been written.
                    dbTrans.Commit();
                    paramList = new List<SqlParameter>();
                    paramList.Add(new SqlParameter("@InvoiceNo", orderId));
                    // The invoice procedure is called after the commit with the new order id as
                    // @InvoiceNo.
                    util.getRecords_DT("sp_FetchPurchase_Invoice", paramList.ToArray(), myConnection, dbTrans);
                }
            }
            catch (Exception ex)
            {
                // Callers see errors only as exceptions.
                result = ex.Message;
                throw ex;
            }
            finally
            {
                // Closing the connection rolls back any transaction still pending, so a failure
                // before Commit leaves no partial purchase. util.CloseSqlConnection runs after.
                myConnection.Close();
                myConnection.Dispose();
                myConnection = null;
                util.CloseSqlConnection();
            }
            return result;
        }


        /// <summary>
        /// Returns a clsPurchase for each header row matching Id, FromDate and ToDate, with its
        /// lines in OrderDetail. Example: three matching headers with four, one and zero lines need
        /// four procedure calls and return three objects, the last with an empty OrderDetail. With
        /// no matches the list is empty.
        /// </summary>
        public List<clsPurchase> fetchPurDetail(clsPurchase obj)
        {
            List<SqlParameter> paramList = new List<SqlParameter>();
            // Starting with an empty SqlConnection means that if getSqlConnect throws, finally
            // still calls Close on a real object, which does nothing when the connection was never
            // opened.
            SqlConnection myConnection = new SqlConnection();
            clsUtilities util = new clsUtilities();
            DataTable dtHD = new DataTable();
            DataTable dtDT = new DataTable();
            List<clsPurchase> lstPurchase = new List<clsPurchase>();
            try
            {
                myConnection = util.getSqlConnect();
                // If the connection is not open, the Connectivity Problem exception is thrown
                // rather than an empty list returned.
                if (myConnection.State == ConnectionState.Open)
                {
                    paramList = new List<SqlParameter>();
                    paramList.Add(new SqlParameter("@Id", obj.ID));
                    paramList.Add(new SqlParameter("@FromDate", obj.FromDate));
                    paramList.Add(new SqlParameter("@ToDate", obj.ToDate));
                    dtHD = util.getRecords_DT("sp_fetchPurchaseHD", paramList.ToArray(), myConnection);
                    if (dtHD.Rows.Count > 0)
                    {
                        foreach (DataRow dr in dtHD.Rows)
                        {
                            clsPurchase objHD = new clsPurchase();
                            // Columns are read by name and converted with ToString, so nulls come
                            // out as empty strings, dates in the current culture's format, and a
                            // missing column throws ArgumentException.
                            objHD.ID = dr["ID"].ToString();
                            objHD.ONo = dr["ONo"].ToString();
                            objHD.OrderDate = dr["ODate"].ToString();
                            objHD.DeliveryDate = dr["ODDate"].ToString();
                            objHD.Name = dr["Name"].ToString();
                            objHD.Address = dr["Address"].ToString();
                            objHD.Phone = dr["Phone"].ToString();
                            objHD.GrossAmt = dr["GrossAmt"].ToString();
                            objHD.Discount = dr["Discount"].ToString();
                            objHD.TaxAmt = dr["TaxAmt"].ToString();
                            objHD.NetAmt = dr["NetAmt"].ToString();
                            objHD.DebitAcc = dr["DebitAcc"].ToString();
                            objHD.OtherAmt = dr["OtherAmt"].ToString();
                            objHD.CreateUid = dr["CreateUid"].ToString();
                            objHD.CreateDate = dr["CreateDate"].ToString();
                            objHD.EditUid = dr["EditUid"].ToString();
                            objHD.EditDate = dr["EditDate"].ToString();
                            objHD.Staff = dr["Staff"].ToString();
                            objHD.Remarks = dr["Remarks"].ToString();
                            objHD.TotalQty = dr["TotalQty"].ToString();
                            objHD.TotalBag = dr["TotalBag"].ToString();
                            objHD.Status = dr["Status"].ToString();
                            objHD.InvoiceNo = dr["InvoiceNo"].ToString();
                            objHD.IDate = dr["IDate"].ToString();
                            objHD.ITime = dr["ITime"].ToString();
                            objHD.Cash = dr["Cash"].ToString();
                            objHD.CardId = dr["CardId"].ToString();
                            objHD.CCAmt = dr["CCAmt"].ToString();
                            objHD.ChqId = dr["ChqId"].ToString();
                            objHD.ChqAmt = dr["ChqAmt"].ToString();
                            objHD.Balance = dr["Balance"].ToString();
                            objHD.Prefix = dr["Prefix"].ToString();
                            objHD.RecAmt = dr["RecAmt"].ToString();
                            objHD.OtherCharge = dr["OtherCharge"].ToString();
                            objHD.Branchid = dr["Branchid"].ToString();
                            objHD.Companyid = dr["Companyid"].ToString();
                            objHD.State = dr["State"].ToString();
                            objHD.Cess = dr["Cess"].ToString();
                            objHD.Commission = dr["Commission"].ToString();
                            objHD.ROff = dr["ROff"].ToString();
                            objHD.PartyBillNo = dr["PartyBillNo"].ToString();
                            objHD.IsExports = dr["IsExports"].ToString();
                            objHD.Membership = dr["Membership"].ToString();
                            objHD.BillAmt = dr["BillAmt"].ToString();
                            objHD.BillDiscPerc = dr["BillDiscPerc"].ToString();
                            objHD.BillDiscAmt = dr["BillDiscAmt"].ToString();
                            objHD.PartyBal = dr["PartyBal"].ToString();
                            objHD.VType = dr["VType"].ToString();
                            objHD.FieldType1 = dr["FieldType1"].ToString();
                            objHD.Field1 = dr["Field1"].ToString();
                            objHD.FieldType2 = dr["FieldType2"].ToString();
                            objHD.Field2 = dr["Field2"].ToString();
                            objHD.FieldType3 = dr["FieldType3"].ToString();
                            objHD.Field3 = dr["Field3"].ToString();
                            objHD.FieldType4 = dr["FieldType4"].ToString();
                            objHD.Field4 = dr["Field4"].ToString();
                            objHD.Points = dr["Points"].ToString();
                            objHD.Redeem = dr["Redeem"].ToString();
                            objHD.PointRate = dr["PointRate"].ToString();
                            objHD.PointValue = dr["PointValue"].ToString();
                            // The list exists before the detail query runs, so a purchase without
                            // lines has an empty OrderDetail, not null.
                            objHD.OrderDetail = new List<clsPurchaseDT>();
                            paramList = new List<SqlParameter>();
                            // Detail rows are fetched per header using its ID, on the connection
                            // already open, giving one extra procedure call for each header.
                            paramList.Add(new SqlParameter("@OrderID", dr["ID"].ToString()));
                            dtDT = util.getRecords_DT("sp_fetchPurchaseDT", paramList.ToArray(), myConnection);
                            if (dtDT.Rows.Count > 0)
                            {
                                foreach (DataRow _dr in dtDT.Rows)
                                {
                                    clsPurchaseDT objDT = new clsPurchaseDT();
                                    objDT.Id = _dr["Id"].ToString();
                                    objDT.OrderID = _dr["OrderID"].ToString();
                                    // The item barcode is stored in the TagNo column.
                                    objDT.Barcode = _dr["TagNo"].ToString();
                                    objDT.ItemId = _dr["ItemId"].ToString();
                                    objDT.HSN = _dr["HSN"].ToString();
                                    objDT.ItemName = _dr["ItemName"].ToString();
                                    objDT.Free = _dr["Free"].ToString();
                                    objDT.ItemRemarks = _dr["ItemRemarks"].ToString();
                                    objDT.Size = _dr["Size"].ToString();
                                    objDT.Bag = _dr["Bag"].ToString();
                                    objDT.Qty = _dr["Qty"].ToString();
                                    objDT.Rate = _dr["Rate"].ToString();
                                    objDT.MRP = _dr["MRP"].ToString();
                                    objDT.DisPerc = _dr["DisPerc"].ToString();
                                    objDT.DisAmt = _dr["DisAmt"].ToString();
                                    objDT.GSTType = _dr["GSTType"].ToString();
                                    objDT.TaxRate = _dr["TaxRate"].ToString();
                                    objDT.CGST = _dr["CGST"].ToString();
                                    objDT.SGST = _dr["SGST"].ToString();
                                    objDT.IGST = _dr["IGST"].ToString();
                                    objDT.TotalGST = _dr["TotalGST"].ToString();
                                    objDT.TaxableValue = _dr["TaxableValue"].ToString();
                                    objDT.TotalAmount = _dr["TotalAmount"].ToString();
                                    objDT.CreditAcc = _dr["CreditAcc"].ToString();
                                    objDT.RecAmt = _dr["RecAmt"].ToString();
                                    objDT.PurPrice = _dr["PurPrice"].ToString();
                                    objDT.Date = _dr["Date"].ToString();
                                    objDT.ONo = _dr["ONo"].ToString();
                                    objDT.CessAmt = _dr["CessAmt"].ToString();
                                    objDT.CessPer = _dr["CessPer"].ToString();
                                    objDT.CommAmt = _dr["CommAmt"].ToString();
                                    objDT.CommPer = _dr["CommPer"].ToString();
                                    objDT.IsGarment = _dr["IsGarment"].ToString();
                                    objDT.IsExport = _dr["IsExport"].ToString();
                                    objDT.MfgDate = _dr["MfgDate"].ToString();
                                    objDT.ExpDate = _dr["ExpDate"].ToString();
                                    objDT.LotNo = _dr["LotNo"].ToString();
                                    objDT.RackNo = _dr["RackNo"].ToString();
                                    objDT.BoxNo = _dr["BoxNo"].ToString();
                                    objDT.BoxSuq = _dr["BoxSuq"].ToString();
                                    objDT.Disc2Per = _dr["Disc2Per"].ToString();
                                    objDT.Disc2Amt = _dr["Disc2Amt"].ToString();
                                    objDT.MfgDate = _dr["MfgDate"].ToString();
                                    objHD.OrderDetail.Add(objDT);
                                }
                            }
                            // Appending after the details are loaded keeps the list in the same
                            // order as the header rows.
                            lstPurchase.Add(objHD);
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
                // The exception goes to the caller once finally has closed the connection.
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
