/*
 * These tests check five stock-document kinds that share one header-and-lines body: purchases,
 * purchase returns, sale returns, branch issues and branch receipts. Each kind is saved through
 * its save route, then read back through its fetch route, once by date range and once by id. The
 * read-back header and lines must carry the sent values. A body with no lines must be refused and
 * leave no header behind. Purchase-return and sale-return headers must keep their own lines and
 * never answer for each other's ids.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace eStockApp.Tests
{
    /// <summary>Purchases, purchase returns, sale returns, branch issues and branch receipts: header and lines.</summary>
    public class PurchaseTests
    {
        // save route, fetch route, how the client writes the document date (15 March 2024)
        public static IEnumerable<object[]> Kinds => new[]
        {
            new object[] { "Purchase/SavePurchase", "Purchase/fetchPurchase", "2024-03-15" },
            new object[] { "PurReturn/SavePurReturn", "PurReturn/fetchPurReturn", "15/03/2024" },
            new object[] { "SaleReturn/SaveSaleReturn", "SaleReturn/fetchSRDetail", "2024-03-15T00:00:00" },
            new object[] { "BRIssue/SaveBRIssue", "BRIssue/fetchBRIssue", "2024-03-15" },
            new object[] { "BRReceipt/SaveBRReceipt", "BRReceipt/fetchBRReceipt", "15/03/2024" },
        };

        /// <summary>
        /// The header totals are fixed strings that do not depend on the lines. Each tag adds one
        /// line. Line i has quantity i+1 and taxable value 50.25*(i+1), written with the invariant
        /// culture, so the second line gets quantity 2 and "100.50". Only the second line takes the
        /// given item; every other line uses item "1". With no tags, OrderDetail is an empty array.
        /// </summary>
        static object Doc(string name, string date, string item, params string[] tags) => new
        {
            DebitAcc = "7", OrderDate = date, DeliveryDate = "20/03/2024", Name = name, Address = "12 Market Road",
            TotalQty = "3", Discount = "1.50", GrossAmt = "150.75", TaxAmt = "27.09", NetAmt = "176.09",
            Cash = "100", CCAmt = "50", ChqAmt = "0", Balance = "26.09", Staff = "4", CreateUid = "2",
            OrderDetail = tags.Select((t, i) => new
            {
                Barcode = t, ItemId = i == 1 ? item : "1", Qty = (i + 1).ToString(), Rate = "50.25",
                TaxableValue = (50.25m * (i + 1)).ToString(CultureInfo.InvariantCulture), TotalAmount = "59.30"
            }).ToArray()
        };

        /// <summary>
        /// With an id and empty dates this fetches one document. With a null id and two dates it
        /// lists every header in the range.
        /// </summary>
        static JArray Fetch(string fetch, string id, string from, string to) =>
            (JArray)Site.Post("api/" + fetch, new { ID = id, FromDate = from, ToDate = to });

        /// <summary>
        /// SingleOrDefault throws if two headers in the range share the name, so every test builds
        /// its names with Site.Unique.
        /// </summary>
        static JToken FindByName(string fetch, string name, string from, string to) =>
            Fetch(fetch, null, from, to).SingleOrDefault(h => (string)h["Name"] == name);

        static readonly CultureInfo GB = CultureInfo.GetCultureInfo("en-GB"); // the site writes dates as en-GB

        /// <summary>
        /// Amounts come back as strings, so they are parsed with the invariant culture to compare
        /// them as decimals, where "1.50" equals 1.5m.
        /// </summary>
        static decimal Num(JToken t) => decimal.Parse((string)t, CultureInfo.InvariantCulture);

        static string[] Tags(JToken header) => header["OrderDetail"].Select(l => (string)l["Barcode"]).ToArray();

        [Theory, MemberData(nameof(Kinds))]
        public void SavedDocumentFetchesBackByIdAndDateRange(string save, string fetch, string date)
        {
            // The item is inserted directly into tblItem so that the second line can be checked
            // for the item's name and HSN code, which the fetch joins in.
            string name = Site.Unique("Doc"), t1 = Site.Unique("T"), t2 = Site.Unique("T"), item = Site.Unique("Chain");
            Site.Sql("INSERT INTO tblItem (Item_Name, Item_HSN_Code) VALUES (@n, '7113')", "@n", item);
            // Count returns the item's id here, not a row count. It is turned into a string
            // because the body sends every field as text.
            string itemId = Site.Count("SELECT Item_Id FROM tblItem WHERE Item_Name = @n", "@n", item).ToString();
            // A successful save answers with an empty string.
            Assert.Equal("", (string)Site.Post("api/" + save, Doc(name, date, itemId, t1, t2)));

            JToken inRange = FindByName(fetch, name, "2024-03-15", "2024-03-15");
            Assert.NotNull(inRange);
            // A range that starts the day after the document date must not list it.
            Assert.Null(FindByName(fetch, name, "2024-03-16", "2024-04-15"));
            // The id from the range fetch selects exactly one header when the dates are empty.
            JToken h = Assert.Single(Fetch(fetch, (string)inRange["ID"], "", ""));

            // Whatever form the date was sent in, the site writes it back in en-GB form, so both
            // dates are parsed with GB.
            Assert.Equal(new DateTime(2024, 3, 15), DateTime.Parse((string)h["OrderDate"], GB));
            Assert.Equal(new DateTime(2024, 3, 20), DateTime.Parse((string)h["DeliveryDate"], GB));
            Assert.Equal(("12 Market Road", "7", "4", "2"), ((string)h["Address"], (string)h["DebitAcc"], (string)h["Staff"], (string)h["CreateUid"]));
            // The order number and the invoice number both come back equal to the header's own id.
            Assert.Equal(((string)h["ID"], (string)h["ID"]), ((string)h["ONo"], (string)h["InvoiceNo"]));
            Assert.Equal(new[] { 3m, 1.5m, 150.75m, 27.09m, 176.09m, 100m, 50m, 0m, 26.09m },
                new[] { "TotalQty", "Discount", "GrossAmt", "TaxAmt", "NetAmt", "Cash", "CCAmt", "ChqAmt", "Balance" }.Select(c => Num(h[c])));

            // The lines keep the order in which they were sent.
            Assert.Equal(new[] { t1, t2 }, Tags(h));
            JToken l2 = h["OrderDetail"][1];
            Assert.Equal((string)h["ID"], (string)l2["OrderID"]);
            Assert.Equal((itemId, item, "7113", (string)h["ID"]), ((string)l2["ItemId"], (string)l2["ItemName"], (string)l2["HSN"], (string)l2["ONo"]));
            // 100.5 is 50.25 times the quantity of 2, as built in Doc.
            Assert.Equal(new[] { 2m, 50.25m, 100.5m, 59.3m }, new[] { "Qty", "Rate", "TaxableValue", "TotalAmount" }.Select(c => Num(l2[c])));
        }

        [Fact]
        public void DocumentWithoutLinesIsRefusedAndLeavesNoHeader()
        {
            // Every kind is sent a body with no tags, which means no lines at all.
            foreach (object[] kind in Kinds)
            {
                string name = Site.Unique("NoLines");
                // The save must be refused with this message, and the header must not stay saved.
                Assert.Equal("Order Deail Not Found", Site.Refused("api/" + kind[0], Doc(name, "2024-03-15", "2")));
                Assert.Null(FindByName((string)kind[1], name, "2024-03-15", "2024-03-15"));
            }
        }

        [Fact]
        public void PurchaseReturnAndSaleReturnLinesStayUnderTheirOwnHeaders()
        {
            // Both documents share one date, so each range fetch sees both kinds' rows in the same
            // day.
            string pr = Site.Unique("PR"), sr = Site.Unique("SR");
            string[] prTags = { Site.Unique("P"), Site.Unique("P") }, srTags = { Site.Unique("S"), Site.Unique("S") };
            Site.Post("api/PurReturn/SavePurReturn", Doc(pr, "2024-03-15", "2", prTags));
            Site.Post("api/SaleReturn/SaveSaleReturn", Doc(sr, "2024-03-15", "2", srTags));

            JToken prDoc = FindByName("PurReturn/fetchPurReturn", pr, "2024-03-15", "2024-03-15");
            JToken srDoc = FindByName("SaleReturn/fetchSRDetail", sr, "2024-03-15", "2024-03-15");
            Assert.Equal(prTags, Tags(prDoc));
            Assert.Equal(srTags, Tags(srDoc));
            // neither kind answers for the other's id
            Assert.Empty(Fetch("PurReturn/fetchPurReturn", (string)srDoc["ID"], "", ""));
            Assert.Empty(Fetch("SaleReturn/fetchSRDetail", (string)prDoc["ID"], "", ""));
        }
    }
}
