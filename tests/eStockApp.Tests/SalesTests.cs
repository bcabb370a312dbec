/*
 * These tests drive sales orders, invoices, staff attendance and sales reports through the site's
 * routes, and the reports also directly through dalReport. Order builds an order body from
 * (taxable, total) pairs and derives the header's gross, tax and net from them. Each test then
 * checks what the save routes return against what the range, detail, print-bill, tax-detail,
 * state-wise and summary routes report. Orders are dated on a random day centuries ahead, so that
 * date-range totals count only the test's own orders. Ledger and item rows are inserted with SQL
 * first, and their generated codes are read back for use in the bodies.
 */
using System;
using System.Linq;
using eStockApp_BLL.Dal;
using eStockApp_BLL.Model;
using Newtonsoft.Json.Linq;
using Xunit;

namespace eStockApp.Tests
{
    public class SalesTests
    {
        /// <summary>
        /// The seed comes from a new Guid, so each run draws a different sequence of days and
        /// employee ids.
        /// </summary>
        private static readonly Random Rng = new Random(Guid.NewGuid().GetHashCode());
        /// <summary>
        /// The ISO form of today's date is used for routes that stamp orders with the current day.
        /// </summary>
        private static readonly string Today = DateTime.Today.ToString("yyyy-MM-dd");

        /// <summary>A day far ahead, so the test's date-range totals hold only its own orders.</summary>
        private static DateTime FarDay() => new DateTime(2200, 1, 1).AddDays(Rng.Next(365 * 700));

        private static string Iso(DateTime d) => d.ToString("yyyy-MM-dd");

        /// <summary>An order body with one line per (taxable, total) pair, its totals computed from them.</summary>
        private static object Order(string name, string date, string party, string item, params decimal[] taxableTotal)
        {
            // Each pair becomes one line, and an odd value left at the end is ignored. Only the
            // first line carries the item; the others send an empty ItemId. The quantity is 1, so
            // the rate equals the taxable value.
            var lines = Enumerable.Range(0, taxableTotal.Length / 2).Select(i => new
            {
                Barcode = "TAG" + i, ItemId = i == 0 ? item : "", Qty = "1",
                Rate = taxableTotal[2 * i].ToString(), TaxableValue = taxableTotal[2 * i].ToString(), TotalAmount = taxableTotal[2 * i + 1].ToString()
            }).ToArray();
            // For example, pairs (1000, 1030) and (2000, 2100) give gross 3000, net 3130 and tax
            // 130. Cash equals net, so the balance is 0. These plain decimal to-string and parse
            // calls use the current culture, so they agree with each other.
            decimal gross = lines.Sum(l => decimal.Parse(l.TaxableValue)), net = lines.Sum(l => decimal.Parse(l.TotalAmount));
            return new
            {
                DebitAcc = party, OrderDate = date, DeliveryDate = date, Name = name, Address = "MG Road", TotalQty = lines.Length.ToString(),
                Discount = "0", GrossAmt = gross.ToString(), TaxAmt = (net - gross).ToString(), NetAmt = net.ToString(), Cash = net.ToString(),
                CardId = "CARD1", CCAmt = "0", ChqAmt = "0", Balance = "0", StaffID = "", CreateUid = "1", OrderDetail = lines
            };
        }

        /// <summary>
        /// Every row of a returned bill repeats the header, so the order id is read from the first
        /// row.
        /// </summary>
        private static int Id(JToken bill) => (int)bill[0]["ID"];

        [Fact]
        public void OrdersAreSavedAndFetchedByRangeDetailBillAndTax()
        {
            // The far-ahead day keeps FetchOrder and fetchSaleDetail for this day limited to the
            // two orders saved here.
            string day = Iso(FarDay()), first = Site.Unique("Ravi"), second = Site.Unique("Sita"), itemName = Site.Unique("Ring");
            Site.Sql("INSERT INTO tblItem (Item_Name, Item_HSN_Code) VALUES (@n, '7113')", "@n", itemName);
            string item = Site.Count("SELECT Item_Id FROM tblItem WHERE Item_Name = @n", "@n", itemName).ToString();
            // a Maharashtra party, as the company (GSTIN 27...), and a Delhi one
            string local = Site.Unique("MH"), inter = Site.Unique("DL");
            Site.Sql("INSERT INTO tblAccLedger (Acc_Led_Name, State) VALUES (@a, '27'), (@b, '7')", "@a", local, "@b", inter);
            // Both ledger names are swapped for their generated codes, which are used as the
            // orders' DebitAcc.
            local = Site.Count("SELECT Acc_Led_code FROM tblAccLedger WHERE Acc_Led_Name = @n", "@n", local).ToString();
            inter = Site.Count("SELECT Acc_Led_code FROM tblAccLedger WHERE Acc_Led_Name = @n", "@n", inter).ToString();

            // Line rates come from the totals. 1030 on 1000 is 3% and 2100 on 2000 is 5%, so the
            // tax is 30 plus 100, and net is 3130.
            JArray bill = (JArray)Site.Post("api/Order/SaveOrder", Order(first, day, local, item, 1000m, 1030m, 2000m, 2100m));
            Assert.Equal(2, bill.Count);
            Assert.Equal(new[] { "TAG0", "TAG1" }, bill.Select(r => (string)r["Barcode"]));
            Assert.Equal(itemName, (string)bill[0]["ItemName"]);
            Assert.Equal(3130m, (decimal)bill[0]["NetAmt"]);
            // The local party splits tax into CGST and SGST with no IGST. The first row shows 15
            // and 15, half of the first line's 30.
            Assert.Equal(new[] { 15m, 15m, 0m }, new[] { "CGST", "SGST", "IGST" }.Select(c => (decimal)bill[0][c]));
            // The second order goes to the interstate party and has no item, with one line of 500
            // to 515, which is 3%.
            int firstId = Id(bill), secondId = Id(Site.Post("api/Order/SaveOrder", Order(second, day, inter, "", 500m, 515m)));

            JArray orders = (JArray)Site.Post("api/Order/FetchOrder", new { FromDate = day, ToDate = day });
            // Orders come back in id order.
            Assert.Equal(new[] { firstId, secondId }, orders.Select(o => (int)o["ID"]));
            Assert.Equal(new[] { first, second }, orders.Select(o => (string)o["Name"]));
            Assert.Equal(DateTime.Parse(day), (DateTime)orders[0]["OrderDate"]);

            JArray detail = (JArray)Site.Post("api/Order/fetchSaleDetail", new { FromDate = day, ToDate = day });
            Assert.Equal(new[] { firstId.ToString(), secondId.ToString() }, detail.Select(o => (string)o["ID"]));
            Assert.Equal(new[] { "1030.00", "2100.00" }, detail[0]["OrderDetail"].Select(l => (string)l["TotalAmount"]));
            Assert.Equal(new[] { "3.00", "5.00" }, detail[0]["OrderDetail"].Select(l => (string)l["TaxRate"]));
            Assert.Equal(itemName, (string)detail[0]["OrderDetail"][0]["ItemName"]);
            Assert.Equal("515.00", (string)detail[1]["OrderDetail"].Single()["TotalAmount"]);
            string written = (string)detail[0]["OrderDate"]; // as the site writes it, read back as the same day
            // Feeding back the date string the site wrote must select the same day's orders.
            Assert.Equal(new[] { firstId, secondId }, Site.Post("api/Order/FetchOrder", new { FromDate = written, ToDate = written }).Select(o => (int)o["ID"]));
            JToken localLine = detail[0]["OrderDetail"][0], interLine = detail[1]["OrderDetail"].Single();
            Assert.Equal(new[] { "Local", "Interstate" }, new[] { localLine, interLine }.Select(l => (string)l["GSTType"]));
            // The interstate line's whole 15 of tax goes to IGST.
            Assert.Equal(new[] { 15m, 15m, 0m, 0m, 0m, 15m }, new[] { localLine, interLine }.SelectMany(l => new[] { "CGST", "SGST", "IGST" }.Select(c => (decimal)l[c])));

            JArray print = (JArray)Site.Post("api/Order/fetchOrder_PrintBill", new { ID = firstId.ToString() });
            // The print-bill route must return exactly what SaveOrder returned.
            Assert.Equal(bill.ToString(), print.ToString());

            // The tax detail groups lines by rate. For the 5% line: TotalGST 100, split 50 CGST
            // and 50 SGST, on a taxable value of 2000.
            JArray tax = (JArray)Site.Post("api/Order/fetchOrder_PrintBill_TaxDetail", new { ID = firstId.ToString() });
            Assert.Equal(new[] { 3m, 5m }, tax.Select(t => (decimal)t["TaxRate"]));
            Assert.Equal(new[] { 30m, 100m }, tax.Select(t => (decimal)t["TotalGST"]));
            Assert.Equal(new[] { 1000m, 2000m }, tax.Select(t => (decimal)t["TaxableValue"]));
            Assert.Equal(new[] { 15m, 50m, 15m, 50m, 0m, 0m }, new[] { "CGST", "SGST", "IGST" }.SelectMany(c => tax.Select(t => (decimal)t[c])));
            Assert.Equal(15m, (decimal)Site.Post("api/Order/fetchOrder_PrintBill_TaxDetail", new { ID = secondId.ToString() }).Single()["IGST"]);
        }

        [Fact]
        public void SaveOrderDataStoresCardPaymentsDatedToday()
        {
            string first = Site.Unique("Asha"), second = Site.Unique("Bala");
            // The order date is null here, yet the order must still be listed under today's date.
            int firstId = Id(Site.Post("api/Order/SaveOrder_Data", Order(first, null, "", "", 100m, 103m)));
            // Two lines totalling 206 plus 309 make net 515.
            JArray bill = (JArray)Site.Post("api/Order/SaveOrder_Data", Order(second, null, "", "", 200m, 206m, 300m, 309m));
            Assert.Equal(2, bill.Count);
            Assert.Equal("CARD1", (string)bill[0]["CardId"]);
            Assert.Equal(515m, (decimal)bill[0]["NetAmt"]);

            JArray orders = (JArray)Site.Post("api/Order/FetchOrder", new { FromDate = Today, ToDate = Today });
            JToken one = orders.Single(o => (int)o["ID"] == firstId), two = orders.Single(o => (int)o["ID"] == Id(bill));
            Assert.Equal(first, (string)one["Name"]);
            Assert.Equal(103m, (decimal)one["NetAmt"]);
            Assert.Equal(second, (string)two["Name"]);
            Assert.Equal(DateTime.Today, (DateTime)two["OrderDate"]);
        }

        [Fact]
        public void StateWiseSalesTotalByStateAndParty()
        {
            string day = Iso(FarDay());
            // Parties 0 and 1 get state 27; party 2 gets state 7.
            var states = new[] { "27", "7" };
            var parties = new string[3];
            for (int i = 0; i < 3; i++)
            {
                string name = Site.Unique("Party");
                Site.Sql("INSERT INTO tblAccLedger (Acc_Led_Name, addr1, mobile, State) VALUES (@n, 'Addr', '98450', @s)",
                    "@n", name, "@s", states[i == 2 ? 1 : 0]);
                parties[i] = Site.Count("SELECT Acc_Led_code FROM tblAccLedger WHERE Acc_Led_Name = @n", "@n", name).ToString();
            }
            Site.Post("api/Order/SaveOrder", Order("A", day, parties[0], "", 100m, 103m));
            Site.Post("api/Order/SaveOrder", Order("B", day, parties[0], "", 200m, 206m));
            Site.Post("api/Order/SaveOrder", Order("C", day, parties[1], "", 1000m, 1050m));
            Site.Post("api/Order/SaveOrder", Order("D", day, parties[2], "", 50m, 53m));
            // The walk-in order has an empty DebitAcc.
            Site.Post("api/Order/SaveOrder", Order("Walk-in", day, "", "", 20m, 21m)); // no party: the company's state (27)

            JArray result = (JArray)Site.Post("api/Order/fetchSaleStateWise", new { FromDate = day, ToDate = day });
            // State 7 is reported under the two-digit ID "07".
            JToken first = result.Single(s => (string)s["ID"] == states[0]), second = result.Single(s => (string)s["ID"] == "07");
            // State 27 collects 103+206 from party 0, 1050 from party 1 and 21 from the walk-in,
            // which is 1380.
            Assert.Equal(1380m, (decimal)first["BillAmt"]);
            Assert.Equal(53m, (decimal)second["BillAmt"]);
            Assert.Equal("Maharashtra", (string)first["Status"]);
            // The totals are listed per party, so party 0's two orders merge into 309 and the
            // walk-in stands on its own as 21.
            Assert.Equal(new[] { 21m, 309m, 1050m }, first["OrderDetail"].Select(p => (decimal)p["Amt"]).OrderBy(a => a));
            Assert.Equal("Addr", (string)second["OrderDetail"].Single()["PartyAdd"]);
            Assert.Equal("98450", (string)second["OrderDetail"].Single()["PartyPhone"]);
        }

        [Fact]
        public void InvoicesAreSavedAndFoundByRangeDealerAndNumber()
        {
            string dealer = Site.Unique("Dealer"), retailer = Site.Unique("R"), no1 = Site.Unique("INV"), no2 = Site.Unique("INV");
            // Both dealers share the unique prefix, so FetchDealer with that prefix must list
            // both, in insertion order.
            Site.Sql("INSERT INTO tblDealer (DealerName) VALUES (@a), (@b)", "@a", dealer + " Gold", "@b", dealer + " Silver");
            JArray dealers = (JArray)Site.Post("api/InvoiceData/FetchDealer", new { Dealer = dealer });
            Assert.Equal(new[] { dealer + " Gold", dealer + " Silver" }, dealers.Select(d => (string)d["Dealer"]));
            string dealerId = (string)dealers[0]["DealerID"];

            JArray saved = (JArray)Site.Post("api/InvoiceData/SaveInvoiceData", new
            {
                InvoiceDate = "2024-03-05", DealerID = dealerId, RetailerID = retailer, InvoiceNo = no1, InvoiceAmount = "1500.50",
                ItemQty = "3", Remarks = "first", CreatedBy = "1", InvoicePath = "Images/Invoice/a.jpg"
            });
            Assert.Equal(dealer + " Gold", (string)saved.Single()["Dealer"]);
            Assert.Equal(1500.50m, (decimal)saved.Single()["InvoiceAmount"]);
            // The second invoice's date is in day/month/year form and has no remarks, creator or
            // path.
            Site.Post("api/InvoiceData/SaveInvoiceData", new { InvoiceDate = "20/03/2024", DealerID = dealerId, RetailerID = retailer, InvoiceNo = no2, InvoiceAmount = "99", ItemQty = "1" });
            string id = (string)saved.Single()["InvoiceID"];
            // Sending the existing InvoiceID updates that invoice instead of adding one. The
            // CreatedBy value "2" comes back as UpdatedBy.
            JArray updated = (JArray)Site.Post("api/InvoiceData/SaveInvoiceData", new
            {
                InvoiceID = id, InvoiceDate = "2024-03-05", DealerID = dealerId, RetailerID = retailer, InvoiceNo = no1, InvoiceAmount = "1600",
                ItemQty = "4", Remarks = "fixed", CreatedBy = "2", InvoicePath = "Images/Invoice/a.jpg"
            });
            Assert.Equal(id, (string)updated.Single()["InvoiceID"]);
            Assert.Equal("2", (string)updated.Single()["UpdatedBy"]);

            JArray range = (JArray)Site.Post("api/InvoiceData/FetchInvoiceData_DateRange", new { RetailerID = retailer, FromDate = "2024-03-01", ToDate = "2024-03-20" });
            Assert.Equal(new[] { no1, no2 }, range.Select(r => (string)r["InvoiceNo"]));
            Assert.Equal(1600m, (decimal)range[0]["InvoiceAmount"]);
            Assert.Equal(new DateTime(2024, 3, 20), (DateTime)range[1]["InvoiceDate"]);
            // With an empty ToDate and a start after both invoices, the retailer has nothing in
            // range.
            Assert.Empty((JArray)Site.Post("api/InvoiceData/FetchInvoiceData_DateRange", new { RetailerID = retailer, FromDate = "2024-03-21", ToDate = "" }));

            JArray byNo = (JArray)Site.Post("api/InvoiceData/fetchInvoiceData_Detail", new { InvoiceNo = no2 });
            Assert.Equal(99m, (decimal)byNo.Single()["InvoiceAmount"]);
        }

        [Fact]
        public void StaffCheckInsAreFetchedByEmployeeAndRange()
        {
            // Two consecutive random nine-digit ids keep this test's check-ins apart from any
            // others on the same day.
            int emp1 = Rng.Next(100000000, 999999999), emp2 = emp1 + 1;
            JToken in1 = Site.Post("api/Attendance/SaveAttendance_IN", new { EmpID = emp1.ToString(), workingPlace = "Shop", WorkingArea = "North", City = "Pune", TransportMode = "Bike", Transport = "Own", MeterReading = "12345.5", Remarks = "on time", UserID = "1" }).Single();
            JToken in2 = Site.Post("api/Attendance/SaveAttendance_IN", new { EmpID = emp2.ToString(), workingPlace = "Field", WorkingArea = "South", City = "Goa" }).Single();
            Assert.Equal("Pune", (string)in1["City"]);
            Assert.Equal(12345.5m, (decimal)in1["MeterReading"]);
            // The check-in date comes from the saved row rather than the test's clock, so the
            // range query matches the day the site used.
            string date = ((DateTime)in1["AttendanceDate"]).ToString("yyyy-MM-dd");
            Assert.False(string.IsNullOrEmpty((string)in1["AttendanceTime"]));

            JToken one = Site.Post("api/Attendance/fetchAttendance", new { EmpID = emp2.ToString(), AttendanceDate = date }).Single();
            Assert.Equal((int)in2["AttendanceID"], (int)one["AttendanceID"]);
            Assert.Equal("Field", (string)one["workingPlace"]);

            JArray range = (JArray)Site.Post("api/Attendance/fetchAttendance_DateRange", new { FromDate = date, ToDate = date });
            // The range covers all staff for the day, so it is filtered to the two ids. They come
            // back in save order.
            Assert.Equal(new[] { "North", "South" }, range.Where(a => (int)a["EmpID"] == emp1 || (int)a["EmpID"] == emp2).Select(a => (string)a["WorkingArea"]));
        }

        [Fact]
        public void DailyAndMonthlySummariesTotalTheSales()
        {
            DateTime day = FarDay();
            // The reports are called directly through dalReport, with month and year as strings
            // and the day in ISO form.
            var month = new clsReports { Month = day.Month.ToString(), Year = day.Year.ToString() };
            var daily = new clsReports { StartDate = Iso(day) };
            var report = new dalReport();
            // The month may already hold orders from earlier runs, so its net total and bill count
            // are taken before saving.
            decimal monthBefore = (decimal)report.fetchMonthlySummary(month).Rows[0]["NetAmt"];
            long billsBefore = Convert.ToInt64(report.fetchMonthlySummary(month).Rows[0]["Bills"]);

            // Net 103+210 = 313, gross 300 and tax 13.
            Site.Post("api/Order/SaveOrder", Order(Site.Unique("S"), Iso(day), "", "", 100m, 103m, 200m, 210m));
            Site.Post("api/Order/SaveOrder", Order(Site.Unique("S"), Iso(day), "", "", 1000m, 1030m));
            // The third order falls on another day of the same month (day 1, or day 2 when the
            // chosen day is the 1st). It counts in the month but not in the day.
            Site.Post("api/Order/SaveOrder", Order(Site.Unique("S"), Iso(new DateTime(day.Year, day.Month, day.Day == 1 ? 2 : 1)), "", "", 10m, 10m));

            var dayRow = report.fetchDailySummary(daily).Rows[0];
            Assert.Equal(2L, Convert.ToInt64(dayRow["Bills"]));
            // Adding 313 and 1030 gives 1343 net, 1300 gross and 43 tax.
            Assert.Equal(1343m, (decimal)dayRow["NetAmt"]);
            Assert.Equal(1300m, (decimal)dayRow["GrossAmt"]);
            Assert.Equal(43m, (decimal)dayRow["TaxAmt"]);
            var monthRow = report.fetchMonthlySummary(month).Rows[0];
            Assert.Equal(billsBefore + 3, Convert.ToInt64(monthRow["Bills"]));
            // The month gains all three orders: 1343 plus 10 is 1353.
            Assert.Equal(monthBefore + 1353m, (decimal)monthRow["NetAmt"]);
        }

        [Fact]
        public void AnOrderWithNoLinesOrABadLineIsRefusedAndNothingIsSaved()
        {
            foreach (string route in new[] { "api/Order/SaveOrder", "api/Order/SaveOrder_Data" })
            {
                string name = Site.Unique("Empty");
                // An order with no pairs has no lines and must be refused without a header row.
                Assert.Equal("Order Deail Not Found", Site.Refused(route, Order(name, Today, "", "")));
                Assert.Equal(0, Site.Count("SELECT COUNT(*) FROM tblOrderHD WHERE Name = @n", "@n", name));

                // A line that fails to save rolls the header back and leaves no lock on the orders.
                JObject badLine = JObject.FromObject(Order(name, Today, "", "", 1000m, 1030m));
                // A rate of "1,000" makes the line fail to save.
                badLine["OrderDetail"][0]["Rate"] = "1,000";
                Assert.Contains("1,000", Site.Refused(route, badLine));
                // FOR UPDATE with a one-second InnoDB lock wait would time out if the failed save
                // still held a lock on these rows. A count of 0 shows that no header remained and
                // no lock was held.
                Assert.Equal(0, Site.Count("SET SESSION innodb_lock_wait_timeout = 1; SELECT COUNT(*) FROM tblOrderHD WHERE Name = @n FOR UPDATE", "@n", name));
            }
        }
    }
}
