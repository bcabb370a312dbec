/*
 * Records an employee's check-in and reads attendance back, each call running one stored procedure
 * through clsUtilities and returning its result set as a DataTable. Every method builds its own
 * local parameter list, so no parameter state is shared between calls or instances. Each method
 * gets its own connection and throws "Connectivity Problem" when that connection is not open. Any
 * error is rethrown, and finally closes and disposes the connection and calls CloseSqlConnection
 * on the helper.
 */
using eStockApp_BLL.Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace eStockApp_BLL.Dal
{
    public class dalAttendance
    {
        /// <summary>
        /// Saves a check-in from ten fields of obj: employee, working place, area, city, transport
        /// mode, transport, meter reading and image, remarks and user. It returns whatever rows
        /// sp_SaveAttendance_IN selects. The location, battery and check-out fields of
        /// clsAttendance are not sent here.
        /// </summary>
        public DataTable SaveAttendance_IN(clsAttendance obj)
        {
            List<SqlParameter> paramList = new List<SqlParameter>();
            SqlConnection con = new SqlConnection();
            clsUtilities Util = new clsUtilities();
            DataTable dt = new DataTable();

            try
            {
                con = Util.getSqlConnect();
                // getSqlConnect must hand back an already open connection; any other state is
                // reported as a connectivity failure rather than opened here.
                if (con.State == ConnectionState.Open)
                {
                    paramList = new List<SqlParameter>();
                    paramList.Add(new SqlParameter("@EmpID", obj.EmpID));
                    paramList.Add(new SqlParameter("@workingPlace", obj.workingPlace));
                    paramList.Add(new SqlParameter("@WorkingArea", obj.WorkingArea));
                    paramList.Add(new SqlParameter("@City", obj.City));
                    paramList.Add(new SqlParameter("@TransportMode", obj.TransportMode));
                    paramList.Add(new SqlParameter("@Transport", obj.Transport));
                    paramList.Add(new SqlParameter("@MeterReading", obj.MeterReading));
                    paramList.Add(new SqlParameter("@MeterImage", obj.MeterImage));
                    paramList.Add(new SqlParameter("@Remarks", obj.Remarks));
                    paramList.Add(new SqlParameter("@UserID", obj.UserID));

                    dt = Util.getRecords_DT("sp_SaveAttendance_IN", paramList.ToArray(), con);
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
                Util.CloseSqlConnection();
            }
            
            return dt;
        }

        /// <summary>
        /// Reads one employee's attendance for the day in AttendanceDate. Both values go to the
        /// procedure as strings, so their format is whatever sp_fetchAttendance_EmpID accepts.
        /// </summary>
        public DataTable fetchAttendance(clsAttendance obj)
        {
            List<SqlParameter> paramList = new List<SqlParameter>();
            SqlConnection con = new SqlConnection();
            clsUtilities Util = new clsUtilities();
            DataTable dt = new DataTable();

            try
            {
                con = Util.getSqlConnect();
                if (con.State == ConnectionState.Open)
                {
                    paramList = new List<SqlParameter>();
                    paramList.Add(new SqlParameter("@EmpID", obj.EmpID));
                    paramList.Add(new SqlParameter("@AttendanceDate", obj.AttendanceDate));
                    

                    dt = Util.getRecords_DT("sp_fetchAttendance_EmpID", paramList.ToArray(), con);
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
                Util.CloseSqlConnection();
            }

            return dt;
        }

        /// <summary>
        /// Reads attendance between FromDate and ToDate. Unlike fetchAttendance it sends no EmpID,
        /// so the date range is the only filter passed.
        /// </summary>
        public DataTable fetchAttendance_DateRange(clsAttendance obj)
        {
            List<SqlParameter> paramList = new List<SqlParameter>();
            SqlConnection con = new SqlConnection();
            clsUtilities Util = new clsUtilities();
            DataTable dt = new DataTable();

            try
            {
                con = Util.getSqlConnect();
                if (con.State == ConnectionState.Open)
                {
                    paramList = new List<SqlParameter>();
                    paramList.Add(new SqlParameter("@FromDate", obj.FromDate));
                    paramList.Add(new SqlParameter("@ToDate", obj.ToDate));


                    dt = Util.getRecords_DT("sp_fetchEmployeeAttendance", paramList.ToArray(), con);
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
                Util.CloseSqlConnection();
            }

            return dt;
        }
    }
}
