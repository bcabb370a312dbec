/*
 * Drives the brand endpoints through the running host and checks the results against the database.
 * A save with an empty BrandId adds a brand, and a save with an existing BrandId rewrites that
 * brand. A fetch with an empty BrandId lists every brand, while a fetch with an id returns just
 * that one. Find reads the full list and picks a row by name, so brand names come from Site.Unique
 * to keep each test's rows apart. The last test sends a save with no BrandName and expects the
 * refusal text to name that column.
 */
using System.Linq;
using eStockApp_BLL.Dal;
using eStockApp_BLL.Model;
using Newtonsoft.Json.Linq;
using Xunit;

namespace eStockApp.Tests
{
    public class BrandTests
    {
        /// <summary>
        /// Returns null when no brand has the name, which the delete checks rely on.
        /// </summary>
        private static JToken Find(string name)
        {
            return Site.Post("api/Brand/fetchBrand", new { BrandId = "" }).FirstOrDefault(b => (string)b["BrandName"] == name);
        }

        [Fact]
        public void BrandsAreSavedFetchedUpdatedAndDeleted()
        {
            string first = Site.Unique("Gold"), second = Site.Unique("Silver");
            // A successful SaveBrand answers an empty string.
            Assert.Equal("", (string)Site.Post("api/Brand/SaveBrand", new { BrandId = "", BrandName = first, Description = "22K" }));
            Site.Post("api/Brand/SaveBrand", new { BrandId = "", BrandName = second, Description = "925" });
            string firstId = (string)Find(first)["BrandId"], secondId = (string)Find(second)["BrandId"];
            Assert.NotEqual(firstId, secondId);

            JArray one = (JArray)Site.Post("api/Brand/fetchBrand", new { BrandId = firstId });
            Assert.Equal(first, (string)one.Single()["BrandName"]);
            Assert.Equal("22K", (string)one.Single()["Description"]);

            Site.Post("api/Brand/SaveBrand", new { BrandId = secondId, BrandName = second, Description = "Sterling" });
            Assert.Equal("Sterling", (string)Find(second)["Description"]);

            Site.Post("api/Brand/DeleteBrand", new { BrandId = firstId });
            Assert.Null(Find(first));
            Assert.NotNull(Find(second));
            // Exactly one row after the update shows that a save with BrandId set changed the row
            // in place and added none.
            Assert.Equal(1, Site.Count("SELECT COUNT(*) FROM tblBrand WHERE BrandName = @n", "@n", second));
        }

        [Fact]
        public void CustomerDalDeletesABrand()
        {
            string name = Site.Unique("Platinum");
            Site.Post("api/Brand/SaveBrand", new { BrandId = "", BrandName = name, Description = "" });
            string id = (string)Find(name)["BrandId"];
            // Goes straight to dalCustomer.DeleteBrand rather than the endpoint, which also
            // answers an empty string on success.
            Assert.Equal("", new dalCustomer().DeleteBrand(new clsBrand { BrandId = id }));
            Assert.Null(Find(name));
        }

        [Fact]
        public void ADatabaseErrorAnswers417WithItsMessage()
        {
            Assert.Contains("BrandName", Site.Refused("api/Brand/SaveBrand", new { BrandId = "" }));
        }
    }
}
