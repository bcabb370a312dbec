/*
 * Checks the master-data routes and data-access classes of the stock application. Most masters run
 * through SaveFetchUpdateDelete, which inserts two rows, updates the first, deletes it and checks
 * that the second survives. Its extra argument adds each master's own fields, and the returned row
 * lets a test check how those fields were stored. Other tests cover seeded states and account
 * groups, ledgers, the team dashboard, schools, banners, and floors and zones called directly
 * through their dal classes. Rows with no save route are seeded with Site.Sql, and Site.Count
 * reads a single value back from the database.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using eStockApp_BLL.Dal;
using eStockApp_BLL.Model;
using Newtonsoft.Json.Linq;
using Xunit;

namespace eStockApp.Tests
{
    public class MastersTests
    {
        /// <summary>The row of a fetch (body asks for all) whose column key holds value, or null.</summary>
        private static JToken Find(string route, object all, string key, string value) => Site.Post(route, all).FirstOrDefault(r => (string)r[key] == value);

        /// <summary>Saves two rows (ids "" and "0" insert), updates and deletes the first, checking the fetch each time; returns the first as stored.</summary>
        private static JToken SaveFetchUpdateDelete(string save, string fetch, string idKey, string nameKey, string key, Action<string> delete, object extra = null)
        {
            string a = Site.Unique("A"), b = Site.Unique("B");
            // A body holding only an empty id key asks the fetch for every row.
            var all = new Dictionary<string, string> { [idKey] = "" };
            Func<string, string, string, JObject> body = (id, name, value) =>
                new JObject(JObject.FromObject(extra ?? new { }).Properties()) { [idKey] = id, [nameKey] = name, [key] = value };
            // An id of "" and an id of "0" both insert a new row.
            Assert.Equal("", (string)Site.Post(save, body("", a, "v1")));
            Site.Post(save, body("0", b, "v2"));
            JToken first = Find(fetch, all, nameKey, a);
            string firstId = (string)first[idKey];
            Site.Post(save, body(firstId, a, "v3"));
            // Fetching by the first row's id gives that row alone, now holding v3.
            Assert.Equal("v3", (string)Site.Post(fetch, new Dictionary<string, string> { [idKey] = firstId }).Single()[key]);
            delete(firstId);
            Assert.Null(Find(fetch, all, nameKey, a));
            // The other row keeps its value, so the delete touched only the first.
            Assert.Equal("v2", (string)Find(fetch, all, nameKey, b)[key]);
            // The row is returned as fetched before the update, so callers can check how its extra
            // fields were stored.
            return first;
        }

        [Fact]
        public void ColoursAreSavedFetchedUpdatedAndDeleted()
        {
            SaveFetchUpdateDelete("api/Color/SaveColor", "api/Color/fetchColor", "ID", "Color", "Code", id => Site.Post("api/Color/DeleteColor", new { ID = id }));
        }

        [Fact]
        public void UnitsAreSavedFetchedUpdatedAndDeleted()
        {
            SaveFetchUpdateDelete("api/UOM/SaveUOM", "api/UOM/fetchUOM", "ID", "Unit", "Description", id => Site.Post("api/UOM/DeleteUOM", new { ID = id }));
        }

        [Fact]
        public void CategoriesKeepTheirHsnAndGstRates()
        {
            JToken g = SaveFetchUpdateDelete("api/Category/SaveCategory", "api/Category/fetchCategory", "Id", "Category", "HSN",
                id => Site.Post("api/Category/DeleteCategory", new { Id = id }), new { GST = "3", CGST = "1.5", SGST = "1.5", IGST = "3" });
            // The GST rates come back as numbers, with 1.5 keeping its fraction.
            Assert.Equal(new[] { 3m, 1.5m, 1.5m, 3m }, new[] { "GST", "CGST", "SGST", "IGST" }.Select(k => (decimal)g[k]));
            // A rate that is not a number is refused with a message naming the DECIMAL type.
            Assert.Contains("DECIMAL", Site.Refused("api/Category/SaveCategory", new { Id = "", Category = "Gold", GST = "three" }));
        }

        [Fact]
        public void StatesAndAccountGroupsAreSeeded()
        {
            // An empty state code returns all seeded states, at least 36 of them.
            Assert.True(Site.Post("api/State/fatchState", new { StateCode = "" }).Count() >= 36);
            JToken delhi = Site.Post("api/State/fatchState", new { StateCode = "07" }).Single();
            Assert.Equal(new[] { "Delhi", "DL" }, new[] { (string)delhi["StateName"], (string)delhi["StateShortName"] });

            // Groups are keyed by name so their codes can be read.
            var groups = Site.Post("api/AccGroup/fatchAccGroup", new { Acc_GrpCode = "" }).ToDictionary(g => (string)g["Acc_Group"], g => (string)g["Acc_GrpCode"]);
            Assert.Equal(new[] { "26", "22" }, new[] { groups["Sundry Debtors"], groups["Sundry Creditors"] });
            Assert.Equal("Current Assets", (string)Site.Post("api/AccGroup/fatchAccGroup", new { Acc_GrpCode = "6" }).Single()["Acc_Group"]);
        }

        /// <summary>
        /// DOB is written day first; balance type and TDS are the same for every ledger here.
        /// </summary>
        private static object Ledger(string code, string name, string group, string alias, string opening) =>
            new { Acc_Led_code = code, Acc_Led_Name = name, Acc_Group_code = group, AliasName = alias, OpeningBalance = opening, balancetype = "Dr", DOB = "15/08/1990", TDSPerc = "" };

        [Fact]
        public void PartiesAndVendorsAreSavedSearchedByAliasAndGroupAndDeleted()
        {
            string alias = Site.Unique("al"), p1 = Site.Unique("Ravi"), p2 = Site.Unique("Sita"), v = Site.Unique("Supplier");
            Site.Post("api/AccLedger/SaveParty", Ledger("", p1, "26", alias + "a", "100.50"));
            Site.Post("api/AccLedger/SaveParty", Ledger("0", p2, "26", alias + "b", "0"));
            Site.Post("api/AccLedger/SaveParty", Ledger("", v, "22", alias + "c", "2500"));

            JArray parties = (JArray)Site.Post("api/AccLedger/fetchParty_Search", new { AliasName = alias });
            // The alias search matches the shared prefix but returns only the two group-26
            // parties, in the order saved; the group-22 ledger comes from the vendor search
            // instead.
            Assert.Equal(new[] { p1, p2 }, parties.Select(p => (string)p["Acc_Led_Name"]));
            Assert.Equal(100.50m, (decimal)parties[0]["OpeningBalance"]);
            // "15/08/1990" is read as 15 August 1990.
            Assert.Equal(new DateTime(1990, 8, 15), (DateTime)parties[0]["DOB"]);
            Assert.Equal(v, (string)Site.Post("api/AccLedger/fetchVendor_Search", new { AliasName = alias }).Single()["Acc_Led_Name"]);

            var creditors = new { Acc_Group_code = "22" };
            // fetchParty_Ledger lists one group's ledgers, so the vendor is found under 22 and p1
            // is not.
            string vendorCode = (string)Find("api/AccLedger/fetchParty_Ledger", creditors, "Acc_Led_Name", v)["Acc_Led_code"];
            Assert.Null(Find("api/AccLedger/fetchParty_Ledger", creditors, "Acc_Led_Name", p1));
            // fetchParty needs both code and group to match, so the vendor's code under group 26
            // finds nothing.
            Assert.Empty(Site.Post("api/AccLedger/fetchParty", new { Acc_Led_code = vendorCode, Acc_Group_code = "26" }));
            // Saving with an existing code updates that ledger, here its opening balance.
            Site.Post("api/AccLedger/SaveParty", Ledger(vendorCode, v, "22", alias + "c", "3000"));
            Assert.Equal(3000m, (decimal)Site.Post("api/AccLedger/fetchParty", new { Acc_Led_code = vendorCode, Acc_Group_code = "22" }).Single()["OpeningBalance"]);

            Site.Post("api/AccLedger/DeleteParty", new { Acc_Led_code = (string)parties[0]["Acc_Led_code"] });
            Assert.Equal(new[] { p2 }, Site.Post("api/AccLedger/fetchParty_Search", new { AliasName = alias }).Select(p => (string)p["Acc_Led_Name"]));

            // a refused new ledger (an impossible date, a balance with a comma) leaves no row
            Site.Refused("api/AccLedger/SaveParty", new { Acc_Led_code = "", Acc_Led_Name = p1, AliasName = alias, DOB = "31/02/2020" });
            Site.Refused("api/AccLedger/SaveParty", Ledger("", p1, "26", alias, "1,500"));
            // p1's row was deleted above, so any row with that name would come from the refused
            // saves.
            Assert.Equal(0, Site.Count("SELECT COUNT(*) FROM tblAccLedger WHERE Acc_Led_Name = @n", "@n", p1));
        }

        [Fact]
        public void StaffAreSavedFetchedUpdatedAndCancelled()
        {
            JToken a = SaveFetchUpdateDelete("api/Staff/SaveStaff", "api/Staff/fatchStaff", "Sid", "Sname", "SType",
                id => Site.Post("api/Staff/DeleteStaff", new { Sid = id }), new { MobileNo = "9000000003", Commission = "1.5" });
            Assert.Equal(1.5m, (decimal)a["Commission"]);
            // Count returns the query's single value here: after the delete the staff row remains,
            // with Iscanc set to 1.
            Assert.Equal(1, Site.Count("SELECT Iscanc FROM tblStaff WHERE Sid = @s", "@s", (string)a["Sid"]));
        }

        [Fact]
        public void TeamDashboardShowsEachStaffWithThatDaysCheckIn()
        {
            // A random day far ahead keeps other check-ins out of that day's dashboard.
            string a = Site.Unique("Dev"), b = Site.Unique("Esha"), day = new DateTime(2100, 1, 1).AddDays(new Random().Next(30000)).ToString("yyyy-MM-dd");
            Site.Post("api/Staff/SaveStaff", new { Sid = "", SType = "Field", Sname = a });
            Site.Post("api/Staff/SaveStaff", new { Sid = "", SType = "Field", Sname = b });
            string aId = (string)Find("api/Staff/fatchStaff", new { Sid = "" }, "Sname", a)["Sid"];
            const string checkIn = "INSERT INTO tblAttendance (EmpID, AttendanceDate, AttendanceTime, WorkingArea) VALUES (@e, @d, @t, 'North')";
            Site.Sql(checkIn, "@e", aId, "@d", day, "@t", "09:15:00");
            Site.Sql(checkIn, "@e", aId, "@d", day, "@t", "17:40:00");

            JArray board = (JArray)Site.Post("api/UOM/fetchTeamDashboard", new { Date = day });
            JToken ra = board.Single(r => (string)r["Sname"] == a), rb = board.Single(r => (string)r["Sname"] == b);
            // A checked in twice; the dashboard marks A present with the earlier time, 09:15, and
            // A's working area.
            Assert.Equal(new object[] { 1, "09:15:00", "North" }, new object[] { (int)ra["IsPresent"], (string)ra["AttendanceTime"], (string)ra["WorkingArea"] });
            // B never checked in, so B is not present and the time is null.
            Assert.Equal(new object[] { 0, JTokenType.Null }, new object[] { (int)rb["IsPresent"], rb["AttendanceTime"].Type });
        }

        [Fact]
        public void SchemesAreSavedFetchedUpdatedAndDeletedThroughTheDal()
        {
            // The delete goes straight to dalScheme and must answer "".
            JToken s = SaveFetchUpdateDelete("api/Scheme/SaveData", "api/Scheme/FetchScheme", "SchemeId", "SchemeName", "FileName",
                id => Assert.Equal("", new dalScheme().DeleteScheme(new clsScheme { SchemeId = id })),
                new { StartDate = "2024-10-01", EndDate = "31/10/2024", CreateUid = "1", CreateDate = "2024-09-30T10:00:00" });
            // EndDate sent as 31/10/2024 is read day first, and CreateDate keeps its time of day.
            Assert.Equal(new DateTime(2024, 10, 31), (DateTime)s["EndDate"]);
            Assert.Equal(new DateTime(2024, 9, 30, 10, 0, 0), (DateTime)s["CreateDate"]);
        }

        [Fact]
        public void TargetsAreSavedFetchedUpdatedAndDeletedThroughTheDal()
        {
            JToken t = SaveFetchUpdateDelete("api/Target/SaveData", "api/Target/FetchTarget", "TargetId", "StaffName", "Designation",
                id => Assert.Equal("", new dalTarget().DeleteTarget(new clsTarget { TargetId = id })), new { ZoneId = "3", TargetAmt = "150000", TotalVisitTarget = "35" });
            Assert.Equal(150000m, (decimal)t["TargetAmt"]);
            // TotalVisitTarget comes back as a whole number and TargetAmt as a decimal.
            Assert.Equal(35, (int)t["TotalVisitTarget"]);
        }

        [Fact]
        public void SchoolsAndTheirDailyClassRecordsAreStored()
        {
            string c1 = Site.Unique("SC"), c2 = Site.Unique("SC");
            Site.Post("api/School/SaveSchool", new { Id = "", State = "Bihar", SchoolCode = c1, Boys = "12", Girls = "15", TotalStudent = "27", SchoolPeriodTo = "31/03/2025" });
            Site.Post("api/School/SaveSchool", new { Id = "", SchoolCode = c2, Teacher = "Ravi", TotalStudent = "17" });
            // Count returns the new school's Id.
            long id = Site.Count("SELECT Id FROM tblSchool WHERE SchoolCode = @c", "@c", c2);
            // Posting with that Id updates the school instead of adding one.
            Site.Post("api/School/SaveSchool", new { Id = id.ToString(), SchoolCode = c2, Teacher = "Rani", TotalStudent = "18" });
            // SchoolPeriodTo "31/03/2025" is stored as the date 2025-03-31.
            Assert.Equal(27, Site.Count("SELECT TotalStudent FROM tblSchool WHERE SchoolCode = @c AND Boys = 12 AND SchoolPeriodTo = '2025-03-31'", "@c", c1));
            Assert.Equal(18, Site.Count("SELECT TotalStudent FROM tblSchool WHERE Id = @i AND Teacher = 'Rani'", "@i", id));

            // One ISO timestamp and one day-first timestamp, both to be stored as dates.
            foreach (string day in new[] { "2024-07-01T10:00:00", "02/07/2024 10:05:00" })
            {
                Site.Post("api/School/SaveAttandance", new { DateStamp = day, SchoolCode = c1, AttendanceBoy = "11", ClassStart = "10:00", SchoolImg = "aGVsbG8=", Subject = "Maths" });
            }
            // Both attendance rows are found at their minutes, with the image text stored
            // unchanged.
            Assert.Equal(2, Site.Count("SELECT COUNT(*) FROM tblSchoolAttandance WHERE SchoolCode = @c AND AttendanceBoy = 11 AND SchoolImg = 'aGVsbG8=' AND DateStamp IN ('2024-07-01 10:00', '2024-07-02 10:05')", "@c", c1));
        }

        [Fact]
        public void RedeemEntriesAreSavedFetchedUpdatedAndDeleted()
        {
            JToken r = SaveFetchUpdateDelete("api/Readeem/SaveReadeem", "api/Readeem/FetchReadeem", "Id", "RefNo", "Status",
                id => Site.Post("api/Readeem/DeleteReadeem", new { Id = id }), new { PartyId = "41", KittyId = "7", RDate = "05/02/2025", RAmt = "12000" });
            // Ids sent as strings come back as numbers, and RDate is read day first.
            Assert.Equal(new[] { 41, 7 }, new[] { (int)r["PartyId"], (int)r["KittyId"] });
            Assert.Equal(12000m, (decimal)r["RAmt"]);
            Assert.Equal(new DateTime(2025, 2, 5), (DateTime)r["RDate"]);
        }

        [Fact]
        public void FetchBannerAnswersTheActiveBanners()
        {
            string on1 = Site.Unique("Sale"), on2 = Site.Unique("Gold"), off = Site.Unique("Old");
            foreach (var (name, active) in new[] { (on1, 1), (on2, 1), (off, 0) })
            {
                // Two active banners and one inactive one, all with the same BannerNo.
                Site.Sql("INSERT INTO tblBanner (BannerNo, BannerName, ImagePath, isActive) VALUES (1, @n, @p, @a)", "@n", name, "@p", name + ".jpg", "@a", active);
            }
            JArray banners = (JArray)Site.Post("api/Banner/fetchBanner", new { });
            Assert.Equal(on2 + ".jpg", (string)banners.Single(b => (string)b["BannerName"] == on2)["ImagePath"]);
            Assert.Contains(banners, b => (string)b["BannerName"] == on1);
            // The fetch leaves out the inactive banner.
            Assert.DoesNotContain(banners, b => (string)b["BannerName"] == off);
        }

        [Fact]
        public void FloorsAreSavedFetchedUpdatedAndDeletedThroughTheDal()
        {
            string f1 = Site.Unique("Ground"), f2 = Site.Unique("First");
            var dal = new dalFloor();
            // An empty Id makes fetchFloor return every floor; find picks one by name, or null.
            Func<string, DataRow> find = name => dal.fetchFloor(new clsFloor { Id = "" }).Rows.Cast<DataRow>().FirstOrDefault(r => (string)r["FloorName"] == name);
            Assert.Equal("", dal.SaveFloor(new clsFloor { Id = "", FloorName = f1, Description = "Showroom", BranchId = "1", CreateDate = "2024-01-01" }));
            dal.SaveFloor(new clsFloor { Id = "", FloorName = f2, Description = "Store" });
            string id = find(f1)["Id"].ToString();
            // The update sends no CreateDate.
            dal.SaveFloor(new clsFloor { Id = id, FloorName = f1, Description = "Desk", BranchId = "2" });
            DataRow row = dal.fetchFloor(new clsFloor { Id = id }).Rows.Cast<DataRow>().Single();
            // The update changed Description and BranchId and kept the CreateDate set at insert.
            Assert.Equal(new object[] { "Desk", 2, new DateTime(2024, 1, 1) }, new[] { row["Description"], row["BranchId"], row["CreateDate"] });

            Assert.Equal("", dal.DeleteFloor(new clsFloor { Id = id }));
            Assert.Null(find(f1));
            Assert.NotNull(find(f2));
        }

        private static List<clsZoneDT> Areas(params string[] areas) => areas.Select(a => new clsZoneDT { Area = a }).ToList();

        [Fact]
        public void ZonesAreSavedWithTheirAreasFetchedReplacedAndDeletedThroughTheDal()
        {
            string name = Site.Unique("North");
            var dal = new dalZone();
            Func<clsZoneHD> find = () => dal.fetchZone(new clsZoneHD { ZoneId = "" }).SingleOrDefault(z => z.ZoneName == name);
            // SaveZone answers "" and stores the header together with its areas.
            Assert.Equal("", dal.SaveZone(new clsZoneHD { ZoneId = "", ZoneName = name, BranchId = "1", CreateUid = "1", ZoneDT = Areas("Karol Bagh", "Rohini") }));
            clsZoneHD zone = find();
            Assert.Equal(new[] { "Karol Bagh", "Rohini" }, zone.ZoneDT.Select(a => a.Area));
            // Each area row is linked to its header's ZoneId.
            Assert.All(zone.ZoneDT, a => Assert.Equal(zone.ZoneId, a.ZoneId));

            // Saving again with the zone's id replaces all of its areas.
            dal.SaveZone(new clsZoneHD { ZoneId = zone.ZoneId, ZoneName = name, BranchId = "2", ZoneDT = Areas("Pitampura", "Dwarka", "Saket") });
            zone = dal.fetchZone(new clsZoneHD { ZoneId = zone.ZoneId }).Single();
            Assert.Equal(new[] { "Pitampura", "Dwarka", "Saket" }, zone.ZoneDT.Select(a => a.Area));
            // BranchId takes the new value, while CreateUid keeps the one from the insert.
            Assert.Equal(new[] { "2", "1" }, new[] { zone.BranchId, zone.CreateUid });

            Assert.Equal("", dal.DeleteZoneHD(new clsZoneHD { ZoneId = zone.ZoneId }));
            Assert.Null(find());
            // Deleting the header also removes its area rows.
            Assert.Equal(0, Site.Count("SELECT COUNT(*) FROM tblZoneDT WHERE ZoneId = @z", "@z", zone.ZoneId));

            // a zone that no longer exists is refused and gets no areas
            Assert.Contains("Zone not found", Assert.ThrowsAny<Exception>(() => dal.SaveZone(new clsZoneHD { ZoneId = zone.ZoneId, ZoneName = name, ZoneDT = Areas("Saket") })).Message);
            // Saving to a zone id that no longer exists throws "Zone not found" and leaves no area
            // rows behind.
            Assert.Equal(0, Site.Count("SELECT COUNT(*) FROM tblZoneDT WHERE ZoneId = @z", "@z", zone.ZoneId));
        }

        [Fact]
        public void AZoneWithNoAreasIsRolledBack()
        {
            string name = Site.Unique("Empty");
            // A zone with no areas makes SaveZone throw with this message.
            var ex = Assert.ThrowsAny<Exception>(() => new dalZone().SaveZone(new clsZoneHD { ZoneId = "", ZoneName = name, ZoneDT = Areas() }));
            Assert.Equal("Order Deail Not Found", ex.Message);
            // No header row with the name remains, so the header written before the area check was
            // rolled back.
            Assert.Equal(0, Site.Count("SELECT COUNT(*) FROM tblZoneHD WHERE ZoneName = @n", "@n", name));
        }
    }
}
