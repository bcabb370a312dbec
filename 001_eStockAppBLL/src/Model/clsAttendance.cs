/*
 * Carries one attendance record as strings, covering check-in details, check-out details, and the
 * FromDate/ToDate pair used for range queries.
 */
namespace eStockApp_BLL.Model
{
    public class clsAttendance
    {
        public string AttendanceID { get; set; }

        public string EmpID { get; set; }

        public string AttendanceMaxTime { get; set; }

        public string AttendanceDate { get; set; }

        public string AttendanceTime { get; set; }

        public string workingPlace { get; set; }

        public string WorkingArea { get; set; }

        public string City { get; set; }

        public string TransportMode { get; set; }

        public string Transport { get; set; }

        public string MeterReading { get; set; }

        public string MeterImage { get; set; }

        public string InLat { get; set; }

        public string InLong { get; set; }

        public string Battery { get; set; }

        public string OutLat { get; set; }

        public string OutLong { get; set; }

        public string Remarks { get; set; }

        public string AttendanceOutDate { get; set; }

        public string AttendanceOutTime { get; set; }

        public string OutRemarks { get; set; }

        public string OutUpdatedOn { get; set; }

        public string UserID { get; set; }

        /// <summary>
        /// Range bounds read by fetchAttendance_DateRange rather than values of a single attendance
        /// record.
        /// </summary>
        public string FromDate { get; set; }

        public string ToDate { get; set; }
    }
}
