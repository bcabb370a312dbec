/*
 * Checks sign-in three ways: users and retailers through the web API, and admins by calling
 * dalUser directly; it also reads back the company record. Each login test first passes the
 * correct password, then wrong input, which must give an empty result rather than an error.
 */
using System.Data;
using System.Linq;
using eStockApp_BLL.Dal;
using eStockApp_BLL.Model;
using Newtonsoft.Json.Linq;
using Xunit;

namespace eStockApp.Tests
{
    /// <summary>Signs in with the seed logins of 04_Users.sql.</summary>
    public class UserTests
    {
        [Fact]
        public void UserLoginReturnsTheUserOnlyForTheRightPassword()
        {
            // A match comes back as a one-element JSON array, and Assert.Single fails if there are
            // zero rows or several.
            JToken user = Assert.Single((JArray)Site.Post("api/User/fetchUser_Validate", new { username = "admin", password = "admin123" }));
            Assert.Equal("admin", (string)user["username"]);
            Assert.Equal(1, (int)user["userid"]);
            Assert.Equal(1, (int)user["CompanyId"]);
            Assert.Equal(1, (int)user["BranchId"]);

            // Only the case of one letter differs, so the empty array shows the password
            // comparison is case-sensitive. The next call covers an unknown username.
            Assert.Empty((JArray)Site.Post("api/User/fetchUser_Validate", new { username = "admin", password = "Admin123" }));
            Assert.Empty((JArray)Site.Post("api/User/fetchUser_Validate", new { username = "nobody", password = "admin123" }));
        }

        [Fact]
        public void RetailerLoginReturnsTheRetailerOnlyForTheRightPassword()
        {
            JToken retailer = Assert.Single((JArray)Site.Post("api/RetailerLogin/ValidateRetailer", new { LoginID = "RET001", Password = "ret123" }));
            Assert.Equal("RET001", (string)retailer["RetailerID"]);
            Assert.Equal("RET001", (string)retailer["LoginID"]);

            Assert.Empty((JArray)Site.Post("api/RetailerLogin/ValidateRetailer", new { LoginID = "RET001", Password = "RET123" }));
        }

        [Fact]
        public void AdminLoginThroughTheBllReturnsTheAdminOnlyForTheRightPassword()
        {
            // This path skips HTTP and reads the returned DataTable, whose UserID column holds the
            // login name rather than a number.
            DataTable admin = new dalUser().ValidateAdminUser(new clsUser { username = "admin", password = "admin123" });
            Assert.Equal("admin", Assert.Single(admin.Rows.Cast<DataRow>())["UserID"]);

            Assert.Empty(new dalUser().ValidateAdminUser(new clsUser { username = "admin", password = "wrong" }).Rows);
        }

        [Fact]
        public void CompanyDetailsComeBack()
        {
            JToken company = Assert.Single((JArray)Site.Post("api/User/fetchCompanyDetail", new { }));
            Assert.Equal(1, (int)company["CompanyId"]);
            Assert.Equal("Sample Gold House", (string)company["CompanyName"]);
            Assert.Equal("27AAAAA0000A1Z5", (string)company["GSTIN"]);
        }
    }
}
