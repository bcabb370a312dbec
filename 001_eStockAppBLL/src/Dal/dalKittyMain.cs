/*
 * Reads and writes kitty records and their per-party detail rows through stored procedures. Each
 * method opens its own connection from clsUtilities and closes it in a finally block.
 * SaveKittyMain runs a delete and then one save per detail item, all inside a single transaction.
 * SaveKittyMain_Android saves one flattened row without a transaction and returns whatever table
 * its procedure yields. fetchKittyMain rebuilds the header-and-member shape by querying headers
 * first and then the members of each header on the same connection, while CheckCode and
 * CustomerCode are single lookups returning raw tables; every catch block rethrows to the caller.
 */
using eStockApp_BLL.Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;


namespace eStockApp_BLL.Dal
{
    public class dalKittyMain
    {
        /// <summary>
        /// Changes the detail rows of one kitty as a unit: the delete call and every per-item save
        /// share one transaction, so nothing is applied unless Commit is reached.
        /// </summary>
        public string SaveKittyMain(clsKittyMain objKitty)
        {
            List<SqlParameter> paramList = new List<SqlParameter>();
            string Message = "";
            SqlConnection con = new SqlConnection();
            clsUtilities objUtil = new clsUtilities();
            // getSqlConnect is relied on to return an already opened connection, because
            // BeginTransaction below throws on a connection that is not open.
            con = objUtil.getSqlConnect();
            try
            {
                // The transaction is begun before the state check and is passed to every
                // RunNonQuery call below, since commands on a connection with a pending local
                // transaction must be enlisted in it.
                SqlTransaction transaction = con.BeginTransaction();
                List<clsKittyMainDT> items = objKitty.KittyMain;
                if (con.State == ConnectionState.Open)
                {
                    paramList = new List<SqlParameter>();

                    // The delete runs before any save and sends kittyName under the @Kid name; it
                    // stays uncommitted until the whole loop has finished.
                    paramList.Add(new SqlParameter("@Kid", objKitty.kittyName));
                    objUtil.RunNonQuery("sp_DeleteKittyMainDT", paramList.ToArray(), con, transaction);
                    // An empty item list rolls back the delete already issued and throws, so the
                    // delete is not committed without any saved rows in its place.
                    if (items.Count > 0)
                    {
                        foreach (clsKittyMainDT item in items)
                        {
                            // Each item gets a fresh parameter list. The header fields (ID, dates,
                            // adjustment, draw, invoice and amounts) repeat on every row, and only
                            // Party, PartyID, Value and Code vary. For example, three items
                            // produce three calls to sp_SavetblKittyMain that differ only in those
                            // four values.
                            paramList = new List<SqlParameter>();
                            paramList.Add(new SqlParameter("ID", objKitty.ID));
                            paramList.Add(new SqlParameter("kittyName", objKitty.kittyName));
                            paramList.Add(new SqlParameter("SDate", objKitty.SDate));
                            paramList.Add(new SqlParameter("EDate", objKitty.EDate));
                            paramList.Add(new SqlParameter("Party", item.Party));
                            paramList.Add(new SqlParameter("PartyID", item.PartyID));
                            paramList.Add(new SqlParameter("Value", item.Value));
                            paramList.Add(new SqlParameter("Code", item.Code));
                            paramList.Add(new SqlParameter("IsAdjusted", objKitty.IsAdjusted));
                            paramList.Add(new SqlParameter("Draw", objKitty.Draw));
                            paramList.Add(new SqlParameter("AdjDate", objKitty.AdjDate));
                            paramList.Add(new SqlParameter("InvoiceNo", objKitty.InvoiceNo));
                            paramList.Add(new SqlParameter("ActualKittyAmt", objKitty.ActualKittyAmt));

                            paramList.Add(new SqlParameter("KittyAmt", objKitty.KittyAmt));


                            objUtil.RunNonQuery("sp_SavetblKittyMain", paramList.ToArray(), con, transaction);

                        }
                    }
                    else
                    {
                        transaction.Rollback();
                        Message = "Error";
                        throw new Exception("Order Deail Not Found");
                    }
                    // Reached only after every item was saved without an exception.
                    transaction.Commit();
                }
            }
            catch (Exception ex)
            {
                // The message is assigned and the exception rethrown, so callers receive the
                // exception rather than this string.
                Message = ex.Message;
                throw ex;
            }
            finally
            {
                // Runs on success and failure alike; closing the connection also discards a
                // transaction that was begun but not committed, such as after an exception partway
                // through the loop.
                con.Close();
                con.Dispose();
                con = null;
                objUtil.CloseSqlConnection();
            }
            // On a normal return this is the empty string, since each failure path leaves by
            // throwing.
            return Message;
        }

        /// <summary>
        /// Saves a single row whose party fields come from the kitty object itself rather than from
        /// a detail list, with no delete step and no transaction, and returns the table produced by
        /// sp_SavetblKittyMain_Android.
        /// </summary>
        public DataTable SaveKittyMain_Android(clsKittyMain objKitty)
        {
            List<SqlParameter> paramList = new List<SqlParameter>();
            DataTable dtLocData = new DataTable();
            SqlConnection con = new SqlConnection();
            clsUtilities objUtil = new clsUtilities();
            con = objUtil.getSqlConnect();
            try
            {

                if (con.State == ConnectionState.Open)
                {
                    paramList = new List<SqlParameter>();

                    paramList.Add(new SqlParameter("ID", objKitty.ID));
                    paramList.Add(new SqlParameter("kittyName", objKitty.kittyName));
                    paramList.Add(new SqlParameter("SDate", objKitty.SDate));
                    paramList.Add(new SqlParameter("EDate", objKitty.EDate));
                    paramList.Add(new SqlParameter("Party", objKitty.Party));
                    paramList.Add(new SqlParameter("PartyID", objKitty.PartyID));
                    paramList.Add(new SqlParameter("Value", objKitty.Value));
                    paramList.Add(new SqlParameter("Code", objKitty.Code));
                    paramList.Add(new SqlParameter("IsAdjusted", objKitty.IsAdjusted));
                    paramList.Add(new SqlParameter("Draw", objKitty.Draw));
                    paramList.Add(new SqlParameter("AdjDate", objKitty.AdjDate));
                    paramList.Add(new SqlParameter("InvoiceNo", objKitty.InvoiceNo));
                    paramList.Add(new SqlParameter("ActualKittyAmt", objKitty.ActualKittyAmt));

                    paramList.Add(new SqlParameter("KittyAmt", objKitty.KittyAmt));


                    dtLocData = objUtil.getRecords_DT("sp_SavetblKittyMain_Android", paramList.ToArray(), con);


                }
                else
                {

                    // Reached only when the connection is not open; it reuses the exception text
                    // that SaveKittyMain throws for an empty detail list.
                    throw new Exception("Order Deail Not Found");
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
        /// The header query filters by obj.ID, and each header row triggers a second query for that
        /// row's members, all on one open connection. With two header rows of three members each,
        /// three procedure calls run and the list holds two kitties of three members apiece. No
        /// header rows give an empty list.
        /// </summary>
        public List<clsKittyMain> fetchKittyMain(clsKittyMain obj)
        {
            List<SqlParameter> paramList = new List<SqlParameter>();
            SqlConnection con = new SqlConnection();
            clsUtilities objUtil = new clsUtilities();
            DataTable dtLocData = new DataTable();
            DataTable dtMembers = new DataTable();
            List<clsKittyMain> itemList = new List<clsKittyMain>();
            
            try
            {
                con = objUtil.getSqlConnect();

                if (con.State == ConnectionState.Open)
                {
                    paramList = new List<SqlParameter>();

                    paramList.Add(new SqlParameter("@Kid", obj.ID));

                    dtLocData = objUtil.getRecords_DT("sp_FatchKittyMainHd", paramList.ToArray(), con);
                    if (dtLocData.Rows.Count > 0)
                    {
                        foreach (DataRow dr in dtLocData.Rows)
                        {
                            clsKittyMain kitty = new clsKittyMain();

                            // Every column is read through ToString, so a database null becomes an
                            // empty string, while a column missing from the result throws.
                            kitty.ID = dr["ID"].ToString();
                            kitty.SDate = dr["SDate"].ToString();
                            kitty.EDate = dr["EDate"].ToString();
                            kitty.kittyName = dr["kittyName"].ToString();
                            kitty.IsAdjusted = dr["IsAdjusted"].ToString();
                            kitty.Draw = dr["Draw"].ToString();
                            kitty.AdjDate = dr["AdjDate"].ToString();
                            kitty.InvoiceNo = dr["InvoiceNo"].ToString();

                            kitty.ActualKittyAmt = dr["ActualKittyAmt"].ToString();
                            kitty.KittyAmt = dr["KittyAmt"].ToString();


                            // The member list is created even when no member rows come back, so
                            // KittyMain is never null on a returned kitty.
                            kitty.KittyMain = new List<clsKittyMainDT>();
                            paramList = new List<SqlParameter>();
                            // The members lookup uses the ID from the current header row rather
                            // than obj.ID, so each kitty collects only the rows returned for its
                            // own ID.
                            paramList.Add(new SqlParameter("@Kid", dr["ID"].ToString()));
                            dtMembers = objUtil.getRecords_DT("sp_FatchKittyMainDT", paramList.ToArray(), con);
                            if (dtMembers.Rows.Count > 0)
                            {
                                foreach (DataRow drMember in dtMembers.Rows)
                                {

                                    clsKittyMainDT member = new clsKittyMainDT();

                                    member.PartyID = drMember["PartyID"].ToString();
                                    member.Party = drMember["Party"].ToString();
                                    member.Value = drMember["Value"].ToString();
                                    member.Code = drMember["Code"].ToString();
                                    member.IsPayment = drMember["IsPayment"].ToString();
                                    kitty.KittyMain.Add(member);
                                }
                            }
                            itemList.Add(kitty);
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
                con.Close();
                con.Dispose();
                con = null;
                objUtil.CloseSqlConnection();
            }
            return itemList;
        }

        /// <summary>
        /// Returns the raw rows of sp_CheckCode for the given code; interpreting them, including an
        /// empty table, is left to the caller.
        /// </summary>
        public DataTable CheckCode(clsKittyMainDT obj)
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
                    paramList.Add(new SqlParameter("@Code", obj.Code));
                    dtLocData = objUtil.getRecords_DT("sp_CheckCode", paramList.ToArray(), con);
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

        public DataTable CustomerCode(clsKittyCode obj)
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
                    paramList.Add(new SqlParameter("@Kid", obj.kittyName));
                    paramList.Add(new SqlParameter("@Cid", obj.PartyID));
                    dtLocData = objUtil.getRecords_DT("sp_FatchCustomerCode", paramList.ToArray(), con);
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
