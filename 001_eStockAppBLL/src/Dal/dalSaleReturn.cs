/*
 * Saves and reads sale returns, each made of a header and its detail lines, using clsUtilities to
 * open the SQL connection and run stored procedures. SaveSaleReturn writes the header through
 * sp_SaveSaleReturnHD inside one transaction and reads back the order id that the procedure sets.
 * It then saves each line under that id with sp_SaveSaleReturnDT and commits. fetchSRDetail goes
 * the other way: it reads the header rows for an id and a date range, then queries each header's
 * lines in a separate call and attaches them as that header's OrderDetail. Each method opens its
 * own connection and closes it, along with the utility's connection, in finally, so calls share no
 * state.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using eStockApp_BLL.Model;

namespace eStockApp_BLL.Dal
{
    /// <summary>
    /// Has no fields: every method creates its own clsUtilities and connection, and nothing carries
    /// over from one call to the next.
    /// </summary>
    public class dalSaleReturn
    {
        /// <summary>
        /// Returns an empty string whenever it returns normally. Every failure reaches the caller
        /// as an exception, because the catch rethrows instead of returning the message it stores
        /// in msg.
        /// </summary>
        public string SaveSaleReturn(clsSaleReturn objSR)
        {
            List<SqlParameter> paramList = new List<SqlParameter>();
            string msg = "";
            SqlConnection con = new SqlConnection();
            clsUtilities objClsUtilities = new clsUtilities();
            string ONoout = "";
            // getSqlConnect and BeginTransaction run before the try. A failure in either goes
            // straight to the caller, and the finally below does not run for it.
            con = objClsUtilities.getSqlConnect();
            // The same transaction object goes to every RunNonQuery call, so the header and its
            // lines are written under one transaction.
            SqlTransaction objtran = con.BeginTransaction();
            try
            {
                List<clsSaleReturnDT> lstSaleReturnDT = objSR.OrderDetail;
                // If the connection is not open, nothing is written and the method returns an
                // empty string without throwing.
                if (con.State == ConnectionState.Open)
                {
                    // Model fields map onto procedure parameters with different names, for example
                    // DebitAcc to @PartyID and Staff to @StaffID. The names here must match the
                    // ones sp_SaveSaleReturnHD declares, spelling included.
                    paramList.Add(new SqlParameter("@PartyID", objSR.DebitAcc));
                    paramList.Add(new SqlParameter("@OrderDate", objSR.OrderDate));
                    paramList.Add(new SqlParameter("@DelivryDate", objSR.DeliveryDate));
                    paramList.Add(new SqlParameter("@CustomerName", objSR.Name));
                    paramList.Add(new SqlParameter("@BillingAdd", objSR.Address));
                    paramList.Add(new SqlParameter("@TotalQty", objSR.TotalQty));
                    paramList.Add(new SqlParameter("@Discount", objSR.Discount));
                    paramList.Add(new SqlParameter("@GrossAmt", objSR.GrossAmt));
                    paramList.Add(new SqlParameter("@TaxAmt", objSR.TaxAmt));
                    paramList.Add(new SqlParameter("@NetAmt", objSR.NetAmt));
                    paramList.Add(new SqlParameter("@Cash", objSR.Cash));
                    paramList.Add(new SqlParameter("@CCAmt", objSR.CCAmt));
                    paramList.Add(new SqlParameter("@ChqAmt", objSR.ChqAmt));
                    paramList.Add(new SqlParameter("@Balance", objSR.Balance));
                    paramList.Add(new SqlParameter("@StaffID", objSR.Staff));
                    paramList.Add(new SqlParameter("@CreateUid", objSR.CreateUid));
                    // @OrderID is InputOutput: it is sent as an empty string, and
                    // sp_SaveSaleReturnHD writes the new return's id into it. Size 50 limits the
                    // returned value to 50 characters.
                    SqlParameter ONo = new SqlParameter();
                    ONo.Direction = ParameterDirection.InputOutput;
                    ONo.ParameterName = "@OrderID";
                    ONo.Value = "";
                    ONo.Size = 50;
                    paramList.Add(ONo);
                    objClsUtilities.RunNonQuery("sp_SaveSaleReturnHD", paramList.ToArray(), con, objtran);
                    // Read only after RunNonQuery has run, because the output value is set when
                    // the command completes. Example: if the procedure sets 17, ONoout becomes
                    // "17" and every line below is saved with @OrderID "17".
                    ONoout = ONo.Value.ToString();
                    // A return needs at least one line. With an empty list the transaction is
                    // rolled back and an exception is thrown. The catch then replaces msg with
                    // that exception's message and rethrows, so the "Error" text never reaches the
                    // caller.
                    if (lstSaleReturnDT.Count > 0)
                    {
                        foreach (clsSaleReturnDT clsSR in lstSaleReturnDT)
                        {
                            // A new list for each line, so each call sends only the shared order
                            // id and that line's own values.
                            paramList = new List<SqlParameter>();
                            paramList.Add(new SqlParameter("@OrderID", ONoout));
                            paramList.Add(new SqlParameter("@Barcode", clsSR.Barcode));
                            paramList.Add(new SqlParameter("@ItemId", clsSR.ItemId));
                            paramList.Add(new SqlParameter("@Qty", clsSR.Qty));
                            paramList.Add(new SqlParameter("@Rate", clsSR.Rate));
                            paramList.Add(new SqlParameter("@TaxableValue", clsSR.TaxableValue));
                            paramList.Add(new SqlParameter("@TotalAmount", clsSR.TotalAmount));
                            // Uses the same connection and transaction as the header, so the lines
                            // are committed together with it below.
                            objClsUtilities.RunNonQuery("sp_SaveSaleReturnDT", paramList.ToArray(), con, objtran);
                        }
                    }
                    else
                    {
                        objtran.Rollback();
                        msg = "Error";
                        throw new Exception("Order Deail Not Found");
                    }
                    // Commits only after every line has been sent, so a failed line stops the
                    // commit from being reached.
                    objtran.Commit();

                    paramList = new List<SqlParameter>();
                    paramList.Add(new SqlParameter("@InvoiceNo", ONoout));
                    objClsUtilities.getRecords_DT("sp_FetchSR_Invoice", paramList.ToArray(), con, objtran);
                }

            }
            catch (System.Exception ex)
            {
                // Empty-detail errors and database errors both pass through here. The stored
                // message is then discarded by the rethrow.
                msg = ex.Message.ToString();
                throw ex;
            }
            finally
            {
                // Runs on success and on failure. It closes and disposes the local connection,
                // then asks the same clsUtilities instance that opened it to close its own
                // connection.
                con.Close();
                con.Dispose();
                con = null;

                objClsUtilities.CloseSqlConnection();
            }
            return msg;
        }

        /// <summary>
        /// Returns every sale return that sp_fetchSRHD selects for obj.ID, obj.FromDate and
        /// obj.ToDate, each with its lines filled in. How the id and the dates narrow the rows is
        /// up to the procedure. When no header matches, the result is an empty list, never null.
        /// </summary>
        public List<clsSaleReturn> fetchSRDetail(clsSaleReturn obj)
        {
            List<SqlParameter> paramList = new List<SqlParameter>();
            SqlConnection con = new SqlConnection();
            clsUtilities objClsUtilities = new clsUtilities();
            DataTable dt = new DataTable();
            DataTable dtDT = new DataTable();
            List<clsSaleReturn> list = new List<clsSaleReturn>();
            try
            {
                // getSqlConnect is inside the try here, so the finally also runs when connecting
                // fails. In that case it closes the unopened SqlConnection created above.
                con = objClsUtilities.getSqlConnect();
                if (con.State == ConnectionState.Open)
                {
                    paramList = new List<SqlParameter>();
                    paramList.Add(new SqlParameter("@Id", obj.ID));
                    paramList.Add(new SqlParameter("@FromDate", obj.FromDate));
                    paramList.Add(new SqlParameter("@ToDate", obj.ToDate));
                    dt = objClsUtilities.getRecords_DT("sp_fetchSRHD", paramList.ToArray(), con);
                    if (dt.Rows.Count > 0)
                    {
                        foreach (DataRow row in dt.Rows)
                        {
                            // Every column is copied as a string with ToString. A database NULL
                            // becomes an empty string, and numbers and dates take their default
                            // text form. A column missing from the result set makes the indexer
                            // throw, which ends the whole call through the catch and returns no
                            // partial list.
                            clsSaleReturn cls = new clsSaleReturn();
                            cls.ID = row["ID"].ToString();
                            cls.ONo = row["ONo"].ToString();
                            cls.OrderDate = row["ODate"].ToString();
                            cls.DeliveryDate = row["ODDate"].ToString();
                            cls.Name = row["Name"].ToString();
                            cls.Address = row["Address"].ToString();
                            cls.Phone = row["Phone"].ToString();
                            cls.GrossAmt = row["GrossAmt"].ToString();
                            cls.Discount = row["Discount"].ToString();
                            cls.TaxAmt = row["TaxAmt"].ToString();
                            cls.NetAmt = row["NetAmt"].ToString();
                            cls.DebitAcc = row["DebitAcc"].ToString();
                            cls.OtherAmt = row["OtherAmt"].ToString();
                            cls.CreateUid = row["CreateUid"].ToString();
                            cls.CreateDate = row["CreateDate"].ToString();
                            cls.EditUid = row["EditUid"].ToString();
                            cls.EditDate = row["EditDate"].ToString();
                            cls.Staff = row["Staff"].ToString();
                            cls.Remarks = row["Remarks"].ToString();
                            cls.TotalQty = row["TotalQty"].ToString();
                            cls.TotalBag = row["TotalBag"].ToString();
                            cls.Status = row["Status"].ToString();
                            cls.InvoiceNo = row["InvoiceNo"].ToString();
                            cls.IDate = row["IDate"].ToString();
                            cls.ITime = row["ITime"].ToString();
                            cls.Cash = row["Cash"].ToString();
                            cls.CardId = row["CardId"].ToString();
                            cls.CCAmt = row["CCAmt"].ToString();
                            cls.ChqId = row["ChqId"].ToString();
                            cls.ChqAmt = row["ChqAmt"].ToString();
                            cls.Balance = row["Balance"].ToString();
                            cls.Prefix = row["Prefix"].ToString();
                            cls.RecAmt = row["RecAmt"].ToString();
                            cls.OtherCharge = row["OtherCharge"].ToString();
                            cls.Branchid = row["Branchid"].ToString();
                            cls.Companyid = row["Companyid"].ToString();
                            cls.State = row["State"].ToString();
                            cls.Cess = row["Cess"].ToString();
                            cls.Commission = row["Commission"].ToString();
                            cls.ROff = row["ROff"].ToString();
                            cls.PartyBillNo = row["PartyBillNo"].ToString();
                            cls.IsExports = row["IsExports"].ToString();
                            cls.Membership = row["Membership"].ToString();
                            cls.BillAmt = row["BillAmt"].ToString();
                            cls.BillDiscPerc = row["BillDiscPerc"].ToString();
                            cls.BillDiscAmt = row["BillDiscAmt"].ToString();
                            cls.PartyBal = row["PartyBal"].ToString();
                            cls.VType = row["VType"].ToString();
                            cls.FieldType1 = row["FieldType1"].ToString();
                            cls.Field1 = row["Field1"].ToString();
                            cls.FieldType2 = row["FieldType2"].ToString();
                            cls.Field2 = row["Field2"].ToString();
                            cls.FieldType3 = row["FieldType3"].ToString();
                            cls.Field3 = row["Field3"].ToString();
                            cls.FieldType4 = row["FieldType4"].ToString();
                            cls.Field4 = row["Field4"].ToString();
                            cls.Points = row["Points"].ToString();
                            cls.Redeem = row["Redeem"].ToString();
                            cls.PointRate = row["PointRate"].ToString(); ;
                            cls.PointValue = row["PointValue"].ToString();

                            // Set before the line query, so a header with no lines still has an
                            // empty, non-null OrderDetail.
                            cls.OrderDetail = new List<clsSaleReturnDT>();
                            paramList = new List<SqlParameter>();
                            // Lines are fetched with one extra sp_fetchSRDT call per header, keyed
                            // by that header's ID. For example, 20 headers mean 21 procedure calls
                            // on the same open connection.
                            paramList.Add(new SqlParameter("@OrderID", row["ID"].ToString()));
                            dtDT = objClsUtilities.getRecords_DT("sp_fetchSRDT", paramList.ToArray(), con);
                            if (dtDT.Rows.Count > 0)
                            {
                                foreach (DataRow rowDT in dtDT.Rows)
                                {
                                    clsSaleReturnDT clsDT = new clsSaleReturnDT();
                                    clsDT.Id = rowDT["Id"].ToString();
                                    clsDT.OrderID = rowDT["OrderID"].ToString();
                                    // The model's Barcode is read from the TagNo column.
                                    // SaveSaleReturn sends the same property as @Barcode.
                                    clsDT.Barcode = rowDT["TagNo"].ToString();
                                    clsDT.ItemId = rowDT["ItemId"].ToString();
                                    clsDT.HSN = rowDT["HSN"].ToString();
                                    clsDT.ItemName = rowDT["ItemName"].ToString();
                                    clsDT.Free = rowDT["Free"].ToString();
                                    clsDT.ItemRemarks = rowDT["ItemRemarks"].ToString();
                                    clsDT.Size = rowDT["Size"].ToString();
                                    clsDT.Bag = rowDT["Bag"].ToString();
                                    clsDT.Qty = rowDT["Qty"].ToString();
                                    clsDT.Rate = rowDT["Rate"].ToString();
                                    clsDT.MRP = rowDT["MRP"].ToString();
                                    clsDT.DisPerc = rowDT["DisPerc"].ToString();
                                    clsDT.DisAmt = rowDT["DisAmt"].ToString();
                                    clsDT.GSTType = rowDT["GSTType"].ToString();
                                    clsDT.TaxRate = rowDT["TaxRate"].ToString();
                                    clsDT.CGST = rowDT["CGST"].ToString();
                                    clsDT.SGST = rowDT["SGST"].ToString();
                                    clsDT.IGST = rowDT["IGST"].ToString();
                                    clsDT.TotalGST = rowDT["TotalGST"].ToString();
                                    clsDT.TaxableValue = rowDT["TaxableValue"].ToString();
                                    clsDT.TotalAmount = rowDT["TotalAmount"].ToString();
                                    clsDT.CreditAcc = rowDT["CreditAcc"].ToString();
                                    clsDT.RecAmt = rowDT["RecAmt"].ToString();
                                    clsDT.PurPrice = rowDT["PurPrice"].ToString();
                                    clsDT.Date = rowDT["Date"].ToString();
                                    clsDT.ONo = rowDT["ONo"].ToString();
                                    clsDT.CessAmt = rowDT["CessAmt"].ToString();
                                    clsDT.CessPer = rowDT["CessPer"].ToString();
                                    clsDT.CommAmt = rowDT["CommAmt"].ToString();
                                    clsDT.CommPer = rowDT["CommPer"].ToString();
                                    clsDT.IsGarment = rowDT["IsGarment"].ToString();
                                    clsDT.IsExport = rowDT["IsExport"].ToString();
                                    clsDT.MfgDate = rowDT["MfgDate"].ToString();
                                    clsDT.ExpDate = rowDT["ExpDate"].ToString();
                                    clsDT.LotNo = rowDT["LotNo"].ToString();
                                    clsDT.RackNo = rowDT["RackNo"].ToString();
                                    clsDT.BoxNo = rowDT["BoxNo"].ToString();
                                    clsDT.BoxSuq = rowDT["BoxSuq"].ToString();
                                    clsDT.Disc2Per = rowDT["Disc2Per"].ToString();
                                    clsDT.Disc2Amt = rowDT["Disc2Amt"].ToString();
                                    clsDT.MfgDate = rowDT["MfgDate"].ToString();

                                    // Lines are added in the order sp_fetchSRDT returns them.
                                    cls.OrderDetail.Add(clsDT);
                                }
                            }
                            // Headers keep the order in which sp_fetchSRHD returns them.
                            list.Add(cls);
                        }
                    }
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
                // Same cleanup as in SaveSaleReturn: the local connection and the utility's
                // connection are both closed whether or not an exception was thrown.
                con.Close();
                con.Dispose();
                con = null;

                objClsUtilities.CloseSqlConnection();
            }
            return list;
        }
    }
}
