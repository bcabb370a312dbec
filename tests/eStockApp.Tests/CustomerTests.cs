/*
 * Exercises the customer endpoints and the customer DAL against the running host and its database.
 * The tests cover plain customer saves and updates, profile saves with base64 scans, OTP issue and
 * validation read back from the SMS log, a multipart personal-detail upload, and kitty membership
 * with its passbook and daily balance. Every test makes its own rows, with names from Site.Unique
 * and random mobiles from NewMobile, so lookups by name or mobile find only that test's rows. The
 * helpers read ids back by listing rather than from save answers, because SaveCustomer answers an
 * empty string.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using eStockApp_BLL.Dal;
using eStockApp_BLL.Model;
using Newtonsoft.Json.Linq;
using Xunit;

namespace eStockApp.Tests
{
    public class CustomerTests
    {
        /// <summary>
        /// Shared by every call to NewMobile. Random is not safe for concurrent use, so each draw
        /// takes a lock on it.
        /// </summary>
        private static readonly Random Rnd = new Random();

        private static string NewMobile()
        {
            // Next excludes its upper bound, so the result is "9" followed by nine digits from
            // 100000000 to 999999998, ten characters in all, for example "9" + 123456789 =
            // "9123456789".
            lock (Rnd) { return "9" + Rnd.Next(100000000, 999999999); }
        }

        private static JToken FindCustomer(string field, string value)
        {
            // An empty Cid lists all customers. Single throws on no match or on several matches,
            // so the value looked up must be unique to the test.
            return Site.Post("api/Customer/fetchCustomer", new { Cid = "" }).Single(c => (string)c[field] == value);
        }

        private static JToken Detail(string cid)
        {
            return ((JArray)Site.Post("api/Customer/fetchCustomerDetail", new { Cid = cid })).Single();
        }

        /// <summary>
        /// Inserts a customer with a fixed address (Cid empty) and returns the new Cid, found again
        /// by its unique name.
        /// </summary>
        private static string NewCustomer(string name, string mobile)
        {
            Site.Post("api/Customer/SaveCustomer", new { Cid = "", Cname = name, Add1 = "12 MG Road", Add2 = "Near Bank", Add3 = "Camp", City = "Pune", State = "Maharashtra", Pincode = "411001", Mobile = mobile, Iscanc = "N" });
            return (string)FindCustomer("Cname", name)["Cid"];
        }

        [Fact]
        public void CustomersAreSavedUpdatedAndFetchedEachWay()
        {
            string first = Site.Unique("Asha"), second = Site.Unique("Vikram"), mobile = NewMobile();
            // This save leaves out Add2, Add3 and Iscanc, yet the check below still reads Iscanc
            // as "N" for the stored row.
            Assert.Equal("", (string)Site.Post("api/Customer/SaveCustomer", new { Cid = "", Cname = first, Add1 = "1 Lake View", City = "Nagpur", State = "Maharashtra", Pincode = "440001", Mobile = mobile }));
            string secondId = NewCustomer(second, NewMobile());
            JToken one = FindCustomer("Cname", first);
            Assert.NotEqual(secondId, (string)one["Cid"]);
            Assert.Equal(mobile, (string)one["Mobile"]);
            Assert.Equal("N", (string)one["Iscanc"]);

            JToken byId = ((JArray)Site.Post("api/Customer/fetchCustomer", new { Cid = secondId })).Single();
            Assert.Equal(second, (string)byId["Cname"]);
            Assert.Equal("Near Bank", (string)byId["Add2"]);

            // Cid set: the same customer is updated, and Iscanc "Y" marks it cancelled.
            Site.Post("api/Customer/SaveCustomer", new { Cid = secondId, Cname = second, Add1 = "9 Hill Road", City = "Mumbai", State = "Maharashtra", Pincode = "400001", Mobile = "9000000000", Iscanc = "Y" });
            // fetchCustomerDetail takes the Cid and answers a one-row array.
            JToken detail = Detail(secondId);
            Assert.Equal("9 Hill Road", (string)detail["Add1"]);
            Assert.Equal("Mumbai", (string)detail["City"]);
            Assert.Equal("Y", (string)detail["Iscanc"]);
            // The update left Add2 out, so it is stored as null rather than kept. Profile images
            // behave differently below.
            Assert.Equal(JTokenType.Null, detail["Add2"].Type);
            // A single row for the name shows the save with Cid set updated the row and did not
            // insert another.
            Assert.Equal(1, Site.Count("SELECT COUNT(*) FROM tblCustomer WHERE Cname = @n", "@n", second));
        }

        [Fact]
        public void ProfilesAreSavedThroughTheDalWithARelationFromTheList()
        {
            JArray relations = (JArray)Site.Post("api/Customer/fetchRelation", new { });
            // The relation id is looked up by its name in the fetched list, not assumed.
            string wife = (string)relations.Single(r => (string)r["RelationName"] == "Wife")["RelationID"];
            Assert.Contains(relations, r => (string)r["RelationName"] == "Father");

            string name = Site.Unique("Meera"), mobile = NewMobile(), cid = NewCustomer(name, mobile);
            // The scans are base64 strings, and the checks below compare them back exactly as
            // sent.
            string pan = Convert.ToBase64String(Encoding.UTF8.GetBytes("pan card scan")), aadhaar = Convert.ToBase64String(Encoding.UTF8.GetBytes("aadhaar scan"));
            var profile = new clsCustomer { Cid = cid, Cname = name, Add1 = "4 Park Street", City = "Pune", State = "Maharashtra", Pincode = "411002", Mobile = mobile, PanNo = "ABCDE1234F", AAdhaarNo = "123412341234", PanCardImage = pan, AadhaarCardImage = aadhaar, NomineeName = "Raj", RelationID = wife, Email = "meera@example.com" };
            // SaveCustomer_Profiles answers an empty string on success.
            Assert.Equal("", new dalCustomer().SaveCustomer_Profiles(profile));
            JToken detail = Detail(cid);
            Assert.Equal("ABCDE1234F", (string)detail["PanNo"]);
            Assert.Equal("123412341234", (string)detail["AAdhaarNo"]);
            Assert.Equal(pan, (string)detail["PanCardImage"]);
            Assert.Equal(aadhaar, (string)detail["AadhaarCardImage"]);
            Assert.Equal("Raj", (string)detail["NomineeName"]);
            // The detail row gives the relation's name resolved from the saved RelationID.
            Assert.Equal("Wife", (string)detail["RelationName"]);
            Assert.Equal("meera@example.com", (string)detail["Email"]);
            // The profile save also writes the address fields, not only the identity fields.
            Assert.Equal("4 Park Street", (string)detail["Add1"]);

            // A later save without images changes the fields and keeps the stored scans.
            profile.PanCardImage = profile.AadhaarCardImage = null;
            profile.Email = "meera@example.org";
            new dalCustomer().SaveCustomer_Profiles(profile);
            detail = Detail(cid);
            Assert.Equal("meera@example.org", (string)detail["Email"]);
            Assert.Equal(pan, (string)detail["PanCardImage"]);
        }

        [Fact]
        public void OtpIsTextedAndOnlyItsCodeValidatesOnceWithinFiveMinutes()
        {
            string mobile = NewMobile(), other = "+91" + NewMobile();
            // CustomerOTP answers the generated code in its response as well as texting it.
            string otp = (string)((JArray)Site.Post("api/Customer/CustomerOTP", new { Mobile = mobile })).Single()["OTP"];
            Assert.Matches("^[0-9]{6}$", otp);
            // Texts are written to sms.log in the host's run folder, so the test reads the sent
            // message there.
            string sent = File.ReadAllText(Path.Combine(Site.RunFolder, "sms.log"));
            Assert.Contains(mobile + " OTP for signing up with Demo Store is " + otp + " valid for next 5 mins. Do not share with anyone. Demo Store", sent);

            // Picks a six-digit code that surely differs from the real one.
            string wrong = otp == "000000" ? "111111" : "000000";
            Assert.Empty(Site.Post("api/Customer/CustomerOTP_Validate", new { Mobile = mobile, OTP = wrong }));
            // The right code with a different number is refused, so a code is tied to its mobile.
            Assert.Empty(Site.Post("api/Customer/CustomerOTP_Validate", new { Mobile = other, OTP = otp }));
            // A Cid is passed, yet the answer's Cid is null for this number, which belongs to no
            // customer.
            JToken ok = ((JArray)Site.Post("api/Customer/CustomerOTP_Validate", new { Cid = "1", Mobile = mobile, OTP = otp })).Single();
            Assert.Equal(mobile, (string)ok["Mobile"]);
            Assert.Equal(JTokenType.Null, ok["Cid"].Type);
            // The same code fails a second time, so a code validates only once.
            Assert.Empty(Site.Post("api/Customer/CustomerOTP_Validate", new { Mobile = mobile, OTP = otp }));

            // A code older than five minutes no longer validates. A number with its country code is texted as written.
            otp = (string)Site.Post("api/Customer/CustomerOTP", new { Mobile = other })[0]["OTP"];
            Assert.Contains(other + " OTP for signing up with Demo Store is " + otp, File.ReadAllText(Path.Combine(Site.RunFolder, "sms.log")));
            // Backdates the stored code by six minutes, past the five-minute window, without
            // waiting.
            Site.Sql("UPDATE tblCustomerOTP SET CreatedAt = NOW() - INTERVAL 6 MINUTE WHERE Mobile = @m", "@m", other);
            Assert.Empty(Site.Post("api/Customer/CustomerOTP_Validate", new { Mobile = other, OTP = otp }));

            // An empty mobile is refused, and the refusal text names the Mobile field.
            Assert.Contains("Mobile", Site.Refused("api/Customer/CustomerOTP", new { Mobile = "" }));
        }

        [Fact]
        public void PersonalDetailUploadStoresTheFieldsAndThePhoto()
        {
            string mobile = NewMobile(), surname = Site.Unique("Patil");
            // Arbitrary bytes. They only have to come back unchanged, as base64, in the Photo
            // column.
            byte[] photo = { 0xFF, 0xD8, 0xFF, 0xE0, 1, 2, 3, 250, 0, 7 };
            var form = new MultipartFormDataContent();
            // Each field goes as its own form part. ID "0" makes the upload insert a new customer.
            foreach (var f in new[] { ("ID", "0"), ("E_Code", "11"), ("Staff_Code", "5"), ("Customer_Code", "301"), ("First_Name", "Sunil"), ("O_Name", "R"), ("Surname", surname), ("Address", "7 Temple Lane"), ("Area", "Kothrud"), ("Place", "Pune"), ("State_Code", "27"), ("Tell", "0202545"), ("Mobile", mobile), ("Whatsapp_No", mobile), ("Disable", "False"), ("Excutive_Photo", "1") })
            {
                form.Add(new StringContent(f.Item2), f.Item1);
            }
            form.Add(new ByteArrayContent(photo), "Photo", "face.jpg");
            // Blocks on the async call. The status alone shows the upload was accepted.
            HttpResponseMessage answer = Site.Http.PostAsync("api/Kitty_Android/SaveCustomerKitty_PersonalDetail", form).Result;
            Assert.Equal(HttpStatusCode.OK, answer.StatusCode);

            string cid = (string)FindCustomer("Mobile", mobile)["Cid"];
            JToken d = Detail(cid);
            // Cname is built from First_Name, O_Name and Surname joined by single spaces.
            Assert.Equal("Sunil R " + surname, (string)d["Cname"]);
            Assert.Equal(surname, (string)d["Surname"]);
            Assert.Equal("7 Temple Lane", (string)d["Address"]);
            Assert.Equal("Kothrud", (string)d["Area"]);
            // State_Code and Customer_Code are sent as text but come back as numbers, and the
            // "False" string comes back as a boolean.
            Assert.Equal(27, (int)d["State_Code"]);
            Assert.Equal(301, (int)d["Customer_Code"]);
            Assert.Equal("0202545", (string)d["Tell"]);
            Assert.False((bool)d["Disable"]);
            Assert.Equal(Convert.ToBase64String(photo), (string)d["Photo"]);

            // ID = Cid updates that customer; without a new photo the stored one stays.
            form = new MultipartFormDataContent();
            // This form leaves out O_Name and the photo part, and it sets Disable to "True".
            foreach (var f in new[] { ("ID", cid), ("First_Name", "Anil"), ("Surname", surname), ("Area", "Baner"), ("Mobile", mobile), ("State_Code", "27"), ("Disable", "True") })
            {
                form.Add(new StringContent(f.Item2), f.Item1);
            }
            Assert.Equal(HttpStatusCode.OK, Site.Http.PostAsync("api/Kitty_Android/SaveCustomerKitty_PersonalDetail", form).Result.StatusCode);
            d = Detail(cid);
            Assert.Equal("Baner", (string)d["Area"]);
            Assert.True((bool)d["Disable"]);
            Assert.Equal(Convert.ToBase64String(photo), (string)d["Photo"]);
            // One row for the mobile shows the update reused the customer rather than adding one.
            Assert.Equal(1, Site.Count("SELECT COUNT(*) FROM tblCustomer WHERE Mobile = @m", "@m", mobile));
            // With O_Name missing, Cname has only one space between first name and surname.
            Assert.Equal("Anil " + surname, (string)FindCustomer("Mobile", mobile)["Cname"]);
        }

        /// <summary>
        /// Posts one kitty payment with an empty id. Months lists one entry per month paid, and
        /// bank is the single payment-mode entry. An empty member means the payment names no member
        /// row.
        /// </summary>
        private static void Pay(string kid, string cid, string member, string date, string amount, object[] months, object bank)
        {
            Site.Post("api/KittyPayment/SaveData", new { id = "", Kittyid = kid, Customerid = cid, PartyKittyId = member, Date = date, Amount = amount, KittyPayment = months, KittyBank = new[] { bank } });
        }

        [Fact]
        public void KittyMembersPassbookAndDailyBalanceFollowThePayments()
        {
            string kitty = Site.Unique("Gold11-");
            // Twelve monthly installments of 1000 make the total value of 12000.
            Site.Post("api/KittyMaster/SaveKittyMaster", new { KId = "", KittyName = kitty, SDate = "2024-01-01", EDate = "2024-12-01", Duration = "12", Installment = "1000", TValue = "12000" });
            // The new kitty's KId is read back by its unique name.
            string kid = (string)Site.Post("api/KittyMaster/fetchKittyMaster", new { KId = "" }).Single(k => (string)k["KittyName"] == kitty)["KId"];
            string nameA = Site.Unique("Kavya"), nameB = Site.Unique("Rohan"), codeA = Site.Unique("A"), codeB = Site.Unique("B");
            string a = NewCustomer(nameA, NewMobile()), b = NewCustomer(nameB, NewMobile());
            // kittyName carries the kitty's id, not its name, and each member gets its own code.
            Site.Post("api/KittyMain/SaveKittyMain", new { ID = kid, kittyName = kid, SDate = "2024-01-01", EDate = "2024-12-01", KittyMain = new[] { new { Party = nameA, PartyID = a, Value = "12000", Code = codeA }, new { Party = nameB, PartyID = b, Value = "12000", Code = codeB } } });

            // fetchKittyCustomer takes the kitty id in its Cid field and answers one row per
            // member.
            JArray members = (JArray)Site.Post("api/Customer/fetchKittyCustomer", new { Cid = kid });
            // Ordering by name pairs each code with its member, relying on A's name prefix sorting
            // before B's.
            Assert.Equal(new[] { codeA, codeB }, members.OrderBy(m => (string)m["Cname"]).Select(m => (string)m["Code"]));
            JToken memberA = members.Single(m => (string)m["Cid"] == a);
            Assert.Equal(nameA, (string)memberA["Cname"]);
            Assert.Equal("12 MG Road", (string)memberA["Add1"]);
            Assert.Equal(kitty, (string)memberA["KittyName"]);

            // Only this payment names A's member row. The next one for A leaves the member empty.
            Pay(kid, a, (string)memberA["ID"], "2024-01-05", "1000", new object[] { new { Month = "1", Amount = "1000", Remarks = "Jan" } }, new { PaymentType = "Cash", RefNo = "", Amt = "1000" });
            Pay(kid, a, "", "2024-02-05", "2000", new object[] { new { Month = "2", Amount = "1000" }, new { Month = "3", Amount = "1000" } }, new { PaymentType = "Online", RefNo = "TXN77", Amt = "2000" });
            Pay(kid, b, "", "2024-02-05", "1000", new object[] { new { Month = "1", Amount = "1000" } }, new { PaymentType = "Cash", RefNo = "", Amt = "1000" });

            // A's passbook under codeA holds both of A's payments, including the one with no
            // member row. Months paid together read as "2,3", and Balance runs 1000 then 1000 +
            // 2000 = 3000.
            JArray book = (JArray)Site.Post("api/Customer/fetchPassbook", new { PartyID = a, Code = codeA });
            Assert.Equal(new[] { "2024-01-05", "2024-02-05" }, book.Select(r => (string)r["Date"]));
            Assert.Equal(new[] { "1", "2,3" }, book.Select(r => (string)r["Month"]));
            Assert.Equal(new[] { 1000m, 2000m }, book.Select(r => (decimal)r["Amount"]));
            Assert.Equal(new[] { 1000m, 3000m }, book.Select(r => (decimal)r["Balance"]));
            Assert.Equal("TXN77", (string)book[1]["RefNo"]);
            Assert.Equal("Online", (string)book[1]["PaymentType"]);
            Assert.Equal("", (string)book[0]["RefNo"]);
            // A's payments do not show under B's code.
            Assert.Empty(Site.Post("api/Customer/fetchPassbook", new { PartyID = a, Code = codeB }));
            // A second code of A: the payment naming no member row stays with A's first code.
            string codeA2 = Site.Unique("A");
            Site.Post("api/KittyMain/SaveKittyMain_Android", new { kittyName = kid, Party = nameA, PartyID = a, Value = "12000", Code = codeA2 });
            Assert.Empty(Site.Post("api/Customer/fetchPassbook", new { PartyID = a, Code = codeA2 }));
            Assert.Equal(2, ((JArray)Site.Post("api/Customer/fetchPassbook", new { PartyID = a, Code = codeA })).Count);

            // On 2024-02-05 the opening balance is the 1000 paid on 2024-01-05. Received is A's
            // 2000 plus B's 1000, which makes 3000, and closing is 1000 + 3000 = 4000.
            JToken day = ((JArray)Site.Post("api/Customer/fetchDailyBalance", new { Date = "2024-02-05", KId = kid })).Single();
            Assert.Equal(1000m, (decimal)day["OpeningBalance"]);
            Assert.Equal(3000m, (decimal)day["Received"]);
            Assert.Equal(4000m, (decimal)day["ClosingBalance"]);
            // A dd/MM/yyyy date is accepted too. Nothing was paid on 20 January, so received is 0
            // and the closing balance is the 1000 from 5 January.
            day = ((JArray)Site.Post("api/Customer/fetchDailyBalance", new { Date = "20/01/2024", KId = kid })).Single();
            Assert.Equal(0m, (decimal)day["Received"]);
            Assert.Equal(1000m, (decimal)day["ClosingBalance"]);
        }
    }
}
