/*
 * Covers the kitty back end outside the reports: kitty masters, enrolment through the web and app
 * routes, counter and online payments, and what the app then shows as receipts, dues and
 * instalment plans. It also checks refused saves that must leave nothing behind, and the payment
 * log and rate routes. Each test makes its own kitties and customers with unique names and random
 * mobiles, then finds them by name or mobile, so other tests' rows do not interfere. The small
 * helpers only shape request bodies, and answers are read as JSON arrays, often joined into one
 * string per row for comparison.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace eStockApp.Tests
{
    public class KittyTests
    {
        private static readonly Random Rnd = new Random();

        private static string NewMobile()
        {
            // Random calls are serialized because System.Random is not safe for concurrent use;
            // the result is "8" followed by nine digits.
            lock (Rnd) { return "8" + Rnd.Next(100000000, 999999999); }
        }

        private static string Day(DateTime d) => d.ToString("yyyy-MM-dd");

        private static string NewCustomer(string name, string mobile)
        {
            Site.Post("api/Customer/SaveCustomer", new { Cid = "", Cname = name, Add1 = "4 Gandhi Road", City = "Pune", Mobile = mobile });
            return (string)Site.Post("api/Customer/fetchCustomer", new { Cid = "" }).Single(c => (string)c["Cname"] == name)["Cid"];
        }

        private static string NewKitty(string name, DateTime start, int months, int installment)
        {
            // A successful save answers an empty string. EDate is start plus months - 1 months (12
            // months from 2025-01-10 end on 2025-12-10), and TValue is months × installment.
            Assert.Equal("", (string)Site.Post("api/KittyMaster/SaveKittyMaster", new { KId = "", KittyName = name, SDate = Day(start), EDate = Day(start.AddMonths(months - 1)), Duration = months.ToString(), Installment = installment.ToString(), TValue = (months * installment).ToString(), Remarks = "Gold plan" }));
            return (string)Masters("").Single(k => (string)k["KittyName"] == name)["KId"];
        }

        /// <summary>
        /// An empty KId asks for every kitty master.
        /// </summary>
        private static JArray Masters(string kid) => (JArray)Site.Post("api/KittyMaster/fetchKittyMaster", new { KId = kid });

        /// <summary>
        /// Single throws unless the id matches exactly one payment.
        /// </summary>
        private static JToken Payment(string id) => ((JArray)Site.Post("api/KittyPayment/fetchKitty", new { id })).Single();

        private static object Member(string cid, string name, string code) => new { PartyID = cid, Party = name, Value = "12000", Code = code };

        private static object Line(string month, string amount, string remarks) => new { Month = month, Amount = amount, Remarks = remarks };

        private static object Mode(string type, string reference, string amount) => new { PaymentType = type, RefNo = reference, Amt = amount };

        private static JArray Android(string route, object body) => (JArray)Site.Post("api/Kitty_Android/" + route, body);

        [Fact]
        public void KittyMastersAreSavedFetchedSelectedAndDeleted()
        {
            string n1 = Site.Unique("Kitty"), n2 = Site.Unique("Kitty");
            DateTime start = new DateTime(2025, 1, 10);
            string k1 = NewKitty(n1, start, 12, 1000), k2 = NewKitty(n2, start, 6, 500);

            JToken one = Masters(k1).Single();
            Assert.Equal(n1, (string)one["KittyName"]);
            Assert.Equal("2025-01-10", Day((DateTime)one["SDate"]));
            Assert.Equal("2025-12-10", Day((DateTime)one["EDate"]));
            // Duration comes back as given, the amounts come back as numbers, and a new kitty is
            // active ("Y").
            Assert.Equal("12:1000:12000:Y", one["Duration"] + ":" + (decimal)one["Installment"] + ":" + (decimal)one["TValue"] + ":" + one["IsActive"]);

            // KId set: that kitty is updated, not a new one added.
            Site.Post("api/KittyMaster/SaveKittyMaster", new { KId = k2, KittyName = n2, SDate = "2025-02-01", EDate = "2025-07-01", Duration = "6", Installment = "750", TValue = "4500", Remarks = "Silver plan" });
            JToken two = Masters(k2).Single();
            Assert.Equal("750:Silver plan", (decimal)two["Installment"] + ":" + two["Remarks"]);
            // The update changed the instalment and remarks and still leaves one master with that
            // name.
            Assert.Single(Masters(""), k => (string)k["KittyName"] == n2);

            // Select filters by the active flag; with none the DAL sends "N" (inactive), and both are active.
            Assert.Equal(new[] { k1, k2 }, Site.Post("api/KittyMaster/SelectKittyMaster", new { KId = "", IsActive = "Y" })
                .Select(k => (string)k["KId"]).Where(id => id == k1 || id == k2));
            Assert.Empty((JArray)Site.Post("api/KittyMaster/SelectKittyMaster", new { KId = k1 }));

            // Delete answers "" like save, and only the named kitty goes.
            Assert.Equal("", (string)Site.Post("api/KittyMaster/DeleteKittyMaster", new { KId = k1 }));
            Assert.Empty(Masters(k1));
            Assert.Single(Masters(k2));
        }

        [Fact]
        public void EnrolmentReplacesTheMembersAndFindsTheirCodes()
        {
            string name = Site.Unique("Kitty"), kid = NewKitty(name, DateTime.Today, 12, 1000);
            string a = Site.Unique("Meera"), b = Site.Unique("Ravi");
            string ca = NewCustomer(a, NewMobile()), cb = NewCustomer(b, NewMobile());
            string codeA = Site.Unique("A"), codeB = Site.Unique("B"), codeB2 = Site.Unique("B"), codeApp = Site.Unique("M");
            // Fetching by ID gives one header, with its members in KittyMain.
            Func<JToken> fetch = () => ((JArray)Site.Post("api/KittyMain/fetchKittyMain", new { ID = kid })).Single();

            Assert.Equal("", (string)Site.Post("api/KittyMain/SaveKittyMain", new { ID = kid, kittyName = kid, SDate = "2025-03-01", EDate = "2026-02-01", IsAdjusted = "N", Draw = "1", InvoiceNo = "INV-7", KittyAmt = "12000", ActualKittyAmt = "11500", KittyMain = new[] { Member(ca, a, codeA), Member(cb, b, codeB) } }));
            JToken header = fetch();
            Assert.Equal(kid, (string)header["ID"]);
            Assert.Equal(name, (string)header["kittyName"]);
            // The header keeps the enrolment's date, invoice and actual amount, with the amount
            // shown to two decimals.
            Assert.Equal("2025-03-01 INV-7 11500.00", header["SDate"] + " " + header["InvoiceNo"] + " " + header["ActualKittyAmt"]);
            // Members come back in the order saved, and IsPayment is "N" because neither has paid
            // yet.
            Assert.Equal(new[] { codeA + ca + "N", codeB + cb + "N" }, header["KittyMain"].Select(m => (string)m["Code"] + (string)m["PartyID"] + (string)m["IsPayment"]));

            // CheckCode tells which member and kitty already hold a code; the kitty comes back by
            // name, not id.
            JToken used = ((JArray)Site.Post("api/KittyMain/CheckCode", new { Code = codeA })).Single();
            Assert.Equal(ca, (string)used["PartyID"]);
            Assert.Equal(name, (string)used["kittyName"]);
            Assert.Empty((JArray)Site.Post("api/KittyMain/CheckCode", new { Code = Site.Unique("free") }));
            // fetchKittyCode looks a code up by kitty id and customer.
            Assert.Equal(codeB, (string)((JArray)Site.Post("api/KittyMain/fetchKittyCode", new { kittyName = kid, PartyID = cb })).Single()["Code"]);

            // Saved again (the kitty named as the fetch gave it): the members are replaced.
            Site.Post("api/KittyMain/SaveKittyMain", new { ID = kid, kittyName = name, SDate = "2025-03-01", KittyMain = new[] { Member(cb, b, codeB2) } });
            Assert.Equal(new[] { codeB2 }, fetch()["KittyMain"].Select(m => (string)m["Code"]));

            // No members, or no such kitty: refused and rolled back, so the members stay as they were.
            Assert.Equal("Order Deail Not Found", Site.Refused("api/KittyMain/SaveKittyMain", new { ID = kid, kittyName = kid, KittyMain = new object[0] }));
            Assert.Contains("Kitty not found", Site.Refused("api/KittyMain/SaveKittyMain", new { ID = "0", kittyName = Site.Unique("none"), KittyMain = new[] { Member(ca, a, codeA) } }));
            // A member that fails to save rolls back the removal of the others and leaves no lock on them.
            Assert.Contains("12,000", Site.Refused("api/KittyMain/SaveKittyMain", new { ID = kid, kittyName = kid, KittyMain = new[] { new { PartyID = ca, Party = a, Value = "12,000", Code = codeA } } }));
            // FOR UPDATE must wait for any row lock still held on the kitty's members. With the
            // wait cut to 1 second, a lock left by the failed save would make this query fail
            // instead of counting the one remaining member.
            Assert.Equal(1, Site.Count("SET SESSION innodb_lock_wait_timeout = 1; SELECT COUNT(*) FROM tblKittyMain WHERE KId = @k FOR UPDATE", "@k", kid));
            Assert.Equal(new[] { codeB2 }, fetch()["KittyMain"].Select(m => (string)m["Code"]));

            // The app adds one member without removing the others, and gets the new member row back.
            JToken added = ((JArray)Site.Post("api/KittyMain/SaveKittyMain_Android", new { kittyName = kid, Party = a, PartyID = ca, Value = "12000", Code = codeApp })).Single();
            // The returned row names the kitty by id and carries the new code.
            Assert.Equal(kid + codeApp, (string)added["Kittyid"] + added["Code"]);
            Assert.Equal(new[] { codeB2, codeApp }, fetch()["KittyMain"].Select(m => (string)m["Code"]));
            // The app route leaves the header's date as the web save set it.
            Assert.Equal("2025-03-01", (string)fetch()["SDate"]);
        }

        [Fact]
        public void PaymentsGiveTheReceiptsDuesAndInstalments()
        {
            DateTime s1 = DateTime.Today.AddMonths(-2), s2 = DateTime.Today.AddMonths(-1);
            string k1 = NewKitty(Site.Unique("Kitty"), s1, 12, 1000), k2 = NewKitty(Site.Unique("Kitty"), s2, 6, 500);
            string a = Site.Unique("Anita"), b = Site.Unique("Bala"), ma = NewMobile(), mb = NewMobile();
            string ca = NewCustomer(a, ma), cb = NewCustomer(b, mb);
            string a1 = Site.Unique("A"), a2 = Site.Unique("A"), b1 = Site.Unique("B");
            // A and B join kitty 1 with codes a1 and b1; A alone joins kitty 2 through the app as
            // a2.
            Site.Post("api/KittyMain/SaveKittyMain", new { ID = k1, kittyName = k1, KittyMain = new[] { Member(ca, a, a1), Member(cb, b, b1) } });
            Site.Post("api/KittyMain/SaveKittyMain_Android", new { kittyName = k2, Party = a, PartyID = ca, Value = "3000", Code = a2 });

            // A: one counter payment for months 1 and 2 of kitty 1, in cash and by card.
            Assert.Empty((JArray)Site.Post("api/KittyPayment/SaveData", new { id = "", Kittyid = k1, Customerid = ca, Date = Day(DateTime.Today), Name = a, Mobile = ma, Amount = "2000", CashAmt = "1500", CCAmt = "500", CreateUid = "admin",
                KittyPayment = new[] { Line("1", "1000", "Jan"), Line("2", "1000", "Feb") },
                KittyBank = new[] { Mode("Cash", "", "1500"), Mode("Card", "4321", "500") } }));
            // B: month 1 of kitty 1 by cheque.
            var bPay = new { id = "", Kittyid = k1, Customerid = cb, Date = Day(DateTime.Today), Name = b, Amount = "1000", ChqAmt = "1000",
                KittyPayment = new[] { Line("1", "1000", "") }, KittyBank = new[] { Mode("Cheque", "CHQ9", "1000") } };
            Site.Post("api/KittyPayment/SaveData", bPay);

            JArray kitties = Android("FetchCustomerWiseKitty", new { Mobile = ma });
            // One row per kitty A belongs to, with A's code and that kitty's monthly instalment.
            // kitties[1] is A's kitty-2 member row, whose ID the online payment below is booked
            // against.
            Assert.Equal(new[] { k1 + a1 + "1000", k2 + a2 + "500" }, kitties.Select(r => (string)r["Kittyid"] + (string)r["Code"] + (decimal)r["Amount"]));
            // A: month 1 of kitty 2 paid online from the app.
            Assert.Equal("", (string)Site.Post("api/Kitty_Android/Save_KittyHD_Payment", new { ID = "", Kittyid = k2, Customerid = ca, PartyKittyId = (string)kitties[1]["ID"], Amount = "500", InstMonth = "1", TxnID = "TXN42", UserID = "app" }));

            JArray receipts = Android("FetchCustomerRecPayment", new { Mobile = ma });
            // There is one receipt per payment: the 2000 counter payment in kitty 1, then the 500
            // online payment in kitty 2.
            Assert.Equal(new[] { k1 + ":2000", k2 + ":500" }, receipts.Select(r => (string)r["Kittyid"] + ":" + (decimal)r["Amount"]));
            JToken counter = Payment((string)receipts[0]["id"]);
            // The counter receipt keeps the split given: 1500 cash and 500 card out of 2000.
            Assert.Equal(ca + " 2000.00 1500.00 500.00 " + Day(DateTime.Today), string.Join(" ", new[] { "Customerid", "Amount", "CashAmt", "CCAmt", "Date" }.Select(f => counter[f])));
            Assert.Equal(new[] { "1:1000.00:Jan", "2:1000.00:Feb" }, counter["KittyPayment"].Select(l => l["Month"] + ":" + l["Amount"] + ":" + l["Remarks"]));
            Assert.Equal(new[] { "Cash:1500.00", "Card:500.00" }, counter["KittyBank"].Select(l => l["PaymentType"] + ":" + l["Amt"]));
            JToken online = Payment((string)receipts[1]["id"]);
            // The online receipt is tied to the member row and carries A's mobile.
            Assert.Equal(kitties[1]["ID"] + ma, online["PartyKittyId"] + "" + online["Mobile"]);
            Assert.Equal("1:500.00", string.Join(",", online["KittyPayment"].Select(l => l["Month"] + ":" + l["Amount"])));
            // An app payment is stored as one month line and one bank line of type Online, with
            // the transaction id as its reference.
            Assert.Equal("Online:TXN42:500.00", string.Join(",", online["KittyBank"].Select(l => l["PaymentType"] + ":" + l["RefNo"] + ":" + l["Amt"])));

            Assert.Equal(new[] { k1 + ":2000", k2 + ":500" }, Android("FetchGroupWisePayment", new { Mobile = ma }).Select(r => (string)r["Kittyid"] + ":" + (decimal)r["Amount"]));
            // Dues: kitty 1 has had 3 instalments of 1000 fall due, kitty 2 has had 2 of 500.
            Assert.Equal(new[] { k1 + ":3:3000:2000:1000", k2 + ":2:1000:500:500" }, Android("FetchGroupWiseDue", new { Mobile = ma })
                .Select(r => (string)r["Kittyid"] + ":" + r["InstDue"] + ":" + (decimal)r["DueAmt"] + ":" + (decimal)r["Paid"] + ":" + (decimal)r["TotDue"]));
            // Across both kitties A owes 3000 + 1000 = 4000 and has paid 2000 + 500 = 2500, so
            // 1500 is still due over 2 kitties.
            JToken dueA = Android("FetchCustomerWiseDue", new { Mobile = ma }).Single();
            Assert.Equal(ca + ":2:4000:2500:1500", dueA["Customerid"] + ":" + dueA["NoOfKitty"] + ":" + (decimal)dueA["DueAmt"] + ":" + (decimal)dueA["Paid"] + ":" + (decimal)dueA["TotDue"]);
            // B owes kitty 1's 3000 less the 1000 cheque, which is 2000.
            Assert.Equal(2000m, (decimal)Android("FetchCustomerWiseDue", new { Mobile = mb }).Single()["TotDue"]);

            // A second code of A in kitty 1: A's payments above (no member row named) stay with A's first code a1.
            string a3 = Site.Unique("A"), a3Id = (string)Site.Post("api/KittyMain/SaveKittyMain_Android", new { kittyName = k1, Party = a, PartyID = ca, Value = "12000", Code = a3 })[0]["ID"];
            // Member rows come in order a1, b1, a3; the first two have payments and a3 has none
            // yet.
            Assert.Equal(new[] { "Y", "Y", "N" }, ((JArray)Site.Post("api/KittyMain/fetchKittyMain", new { ID = k1 })).Single()["KittyMain"].Select(m => (string)m["IsPayment"]));
            Site.Post("api/Kitty_Android/Save_KittyHD_Payment", new { ID = "", Kittyid = k1, Customerid = ca, PartyKittyId = a3Id, Amount = "1000", InstMonth = "1", TxnID = "TXN43", UserID = "app" });
            // The online payment on a3 shows only in a3's plan: month 1 paid 1000, month 2
            // nothing.
            Assert.Equal(new[] { 1000m, 0m }, Android("fetchCustomerKittyInstallment_And_Payment", new { Mobile = ma, Code = a3, Kittyid = k1 }).Take(2).Select(r => (decimal)r["Paid"]));

            JArray plan = Android("fetchCustomerKittyInstallment_And_Payment", new { Mobile = ma, Code = a1, Kittyid = k1 });
            // a1's plan has one row per month of the 12-month kitty.
            Assert.Equal(12, plan.Count);
            Assert.Equal(new[] { 1000m, 1000m, 0m, 0m }, plan.Take(4).Select(r => (decimal)r["Paid"]));
            // Month 3 (index 2) falls due two months after the kitty's start.
            Assert.Equal(Day(s1.AddMonths(2)), Day((DateTime)plan[2]["Date"]));
            // A month row carries the remarks of the payment line that paid it.
            Assert.Equal("Feb", (string)plan[1]["Remarks"]);
            // After its own payment, a3 is marked "Y" too.
            Assert.Equal(new[] { "Y", "Y", "Y" }, ((JArray)Site.Post("api/KittyMain/fetchKittyMain", new { ID = k1 })).Single()["KittyMain"].Select(m => (string)m["IsPayment"]));

            // B's payment edited (id set) to cover months 1 and 2: its lines are replaced, and B's due falls.
            string bId = (string)Android("FetchCustomerRecPayment", new { Mobile = mb }).Single()["id"];
            // Saving with an existing id replaces that payment's month and bank lines rather than
            // adding to them.
            Site.Post("api/KittyPayment/SaveData", new { id = bId, Kittyid = k1, Customerid = cb, Date = Day(DateTime.Today), Name = b, Amount = "2000", ChqAmt = "2000",
                KittyPayment = new[] { Line("1", "1000", ""), Line("2", "1000", "") }, KittyBank = new[] { Mode("Cheque", "CHQ9", "2000") } });
            JToken edited = Payment(bId);
            Assert.Equal(2, edited["KittyPayment"].Count());
            Assert.Single(edited["KittyBank"]);
            // B now owes 3000 - 2000 = 1000.
            Assert.Equal(1000m, (decimal)Android("FetchCustomerWiseDue", new { Mobile = mb }).Single()["TotDue"]);
        }

        [Fact]
        public void APaymentWithoutLinesOrWithABadLineSavesNothing()
        {
            string kid = NewKitty(Site.Unique("Kitty"), DateTime.Today, 12, 1000);
            string name = Site.Unique("Nila"), cid = NewCustomer(name, NewMobile());
            // With no month lines, the save is refused with this message.
            Assert.Equal("Order Deail Not Found", Site.Refused("api/KittyPayment/SaveData", new { id = "", Kittyid = kid, Customerid = cid, Name = name, Amount = "1000", KittyPayment = new object[0], KittyBank = new object[0] }));
            // A failing month line undoes the header written before it.
            Site.Refused("api/KittyPayment/SaveData", new { id = "", Kittyid = kid, Customerid = cid, Name = name, Amount = "1000",
                KittyPayment = new[] { Line("1", "ten", "") }, KittyBank = new[] { Mode("Cash", "", "1000") } });
            // An edit of a payment id that does not exist is refused, on either route, and leaves no lines.
            Assert.Contains("Payment not found", Site.Refused("api/KittyPayment/SaveData", new { id = "987654321", Kittyid = kid, Customerid = cid, Name = name, Amount = "1000",
                KittyPayment = new[] { Line("1", "1000", "") }, KittyBank = new[] { Mode("Cash", "", "1000") } }));
            // The app route refuses an unknown ID in the same way.
            Assert.Contains("Payment not found", Site.Refused("api/Kitty_Android/Save_KittyHD_Payment", new { ID = "987654321", Kittyid = kid, Customerid = cid, Amount = "1000", InstMonth = "1", TxnID = "TXN0", UserID = "app" }));
            // No header and no detail rows for this customer, so none of the refused attempts
            // above left anything, including the header before the "ten" line.
            Assert.Equal(0, Site.Count("SELECT COUNT(*) FROM tblKittyHD h WHERE h.Customerid = @c", "@c", cid));
            Assert.Equal(0, Site.Count("SELECT COUNT(*) FROM tblKittyDT d WHERE d.Customerid = @c", "@c", cid));
        }

        [Fact]
        public void PaymentLogsAreStoredAndTheLatestRatesFetched()
        {
            // The unique order id makes the request text match only this test's log row.
            string request = "{\"order\":\"" + Site.Unique("ord") + "\",\"amount\":500}";
            // The ids are sent as strings, and the count below matches them as numbers.
            Assert.Equal("", (string)Site.Post("api/Kitty_Android/SavePaymentLog", new { Customerid = "7", Kittyid = "3", PartyKittyId = "11", RequestJson = request, ResponseJson = "{\"status\":\"captured\"}", Status = "Success" }));
            Assert.Equal(1, Site.Count("SELECT COUNT(*) FROM tblPaymentLog l WHERE l.RequestJson = @r AND l.ResponseJson = '{\"status\":\"captured\"}' AND l.Status = 'Success' AND l.CustomerID = 7 AND l.Kittyid = 3 AND l.PartyKittyId = 11", "@r", request));

            string gold = Site.Unique("Gold 22K "), silver = Site.Unique("Silver ");
            Site.Sql("INSERT INTO tblSystemRate (RateName, Rate, RateDate) VALUES (@g, 6100, '2025-01-01'), (@g, 6250.50, '2025-02-01'), (@s, 78, '2025-01-15')", "@g", gold, "@s", silver);
            var rates = Android("fetchSystemRate_Android", new { }).Where(r => (string)r["RateName"] == gold || (string)r["RateName"] == silver);
            // Only the latest rate per name is expected: gold's 6250.50 from 2025-02-01 wins over
            // 6100 from 2025-01-01, and silver has only 78. Both sides are sorted, so the route's
            // row order does not matter.
            Assert.Equal(new[] { gold + ":6250.50", silver + ":78.00" }.OrderBy(x => x), rates.Select(r => r["RateName"] + ":" + ((decimal)r["Rate"]).ToString("0.00")).OrderBy(x => x));
        }
    }
}
