/*
 * Runs item stored procedures with one repeated pattern. Each method opens a connection through a
 * fresh clsUtilities, copies values from a clsItem into paramList, and either reads with
 * getRecords_DT or writes with RunNonQuery. Exceptions are rethrown, including the "Connectivity
 * Problem" raised when the connection is not open. The finally block closes and disposes the
 * connection in every case. Search, detail, list and single-item reads return the procedure's
 * DataTable as produced, and the write methods return an empty string on success.
 */
using eStockApp_BLL.Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace eStockApp_BLL.Dal
{
    public class dalItem
    {
        /// <summary>
        /// Rebuilt as a new list at the start of each method, so parameters from a previous call on
        /// this instance are never resent.
        /// </summary>
        private List<SqlParameter> paramList = new List<SqlParameter>();
        
        /// <summary>
        /// Sends both Barcode and ItemName to sp_FetchItem_Search; how blank values narrow the
        /// match is decided by the procedure, and a null property leaves that parameter unsent.
        /// </summary>
        public DataTable FetchItem_Search(clsItem obj)
        {
            // Created up front rather than left null, so the cleanup in finally works even when
            // getSqlConnect throws.
            SqlConnection sqlCnn = new SqlConnection();
            clsUtilities objUtil = new clsUtilities();
            DataTable dtData = new DataTable();
            try
            {
                {
                    sqlCnn = objUtil.getSqlConnect();
                    // Any state other than Open skips the query and raises the connectivity
                    // exception instead.
                    if (sqlCnn.State == ConnectionState.Open)
                    {
                        paramList = new List<SqlParameter>();
                        paramList.Add(new SqlParameter("@Barcode", obj.Barcode));
                        paramList.Add(new SqlParameter("@ItemName", obj.ItemName));
                        dtData = objUtil.getRecords_DT("sp_FetchItem_Search", paramList.ToArray(), sqlCnn);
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
                // Rethrown unchanged in type and message, so callers see the original database or
                // connection error.
                throw ex;
            }
            finally
            {
                // Runs on both paths; the connection is closed before CloseSqlConnection is called
                // on the utility object.
                sqlCnn.Close();
                sqlCnn.Dispose();
                sqlCnn = null;
                objUtil.CloseSqlConnection();
            }
        }

        public DataTable FetchItem_Detail(clsItem obj)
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
                        paramList.Add(new SqlParameter("@Barcode", obj.id));
                        dtData = objUtil.getRecords_DT("sp_FetchItem_Detail", paramList.ToArray(), sqlCnn);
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
        /// Takes no filter: obj is not read and sp_FetchItem_All receives an empty parameter array.
        /// </summary>
        public DataTable FetchItem_All(clsItem obj)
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
                        dtData = objUtil.getRecords_DT("sp_FetchItem_All", paramList.ToArray(), sqlCnn);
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
        /// Returns the item with obj.Item_Id, or every item when it is 0.
        /// </summary>
        public DataTable fetchItem(clsItem obj)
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
                        paramList.Add(new SqlParameter("@Item_Id", obj.Item_Id));
                        // The table is passed back exactly as the procedure produced it, with no
                        // row checks, so an unknown Item_Id gives whatever the procedure returns
                        // rather than an exception.
                        dtData = objUtil.getRecords_DT("sp_fetchItem", paramList.ToArray(), sqlCnn);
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
        /// Sends every item field to sp_SaveItem. Returns "" on success; failures are rethrown.
        /// </summary>
        public string SaveItem(clsItem obj)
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
                        paramList.Add(new SqlParameter("@Item_Id", obj.Item_Id));
                        paramList.Add(new SqlParameter("@Item_Nature", obj.Item_Nature));
                        paramList.Add(new SqlParameter("@Item_Name", obj.Item_Name));
                        paramList.Add(new SqlParameter("@Item_Code", obj.Item_Code));
                        paramList.Add(new SqlParameter("@Item_Cat_Id", obj.Item_Cat_Id));
                        paramList.Add(new SqlParameter("@Item_Scat_Id", obj.Item_Scat_Id));
                        paramList.Add(new SqlParameter("@Item_Brand_Id", obj.Item_Brand_Id));
                        paramList.Add(new SqlParameter("@Item_Group_Id", obj.Item_Group_Id));
                        paramList.Add(new SqlParameter("@Item_Qty", obj.Item_Qty));
                        paramList.Add(new SqlParameter("@Item_Sale_Price", obj.Item_Sale_Price));
                        paramList.Add(new SqlParameter("@Item_Pur_Price", obj.Item_Pur_Price));
                        paramList.Add(new SqlParameter("@Item_MRP", obj.Item_MRP));
                        paramList.Add(new SqlParameter("@Item_SP", obj.Item_SP));
                        paramList.Add(new SqlParameter("@Item_BP", obj.Item_BP));
                        paramList.Add(new SqlParameter("@Item_UOM_Id", obj.Item_UOM_Id));
                        paramList.Add(new SqlParameter("@Item_Min_Qty", obj.Item_Min_Qty));
                        paramList.Add(new SqlParameter("@Item_ReOrder_Qty", obj.Item_ReOrder_Qty));
                        paramList.Add(new SqlParameter("@Item_Tax_Id", obj.Item_Tax_Id));
                        paramList.Add(new SqlParameter("@Item_HSN_Code", obj.Item_HSN_Code));
                        paramList.Add(new SqlParameter("@Item_Remark", obj.Item_Remark));
                        paramList.Add(new SqlParameter("@Admin_Comp_Id", obj.Admin_Comp_Id));
                        paramList.Add(new SqlParameter("@Mobile_No", obj.Mobile_No));
                        paramList.Add(new SqlParameter("@Item_Descrption", obj.Item_Descrption));
                        paramList.Add(new SqlParameter("@User_Id", obj.User_Id));
                        paramList.Add(new SqlParameter("@Image", obj.Image));
                        // operation is sent alongside the twenty-five field values, and its
                        // meaning is left to sp_SaveItem. The order of Add calls does not matter
                        // because parameters are matched by name.
                        paramList.Add(new SqlParameter("@operation", obj.operation));
                        // The result of RunNonQuery is not examined, so the empty strErrMsg is
                        // returned whenever no exception occurs.
                        objUtil.RunNonQuery("sp_SaveItem", paramList.ToArray(), sqlCnn);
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

        /// <summary>
        /// Removes the item with obj.Item_Id. Returns "" on success; failures are rethrown.
        /// </summary>
        public string DeleteItem(clsItem obj)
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
                        paramList.Add(new SqlParameter("@Item_Id", obj.Item_Id));
                        // Deleting an Item_Id that matches no row still returns normally unless
                        // the procedure itself raises an error, since no affected-row count is
                        // checked.
                        objUtil.RunNonQuery("sp_DeleteItem", paramList.ToArray(), sqlCnn);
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
                // Rethrowing means the string return never carries an error message; failures
                // reach the caller only as exceptions.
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
