/*
 * Carries one attendance submission as strings: date and school code, girl and boy counts, class
 * start and duration, image, subject, suggestion and geolocation values. dalAttandance copies
 * these field for field into sp_SaveAttandance.
 */
using eStockApp_BLL.Dal;

namespace eStockApp_BLL.Model
{
    public class clsAttandance
    {
        public string DateStamp { get; set; }
        public string SchoolCode { get; set; }
        public string AttendanceGirl { get; set; }
        public string AttendanceBoy { get; set; }
        public string ClassStart { get; set; }
        public string ClassDuration { get; set; }
        public string SchoolImg { get; set; }
        public string Subject { get; set; }
        public string AnySuggestion { get; set; }
        public string GeoStamp { get; set; }
        public string GeoCode { get; set; }
        public string GeoAddress { get; set; }
    }
}
