/*
 * Saves one school record by mapping all fifteen clsSchool properties onto parameters of the
 * stored procedure sp_SaveSchool and running it as a non-query through clsUtilities. A fresh
 * connection is taken per call and must be Open before anything is sent. It is closed and released
 * in finally on every path. The method returns an empty string on success and rethrows any error
 * to the caller.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using eStockApp_BLL.Model;

namespace eStockApp_BLL.Dal
{
    public class dalSchool
    {
        #region Create Section
        List<SqlParameter> paramList = new List<SqlParameter>();
        public string SaveSchool(clsSchool obj)
        {
            SqlConnection objConnection = new SqlConnection();
            clsUtilities objclsUtilities = new clsUtilities();
            string result = "";
            try
            {
                objConnection = objclsUtilities.getSqlConnect();
                if (objConnection.State == ConnectionState.Open)
                {
                    // Reset per call so that only this record's fifteen parameters are sent, even
                    // when the same dalSchool instance saves several schools.
                    paramList = new List<SqlParameter>();

                    paramList.Add(new SqlParameter("@Id", obj.Id));
                    paramList.Add(new SqlParameter("@State", obj.State));
                    paramList.Add(new SqlParameter("@Region", obj.Region));
                    paramList.Add(new SqlParameter("@Anchal", obj.Anchal));
                    paramList.Add(new SqlParameter("@Cluster", obj.Cluster));
                    paramList.Add(new SqlParameter("@SchoolCode", obj.SchoolCode));
                    paramList.Add(new SqlParameter("@Villege", obj.Villege));
                    paramList.Add(new SqlParameter("@Teacher", obj.Teacher));
                    paramList.Add(new SqlParameter("@Boys", obj.Boys));
                    paramList.Add(new SqlParameter("@Girls", obj.Girls));
                    // TotalStudent is sent as given and is not computed from Boys and Girls here,
                    // so callers must keep the three values consistent.
                    paramList.Add(new SqlParameter("@TotalStudent", obj.TotalStudent));
                    paramList.Add(new SqlParameter("@DonorCode", obj.DonorCode));
                    paramList.Add(new SqlParameter("@DonorName", obj.DonorName));
                    paramList.Add(new SqlParameter("@SchoolPeriodFrom", obj.SchoolPeriodFrom));
                    paramList.Add(new SqlParameter("@SchoolPeriodTo", obj.SchoolPeriodTo));

                    objclsUtilities.RunNonQuery("sp_SaveSchool", paramList.ToArray(), objConnection);



                    // Success is signalled only by the empty string; the return value does not say
                    // what the procedure changed.
                    result = "";
                }
                else
                {
                    throw new Exception("Connectivity Problem");
                }
            }
            catch (Exception ex)
            {
                result = ex.Message.ToString();
                throw ex;
            }
            finally
            {
                objConnection.Close();
                objConnection.Dispose();
                objConnection = null;
                objclsUtilities.CloseSqlConnection();
            }

            return result;

        }
        #endregion
    }
}
