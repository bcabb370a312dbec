/*
 * Saves and reads receipts made of one header and its detail lines. SaveBRReceipt writes the
 * header inside a SqlTransaction and takes the order id that the header procedure writes back
 * through an InputOutput parameter. It then writes one detail row per OrderDetail entry under that
 * id, on the same connection and transaction, and commits only after all lines are written.
 * fetchBRReceiptDetail runs the header query once and a detail query per header row, copying every
 * column into string properties of clsBRReceipt and clsBRReceiptDT.
 */
using eStockApp_BLL.Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace eStockApp_BLL.Dal
{
    public class dalBRReceipt
    {

        /// <summary>
        /// Returns an empty string when the save completes; failures, including a receipt with no
        /// detail lines, leave as exceptions.
        /// </summary>
        public string SaveBRReceipt(clsBRReceipt objPur)
        {

            string message = "";
            clsUtilities objUtility = new clsUtilities();
            string strOrderNo = "";
            

            SqlConnection con = new SqlConnection();
            con = objUtility.getSqlConnect();
            // The header, every detail line and the later invoice query all pass this one
            // transaction, so header and lines become permanent together at the single Commit.
            SqlTransaction tran = con.BeginTransaction();

            try
            {


                // OrderDetail is taken before the state check; a null list throws a
                // NullReferenceException at the Count test below.
                List<clsBRReceiptDT> objProd = objPur.OrderDetail;
                if (con.State == System.Data.ConnectionState.Open)
                {

                    // Header fields go to sp_SaveBRReceiptHD; DebitAcc is sent as @PartyID, Name
                    // as @CustomerName, Address as @BillingAdd and Staff as @StaffID, so the
                    // property and parameter names must be matched by hand when editing.
                    List<SqlParameter> param = new List<SqlParameter>();
                    param.Add(new SqlParameter("@PartyID", objPur.DebitAcc));
                    param.Add(new SqlParameter("@OrderDate", objPur.OrderDate));
                    param.Add(new SqlParameter("@DelivryDate", objPur.DeliveryDate));
                    param.Add(new SqlParameter("@CustomerName", objPur.Name));
                    param.Add(new SqlParameter("@BillingAdd", objPur.Address));
                    param.Add(new SqlParameter("@TotalQty", objPur.TotalQty));
                    param.Add(new SqlParameter("@Discount", objPur.Discount));
                    param.Add(new SqlParameter("@GrossAmt", objPur.GrossAmt));
                    param.Add(new SqlParameter("@TaxAmt", objPur.TaxAmt));
                    param.Add(new SqlParameter("@NetAmt", objPur.NetAmt));
                    param.Add(new SqlParameter("@Cash", objPur.Cash));
                    param.Add(new SqlParameter("@CCAmt", objPur.CCAmt));
                    param.Add(new SqlParameter("@ChqAmt", objPur.ChqAmt));
                    param.Add(new SqlParameter("@Balance", objPur.Balance));
                    param.Add(new SqlParameter("@StaffID", objPur.Staff));
                    param.Add(new SqlParameter("@CreateUid", objPur.CreateUid));                    

                    // The header procedure fills @OrderID with the new order's id. The parameter
                    // starts as an empty string, and Size 50 limits the string value it can carry
                    // back to 50 characters.
                    SqlParameter ONo = new SqlParameter();                    
                    ONo.Direction = ParameterDirection.InputOutput;
                    ONo.ParameterName = "@OrderID";
                    ONo.Value = "";
                    ONo.Size = 50;
                    param.Add(ONo);
                    
                    objUtility.RunNonQuery("sp_SaveBRReceiptHD", param.ToArray(),con, tran);
                    // Read only after RunNonQuery returns, because the output value is set once
                    // the command has executed; every detail line is keyed by this string.
                    strOrderNo = ONo.Value.ToString();                    
                    
                    // A header with no lines is refused: the transaction is rolled back and an
                    // exception raised, so the header written above is not kept.
                    if (objProd.Count > 0)
                    {
                        // Each line is written in list order with the same @OrderID; for example,
                        // three OrderDetail entries mean three calls to sp_SaveBRReceiptDT, all
                        // carrying the id read above.
                        foreach (clsBRReceiptDT item in objProd)
                        {
                            
                            // A new list per line keeps the previous line's parameters out of this
                            // call. Only Barcode, ItemId, Qty, Rate, TaxableValue and TotalAmount
                            // are sent, so other clsBRReceiptDT fields are not saved by this
                            // method.
                            param = new List<SqlParameter>();
                            param.Add(new SqlParameter("@OrderID", strOrderNo));
                            param.Add(new SqlParameter("@Barcode", item.Barcode));
                            param.Add(new SqlParameter("@ItemId", item.ItemId));
                            param.Add(new SqlParameter("@Qty", item.Qty));
                            param.Add(new SqlParameter("@Rate", item.Rate));
                            param.Add(new SqlParameter("@TaxableValue", item.TaxableValue));
                            param.Add(new SqlParameter("@TotalAmount", item.TotalAmount));

                            objUtility.RunNonQuery("sp_SaveBRReceiptDT", param.ToArray(), con, tran);

                        }
                    }
                    else
                    {
                        tran.Rollback();
                        message = "Error";

                        throw new Exception("Order Deail Not Found");
                    }
                    // Reached only after every line call returned without an exception, since any
                    // failure in the loop jumps straight to the catch block.
                    tran.Commit();

                    // After the commit, sp_FetchBRReceipt_Invoice is called with the new order id
                    // as @InvoiceNo, passing the same transaction object; the table it returns is
                    // neither stored nor returned.
                    param = new List<SqlParameter>();
                    param.Add(new SqlParameter("@InvoiceNo", strOrderNo));
                    objUtility.getRecords_DT("sp_FetchBRReceipt_Invoice", param.ToArray(), con, tran);
                }


            }
            catch (Exception ex)
            {
                message = ex.Message;
                throw ex;
            }
            finally
            {
                // Runs whether the save succeeded or threw: the connection is closed and disposed,
                // then CloseSqlConnection is called on the same utility object.
                con.Close();
                con.Dispose();
                con = null;
                objUtility.CloseSqlConnection();
            }


            return message;            
        }
        
    
        /// <summary>
        /// Loads receipts whose headers sp_fetchBRReceiptHD returns for obj.ID, FromDate and
        /// ToDate, then each header's lines from sp_fetchBRReceiptDT over the same open connection.
        /// Returns an empty list, not null, when no header matches. For example, two matching
        /// headers mean three procedure calls: one header query plus one detail query per header.
        /// </summary>
        public List<clsBRReceipt> fetchBRReceiptDetail(clsBRReceipt obj)
        {            
            List<clsBRReceipt> objPurList = new List<clsBRReceipt>();
            List<SqlParameter> param = new List<SqlParameter>();
            SqlConnection con = new SqlConnection();
            clsUtilities objUtility = new clsUtilities();
            DataTable objData = new DataTable();
            DataTable objDataDT = new DataTable();            
            try
            {
                con = objUtility.getSqlConnect();
                // Any state other than Open becomes the Connectivity Problem exception below, and
                // finally still releases the connection.
                if (con.State == ConnectionState.Open)
                {
                    param = new List<SqlParameter>();
                    param.Add(new SqlParameter("@Id", obj.ID));
                    param.Add(new SqlParameter("@FromDate", obj.FromDate));
                    param.Add(new SqlParameter("@ToDate", obj.ToDate));

                    objData = objUtility.getRecords_DT("sp_fetchBRReceiptHD", param.ToArray(), con);
                    if (objData.Rows.Count > 0)
                    {
                        foreach (DataRow dr in objData.Rows)
                        {
                            // Every column is copied as a string through ToString, so a database
                            // NULL becomes an empty string. A column name missing from the result
                            // set makes the DataRow indexer throw ArgumentException, so renaming a
                            // column in the procedure means changing the name here too.
                            clsBRReceipt objHD = new clsBRReceipt();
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

                            // Created before the detail query runs, so a header with no lines
                            // still carries an empty, non-null OrderDetail.
                            objHD.OrderDetail = new List<clsBRReceiptDT>();
                           
                            // A new parameter list is built for each header; the detail query is
                            // keyed by the header's ID column, passed as a string, not by ONo.
                            param = new List<SqlParameter>();
                            param.Add(new SqlParameter("@OrderID", dr["ID"].ToString()));

                            objDataDT = objUtility.getRecords_DT("sp_fetchBRReceiptDT", param.ToArray(), con);
                            if (objDataDT.Rows.Count > 0)
                            {
                                foreach (DataRow drDT in objDataDT.Rows)
                                {
                                    clsBRReceiptDT objdt = new clsBRReceiptDT();

                                    objdt.Id = drDT["Id"].ToString();
                                    objdt.OrderID = drDT["OrderID"].ToString();
                                    // Barcode is filled from the TagNo column of the detail
                                    // result.
                                    objdt.Barcode = drDT["TagNo"].ToString();
                                    objdt.ItemId = drDT["ItemId"].ToString();
                                    objdt.HSN = drDT["HSN"].ToString();
                                    objdt.ItemName = drDT["ItemName"].ToString();
                                    objdt.Free = drDT["Free"].ToString();
                                    objdt.ItemRemarks = drDT["ItemRemarks"].ToString();
                                    objdt.Size = drDT["Size"].ToString();
                                    objdt.Bag = drDT["Bag"].ToString();
                                    objdt.Qty = drDT["Qty"].ToString();
                                    objdt.Rate = drDT["Rate"].ToString();
                                    objdt.MRP = drDT["MRP"].ToString();
                                    objdt.DisPerc = drDT["DisPerc"].ToString();
                                    objdt.DisAmt = drDT["DisAmt"].ToString();
                                    objdt.GSTType = drDT["GSTType"].ToString();
                                    objdt.TaxRate = drDT["TaxRate"].ToString();
                                    objdt.CGST = drDT["CGST"].ToString();
                                    objdt.SGST = drDT["SGST"].ToString();
                                    objdt.IGST = drDT["IGST"].ToString();
                                    objdt.TotalGST = drDT["TotalGST"].ToString();
                                    objdt.TaxableValue = drDT["TaxableValue"].ToString();
                                    objdt.TotalAmount = drDT["TotalAmount"].ToString();
                                    objdt.CreditAcc = drDT["CreditAcc"].ToString();
                                    objdt.RecAmt = drDT["RecAmt"].ToString();
                                    objdt.PurPrice = drDT["PurPrice"].ToString();
                                    objdt.Date = drDT["Date"].ToString();
                                    objdt.ONo = drDT["ONo"].ToString();
                                    objdt.CessAmt = drDT["CessAmt"].ToString();
                                    objdt.CessPer = drDT["CessPer"].ToString();
                                    objdt.CommAmt = drDT["CommAmt"].ToString();
                                    objdt.CommPer = drDT["CommPer"].ToString();
                                    objdt.IsGarment = drDT["IsGarment"].ToString();
                                    objdt.IsExport = drDT["IsExport"].ToString();
                                    objdt.MfgDate = drDT["MfgDate"].ToString();
                                    objdt.ExpDate = drDT["ExpDate"].ToString();
                                    objdt.LotNo = drDT["LotNo"].ToString();
                                    objdt.RackNo = drDT["RackNo"].ToString();
                                    objdt.BoxNo = drDT["BoxNo"].ToString();
                                    objdt.BoxSuq = drDT["BoxSuq"].ToString();
                                    objdt.Disc2Per = drDT["Disc2Per"].ToString();
                                    objdt.Disc2Amt = drDT["Disc2Amt"].ToString();
                                    objdt.MfgDate = drDT["MfgDate"].ToString();



                                    objHD.OrderDetail.Add(objdt);

                                }
                            }

                            // Added once its lines are attached, so the list keeps headers in the
                            // order the header procedure returned them, each with its own lines.
                            objPurList.Add(objHD);

                        }
                    }

                }
                else
                {
                    throw new Exception("Connectivity Problem");
                }

                return objPurList;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Closes and disposes the connection on every exit path, then calls
                // CloseSqlConnection on the utility object that opened it.
                con.Close();
                con.Dispose();
                con = null;
                objUtility.CloseSqlConnection();
            }

        }

    }
}
