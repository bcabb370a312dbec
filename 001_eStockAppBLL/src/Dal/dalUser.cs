/*
 * Checks login credentials and reads company details through stored procedures. Each call opens
 * its own connection via clsUtilities and closes it in finally. ValidateAdminUser and
 * fetchUser_Validate both return the procedure's rows as a DataTable, and callers decide what an
 * empty or non-empty result means. fetchCompanyDetail sends no parameters.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using eStockApp_BLL.Model;

namespace eStockApp_BLL.Dal
{
    public class dalUser
    {
        /// <summary>
        /// Replaced with a new list in every method before parameters are added, so one call's
        /// credentials are never sent with another call.
        /// </summary>
        private List<SqlParameter> paramList = new List<SqlParameter>();

        //verify username and password of adminuser
        public DataTable ValidateAdminUser(clsUser obj)
        {
            SqlConnection con = new SqlConnection();
            clsUtilities objClsUtilities = new clsUtilities();
            DataTable dtResult = new DataTable();

            try
            {
                con = objClsUtilities.getSqlConnect();
                if (con.State == ConnectionState.Open)
                {
                    paramList = new List<SqlParameter>();
                    // The password goes to sp_ValidAdminUser exactly as given in obj.password.
                    // fetchUser_Validate first passes it through clsUtilities.Encrypt3DES, so the
                    // two procedures receive the password in different forms.
                    paramList.Add(new SqlParameter("@UserID", obj.username));
                    paramList.Add(new SqlParameter("@Password", obj.password));
                    // The rows come back unchanged; this method does not decide whether the
                    // credentials are accepted.
                    dtResult = objClsUtilities.getRecords_DT("sp_ValidAdminUser", paramList.ToArray(), con);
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
                con.Close();
                con.Dispose();
                con = null;

                objClsUtilities.CloseSqlConnection();
            }
            return dtResult;
        }
        //verify username and password of user for log in
        public DataTable fetchUser_Validate(clsUser obj)
        {
            SqlConnection con = new SqlConnection();//initialising connection class
            clsUtilities objClsUtilities = new clsUtilities();//initialising utitlity class
            DataTable dtResult = new DataTable();

            try
            {
                con = objClsUtilities.getSqlConnect();
                if (con.State == ConnectionState.Open)
                {
                    paramList = new List<SqlParameter>();
                    paramList.Add(new SqlParameter("@username", obj.username));
                    // The password goes through clsUtilities.Encrypt3DES before it is sent, so
                    // sp_ValidateUser receives that method's output, not the text the user typed.
                    // Any change to Encrypt3DES changes what this procedure is given.
                    paramList.Add(new SqlParameter("@password", clsUtilities.Encrypt3DES(obj.password)));
                    dtResult = objClsUtilities.getRecords_DT("sp_ValidateUser", paramList.ToArray(), con);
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
                con.Close();
                con.Dispose();
                con = null;

                objClsUtilities.CloseSqlConnection();
            }
            return dtResult;
        }

        public DataTable fetchCompanyDetail(clsUser obj)
        {
            SqlConnection con = new SqlConnection();//initialising connection class
            clsUtilities objClsUtilities = new clsUtilities();//initialising utitlity class
            DataTable dtResult = new DataTable();

            try
            {
                con = objClsUtilities.getSqlConnect();
                if (con.State == ConnectionState.Open)
                {
                    // An empty parameter array is passed, so fetchCompDetail gets no filter and
                    // returns whatever rows it selects.
                    paramList = new List<SqlParameter>();
                    dtResult = objClsUtilities.getRecords_DT("fetchCompDetail", paramList.ToArray(), con);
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
                // Runs on every path, so the connection is closed even when the procedure call
                // throws.
                con.Close();
                con.Dispose();
                con = null;

                objClsUtilities.CloseSqlConnection();
            }
            return dtResult;
        }
    }
}
