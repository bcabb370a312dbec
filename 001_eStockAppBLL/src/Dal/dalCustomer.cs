/*
 * Runs customer-related stored procedures on SQL Server and hands back their results. Each public
 * method creates its own clsUtilities and takes a connection from getSqlConnect. It then fills
 * paramList from the model object and calls either getRecords_DT, to return the procedure's
 * DataTable, or RunNonQuery, to write. A connection that is not open becomes a "Connectivity
 * Problem" exception, and every exception is rethrown to the caller. The finally block of each
 * method closes and disposes the connection and calls CloseSqlConnection, on success and failure
 * alike. CustomerOTP is the only method that does work after the query: it sends the returned OTP
 * by SMS.
 */
using eStockApp_BLL.Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace eStockApp_BLL.Dal
{
    public class dalCustomer
    {
        /// <summary>
        /// Replaced with a new list at the top of every method before any parameter is added, so
        /// values from an earlier call on the same instance never reach the next procedure.
        /// </summary>
        private List<SqlParameter> paramList = new List<SqlParameter>();
        
        public DataTable fetchKittyCustomer(clsCustomer obj)
        {
            // Starts as an unopened connection rather than null, so the Close and Dispose calls in
            // finally still have an object to work on if getSqlConnect throws before the
            // assignment below.
            SqlConnection sqlCnn = new SqlConnection();
            clsUtilities objUtil = new clsUtilities();
            DataTable dtData = new DataTable();
            try
            {
                {
                    sqlCnn = objUtil.getSqlConnect();
                    // Only an Open connection runs the procedure; any other state ends in the
                    // exception below, which the catch rethrows like any other failure.
                    if (sqlCnn.State == ConnectionState.Open)
                    {
                        paramList = new List<SqlParameter>();
                        // If obj.Cid is null, ADO.NET does not send this parameter at all, so the
                        // procedure falls back to its declared default or fails if it has none;
                        // only DBNull.Value sends an actual SQL NULL.
                        paramList.Add(new SqlParameter("@Kid", obj.Cid));
                        dtData = objUtil.getRecords_DT("sp_FatchKittyCustomer", paramList.ToArray(), sqlCnn);
                    }
                    else
                    {
                        throw (new Exception("Connectivity Problem"));
                    }
                }
                return dtData;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Cleanup runs whether the query worked or threw; calling Close on the placeholder
                // connection from the top is harmless when getSqlConnect never returned.
                sqlCnn.Close();
                sqlCnn.Dispose();
                sqlCnn = null;
                objUtil.CloseSqlConnection();
            }
        }

        public DataTable fetchCustomer(clsCustomer obj)
        {
            SqlConnection sqlCnn = new SqlConnection();
            clsUtilities objUtil = new clsUtilities();
            DataTable dtData = new DataTable();
            try
            {
                {
                    sqlCnn = objUtil.getSqlConnect();
                    if (sqlCnn.State == ConnectionState.Open)
                    {
                        paramList = new List<SqlParameter>();
                        paramList.Add(new SqlParameter("@Cid", obj.Cid));
                        dtData = objUtil.getRecords_DT("sp_FatchCustomer", paramList.ToArray(), sqlCnn);
                    }
                    else
                    {
                        throw (new Exception("Connectivity Problem"));
                    }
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
        /// Writes ten customer fields through sp_SaveCustomer. It returns "" when RunNonQuery
        /// completes. A failure never comes back as a message string, because the catch rethrows,
        /// so callers have to catch exceptions rather than test the returned text.
        /// </summary>
        public string SaveCustomer(clsCustomer obj)
        {
            SqlConnection sqlCnn = new SqlConnection();
            clsUtilities objUtil = new clsUtilities();
            string strErrMsg = "";
            try
            {
                {
                    sqlCnn = objUtil.getSqlConnect();
                    // The same open-state check guards the write: with any other state nothing is
                    // sent to the database and the caller gets the exception.
                    if (sqlCnn.State == ConnectionState.Open)
                    {
                        paramList = new List<SqlParameter>();
                        paramList.Add(new SqlParameter("@Cid", obj.Cid));
                        paramList.Add(new SqlParameter("@Cname", obj.Cname));
                        paramList.Add(new SqlParameter("@Add1", obj.Add1));
                        paramList.Add(new SqlParameter("@Add2", obj.Add2));
                        paramList.Add(new SqlParameter("@Add3", obj.Add3));
                        paramList.Add(new SqlParameter("@City", obj.City));
                        paramList.Add(new SqlParameter("@State", obj.State));
                        paramList.Add(new SqlParameter("@Pincode", obj.Pincode));
                        paramList.Add(new SqlParameter("@Mobile", obj.Mobile));
                        paramList.Add(new SqlParameter("@Iscanc", obj.Iscanc));
                        // RunNonQuery's return value is not read, so a call that affects no rows
                        // still counts as success here unless the procedure raises an error.
                        objUtil.RunNonQuery("sp_SaveCustomer", paramList.ToArray(), sqlCnn);
                        strErrMsg = "";
                    }
                    else
                    {
                        throw (new Exception("Connectivity Problem"));
                    }
                }
                return strErrMsg;
            }
            catch (Exception ex)
            {
                strErrMsg = ex.Message.ToString();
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
        /// Deletes by obj.BrandId through Sp_DeleteBrand, taking a clsBrand rather than a customer
        /// object; its return and exception behaviour match SaveCustomer.
        /// </summary>
        public string DeleteBrand(clsBrand obj)
        {
            SqlConnection sqlCnn = new SqlConnection();
            clsUtilities objUtil = new clsUtilities();
            string strErrMsg = "";
            try
            {
                {
                    sqlCnn = objUtil.getSqlConnect();
                    if (sqlCnn.State == ConnectionState.Open)
                    {
                        paramList = new List<SqlParameter>();
                        paramList.Add(new SqlParameter("@BrandId", obj.BrandId));
                        objUtil.RunNonQuery("Sp_DeleteBrand", paramList.ToArray(), sqlCnn);
                        strErrMsg = "";
                    }
                    else
                    {
                        throw (new Exception("Connectivity Problem"));
                    }
                }
                return strErrMsg;
            }
            catch (Exception ex)
            {
                strErrMsg = ex.Message.ToString();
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
        /// Asks sp_CustomerOTP for an OTP tied to obj.Mobile, then texts it to that same number.
        /// The table, including the OTP column, is also returned to the caller.
        /// </summary>
        public DataTable CustomerOTP(clsCustomer obj)
        {
            SqlConnection sqlCnn = new SqlConnection();
            clsUtilities objUtil = new clsUtilities();
            DataTable dtData = new DataTable();
            try
            {
                {
                    sqlCnn = objUtil.getSqlConnect();
                    if (sqlCnn.State == ConnectionState.Open)
                    {
                        paramList = new List<SqlParameter>();
                        paramList.Add(new SqlParameter("@Mobile", obj.Mobile));
                        dtData = objUtil.getRecords_DT("sp_CustomerOTP", paramList.ToArray(), sqlCnn);
                        // When the result is null or has no rows, no SMS is sent and the table is
                        // still returned without any error.
                        if (dtData != null)
                        {
                            if (dtData.Rows.Count > 0)
                            {
                                // Only row 0 is read. ToString turns a DBNull OTP into an empty
                                // string, and that empty value would still be placed in the
                                // message and sent.
                                string OTP = dtData.Rows[0]["OTP"].ToString();
                                string strMSGText = "OTP for signing up with Demo Store is "+ OTP + " valid for next 5 mins. Do not share with anyone. Demo Store";
                                // If SendSMS throws, the exception is rethrown and the caller gets
                                // no table, even though sp_CustomerOTP has already run.
                                objUtil.SendSMS(obj.Mobile, strMSGText);
                            }
                        }
                    }
                    else
                    {
                        throw (new Exception("Connectivity Problem"));
                    }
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
        /// Passes Cid, Mobile and the entered OTP to sp_CustomerOTP_Validate and returns its table
        /// untouched; deciding pass or fail from those rows is left to the caller.
        /// </summary>
        public DataTable CustomerOTP_Validate(clsCustomer obj)
        {
            SqlConnection sqlCnn = new SqlConnection();
            clsUtilities objUtil = new clsUtilities();
            DataTable dtData = new DataTable();
            try
            {
                {
                    sqlCnn = objUtil.getSqlConnect();
                    if (sqlCnn.State == ConnectionState.Open)
                    {
                        paramList = new List<SqlParameter>();
                        paramList.Add(new SqlParameter("@Cid", obj.Cid));
                        paramList.Add(new SqlParameter("@Mobile", obj.Mobile));
                        paramList.Add(new SqlParameter("@OTP", obj.OTP));
                        dtData = objUtil.getRecords_DT("sp_CustomerOTP_Validate", paramList.ToArray(), sqlCnn);
                    }
                    else
                    {
                        throw (new Exception("Connectivity Problem"));
                    }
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

        public DataTable fetchCustomerDetail(clsCustomer obj)
        {
            SqlConnection sqlCnn = new SqlConnection();
            clsUtilities objUtil = new clsUtilities();
            DataTable dtData = new DataTable();
            try
            {
                {
                    sqlCnn = objUtil.getSqlConnect();
                    if (sqlCnn.State == ConnectionState.Open)
                    {
                        paramList = new List<SqlParameter>();
                        paramList.Add(new SqlParameter("@CID", obj.Cid));
                        dtData = objUtil.getRecords_DT("sp_fetchCustomerDetail", paramList.ToArray(), sqlCnn);
                    }
                    else
                    {
                        throw (new Exception("Connectivity Problem"));
                    }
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
        /// obj is not read: an empty parameter array is sent, so the result of sp_FetchRelation
        /// does not depend on the argument.
        /// </summary>
        public DataTable fetchRelation(clsCustomer obj)
        {
            SqlConnection sqlCnn = new SqlConnection();
            clsUtilities objUtil = new clsUtilities();
            DataTable dtData = new DataTable();
            try
            {
                {
                    sqlCnn = objUtil.getSqlConnect();
                    if (sqlCnn.State == ConnectionState.Open)
                    {
                        paramList = new List<SqlParameter>();
                        dtData = objUtil.getRecords_DT("sp_FetchRelation", paramList.ToArray(), sqlCnn);
                    }
                    else
                    {
                        throw (new Exception("Connectivity Problem"));
                    }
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
        /// Works like SaveCustomer with sixteen parameters instead of ten. PanNo, AAdhaarNo, both
        /// card images, NomineeName, RelationID and Email are added, and Iscanc is not sent.
        /// </summary>
        public string SaveCustomer_Profiles(clsCustomer obj)
        {
            SqlConnection sqlCnn = new SqlConnection();
            clsUtilities objUtil = new clsUtilities();
            string strErrMsg = "";
            try
            {
                {
                    sqlCnn = objUtil.getSqlConnect();
                    if (sqlCnn.State == ConnectionState.Open)
                    {
                        paramList = new List<SqlParameter>();
                        paramList.Add(new SqlParameter("@Cid", obj.Cid));
                        paramList.Add(new SqlParameter("@Cname", obj.Cname));
                        paramList.Add(new SqlParameter("@Add1", obj.Add1));
                        paramList.Add(new SqlParameter("@Add2", obj.Add2));
                        paramList.Add(new SqlParameter("@Add3", obj.Add3));
                        paramList.Add(new SqlParameter("@City", obj.City));
                        paramList.Add(new SqlParameter("@State", obj.State));
                        paramList.Add(new SqlParameter("@Pincode", obj.Pincode));
                        paramList.Add(new SqlParameter("@Mobile", obj.Mobile));
                        paramList.Add(new SqlParameter("@PanNo", obj.PanNo));
                        paramList.Add(new SqlParameter("@AAdhaarNo", obj.AAdhaarNo));
                        paramList.Add(new SqlParameter("@PanCardImage", obj.PanCardImage));
                        paramList.Add(new SqlParameter("@AadhaarCardImage", obj.AadhaarCardImage));
                        paramList.Add(new SqlParameter("@NomineeName", obj.NomineeName));
                        paramList.Add(new SqlParameter("@RelationID", obj.RelationID));
                        paramList.Add(new SqlParameter("@Email", obj.Email));
                        // Image values are passed exactly as held on obj; their column types and
                        // any size limits are set by the procedure's declared parameters.
                        objUtil.RunNonQuery("sp_SaveCustomer_Profiles", paramList.ToArray(), sqlCnn);
                        strErrMsg = "";
                    }
                    else
                    {
                        throw (new Exception("Connectivity Problem"));
                    }
                }
                return strErrMsg;
            }
            catch (Exception ex)
            {
                strErrMsg = ex.Message.ToString();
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
        /// Writes the personal details sent by the Android app, the photo as base64, through
        /// sp_SaveCustomerKitty_PersonalDetail. Returns "" on success; failures are rethrown.
        /// </summary>
        public string SaveCustomerKitty_PersonalDetail(clsCustomer obj)
        {
            SqlConnection sqlCnn = new SqlConnection();
            clsUtilities objUtil = new clsUtilities();
            string strErrMsg = "";
            try
            {
                {
                    sqlCnn = objUtil.getSqlConnect();
                    if (sqlCnn.State == ConnectionState.Open)
                    {
                        paramList = new List<SqlParameter>();
                        paramList.Add(new SqlParameter("@ID", obj.ID));
                        paramList.Add(new SqlParameter("@E_Code", obj.E_Code));
                        paramList.Add(new SqlParameter("@Staff_Code", obj.Staff_Code));
                        paramList.Add(new SqlParameter("@Customer_Code", obj.Customer_Code));
                        paramList.Add(new SqlParameter("@First_Name", obj.First_Name));
                        paramList.Add(new SqlParameter("@O_Name", obj.O_Name));
                        paramList.Add(new SqlParameter("@Surname", obj.Surname));
                        paramList.Add(new SqlParameter("@Address", obj.Address));
                        paramList.Add(new SqlParameter("@Area", obj.Area));
                        paramList.Add(new SqlParameter("@Place", obj.Place));
                        paramList.Add(new SqlParameter("@State_Code", obj.State_Code));
                        paramList.Add(new SqlParameter("@Tell", obj.Tell));
                        paramList.Add(new SqlParameter("@Mobile", obj.Mobile));
                        paramList.Add(new SqlParameter("@Whatsapp_No", obj.Whatsapp_No));
                        paramList.Add(new SqlParameter("@Disable", obj.Disable));
                        paramList.Add(new SqlParameter("@Excutive_Photo", obj.Excutive_Photo));
                        paramList.Add(new SqlParameter("@Photo", obj.Photo));
                        // Seventeen values go to the procedure in one RunNonQuery. Unlike
                        // SaveCustomer, strErrMsg is never reassigned in this method, so the ""
                        // from its declaration is what a successful call returns.
                        objUtil.RunNonQuery("sp_SaveCustomerKitty_PersonalDetail", paramList.ToArray(), sqlCnn);
                    }
                    else
                    {
                        throw (new Exception("Connectivity Problem"));
                    }
                }
                return strErrMsg;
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
    }
}
