/*
 * Writes one attendance record to the database by copying every field of a clsAttandance into
 * named SQL parameters and passing them to the stored procedure sp_SaveAttandance through
 * clsUtilities. Each call gets its own connection from clsUtilities, refuses to run unless that
 * connection reports Open, and closes and releases it in a finally block whether the save succeeds
 * or throws. On success it returns an empty string, and any failure reaches the caller as an
 * exception.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using eStockApp_BLL.Model;

namespace eStockApp_BLL.Dal
{
    public class dalAttandance
    {
        #region Create Section
        /// <summary>
        /// Rebuilt at the start of each save, so parameters from an earlier call on the same
        /// instance never reach the next procedure call.
        /// </summary>
        List<SqlParameter> paramList = new List<SqlParameter>();
        public string SaveAttandance(clsAttandance obj)
        {
            SqlConnection objConnection = new SqlConnection();
            clsUtilities objclsUtilities = new clsUtilities();
            string result = "";
            try
            {
                objConnection = objclsUtilities.getSqlConnect();
                // A connection that did not open is turned into an exception here, so the finally
                // block still runs its cleanup.
                if (objConnection.State == ConnectionState.Open)
                {
                    paramList = new List<SqlParameter>();

                    paramList.Add(new SqlParameter("@DateStamp", obj.DateStamp));
                    paramList.Add(new SqlParameter("@SchoolCode", obj.SchoolCode));
                    paramList.Add(new SqlParameter("@AttendanceGirl", obj.AttendanceGirl));
                    paramList.Add(new SqlParameter("@AttendanceBoy", obj.AttendanceBoy));
                    paramList.Add(new SqlParameter("@ClassStart", obj.ClassStart));
                    paramList.Add(new SqlParameter("@ClassDuration", obj.ClassDuration));
                    paramList.Add(new SqlParameter("@SchoolImg", obj.SchoolImg));
                    paramList.Add(new SqlParameter("@Subject", obj.Subject));
                    paramList.Add(new SqlParameter("@AnySuggestion", obj.AnySuggestion));
                    paramList.Add(new SqlParameter("@GeoStamp", obj.GeoStamp));
                    paramList.Add(new SqlParameter("@GeoCode", obj.GeoCode));
                    paramList.Add(new SqlParameter("@GeoAddress", obj.GeoAddress));

                    objclsUtilities.RunNonQuery("sp_SaveAttandance", paramList.ToArray(), objConnection);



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
