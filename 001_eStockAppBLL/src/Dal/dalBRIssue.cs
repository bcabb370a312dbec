/*
 * Saves and reads BR issue documents through stored procedures, on a connection obtained from
 * clsUtilities; each document is a header row plus a list of detail lines. SaveBRIssue writes the
 * header inside one transaction and reads back the order ID the procedure assigns. It then writes
 * each detail line under that ID and commits, but an empty detail list rolls the whole save back.
 * fetchBRIssueDetail reads the headers for an ID and date range and runs a second query per header
 * for its lines, copying named columns into string properties. Both methods open their own
 * connection, close it in finally, and report failure by throwing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using eStockApp_BLL.Model;

namespace eStockApp_BLL.Dal
{
    /// <summary>
    /// Keeps no fields: each call builds its own parameter list, utility object and connection, so
    /// nothing is shared through the instance between calls.
    /// </summary>
    public class dalBRIssue 
    {
        /// <summary>
        /// Returns an empty string on success. Every failure is rethrown, including an empty detail
        /// list, so callers learn of it from the exception and not from the return value.
        /// </summary>
        public string SaveBRIssue(clsBRIssue objPur)
        {
            List<SqlParameter> paramList = new List<SqlParameter>();
            string ReturnValue = "";

            SqlConnection conn = new SqlConnection();
            SqlTransaction tr;
            clsUtilities objClsUtil = new clsUtilities();
            String InvoiceNo = "";

            conn = objClsUtil.getSqlConnect();
            // The transaction starts before anything is written, so the header and all detail
            // inserts below are committed together or not at all.
            tr = conn.BeginTransaction();
            try
            {
                // A null OrderDetail makes the Count check below throw NullReferenceException,
                // which the catch rethrows.
                List<clsBRIssueDT> orderDetail = objPur.OrderDetail;

                if (conn.State == ConnectionState.Open)
                {
                    // The procedure's parameter names differ from the property names: DebitAcc
                    // goes in as @PartyID, Name as @CustomerName and Address as @BillingAdd. A
                    // rename on either side must keep this mapping.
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

                    // @OrderID is InputOutput and starts empty. sp_SaveBRIssueHD writes the new
                    // header's ID into it, and Size 50 limits how many characters of that returned
                    // string are kept.
                    SqlParameter ONo = new SqlParameter();
                    ONo.Direction = ParameterDirection.InputOutput;
                    ONo.ParameterName = "@OrderID";
                    ONo.Value = "";
                    ONo.Size = 50;
                    paramList.Add(ONo);

                    objClsUtil.RunNonQuery("sp_SaveBRIssueHD", paramList.ToArray(), conn, tr);

                    // Read only after RunNonQuery returns. This ID links every detail row below to
                    // the header, which is why the header must be saved before any line.
                    InvoiceNo = ONo.Value.ToString();

                    // A header with no lines is treated as an error. For example, a save with zero
                    // detail entries leaves nothing in the database, because the header insert is
                    // rolled back in the else branch.
                    if (orderDetail.Count > 0)
                    {
                        foreach (var obj in orderDetail)
                        {
                            // A fresh list for each line, so each call sends only that line's
                            // seven parameters and never the header's.
                            paramList = new List<SqlParameter>();
                            paramList.Add(new SqlParameter("@OrderID", InvoiceNo));
                            paramList.Add(new SqlParameter("@Barcode", obj.Barcode));
                            paramList.Add(new SqlParameter("@ItemId", obj.ItemId));
                            paramList.Add(new SqlParameter("@Qty", obj.Qty));
                            paramList.Add(new SqlParameter("@Rate", obj.Rate));
                            paramList.Add(new SqlParameter("@TaxableValue", obj.TaxableValue));
                            paramList.Add(new SqlParameter("@TotalAmount", obj.TotalAmount));

                            // Uses the same connection and transaction as the header insert, so
                            // the lines become permanent only together with the header at
                            // tr.Commit().
                            objClsUtil.RunNonQuery("sp_SaveBRIssueDT", paramList.ToArray(), conn, tr);
                        }
                    }
                    else
                    {
                        // Undoes the header already inserted in this transaction before throwing.
                        // The catch block below does not roll back itself.
                        tr.Rollback();
                        ReturnValue = "Error";
                        // The catch replaces ReturnValue with this message and rethrows, so the
                        // caller receives the exception.
                        throw new Exception("Order Deail Not Found");
                    }
                    // Reached only after the header and every detail line were written without an
                    // exception.
                    tr.Commit();

                    paramList = new List<SqlParameter>();
                    paramList.Add(new SqlParameter("@InvoiceNo", InvoiceNo));

                    objClsUtil.getRecords_DT("sp_FetchBRIssue_Invoice", paramList.ToArray(), conn, tr);
                }
            }
            catch (Exception ex)
            {
                ReturnValue = ex.Message;
                throw ex;
            }
            finally
            {
                // Runs on both success and failure. The connection from getSqlConnect is closed
                // and disposed here, and then the utility object's CloseSqlConnection is called.
                conn.Close();
                conn.Dispose();
                conn = null;
                objClsUtil.CloseSqlConnection();
            }

            return ReturnValue;
        }

        /// <summary>
        /// Returns one clsBRIssue per header row that sp_fetchBRIssueHD yields for obj.ID, FromDate
        /// and ToDate, each with its detail lines attached. No matching headers gives an empty
        /// list, not null.
        /// </summary>
        public List<clsBRIssue> fetchBRIssueDetail(clsBRIssue obj)
        {
            List<SqlParameter> paramList = new List<SqlParameter>();
            SqlConnection conn = new SqlConnection();
            clsUtilities objclsUtil = new clsUtilities();
            DataTable dt = new DataTable();
            DataTable dtDT = new DataTable();
            List<clsBRIssue> ListMaster = new List<clsBRIssue>();
            try
            {
                conn = objclsUtil.getSqlConnect();
                // A connection in any state other than Open leads to the "Connectivity Problem"
                // exception below, which the catch rethrows.
                if (conn.State == ConnectionState.Open)
                {                    
                    paramList = new List<SqlParameter>();
                    paramList.Add(new SqlParameter("@Id", obj.ID));
                    paramList.Add(new SqlParameter("@FromDate", obj.FromDate));
                    paramList.Add(new SqlParameter("@ToDate", obj.ToDate));

                    dt = objclsUtil.getRecords_DT("sp_fetchBRIssueHD", paramList.ToArray(), conn);

                    if (dt.Rows.Count > 0)
                    {
                        foreach (DataRow drDT in dt.Rows)
                        {
                            clsBRIssue objMaster = new clsBRIssue();
                            // Every column is read with ToString, so a database NULL (DBNull)
                            // becomes an empty string and a DateTime becomes text in the current
                            // culture's format. A column missing from the result set makes the
                            // indexer throw ArgumentException.
                            objMaster.ID = drDT["ID"].ToString();
                            objMaster.ONo = drDT["ONo"].ToString();
                            objMaster.OrderDate = drDT["ODate"].ToString();
                            objMaster.DeliveryDate = drDT["ODDate"].ToString();
                            objMaster.Name = drDT["Name"].ToString();
                            objMaster.Address = drDT["Address"].ToString();
                            objMaster.Phone = drDT["Phone"].ToString();
                            objMaster.GrossAmt = drDT["GrossAmt"].ToString();
                            objMaster.Discount = drDT["Discount"].ToString();
                            objMaster.TaxAmt = drDT["TaxAmt"].ToString();
                            objMaster.NetAmt = drDT["NetAmt"].ToString();
                            objMaster.DebitAcc = drDT["DebitAcc"].ToString();
                            objMaster.OtherAmt = drDT["OtherAmt"].ToString();
                            objMaster.CreateUid = drDT["CreateUid"].ToString();
                            objMaster.CreateDate = drDT["CreateDate"].ToString();
                            objMaster.EditUid = drDT["EditUid"].ToString();
                            objMaster.EditDate = drDT["EditDate"].ToString();
                            objMaster.Staff = drDT["Staff"].ToString();
                            objMaster.Remarks = drDT["Remarks"].ToString();
                            objMaster.TotalQty = drDT["TotalQty"].ToString();
                            objMaster.TotalBag = drDT["TotalBag"].ToString();
                            objMaster.Status = drDT["Status"].ToString();
                            objMaster.InvoiceNo = drDT["InvoiceNo"].ToString();
                            objMaster.IDate = drDT["IDate"].ToString();
                            objMaster.ITime = drDT["ITime"].ToString();
                            objMaster.Cash = drDT["Cash"].ToString();
                            objMaster.CardId = drDT["CardId"].ToString();
                            objMaster.CCAmt = drDT["CCAmt"].ToString();
                            objMaster.ChqId = drDT["ChqId"].ToString();
                            objMaster.ChqAmt = drDT["ChqAmt"].ToString();
                            objMaster.Balance = drDT["Balance"].ToString();
                            objMaster.Prefix = drDT["Prefix"].ToString();
                            objMaster.RecAmt = drDT["RecAmt"].ToString();
                            objMaster.OtherCharge = drDT["OtherCharge"].ToString();
                            objMaster.Branchid = drDT["Branchid"].ToString();
                            objMaster.Companyid = drDT["Companyid"].ToString();
                            objMaster.State = drDT["State"].ToString();
                            objMaster.Cess = drDT["Cess"].ToString();
                            objMaster.Commission = drDT["Commission"].ToString();
                            objMaster.ROff = drDT["ROff"].ToString();
                            objMaster.PartyBillNo = drDT["PartyBillNo"].ToString();
                            objMaster.IsExports = drDT["IsExports"].ToString();
                            objMaster.Membership = drDT["Membership"].ToString();
                            objMaster.BillAmt = drDT["BillAmt"].ToString();
                            objMaster.BillDiscPerc = drDT["BillDiscPerc"].ToString();
                            objMaster.BillDiscAmt = drDT["BillDiscAmt"].ToString();
                            objMaster.PartyBal = drDT["PartyBal"].ToString();
                            objMaster.VType = drDT["VType"].ToString();
                            objMaster.FieldType1 = drDT["FieldType1"].ToString();
                            objMaster.Field1 = drDT["Field1"].ToString();
                            objMaster.FieldType2 = drDT["FieldType2"].ToString();
                            objMaster.Field2 = drDT["Field2"].ToString();
                            objMaster.FieldType3 = drDT["FieldType3"].ToString();
                            objMaster.Field3 = drDT["Field3"].ToString();
                            objMaster.FieldType4 = drDT["FieldType4"].ToString();
                            objMaster.Field4 = drDT["Field4"].ToString();
                            objMaster.Points = drDT["Points"].ToString();
                            objMaster.Redeem = drDT["Redeem"].ToString();
                            objMaster.PointRate = drDT["PointRate"].ToString();
                            objMaster.PointValue = drDT["PointValue"].ToString();

                            // Set to an empty list before the detail query, so a header with no
                            // detail rows still has a non-null, empty OrderDetail.
                            objMaster.OrderDetail = new List<clsBRIssueDT>();

                            paramList = new List<SqlParameter>();
                            // One extra query per header, on the same open connection, keyed by
                            // that header's ID column; for example, 10 headers mean 11 procedure
                            // calls in total.
                            paramList.Add(new SqlParameter("@OrderID", drDT["ID"].ToString()));
                            dtDT = objclsUtil.getRecords_DT("sp_fetchBRIssueDT", paramList.ToArray(), conn);

                            if (dtDT.Rows.Count > 0)
                            {
                                foreach (DataRow dr in dtDT.Rows)
                                {
                                    clsBRIssueDT objDT = new clsBRIssueDT();
                                    objDT.Id = dr["Id"].ToString();
                                    objDT.OrderID = dr["OrderID"].ToString();
                                    // The value saved as Barcode comes back from the TagNo column.
                                    objDT.Barcode = dr["TagNo"].ToString();
                                    objDT.ItemId = dr["ItemId"].ToString();
                                    objDT.HSN = dr["HSN"].ToString();
                                    objDT.ItemName = dr["ItemName"].ToString();
                                    objDT.Free = dr["Free"].ToString();
                                    objDT.ItemRemarks = dr["ItemRemarks"].ToString();
                                    objDT.Size = dr["Size"].ToString();
                                    objDT.Bag = dr["Bag"].ToString();
                                    objDT.Qty = dr["Qty"].ToString();
                                    objDT.Rate = dr["Rate"].ToString();
                                    objDT.MRP = dr["MRP"].ToString();
                                    objDT.DisPerc = dr["DisPerc"].ToString();
                                    objDT.DisAmt = dr["DisAmt"].ToString();
                                    objDT.GSTType = dr["GSTType"].ToString();
                                    objDT.TaxRate = dr["TaxRate"].ToString();
                                    objDT.CGST = dr["CGST"].ToString();
                                    objDT.SGST = dr["SGST"].ToString();
                                    objDT.IGST = dr["IGST"].ToString();
                                    objDT.TotalGST = dr["TotalGST"].ToString();
                                    objDT.TaxableValue = dr["TaxableValue"].ToString();
                                    objDT.TotalAmount = dr["TotalAmount"].ToString();
                                    objDT.CreditAcc = dr["CreditAcc"].ToString();
                                    objDT.RecAmt = dr["RecAmt"].ToString();
                                    objDT.PurPrice = dr["PurPrice"].ToString();
                                    objDT.Date = dr["Date"].ToString();
                                    objDT.ONo = dr["ONo"].ToString();
                                    objDT.CessAmt = dr["CessAmt"].ToString();
                                    objDT.CessPer = dr["CessPer"].ToString();
                                    objDT.CommAmt = dr["CommAmt"].ToString();
                                    objDT.CommPer = dr["CommPer"].ToString();
                                    objDT.IsGarment = dr["IsGarment"].ToString();
                                    objDT.IsExport = dr["IsExport"].ToString();
                                    objDT.MfgDate = dr["MfgDate"].ToString();
                                    objDT.ExpDate = dr["ExpDate"].ToString();
                                    objDT.LotNo = dr["LotNo"].ToString();
                                    objDT.RackNo = dr["RackNo"].ToString();
                                    objDT.BoxNo = dr["BoxNo"].ToString();                                    
                                    objDT.BoxSuq = dr["BoxSuq"].ToString();
                                    objDT.Disc2Per = dr["Disc2Per"].ToString();
                                    objDT.Disc2Amt = dr["Disc2Amt"].ToString();
                                    objDT.MfgDate = dr["MfgDate"].ToString(); 



                                    objMaster.OrderDetail.Add(objDT);
                                }
                            }

                            // Added only after all of its detail lines are attached, so each
                            // returned header is complete.
                            ListMaster.Add(objMaster);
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
                // Closes and disposes the connection whether the reads succeeded or threw.
                conn.Close();
                conn.Dispose();
                conn = null;
                objclsUtil.CloseSqlConnection();
            }

            return ListMaster;
        }
    }
}
