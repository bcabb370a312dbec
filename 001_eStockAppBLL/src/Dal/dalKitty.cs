/*
 * Saves and loads a kitty record made of a header row with two child lists: monthly payment rows
 * and bank payment rows. SaveKitty writes the header inside one SqlTransaction and reads back the
 * new header id from the @HdId output parameter. It stamps that id as HDid on every child row and
 * commits only after all rows are written. fetchKitty goes the other way: it reads matching
 * headers, then for each one runs a payment query and a bank query, and builds clsKittyHD objects
 * whose values are all strings. Both methods close the connection in finally and rethrow
 * exceptions.
 */
using eStockApp_BLL.Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace eStockApp_BLL.Dal
{
    public class dalKitty
    {
        /// <summary>
        /// On success this returns an empty DataTable, since dtData is never filled; the new header
        /// id is not handed back to the caller.
        /// </summary>
        public DataTable SaveKitty(clsKittyHD objKitty)
        {
            // A local list here, unlike the field used by the other data classes.
            List<SqlParameter> paramList = new List<SqlParameter>();
            DataTable dtData = new DataTable();
            SqlConnection sqlCnn = new SqlConnection();
            SqlTransaction sqlInfoTrans;
            clsUtilities objUtil = new clsUtilities();
            string hdID = "";
            // Connecting and starting the transaction happen before the try block and before the
            // state check. The same transaction is then passed to every RunNonQuery below, so the
            // header and all child rows are committed together or not at all.
            sqlCnn = objUtil.getSqlConnect();
            sqlInfoTrans = sqlCnn.BeginTransaction();
            try
            {
                // A null KittyPayment or KittyBank list makes its Count check below throw. That
                // happens after the header insert but before Commit, so nothing from this call is
                // committed.
                List<clsKittyDT>  objPayment = objKitty.KittyPayment;
                List<clsKittyBank> objbank = objKitty.KittyBank;
                // There is no else branch: a connection that is not open skips all writes, and the
                // method returns the empty table without committing and without raising an error.
                if (sqlCnn.State == ConnectionState.Open)
                {
                    
                        paramList = new List<SqlParameter>();
                        paramList.Add(new SqlParameter("@id", objKitty.id));
                        paramList.Add(new SqlParameter("@Kittyid", objKitty.Kittyid));
                        paramList.Add(new SqlParameter("@Customerid", objKitty.Customerid));
                        paramList.Add(new SqlParameter("@PartyKittyId", objKitty.PartyKittyId));
                        paramList.Add(new SqlParameter("@Date", objKitty.Date));
                        paramList.Add(new SqlParameter("@Name", objKitty.Name));
                        paramList.Add(new SqlParameter("@Add1", objKitty.Add1));
                        paramList.Add(new SqlParameter("@Add2", objKitty.Add2));
                        paramList.Add(new SqlParameter("@Add3", objKitty.Add3));
                        paramList.Add(new SqlParameter("@Mobile", objKitty.Mobile));
                        paramList.Add(new SqlParameter("@Amount", objKitty.Amount));
                        paramList.Add(new SqlParameter("@CCid", objKitty.CCid));
                        paramList.Add(new SqlParameter("@CCAmt", objKitty.CCAmt));
                        paramList.Add(new SqlParameter("@Online", objKitty.Online));
                        paramList.Add(new SqlParameter("@ChqAmt", objKitty.ChqAmt));
                        paramList.Add(new SqlParameter("@CashAmt", objKitty.CashAmt));
                        paramList.Add(new SqlParameter("@CreateUid", objKitty.CreateUid));
                        paramList.Add(new SqlParameter("@CreateDate", objKitty.CreateDate));
                        paramList.Add(new SqlParameter("@EditUid", objKitty.EditUid));
                        paramList.Add(new SqlParameter("@EditDate", objKitty.EditDate));
                        // @HdId is InputOutput with Size 50 so the procedure can write back a
                        // string id of up to 50 characters; it starts as an empty string.
                        SqlParameter prm = new SqlParameter();
                        prm.Direction = ParameterDirection.InputOutput;
                        prm.ParameterName = "@HdId";
                        prm.Value = "";
                        prm.Size = 50;
                        paramList.Add(prm);
                        objUtil.RunNonQuery("sp_SavetblKittyHD", paramList.ToArray(), sqlCnn, sqlInfoTrans);
                        // Read only after RunNonQuery returns, because output values are filled in
                        // once the command has finished. For example, if the procedure sets @HdId
                        // to "H17", every payment and bank row below is saved with @HDid "H17".
                        hdID = prm.Value.ToString();
                        // An empty payment list is allowed: the loop is simply skipped and saving
                        // continues with the bank rows.
                        if (objPayment.Count > 0)
                        {
                            foreach (var k in objPayment)
                            {
                                paramList = new List<SqlParameter>();
                                // Each payment row repeats the header's Customerid together with
                                // the header id.
                                paramList.Add(new SqlParameter("@Customerid", objKitty.Customerid));
                                paramList.Add(new SqlParameter("@HDid", hdID));
                                paramList.Add(new SqlParameter("@Month", k.Month));
                                paramList.Add(new SqlParameter("@Amount", k.Amount));
                                paramList.Add(new SqlParameter("@Remarks", k.Remarks));
                                objUtil.RunNonQuery("sp_SavetblKittyDT", paramList.ToArray(), sqlCnn, sqlInfoTrans);
                            }

                        }
                        // At least one bank row is required. With none, the else branch rolls back
                        // the transaction, undoing the header and any payment rows already
                        // written, and then throws.
                        if (objbank.Count > 0)
                        {
                            foreach (var k in objbank)
                            {
                                paramList = new List<SqlParameter>();
                                paramList.Add(new SqlParameter("@HDid", hdID));
                                paramList.Add(new SqlParameter("@PaymentType", k.PaymentType));
                                paramList.Add(new SqlParameter("@RefNo", k.RefNo));
                                paramList.Add(new SqlParameter("@Amt", k.Amt));
                                objUtil.RunNonQuery("sp_SaveKittyBank", paramList.ToArray(), sqlCnn, sqlInfoTrans);
                            }

                        }
                        else
                        {
                            sqlInfoTrans.Rollback();
                            throw new Exception("Order Deail Not Found");
                        }
                        // Commit is reached only after every bank row is written. An exception
                        // from any earlier RunNonQuery jumps to catch without committing, and
                        // closing the connection in finally ends the uncommitted transaction.
                        sqlInfoTrans.Commit();
                    
                }
                return dtData;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                sqlCnn.Close();
                sqlCnn.Dispose();
                sqlCnn = null;
                objUtil.CloseSqlConnection();
            }
        }

        /// <summary>
        /// Builds full header objects for obj.id using one sp_FatchKittyHd call, then two child
        /// calls per header row on the same connection. For example, three header rows mean 1 + 3 ×
        /// 2 = 7 procedure calls.
        /// </summary>
        public List<clsKittyHD> fetchKitty(clsKittyHD obj)
        {
            List<SqlParameter> paramList = new List<SqlParameter>();
            SqlConnection sqlCnn = new SqlConnection();
            clsUtilities objUtil = new clsUtilities();
            DataTable dtHD = new DataTable();
            DataTable dtDT = new DataTable();
            DataTable dtBank = new DataTable();
            List<clsKittyHD> sHD = new List<clsKittyHD>();
            try
            {
                {
                    sqlCnn = objUtil.getSqlConnect();
                    if (sqlCnn.State == ConnectionState.Open)
                    {
                        paramList = new List<SqlParameter>();
                        paramList.Add(new SqlParameter("@Id", obj.id));
                        dtHD = objUtil.getRecords_DT("sp_FatchKittyHd", paramList.ToArray(), sqlCnn);
                        // No matching header rows yields an empty list, never null.
                        if (dtHD.Rows.Count > 0)
                        {
                            foreach (DataRow dr in dtHD.Rows)
                            {
                                clsKittyHD objHD = new clsKittyHD();
                                // Each column goes through ToString, which turns DBNull into an
                                // empty string, so missing values arrive as "" rather than null.
                                objHD.id = dr["id"].ToString();
                                objHD.Kittyid = dr["Kittyid"].ToString();
                                objHD.Customerid = dr["Customerid"].ToString();
                                objHD.PartyKittyId = dr["PartyKittyId"].ToString();
                                objHD.Date = dr["Date"].ToString();
                                objHD.Name = dr["Name"].ToString();
                                objHD.Add1 = dr["Add1"].ToString();
                                objHD.Add2 = dr["Add2"].ToString();
                                objHD.Add3 = dr["Add3"].ToString();
                                objHD.Mobile = dr["Mobile"].ToString();
                                objHD.Amount = dr["Amount"].ToString();
                                objHD.CCid = dr["CCid"].ToString();
                                objHD.CCAmt = dr["CCAmt"].ToString();
                                objHD.Online = dr["Online"].ToString();
                                objHD.ChqAmt = dr["ChqAmt"].ToString();
                                objHD.CashAmt = dr["CashAmt"].ToString();
                                objHD.CreateUid = dr["CreateUid"].ToString();
                                objHD.CreateDate = dr["CreateDate"].ToString();
                                objHD.EditUid = dr["EditUid"].ToString();
                                objHD.EditDate = dr["EditDate"].ToString();
                                // Both child lists are created before they are queried, so a
                                // header with no payment or bank rows still carries empty lists
                                // rather than null.
                                objHD.KittyPayment = new List<clsKittyDT>();
                                paramList = new List<SqlParameter>();
                                // Child rows are looked up by the header's id column, read back as
                                // a string.
                                paramList.Add(new SqlParameter("@HdId", dr["id"].ToString()));
                                // dtDT and dtBank are reassigned for every header, so rows from
                                // one header never leak into the next.
                                dtDT = objUtil.getRecords_DT("sp_FatchKittyDT", paramList.ToArray(), sqlCnn);
                                if (dtDT.Rows.Count > 0)
                                {
                                    foreach (DataRow dr1 in dtDT.Rows)
                                    {
                                        clsKittyDT objDT = new clsKittyDT();
                                        objDT.Customerid = dr1["Customerid"].ToString();
                                        objDT.HDid = dr1["HDid"].ToString();
                                        objDT.Month = dr1["Month"].ToString();
                                        objDT.Amount = dr1["Amount"].ToString();
                                        objDT.Remarks = dr1["Remarks"].ToString();
                                        objHD.KittyPayment.Add(objDT);
                                    }
                                }
                                objHD.KittyBank = new List<clsKittyBank>();
                                paramList = new List<SqlParameter>();
                                paramList.Add(new SqlParameter("@HdId", dr["id"].ToString()));
                                dtBank = objUtil.getRecords_DT("sp_FatchKittyBank", paramList.ToArray(), sqlCnn);
                                if (dtBank.Rows.Count > 0)
                                {
                                    foreach (DataRow dr2 in dtBank.Rows)
                                    {
                                        clsKittyBank objBK = new clsKittyBank();
                                        objBK.PayId = dr2["PayId"].ToString();
                                        objBK.PaymentType = dr2["PaymentType"].ToString();
                                        objBK.RefNo = dr2["RefNo"].ToString();
                                        objBK.Amt = dr2["Amt"].ToString();
                                        objHD.KittyBank.Add(objBK);
                                    }
                                }
                                // Headers are added in the order sp_FatchKittyHd returned them,
                                // each with its children already attached.
                                sHD.Add(objHD);
                            }

                        }
                    }
                    else
                    {
                        throw (new Exception("Connectivity Problem"));
                    }
                }
                return sHD;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Cleanup runs on success and on failure alike, after all the nested child queries
                // have used this single connection.
                sqlCnn.Close();
                sqlCnn.Dispose();
                sqlCnn = null;
                objUtil.CloseSqlConnection();
            }
        }
    }
}
