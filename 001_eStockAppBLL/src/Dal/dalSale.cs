/*
 * Reads and writes sales orders through stored procedures, using clsUtilities to get a connection
 * and run each call. The two save methods write one order header, read back the order id the
 * header procedure returns, write every detail line under that id inside one transaction, commit,
 * and then read the invoice rows as a DataTable. The fetch methods run read-only procedures: three
 * return the raw DataTable, and two turn the rows into clsSaleHD objects, each with an OrderDetail
 * list filled by a second procedure call per header row. Each method gets its own connection and
 * closes it in its finally block, and the class has no fields, so calls share no state.
 */
using eStockApp_BLL.Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace eStockApp_BLL.Dal
{
    /// <summary>
    /// Stateless data-access class for sales orders. Each public method is self-contained and
    /// builds its own clsUtilities helper and connection.
    /// </summary>
    public class dalSale
    {
        /// <summary>
        /// Saves a sale with the card-payment fields and returns the invoice rows for the new
        /// order. The header goes in first because its output parameter supplies the order id that
        /// every detail row needs. Example: a sale with three lines makes one sp_savetblOrderHD
        /// call and three sp_SavetblOrderDT calls, all under one transaction, then one
        /// sp_FetchOrder_Invoice call. objSale.OrderDetail must not be null, because its Count is
        /// read before anything is written.
        /// </summary>
        public DataTable SaveSale_Data(eStockApp_BLL.Model.clsSaleHD objSale)
        {
            List<SqlParameter> ObjParam = new List<SqlParameter>();
            DataTable dt = new DataTable();
            SqlConnection conSql = new SqlConnection();
            SqlTransaction sqlTran;
            clsUtilities objSql = new clsUtilities();
            // Holds the order id taken from the header procedure's @OrderID output. It is then
            // reused as @OrderID for each detail row and as @InvoiceNo for the invoice lookup.
            string insertedOrderNo = "";
            // The connection comes from the helper, and the later State check expects it to be
            // open already.
            conSql = objSql.getSqlConnect();
            try
            {
                // One transaction covers the header and all the detail inserts, so a failure on
                // any line can be undone together with the header.
                sqlTran = conSql.BeginTransaction();
                List<eStockApp_BLL.Model.clsSaleDT> OrderDetailArr = objSale.OrderDetail;

                // Only an open connection goes on to the inserts. The else branch rolls back and
                // throws instead.
                if (conSql.State == ConnectionState.Open)
                {
                    ObjParam = new List<SqlParameter>();
                    ObjParam.Add(new SqlParameter("@PartyID", objSale.DebitAcc));
                    ObjParam.Add(new SqlParameter("@GrossAmt", objSale.GrossAmt));
                    ObjParam.Add(new SqlParameter("@TaxAmt", objSale.TaxAmt));
                    ObjParam.Add(new SqlParameter("@NetAmt", objSale.NetAmt));
                    ObjParam.Add(new SqlParameter("@CreateUid", objSale.CreateUid));
                    ObjParam.Add(new SqlParameter("@CustomerName", objSale.Name));
                    ObjParam.Add(new SqlParameter("@Cash", objSale.Cash));
                    ObjParam.Add(new SqlParameter("@CardId", objSale.CardId));
                    ObjParam.Add(new SqlParameter("@CCAmt", objSale.CCAmt));
                    // The cheque fields are always sent as "0" in this method, whatever the sale
                    // object holds. SaveSale sends ChqAmt from the object instead.
                    ObjParam.Add(new SqlParameter("@ChqId", "0"));
                    ObjParam.Add(new SqlParameter("@ChqAmt", "0"));
                    ObjParam.Add(new SqlParameter("@Balance", objSale.Balance));
                    ObjParam.Add(new SqlParameter("@StaffID", objSale.StaffID));
                    // @OrderID is InputOutput, not Input. It starts as "" with a 50-character size
                    // so the procedure can write back the new order id, which is read out of Value
                    // after the call.
                    SqlParameter outId = new SqlParameter();
                    outId.Direction = ParameterDirection.InputOutput;
                    outId.ParameterName = "@OrderID";
                    outId.Value = "";
                    outId.Size = 50;
                    ObjParam.Add(outId);
                    // Every call gets both the connection and the transaction. A command on a
                    // connection with an open transaction has to be enlisted in it.
                    objSql.RunNonQuery("sp_savetblOrderHD", ObjParam.ToArray(), conSql, sqlTran);
                    // Value is read only after RunNonQuery returns, because output values are
                    // filled in when the command finishes.
                    insertedOrderNo = outId.Value.ToString();
                    // An order with no detail lines is refused. The header already written is
                    // rolled back, so no header-only order is left in the table.
                    if (OrderDetailArr.Count > 0)
                    {
                        foreach (eStockApp_BLL.Model.clsSaleDT obj1 in OrderDetailArr)
                        {
                            ObjParam = new List<SqlParameter>();
                            // Every detail row is tied to the header through the id returned
                            // above, not through any value from the incoming object.
                            ObjParam.Add(new SqlParameter("@OrderID", insertedOrderNo));
                            ObjParam.Add(new SqlParameter("@Barcode", obj1.Barcode));
                            ObjParam.Add(new SqlParameter("@ItemId", obj1.ItemId));
                            ObjParam.Add(new SqlParameter("@Qty", obj1.Qty));
                            ObjParam.Add(new SqlParameter("@Rate", obj1.Rate));
                            ObjParam.Add(new SqlParameter("@TaxableValue", obj1.TaxableValue));
                            ObjParam.Add(new SqlParameter("@TotalAmount", obj1.TotalAmount));
                            // Runs once per line, in list order, inside the same transaction. If
                            // it throws, control skips the Commit below.
                            objSql.RunNonQuery("sp_SavetblOrderDT", ObjParam.ToArray(), conSql, sqlTran);
                        }
                    }
                    else
                    {
                        // Rollback comes before the throw, so the header insert is undone before
                        // the exception leaves the method.
                        sqlTran.Rollback();
                        throw new Exception("Order Deail Not Found");
                    }

                    // Commit runs only after the header and every detail line are written, so all
                    // lines of the order are saved together.
                    sqlTran.Commit();
                    ObjParam = new List<SqlParameter>();
                    ObjParam.Add(new SqlParameter("@InvoiceNo", insertedOrderNo));
                    // Runs after Commit, so the invoice query reads the header and details that
                    // were just saved. The returned table is the method's result.
                    dt = objSql.getRecords_DT("sp_FetchOrder_Invoice", ObjParam.ToArray(), conSql, sqlTran);

                }
                else
                {
                    // Reached when the connection is not open. The transaction is rolled back and
                    // the caller gets a "Connection problem" exception.
                    sqlTran.Rollback();
                    throw new Exception("Connection problem");
                }
            }
            catch (Exception ex)
            {
                // Every exception from the try block, including the ones thrown above, goes back
                // to the caller. The finally block still runs first.
                throw ex;
            }
            finally
            {
                // Runs on success and on failure, so each call gives back its connection whether
                // or not the save worked.
                conSql.Close();
                conSql.Dispose();
                conSql = null;
                // After the local connection is closed and disposed, the helper's own close
                // routine is called too.
                objSql.CloseSqlConnection();
            }
            // On success this holds the invoice rows. If any step threw, this line is never
            // reached.
            return dt;
        }

        public DataTable SaveSale(eStockApp_BLL.Model.clsSaleHD objSale)
        {
            List<SqlParameter> ObjParam = new List<SqlParameter>();
            DataTable dt = new DataTable();
            SqlConnection conSql = new SqlConnection();
            SqlTransaction sqlTran;
            clsUtilities objSql = new clsUtilities();
            string insertedOrderNo = "";
            conSql = objSql.getSqlConnect();
            try
            {
                sqlTran = conSql.BeginTransaction();
                List<eStockApp_BLL.Model.clsSaleDT> OrderDetailArr = objSale.OrderDetail;

                // This method has no else branch here. If the connection is not open, nothing is
                // written, no exception is thrown, and the empty DataTable made at the start is
                // returned.
                if (conSql.State == ConnectionState.Open)
                {
                    ObjParam = new List<SqlParameter>();
                    ObjParam.Add(new SqlParameter("@PartyID", objSale.DebitAcc));
                    ObjParam.Add(new SqlParameter("@OrderDate", objSale.OrderDate));
                    ObjParam.Add(new SqlParameter("@DelivryDate", objSale.DeliveryDate));
                    ObjParam.Add(new SqlParameter("@CustomerName", objSale.Name));
                    ObjParam.Add(new SqlParameter("@BillingAdd", objSale.Address));
                    ObjParam.Add(new SqlParameter("@TotalQty", objSale.TotalQty));
                    ObjParam.Add(new SqlParameter("@Discount", objSale.Discount));
                    ObjParam.Add(new SqlParameter("@GrossAmt", objSale.GrossAmt));
                    ObjParam.Add(new SqlParameter("@TaxAmt", objSale.TaxAmt));
                    ObjParam.Add(new SqlParameter("@NetAmt", objSale.NetAmt));
                    ObjParam.Add(new SqlParameter("@Cash", objSale.Cash));
                    ObjParam.Add(new SqlParameter("@CCAmt", objSale.CCAmt));
                    ObjParam.Add(new SqlParameter("@ChqAmt", objSale.ChqAmt));
                    ObjParam.Add(new SqlParameter("@Balance", objSale.Balance));
                    ObjParam.Add(new SqlParameter("@StaffID", objSale.StaffID));
                    ObjParam.Add(new SqlParameter("@CreateUid", objSale.CreateUid));
                    // Same InputOutput setup as in SaveSale_Data: it starts as an empty
                    // 50-character value and comes back holding the new order id.
                    SqlParameter outId = new SqlParameter();
                    outId.Direction = ParameterDirection.InputOutput;
                    outId.ParameterName = "@OrderID";
                    outId.Value = "";
                    outId.Size = 50;
                    ObjParam.Add(outId);
                    objSql.RunNonQuery("sp_savetblOrderHD", ObjParam.ToArray(), conSql, sqlTran);
                    insertedOrderNo = outId.Value.ToString();
                    // A detail list with no lines undoes the header insert and throws. The caller
                    // gets the exception, not an empty table.
                    if (OrderDetailArr.Count > 0)
                    {
                        foreach (eStockApp_BLL.Model.clsSaleDT obj1 in OrderDetailArr)
                        {
                            ObjParam = new List<SqlParameter>();
                            ObjParam.Add(new SqlParameter("@OrderID", insertedOrderNo));
                            ObjParam.Add(new SqlParameter("@Barcode", obj1.Barcode));
                            ObjParam.Add(new SqlParameter("@ItemId", obj1.ItemId));
                            ObjParam.Add(new SqlParameter("@Qty", obj1.Qty));
                            ObjParam.Add(new SqlParameter("@Rate", obj1.Rate));
                            ObjParam.Add(new SqlParameter("@TaxableValue", obj1.TaxableValue));
                            ObjParam.Add(new SqlParameter("@TotalAmount", obj1.TotalAmount));
                            objSql.RunNonQuery("sp_SavetblOrderDT", ObjParam.ToArray(), conSql, sqlTran);
                        }
                    }
                    else
                    {
                        sqlTran.Rollback();
                        throw new Exception("Order Deail Not Found");
                    }

                    // Commit follows the detail loop, so the header and all lines become visible
                    // together.
                    sqlTran.Commit();
                    ObjParam = new List<SqlParameter>();
                    ObjParam.Add(new SqlParameter("@InvoiceNo", insertedOrderNo));
                    // The invoice rows are read with the order id from the header call and
                    // returned to the caller.
                    dt = objSql.getRecords_DT("sp_FetchOrder_Invoice", ObjParam.ToArray(), conSql, sqlTran);

                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                conSql.Close();
                conSql.Dispose();
                conSql = null;
                objSql.CloseSqlConnection();
            }
            return dt;
        }
        /// <summary>
        /// Returns the order rows whose dates fall in the FromDate–ToDate range of the given
        /// object, exactly as Sp_FetchOrderDetail returns them. No transaction is used, because
        /// nothing is written.
        /// </summary>
        public DataTable fetchOrder(eStockApp_BLL.Model.clsSaleHD obj)
        {
            List<SqlParameter> sqlParam1 = new List<SqlParameter>();
            SqlConnection conSql = new SqlConnection();
            eStockApp_BLL.Model.clsUtilities objSql = new eStockApp_BLL.Model.clsUtilities();
            DataTable dt = new DataTable();
            try
            {

                // The connection is taken inside try, so a failure here still reaches the finally
                // block. There conSql is either the helper's connection or the unopened
                // placeholder created above.
                conSql = objSql.getSqlConnect();

                if (conSql.State == ConnectionState.Open)
                {
                    sqlParam1 = new List<SqlParameter>();
                    sqlParam1.Add(new SqlParameter("@FromDate", obj.FromDate));
                    sqlParam1.Add(new SqlParameter("@ToDate", obj.ToDate));
                    dt = objSql.getRecords_DT("Sp_FetchOrderDetail", sqlParam1.ToArray(), conSql);

                }
                else
                {
                    // A connection that is not open is reported as an exception, not as an empty
                    // result.
                    throw new Exception("Connectivity Problem");
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                conSql.Close();
                conSql.Dispose();
                conSql = null;
                objSql.CloseSqlConnection();
            }
            return dt;
        }

        public DataTable fetchOrder_PrintBill(eStockApp_BLL.Model.clsSaleHD obj)
        {
            List<SqlParameter> sqlParam1 = new List<SqlParameter>();
            SqlConnection conSql = new SqlConnection();
            eStockApp_BLL.Model.clsUtilities objSql = new eStockApp_BLL.Model.clsUtilities();
            DataTable dt = new DataTable();
            try
            {

                conSql = objSql.getSqlConnect();

                if (conSql.State == ConnectionState.Open)
                {
                    sqlParam1 = new List<SqlParameter>();
                    // Only ID is used from the incoming object. All its other fields are ignored.
                    sqlParam1.Add(new SqlParameter("@InvoiceNo", obj.ID));
                    dt = objSql.getRecords_DT("Sp_FetchOrderDetail_Print", sqlParam1.ToArray(), conSql);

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
                conSql.Close();
                conSql.Dispose();
                conSql = null;
                objSql.CloseSqlConnection();
            }
            return dt;
        }

        public DataTable fetchOrder_PrintBill_TaxDetail(eStockApp_BLL.Model.clsSaleHD obj)
        {
            List<SqlParameter> sqlParam1 = new List<SqlParameter>();
            SqlConnection conSql = new SqlConnection();
            eStockApp_BLL.Model.clsUtilities objSql = new eStockApp_BLL.Model.clsUtilities();
            DataTable dt = new DataTable();
            try
            {

                conSql = objSql.getSqlConnect();

                if (conSql.State == ConnectionState.Open)
                {
                    sqlParam1 = new List<SqlParameter>();
                    // Sp_fetchTaxDetail receives obj.ID under the @OrderID parameter name.
                    sqlParam1.Add(new SqlParameter("@OrderID", obj.ID));
                    dt = objSql.getRecords_DT("Sp_fetchTaxDetail", sqlParam1.ToArray(), conSql);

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
                conSql.Close();
                conSql.Dispose();
                conSql = null;
                objSql.CloseSqlConnection();
            }
            return dt;
        }

        /// <summary>
        /// Builds a list of sales for a date range, each with its detail lines. One sp_fetchSalesHD
        /// call returns the headers, then one sp_fetchSalesDT call per header fetches its lines on
        /// the same connection. Example: 4 headers lead to 5 procedure calls in total. Each column
        /// named below must exist in the result set, or the DataRow indexer throws and the
        /// exception reaches the caller.
        /// </summary>
        public List<eStockApp_BLL.Model.clsSaleHD> fetchSaleDetail(eStockApp_BLL.Model.clsSaleHD obj)
        {
            List<SqlParameter> sqlParam1 = new List<SqlParameter>();
            SqlConnection conSql = new SqlConnection();
            eStockApp_BLL.Model.clsUtilities objSql = new eStockApp_BLL.Model.clsUtilities();
            DataTable dt = new DataTable();
            // Reused for each header's detail query. Each assignment replaces the previous
            // header's rows.
            DataTable dt_DT = new DataTable();
            List<eStockApp_BLL.Model.clsSaleHD> outArr = new List<eStockApp_BLL.Model.clsSaleHD>();
            try
            {
                conSql = objSql.getSqlConnect();

                if (conSql.State == ConnectionState.Open)
                {
                    sqlParam1 = new List<SqlParameter>();
                    sqlParam1.Add(new SqlParameter("@FromDate", obj.FromDate));
                    sqlParam1.Add(new SqlParameter("@ToDate", obj.ToDate));
                    dt = objSql.getRecords_DT("sp_fetchSalesHD", sqlParam1.ToArray(), conSql);
                    // With no header rows the loop is skipped, and an empty list is returned
                    // rather than null.
                    if(dt.Rows.Count>0)
                    {
                        foreach(DataRow dr in dt.Rows)
                        {
                            eStockApp_BLL.Model.clsSaleHD obj1 = new eStockApp_BLL.Model.clsSaleHD();

                            // Every column is turned into a string with ToString, so the model
                            // keeps amounts and dates as text, not as typed values.
                            obj1.ID = dr["ID"].ToString();
                            obj1.ONo = dr["ONo"].ToString();
                            obj1.OrderDate = dr["ODate"].ToString();
                            obj1.DeliveryDate = dr["ODDate"].ToString();
                            obj1.Name = dr["Name"].ToString();
                            obj1.Address = dr["Address"].ToString();
                            obj1.Phone = dr["Phone"].ToString();
                            obj1.GrossAmt = dr["GrossAmt"].ToString();
                            obj1.Discount = dr["Discount"].ToString();
                            obj1.TaxAmt = dr["TaxAmt"].ToString();
                            obj1.NetAmt = dr["NetAmt"].ToString();
                            obj1.DebitAcc = dr["DebitAcc"].ToString();
                            obj1.OtherAmt = dr["OtherAmt"].ToString();
                            obj1.CreateUid = dr["CreateUid"].ToString();
                            obj1.CreateDate = dr["CreateDate"].ToString();
                            obj1.EditUid = dr["EditUid"].ToString();
                            obj1.EditDate = dr["EditDate"].ToString();
                            obj1.Staff =   dr["Staff"].ToString();
                            obj1.Remarks = dr["Remarks"].ToString();
                            obj1.TotalQty = dr["TotalQty"].ToString();
                            obj1.TotalBag = dr["TotalBag"].ToString();
                            obj1.Status = dr["Status"].ToString();
                            obj1.InvoiceNo = dr["InvoiceNo"].ToString();
                            obj1.IDate = dr["IDate"].ToString();
                            obj1.ITime = dr["ITime"].ToString();
                            obj1.Cash = dr["Cash"].ToString();
                            obj1.CardId = dr["CardId"].ToString();
                            obj1.CCAmt = dr["CCAmt"].ToString();
                            obj1.ChqId = dr["ChqId"].ToString();
                            obj1.ChqAmt = dr["ChqAmt"].ToString();
                            obj1.Balance = dr["Balance"].ToString();
                            obj1.Prefix = dr["Prefix"].ToString();
                            obj1.RecAmt = dr["RecAmt"].ToString();
                            obj1.OtherCharge = dr["OtherCharge"].ToString();
                            obj1.Branchid = dr["Branchid"].ToString();
                            obj1.Companyid = dr["Companyid"].ToString();
                            obj1.State = dr["State"].ToString();
                            obj1.Cess = dr["Cess"].ToString();
                            obj1.Commission = dr["Commission"].ToString();
                            obj1.ROff = dr["ROff"].ToString();
                            obj1.PartyBillNo = dr["PartyBillNo"].ToString();
                            obj1.IsExports = dr["IsExports"].ToString();
                            obj1.Membership = dr["Membership"].ToString();
                            obj1.BillAmt = dr["BillAmt"].ToString();
                            obj1.BillDiscPerc = dr["BillDiscPerc"].ToString();
                            obj1.BillDiscAmt = dr["BillDiscAmt"].ToString();
                            obj1.PartyBal = dr["PartyBal"].ToString();
                            obj1.VType = dr["VType"].ToString();
                            obj1.FieldType1 = dr["FieldType1"].ToString();
                            obj1.Field1 = dr["Field1"].ToString();
                            obj1.FieldType2 = dr["FieldType2"].ToString();
                            obj1.Field2 = dr["Field2"].ToString();
                            obj1.FieldType3 = dr["FieldType3"].ToString();
                            obj1.Field3 = dr["Field3"].ToString();
                            obj1.FieldType4 = dr["FieldType4"].ToString();
                            obj1.Field4 = dr["Field4"].ToString();
                            obj1.Points = dr["Points"].ToString();
                            obj1.Redeem = dr["Redeem"].ToString();
                            obj1.PointRate = dr["PointRate"].ToString();
                            obj1.PointValue = dr["PointValue"].ToString();

                            // A new list is made for every header, so each sale gets only its own
                            // lines, even when the detail query returns nothing.
                            obj1.OrderDetail = new List<eStockApp_BLL.Model.clsSaleDT>();
                            sqlParam1 = new List<SqlParameter>();
                            // The header's ID column is the key for the detail query.
                            sqlParam1.Add(new SqlParameter("@OrderID", dr["ID"].ToString()));
                            dt_DT = objSql.getRecords_DT("sp_fetchSalesDT", sqlParam1.ToArray(), conSql);
                            if (dt_DT.Rows.Count > 0)
                            {
                                foreach (DataRow dr1 in dt_DT.Rows)
                                {
                                    eStockApp_BLL.Model.clsSaleDT objDT = new eStockApp_BLL.Model.clsSaleDT();
                                    objDT.Id = dr1["Id"].ToString();
                                    objDT.OrderID = dr1["OrderID"].ToString();
                                    // The TagNo column is loaded into Barcode, the same field that
                                    // the save methods send as @Barcode.
                                    objDT.Barcode = dr1["TagNo"].ToString();
                                    objDT.ItemId = dr1["ItemId"].ToString();
                                    objDT.HSN = dr1["HSN"].ToString();
                                    objDT.ItemName = dr1["ItemName"].ToString();
                                    objDT.Free = dr1["Free"].ToString();
                                    objDT.ItemRemarks = dr1["ItemRemarks"].ToString();
                                    objDT.Size = dr1["Size"].ToString();
                                    objDT.Bag = dr1["Bag"].ToString();
                                    objDT.Qty = dr1["Qty"].ToString();
                                    objDT.Rate = dr1["Rate"].ToString();
                                    objDT.MRP = dr1["MRP"].ToString();
                                    objDT.DisPerc = dr1["DisPerc"].ToString();
                                    objDT.DisAmt = dr1["DisAmt"].ToString();
                                    objDT.GSTType = dr1["GSTType"].ToString();
                                    objDT.TaxRate = dr1["TaxRate"].ToString();
                                    objDT.CGST = dr1["CGST"].ToString();
                                    objDT.SGST = dr1["SGST"].ToString();
                                    objDT.IGST = dr1["IGST"].ToString();
                                    objDT.TotalGST = dr1["TotalGST"].ToString();
                                    objDT.TaxableValue = dr1["TaxableValue"].ToString();
                                    objDT.TotalAmount = dr1["TotalAmount"].ToString();
                                    objDT.CreditAcc = dr1["CreditAcc"].ToString();
                                    objDT.RecAmt = dr1["RecAmt"].ToString();
                                    objDT.PurPrice = dr1["PurPrice"].ToString();
                                    objDT.Date = dr1["Date"].ToString();
                                    objDT.ONo = dr1["ONo"].ToString();
                                    objDT.CessAmt = dr1["CessAmt"].ToString();
                                    objDT.CessPer = dr1["CessPer"].ToString();
                                    objDT.CommAmt = dr1["CommAmt"].ToString();
                                    objDT.CommPer = dr1["CommPer"].ToString();
                                    objDT.IsGarment = dr1["IsGarment"].ToString();
                                    objDT.IsExport = dr1["IsExport"].ToString();
                                    objDT.MfgDate = dr1["MfgDate"].ToString();
                                    objDT.ExpDate = dr1["ExpDate"].ToString();
                                    objDT.LotNo = dr1["LotNo"].ToString();
                                    objDT.RackNo = dr1["RackNo"].ToString();
                                    objDT.BoxNo = dr1["BoxNo"].ToString();
                                    objDT.BoxSuq = dr1["BoxSuq"].ToString();
                                    objDT.Disc2Per = dr1["Disc2Per"].ToString();
                                    objDT.Disc2Amt = dr1["Disc2Amt"].ToString();
                                    objDT.MfgDate = dr1["MfgDate"].ToString();
                                    obj1.OrderDetail.Add(objDT);
                                }
                            }

                            // Each header is added after its detail lines are loaded, so every
                            // object in the list is complete.
                            outArr.Add(obj1);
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
                conSql.Close();
                conSql.Dispose();
                conSql = null;
                objSql.CloseSqlConnection();
            }
            // Holds one entry per row from sp_fetchSalesHD, in the order the procedure returned
            // them.
            return outArr;
        }

        /// <summary>
        /// Builds a sales summary grouped by state, with the parties for each state as children.
        /// clsSaleHD and clsSaleDT are reused as containers: ID holds the state code, Status the
        /// state name and BillAmt the state total, and each child holds one party's name, address,
        /// phone and net amount. Like fetchSaleDetail, it makes one sp_fetchPartyWiseSale call per
        /// state row on the same connection.
        /// </summary>
        public List<eStockApp_BLL.Model.clsSaleHD> fetchSaleStateWise(eStockApp_BLL.Model.clsSaleHD obj)
        {
            List<SqlParameter> sqlParam1 = new List<SqlParameter>();
            SqlConnection conSql = new SqlConnection();
            eStockApp_BLL.Model.clsUtilities objSql = new eStockApp_BLL.Model.clsUtilities();
            DataTable dt = new DataTable();
            DataTable dt_DT = new DataTable();
            List<eStockApp_BLL.Model.clsSaleHD> outArr = new List<eStockApp_BLL.Model.clsSaleHD>();
            try
            {
                conSql = objSql.getSqlConnect();

                if (conSql.State == ConnectionState.Open)
                {
                    sqlParam1 = new List<SqlParameter>();
                    // The range is sent as @SDate and @EDate here, not as @FromDate and @ToDate,
                    // to fit this procedure's parameter names.
                    sqlParam1.Add(new SqlParameter("@SDate", obj.FromDate));
                    sqlParam1.Add(new SqlParameter("@EDate", obj.ToDate));
                    dt = objSql.getRecords_DT("sp_fetchStateWiseSale", sqlParam1.ToArray(), conSql);
                    if(dt.Rows.Count>0)
                    {
                        foreach(DataRow dr in dt.Rows)
                        {
                            eStockApp_BLL.Model.clsSaleHD obj1 = new eStockApp_BLL.Model.clsSaleHD();

                            // The state code goes into ID and is also passed below as @StateId to
                            // fetch that state's parties.
                            obj1.ID = dr["StateCode"].ToString();
                            obj1.Status = dr["StateName"].ToString();
                            obj1.BillAmt = dr["Amt"].ToString();

                            obj1.OrderDetail = new List<eStockApp_BLL.Model.clsSaleDT>();
                            sqlParam1 = new List<SqlParameter>();
                            // The party query gets the same date range as the state query, so each
                            // state's party amounts cover the same period as its total.
                            sqlParam1.Add(new SqlParameter("@SDate", obj.FromDate));
                            sqlParam1.Add(new SqlParameter("@EDate", obj.ToDate));
                            sqlParam1.Add(new SqlParameter("@StateId", dr["StateCode"].ToString()));

                            // One call runs per state row, and dt_DT is replaced each time.
                            dt_DT = objSql.getRecords_DT("sp_fetchPartyWiseSale", sqlParam1.ToArray(), conSql);
                            if (dt_DT.Rows.Count > 0)
                            {
                                foreach (DataRow dr1 in dt_DT.Rows)
                                {
                                    eStockApp_BLL.Model.clsSaleDT objDT = new eStockApp_BLL.Model.clsSaleDT();

                                    // Only the party fields and Amt are filled in. All other
                                    // clsSaleDT fields are left at their defaults.
                                    objDT.PartyName = dr1["Name"].ToString();
                                    objDT.PartyAdd = dr1["Address"].ToString();
                                    objDT.PartyPhone = dr1["Phone"].ToString();
                                    objDT.Amt = dr1["NetAmt"].ToString();
                                    obj1.OrderDetail.Add(objDT);
                                }
                            }

                            // Each state entry is added with its party list already filled.
                            outArr.Add(obj1);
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
                conSql.Close();
                conSql.Dispose();
                conSql = null;
                objSql.CloseSqlConnection();
            }
            // Returns one entry per state row from sp_fetchStateWiseSale, or an empty list when
            // the procedure returns no rows.
            return outArr;
        }

    }
}
