/*
 * Wraps the party stored procedures: two searches by alias, a fetch by group code, a fetch by
 * ledger and group code, a save and a delete. Every method follows one pattern. It gets a
 * connection from clsUtilities and goes on only if that connection's state is Open. It builds a
 * fresh SqlParameter list from the clsAccLedger fields it needs, runs one stored procedure, and in
 * finally closes and disposes the connection and calls CloseSqlConnection. Query methods return
 * the DataTable from getRecords_DT; Save and Delete return an empty string when they complete, and
 * any failure reaches the caller as an exception.
 */
using eStockApp_BLL.Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace eStockApp_BLL.Dal
{
    public class dalAccLedger
    {

        /// <summary>
        /// Shared by all methods of one instance, but every method replaces it with a new list
        /// before adding parameters, so values built for one stored procedure never carry into the
        /// next call.
        /// </summary>
        private List<SqlParameter> paramList = new List<SqlParameter>();
       
        public DataTable fetchParty_Search(clsAccLedger obj)
        {
            // This placeholder is replaced by getSqlConnect; it keeps con non-null so the finally
            // block still has something to close when getSqlConnect throws.
            SqlConnection con = new SqlConnection();
            clsUtilities objUtility = new clsUtilities();
            DataTable dt = new DataTable();
            try
            {
                con = objUtility.getSqlConnect();
                // Only an open connection is used; any other state becomes the Connectivity
                // Problem exception below, which still passes through finally so the connection is
                // released.
                if (con.State == ConnectionState.Open)
                {
                    paramList = new List<SqlParameter>();
                    paramList.Add(new SqlParameter("@AliasName", obj.AliasName));
                    dt = objUtility.getRecords_DT("sp_fetchParty_Search", paramList.ToArray(), con);
                }
                else
                {
                    throw new Exception("Connectivity Problem");
                }

                return dt;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Runs on success and on failure alike: the local connection is closed and
                // disposed, then CloseSqlConnection is called on the same utility object that
                // supplied it.
                con.Close();
                con.Dispose();
                con = null;
                objUtility.CloseSqlConnection();
            }

        }                
        

        /// <summary>
        /// Same flow as fetchParty_Search but against sp_fetchVendor_Search; only AliasName is
        /// sent, so every other field of obj is ignored.
        /// </summary>
        public DataTable fetchVendor_Search(clsAccLedger obj)
        {
            SqlConnection con = new SqlConnection();
            clsUtilities objUtility = new clsUtilities();
            DataTable dt = new DataTable();
            try
            {
                con = objUtility.getSqlConnect();
                if (con.State == ConnectionState.Open)
                {
                    paramList = new List<SqlParameter>();
                    paramList.Add(new SqlParameter("@AliasName", obj.AliasName));
                    dt = objUtility.getRecords_DT("sp_fetchVendor_Search", paramList.ToArray(), con);
                }
                else
                {
                    throw new Exception("Connectivity Problem");
                }

                return dt;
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
                objUtility.CloseSqlConnection();
            }

        }

        public string SaveParty(clsAccLedger obj)
        {
            SqlConnection con = new SqlConnection();
            clsUtilities objUtility = new clsUtilities();
            string message = "";
            try
            {
                con = objUtility.getSqlConnect();
                if (con.State == ConnectionState.Open)
                {
                    paramList = new List<SqlParameter>();
                    // Parameter names must match sp_SaveParty's declared parameters exactly, and
                    // some differ from the property names, as @Acc_LedCode does from Acc_Led_code.
                    // Adding a column means adding both a property on clsAccLedger and a line in
                    // this list.
                    paramList.Add(new SqlParameter("@Acc_LedCode", obj.Acc_Led_code));
                    paramList.Add(new SqlParameter("@Acc_Led_Name", obj.Acc_Led_Name));
                    paramList.Add(new SqlParameter("@Acc_Led_Prefix", obj.Acc_Led_Prefix));
                    paramList.Add(new SqlParameter("@Acc_Group_code", obj.Acc_Group_code));
                    paramList.Add(new SqlParameter("@OpeningBalance", obj.OpeningBalance));
                    paramList.Add(new SqlParameter("@balancetype", obj.balancetype));
                    paramList.Add(new SqlParameter("@CreditAmt", obj.CreditAmt));
                    paramList.Add(new SqlParameter("@DebitAmt", obj.DebitAmt));
                    paramList.Add(new SqlParameter("@addr1", obj.addr1));
                    paramList.Add(new SqlParameter("@addr2", obj.addr2));
                    paramList.Add(new SqlParameter("@addr3", obj.addr3));
                    paramList.Add(new SqlParameter("@PinCode", obj.PinCode));
                    paramList.Add(new SqlParameter("@mobile", obj.mobile));
                    paramList.Add(new SqlParameter("@phone1", obj.phone1));
                    paramList.Add(new SqlParameter("@emailid", obj.emailid));
                    paramList.Add(new SqlParameter("@fax", obj.fax));
                    paramList.Add(new SqlParameter("@PanNo", obj.PanNo));
                    paramList.Add(new SqlParameter("@TinNo", obj.TinNo));
                    paramList.Add(new SqlParameter("@TDSPerc", obj.TDSPerc));
                    paramList.Add(new SqlParameter("@CST", obj.CST));
                    paramList.Add(new SqlParameter("@StampNo", obj.StampNo));
                    paramList.Add(new SqlParameter("@DORDER", obj.DORDER));
                    paramList.Add(new SqlParameter("@ItemGrpId", obj.ItemGrpId));
                    paramList.Add(new SqlParameter("@AliasName", obj.AliasName));
                    paramList.Add(new SqlParameter("@TrialCreditamt", obj.TrialCreditamt));
                    paramList.Add(new SqlParameter("@TrialDebitAmt", obj.TrialDebitAmt));
                    paramList.Add(new SqlParameter("@BankOpening", obj.BankOpening));
                    paramList.Add(new SqlParameter("@BankopType", obj.BankopType));
                    paramList.Add(new SqlParameter("@ExciseNo", obj.ExciseNo));
                    paramList.Add(new SqlParameter("@State", obj.State));
                    paramList.Add(new SqlParameter("@Branchid", obj.Branchid));
                    paramList.Add(new SqlParameter("@Srno", obj.Srno));
                    paramList.Add(new SqlParameter("@CreditLimit", obj.CreditLimit));
                    paramList.Add(new SqlParameter("@PartyType", obj.PartyType));
                    paramList.Add(new SqlParameter("@SName", obj.SName));
                    paramList.Add(new SqlParameter("@TDSid", obj.TDSid));
                    paramList.Add(new SqlParameter("@Bank", obj.Bank));
                    paramList.Add(new SqlParameter("@BankAdd", obj.BankAdd));
                    paramList.Add(new SqlParameter("@IFSC", obj.IFSC));
                    paramList.Add(new SqlParameter("@AccNo", obj.AccNo));
                    paramList.Add(new SqlParameter("@CINno", obj.CINno));
                    paramList.Add(new SqlParameter("@ShipAdd1", obj.ShipAdd1));
                    paramList.Add(new SqlParameter("@ShipAdd2", obj.ShipAdd2));
                    paramList.Add(new SqlParameter("@ShipAdd3", obj.ShipAdd3));
                    paramList.Add(new SqlParameter("@DailyLimit", obj.DailyLimit));
                    paramList.Add(new SqlParameter("@DOB", obj.DOB));
                    paramList.Add(new SqlParameter("@Anniversary", obj.Anniversary));
                    paramList.Add(new SqlParameter("@Membership", obj.Membership));
                    paramList.Add(new SqlParameter("@Age", obj.Age));
                    paramList.Add(new SqlParameter("@Gender", obj.Gender));
                    paramList.Add(new SqlParameter("@Tpoint", obj.Tpoint));
                    paramList.Add(new SqlParameter("@Rpoint", obj.Rpoint));
                    paramList.Add(new SqlParameter("@DiscList", obj.DiscList));
                    paramList.Add(new SqlParameter("@OPPoint", obj.OPPoint));

                    // Nothing is read back from the procedure; success means only that no
                    // exception was raised.
                    objUtility.RunNonQuery("sp_SaveParty", paramList.ToArray(), con);
                    message = "";
                }
                else
                {
                    throw new Exception("Connectivity Problem");
                }

                return message;
            }
            catch (Exception ex)
            {
                message = ex.Message.ToString();
                throw ex;

            }
            finally
            {
                con.Close();
                con.Dispose();
                con = null;
                objUtility.CloseSqlConnection();
            }

        }

        public DataTable fetchParty_Ledger(clsAccLedger obj)
        {
            SqlConnection con = new SqlConnection();
            clsUtilities objUtility = new clsUtilities();
            DataTable dt = new DataTable();
            try
            {
                con = objUtility.getSqlConnect();
                if (con.State == ConnectionState.Open)
                {
                    paramList = new List<SqlParameter>();
                    paramList.Add(new SqlParameter("@GroupCode", obj.Acc_Group_code));
                    dt = objUtility.getRecords_DT("sp_fetchParty_Ledger", paramList.ToArray(), con);
                }
                else
                {
                    throw new Exception("Connectivity Problem");
                }

                return dt;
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
                objUtility.CloseSqlConnection();
            }
        }

        public DataTable fetchParty(clsAccLedger obj)
        {
            SqlConnection con = new SqlConnection();
            clsUtilities objUtility = new clsUtilities();
            DataTable dt = new DataTable();
            try
            {
                con = objUtility.getSqlConnect();
                if (con.State == ConnectionState.Open)
                {
                    paramList = new List<SqlParameter>();
                    paramList.Add(new SqlParameter("@Acc_LedCode", obj.Acc_Led_code));
                    paramList.Add(new SqlParameter("@Acc_GroupCode", obj.Acc_Group_code));

                    dt = objUtility.getRecords_DT("sp_fetchParty", paramList.ToArray(), con);
                }
                else
                {
                    throw new Exception("Connectivity Problem");

                }

                return dt;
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
                objUtility.CloseSqlConnection();
            }
        }

        public string DeleteParty(clsAccLedger obj)
        {
            SqlConnection con = new SqlConnection();
            clsUtilities objUtility = new clsUtilities();
            string message = "";
            try
            {
                con = objUtility.getSqlConnect();
                if (con.State == ConnectionState.Open)
                {
                    paramList = new List<SqlParameter>();
                    paramList.Add(new SqlParameter("@Acc_LedCode", obj.Acc_Led_code));
                    objUtility.RunNonQuery("Sp_DeleteAccLedger", paramList.ToArray(), con);
                    message = "";
                }
                else
                {
                    throw new Exception("Connectivity Problem");
                }

                return message;
            }
            catch (Exception ex)
            {
                message = ex.Message.ToString();
                throw ex;
            }
            finally
            {
                con.Close();
                con.Dispose();
                con = null;
                objUtility.CloseSqlConnection();
            }

        }

    }
}
