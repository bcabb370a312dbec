/*
 * Each test builds a fresh kitty with three members and a fixed set of payments through the Kitty
 * class. It then posts report requests and compares the rows returned. Report posts to a named
 * report route and expects a JSON array. Rows flattens the chosen columns into "a:b:c" strings, so
 * a whole result set compares in one assertion. Payments land on a random far-future day and names
 * come from Site.Unique, so a test sees only its own kitty's rows even when other tests write to
 * the same database.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace eStockApp.Tests
{
    public class KittyReportTests
    {
        /// <summary>
        /// Shared by every random draw in this class; System.Random is not safe for concurrent
        /// calls, so each use is wrapped in lock (Rnd).
        /// </summary>
        private static readonly Random Rnd = new Random();

        /// <summary>
        /// Dates go to the API as yyyy-MM-dd, and the same format is used to compare dates read
        /// back.
        /// </summary>
        private static string Day(DateTime d) => d.ToString("yyyy-MM-dd");

        private static JArray Report(string name, object body) => (JArray)Site.Post("api/Reports/" + name, body);

        private static string NewCustomer(string name)
        {
            string mobile;
            // A 10-digit mobile: "7" followed by a number from 100000000 to 999999998, since
            // Next's upper bound is exclusive.
            lock (Rnd) { mobile = "7" + Rnd.Next(100000000, 999999999); }
            Site.Post("api/Customer/SaveCustomer", new { Cid = "", Cname = name, City = "Pune", Mobile = mobile });
            // Fetching with an empty Cid returns every customer; Single picks the new one by name
            // and throws if the name matches none or more than one.
            return (string)Site.Post("api/Customer/fetchCustomer", new { Cid = "" }).Single(c => (string)c["Cname"] == name)["Cid"];
        }

        /// <summary>
        /// Posts one counter payment with a line of 1000 for each month, so Amount is months.Length
        /// × 1000 ({1, 2} gives "2000"); modes become the bank lines exactly as given.
        /// </summary>
        private static void Pay(string kid, string cid, DateTime date, int[] months, params (string Type, string Ref, int Amt)[] modes)
        {
            Site.Post("api/KittyPayment/SaveData", new { id = "", Kittyid = kid, Customerid = cid, Date = Day(date), Amount = (months.Length * 1000).ToString(),
                KittyPayment = months.Select(m => new { Month = m.ToString(), Amount = "1000", Remarks = "" }),
                KittyBank = modes.Select(b => new { PaymentType = b.Type, RefNo = b.Ref, Amt = b.Amt.ToString() }) });
        }

        /// <summary>
        /// A kitty of 12 instalments of 1000 starting on S, members A, B and C enrolled on E, paid on day D
        /// (a random day far ahead, so that no other test pays on it): A months 1-2 on D in cash 1500 and
        /// card 500; B month 1 on D in cash; B month 2 on D-1 by card; C nothing.
        /// </summary>
        private class Kitty
        {
            /// <summary>
            /// Field initialisers run before the constructor body, so the unique names exist by the
            /// time the constructor saves them.
            /// </summary>
            public readonly string Kid, Name = Site.Unique("Kitty"), A = Site.Unique("Asha"), B = Site.Unique("Bhanu"), C = Site.Unique("Chitra");
            public readonly string Ca, Cb, Cc;
            public readonly DateTime S, E, D;

            public Kitty()
            {
                lock (Rnd) { D = new DateTime(2090, 1, 1).AddDays(Rnd.Next(0, 365 * 2000)); }
                S = D.AddMonths(-1);
                // E is three days after S, so the enrolment date and the kitty's start are
                // different days that the enrolment count can tell apart.
                E = S.AddDays(3);
                // 12 monthly instalments run from month 0 to month 11, hence EDate is S plus 11
                // months; TValue is 12 × 1000 = 12000.
                Site.Post("api/KittyMaster/SaveKittyMaster", new { KId = "", KittyName = Name, SDate = Day(S), EDate = Day(S.AddMonths(11)), Duration = "12", Installment = "1000", TValue = "12000" });
                Kid = (string)Site.Post("api/KittyMaster/fetchKittyMaster", new { KId = "" }).Single(k => (string)k["KittyName"] == Name)["KId"];
                Ca = NewCustomer(A); Cb = NewCustomer(B); Cc = NewCustomer(C);
                // ID and kittyName both carry the kitty id; all three members get the enrolment
                // date E.
                Site.Post("api/KittyMain/SaveKittyMain", new { ID = Kid, kittyName = Kid, SDate = Day(E), KittyMain = new[] {
                    new { PartyID = Ca, Party = A, Value = "12000", Code = Site.Unique("A") }, new { PartyID = Cb, Party = B, Value = "12000", Code = Site.Unique("B") },
                    new { PartyID = Cc, Party = C, Value = "12000", Code = Site.Unique("C") } } });
                Pay(Kid, Ca, D, new[] { 1, 2 }, ("Cash", "", 1500), ("Card", "4321", 500));
                Pay(Kid, Cb, D, new[] { 1 }, ("Cash", "", 1000));
                // B pays month 2 one day before D and by card, so the date and mode reports see
                // two days and two modes.
                Pay(Kid, Cb, D.AddDays(-1), new[] { 2 }, ("Card", "7788", 1000));
            }
        }

        /// <summary>
        /// Float tokens are printed with "0.##", so 250.00 becomes "250" and 333.333 becomes
        /// "333.33"; other tokens are read as strings.
        /// </summary>
        private static string[] Rows(JArray rows, params string[] cols) =>
            rows.Select(r => string.Join(":", cols.Select(c => r[c].Type == JTokenType.Float ? ((decimal)r[c]).ToString("0.##") : (string)r[c]))).ToArray();

        [Fact]
        public void PaymentReportSharesEachModeAmongTheMonthsPaid()
        {
            var k = new Kitty();
            string[] cols = { "Name", "PaymentType", "RefNo", "Amt" };
            // Each mode of A's two-month payment is shared over the months it paid: card 500 / 2 =
            // 250 and cash 1500 / 2 = 750. B's month-1 cash covers one month, so it stays 1000.
            // OrderBy makes the check independent of row order.
            Assert.Equal(new[] { k.A + ":Card:4321:250", k.A + ":Cash::750", k.B + ":Cash::1000" },
                Rows(Report("fetchKittyWisePaymentReport", new { KId = k.Kid, MonthId = "1" }), cols).OrderBy(x => x));
            JArray month2 = Report("fetchKittyWisePaymentReport", new { KId = k.Kid, MonthId = "2" });
            Assert.Equal(new[] { k.A + ":Card:4321:250", k.A + ":Cash::750", k.B + ":Card:7788:1000" }, Rows(month2, cols).OrderBy(x => x));
            Assert.All(month2, r => Assert.Equal(k.Kid + ":" + k.Name + ":2", (string)r["KId"] + ":" + r["KittyName"] + ":" + r["MonthId"]));
            // No month: every month line of every payment, adding up to all that was paid.
            JArray all = Report("fetchKittyWisePaymentReport", new { KId = k.Kid, MonthId = "" });
            // A's 2 months × 2 modes give 4 lines, and B's cash and card lines add 2, for 6 in
            // all. A paid 2000 and B paid 2000, totalling 4000.
            Assert.Equal(6, all.Count);
            Assert.Equal(4000m, all.Sum(r => (decimal)r["Amt"]));
            // C pays months 3-5 at once, 1000 in cash and 2000 by card: the cash shares add up to 1000.
            Pay(k.Kid, k.Cc, k.D, new[] { 3, 4, 5 }, ("Cash", "", 1000), ("Card", "", 2000));
            // 1000 shared over 3 months does not divide evenly, so this checks that the shares
            // still add up to exactly 1000.
            Assert.Equal(1000m, Report("fetchKittyWisePaymentReport", new { KId = k.Kid, MonthId = "" }).Where(r => (string)r["Name"] == k.C && (string)r["PaymentType"] == "Cash").Sum(r => (decimal)r["Amt"]));
        }

        [Fact]
        public void MonthTotalsAndTheMasterReportShowWhatEachMemberPaid()
        {
            var k = new Kitty();
            // Months 1 and 2 each have A and B paid: 2 customers and 2 × 1000 = 2000. Months
            // nobody paid do not appear.
            Assert.Equal(new[] { k.Kid + ":1:" + k.Name + ":2:2000", k.Kid + ":2:" + k.Name + ":2:2000" },
                Rows(Report("fetchKittyWiseTotelCust", new { KId = k.Kid }), "KId", "Month", "KittyName", "NoOfCustomer", "Amount"));

            // Month 2: every member, paid or not, with the month's instalment and balance.
            JArray month2 = Report("fetchKittyWiseMasterReport", new { KId = k.Kid, Month = "2" });
            Assert.Equal(new[] { k.A + ":1000:1000:0", k.B + ":1000:1000:0", k.C + ":1000:0:1000" }, Rows(month2, "Name", "Amount", "Paid", "Balance").OrderBy(x => x));
            JToken b = month2.Single(r => (string)r["PartyID"] == k.Cb);
            // B paid month 2 on D-1, so that is the paid date shown.
            Assert.Equal(Day(k.D.AddDays(-1)), Day((DateTime)b["PaidDate"]));
            // Month 1 falls due on S, so month 2 is due one month after the start.
            Assert.Equal(Day(k.S.AddMonths(1)), Day((DateTime)b["DueDate"]));
            // No month: each member in each of the 12 months.
            JArray all = Report("fetchKittyWiseMasterReport", new { KId = k.Kid, Month = "" });
            Assert.Equal(36, all.Count);
            // Due is 3 members × 12 × 1000 = 36000, paid is 4000 as above, and the balance is
            // 36000 - 4000 = 32000.
            Assert.Equal(new[] { 36000m, 4000m, 32000m }, new[] { "Amount", "Paid", "Balance" }.Select(c => all.Sum(r => (decimal)r[c])));
            // The kitty has 12 months, so month 13 gives no rows.
            Assert.Empty(Report("fetchKittyWiseMasterReport", new { KId = k.Kid, Month = "13" }));
        }

        [Fact]
        public void ModeWiseReportsTotalTheDayAndTheKittyInADateRange()
        {
            var k = new Kitty();
            string[] cols = { "PaymentType", "Amt" };
            // On D, cash is A's 1500 plus B's 1000 = 2500 and card is A's 500; rows come ordered
            // by mode name.
            Assert.Equal(new[] { "Card:500", "Cash:2500" }, Rows(Report("fetchTodayPaymentModeWise", new { SDate = Day(k.D) }), cols));
            // A date sent as dd/MM/yyyy is read as well; D-1 holds only B's 1000 card payment.
            Assert.Equal(new[] { "Card:1000" }, Rows(Report("fetchTodayPaymentModeWise", new { SDate = k.D.AddDays(-1).ToString("dd/MM/yyyy") }), cols));
            // Over D-1 to D, card adds B's 1000 to A's 500.
            Assert.Equal(new[] { "Card:1500", "Cash:2500" }, Rows(Report("fetchPaymentModeWise", new { KId = k.Kid, SDate = Day(k.D.AddDays(-1)), EDate = Day(k.D) }), cols));
            Assert.Equal(new[] { "Card:500", "Cash:2500" }, Rows(Report("fetchPaymentModeWise", new { KId = k.Kid, SDate = k.D.ToString("dd/MM/yyyy"), EDate = Day(k.D) }), cols));
            Assert.Empty(Report("fetchPaymentModeWise", new { KId = k.Kid, SDate = Day(k.D.AddDays(1)), EDate = "" }));
        }

        [Fact]
        public void MembersEnrolledCountsCustomersByEnrolmentDate()
        {
            var k = new Kitty();
            // Enrolled from the app without a date: the kitty's start counts; A now holds two codes.
            string d = Site.Unique("Dev"), cd = NewCustomer(d);
            Site.Post("api/KittyMain/SaveKittyMain_Android", new { kittyName = k.Kid, Party = d, PartyID = cd, Value = "12000", Code = Site.Unique("D") });
            Site.Post("api/KittyMain/SaveKittyMain_Android", new { kittyName = k.Kid, Party = k.A, PartyID = k.Ca, Value = "12000", Code = Site.Unique("A") });

            Func<DateTime, DateTime, string> count = (s, e) =>
                (string)Report("fetchMembersEnrolled", new { SDate = Day(s), EDate = Day(e) }).SingleOrDefault(r => (string)r["KittyName"] == k.Name)?["NoOfCustomer"];
            // Members are counted by enrolment date; these are the three saved with SDate E.
            Assert.Equal("3", count(k.E, k.E));
            // The two app enrolments carry no date and so count at the kitty's start S.
            Assert.Equal("2", count(k.S, k.S));
            // From S to E there are five member rows but four customers, because A's second code
            // does not count A twice.
            Assert.Equal("4", count(k.S, k.E));
            // Nobody enrolled strictly between S and E, so the kitty has no row and the ?. lookup
            // yields null.
            Assert.Null(count(k.S.AddDays(1), k.E.AddDays(-1)));
        }

        [Fact]
        public void RedeemAndCancelReportsListTheKittysRedeemEntries()
        {
            var k = new Kitty();
            string r1 = Site.Unique("R"), r2 = Site.Unique("R");
            Site.Post("api/Readeem/SaveReadeem", new { Id = "", PartyId = k.Ca, KittyId = k.Kid, RecAmt = "2000", Status = "Redeemed", Mode = "Cash", RefNo = r1, RDate = Day(k.D), RAmt = "2000" });
            Site.Post("api/Readeem/SaveReadeem", new { Id = "", PartyId = k.Cb, KittyId = k.Kid, RecAmt = "2000", Status = "Cancelled", Mode = "Cheque", RefNo = r2, RDate = Day(k.D), RAmt = "1800", RRemarks = "Left the scheme" });

            string[] cols = { "KittyName", "Name", "RefNo", "Status", "RAmt", "Paid" };
            // The redeem report lists only the Redeemed entry and the cancel report only the
            // Cancelled one. Paid is the 2000 that member paid into the kitty, shown next to the
            // redeemed amount RAmt.
            Assert.Equal(new[] { k.Name + ":" + k.A + ":" + r1 + ":Redeemed:2000:2000" }, Rows(Report("fetchRedeemReport", new { KId = k.Kid }), cols));
            Assert.Equal(new[] { k.Name + ":" + k.B + ":" + r2 + ":Cancelled:1800:2000" }, Rows(Report("fetchCancelReport", new { KId = k.Kid }), cols));
        }
    }
}
