using eStockApp_BLL.Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace eStockApp_BLL.Dal
{
    /// <summary>
    /// Data access for stock items, with the same per-call connection handling as dalCustomer.
    /// </summary>
    public class dalItem
    {
        private List<SqlParameter> paramList = new List<SqlParameter>();
        
        /// <summary>
        /// Both the barcode and the name are always sent; how empty values are matched is left to
        /// sp_FetchItem_Search.
        /// </summary>
        public DataTable FetchItem_Search(clsItem obj)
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
                        // obj.id is bound to the parameter named @Barcode, so the procedure
                        // receives the item id under that name.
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
        /// obj is not used; every row from sp_FetchItem_All is returned.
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


    }
}
