/*
 * Tests item handling through the host. JSON saves are checked through the search, detail,
 * list-all, fatchItem and delete endpoints. A multipart admin upload stores its file under
 * Images/Item and records the path that serves it. NewItem builds the JSON body with Item_Id 0 and
 * an empty operation, and Upload builds the multipart form. Item names and codes come from
 * Site.Unique, so a search by name or code finds only the test's own items.
 */
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using Xunit;

namespace eStockApp.Tests
{
    public class ItemTests
    {
        private static object NewItem(string name, string code)
        {
            return new
            {
                Item_Id = 0, Item_Nature = "Gold", Item_Name = name, Item_Code = code, Item_Cat_Id = 3,
                Item_Brand_Id = 4, Item_Qty = 2, Item_Sale_Price = 1250.50m, Item_MRP = 1300m, Item_UOM_Id = 5,
                Item_Tax_Id = 6, Item_HSN_Code = "7113", User_Id = 1, operation = ""
            };
        }

        /// <summary>
        /// Barcode matches an item's code. ItemName matches by name text, and either may be left
        /// empty.
        /// </summary>
        private static JArray Search(string barcode, string name)
        {
            return (JArray)Site.Post("api/Item/FetchItem_Search", new { Barcode = barcode, ItemName = name });
        }

        [Fact]
        public void SavedItemsAreFoundBySearchDetailAllAndFatchItemUntilDeleted()
        {
            string tag = Site.Unique("Ring");
            Site.Post("api/Item/SaveItem", NewItem(tag + " one", tag + "A"));
            Site.Post("api/Item/SaveItem", NewItem(tag + " two", tag + "B"));

            // A name search on the shared prefix returns both items, in the order they were saved.
            JArray byName = Search("", tag);
            Assert.Equal(new[] { tag + " one", tag + " two" }, byName.Select(r => (string)r["ItemName"]));
            // A barcode search returns only the item whose Item_Code matches. Category, brand, UOM
            // and tax ids come back as sent.
            JToken one = Assert.Single(Search(tag + "A", ""));
            Assert.Equal(tag + "A", (string)one["Barcode"]);
            Assert.Equal(1250.50m, (decimal)one["Item_Sale_Price"]);
            Assert.Equal(new[] { 3, 4, 5, 6 }, new[] { "Item_Cat_Id", "Item_Brand_Id", "Item_UOM_Id", "Item_Tax_Id" }.Select(c => (int)one[c]));

            // The search row carries the id as a string. fatchItem below needs it as an int.
            string id = (string)one["id"];
            JToken detail = Assert.Single((JArray)Site.Post("api/Item/FetchItem_Detail", new { id }));
            Assert.Equal(tag + " one", (string)detail["Item_Name"]);

            var all = ((JArray)Site.Post("api/Item/FetchItem_All", new { })).Select(r => (string)r["ItemName"]).ToList();
            Assert.Contains(tag + " one", all);
            Assert.Contains(tag + " two", all);

            JToken fetched = Assert.Single((JArray)Site.Post("api/Item/fatchItem", new { Item_Id = int.Parse(id) }));
            Assert.Equal(tag + "A", (string)fetched["Item_Code"]);
            // Item_Id 0 makes fatchItem list every item.
            var every = ((JArray)Site.Post("api/Item/fatchItem", new { Item_Id = 0 })).Select(r => (string)r["Item_Code"]).ToList();
            Assert.Contains(tag + "A", every);
            Assert.Contains(tag + "B", every);

            Site.Post("api/Item/DeleteItem", new { Item_Id = int.Parse(id) });
            // After the delete, the name search finds only the other item, and the detail lookup
            // finds nothing.
            Assert.Equal(new[] { tag + " two" }, Search("", tag).Select(r => (string)r["ItemName"]));
            Assert.Empty((JArray)Site.Post("api/Item/FetchItem_Detail", new { id }));
        }

        /// <summary>
        /// Posts the admin upload form. The defaults, id 0 and "insert", add a new item. A file
        /// part is added only when image is not null.
        /// </summary>
        private static HttpResponseMessage Upload(string name, string code, byte[] image, string fileName, int id = 0, string operation = "insert")
        {
            var form = new MultipartFormDataContent();
            form.Add(new StringContent("Gold"), "Item_Nature");
            form.Add(new StringContent(id.ToString()), "Item_Id");
            form.Add(new StringContent(name), "Item_Name");
            form.Add(new StringContent(code), "Item_Code");
            form.Add(new StringContent("3"), "Item_Cat_Id");
            form.Add(new StringContent("999.75"), "Item_Sale_Price");
            form.Add(new StringContent(operation), "operation");
            if (image != null)
            {
                form.Add(new ByteArrayContent(image), "file", fileName);
            }
            return Site.Http.PostAsync("api/Item/SaveItem_Image_Admin", form).Result;
        }

        [Fact]
        public void UploadedImageLandsInImagesItemAndIsKeptWhenTheFormSendsNone()
        {
            string tag = Site.Unique("Bangle");
            // A unique file name lets the test find its own stored file.
            string fileName = Site.Unique("pic") + ".png";
            byte[] image = { 0x89, 0x50, 0x4E, 0x47, 1, 2, 3, 4, 5 };
            HttpResponseMessage response = Upload(tag, tag, image, fileName);
            // On failure, the response body is shown as the assertion message.
            Assert.True(response.StatusCode == HttpStatusCode.OK, response.Content.ReadAsStringAsync().Result);

            JToken row = Assert.Single(Search(tag, ""));
            Assert.Equal(999.75m, (decimal)row["Item_Sale_Price"]);
            string stored = (string)row["Image"];
            Assert.StartsWith("Adminapi/Images/Item/", stored);
            // The stored name ends with the uploaded file name plus ".jpeg" and may carry
            // something before it.
            string name = stored.Substring("Adminapi/Images/Item/".Length);
            Assert.EndsWith(fileName + ".jpeg", name);
            // The file is saved with its bytes unchanged in Images/Item, under the controllers
            // folder next to the run folder.
            Assert.Equal(image, File.ReadAllBytes(Path.Combine(Site.RunFolder, "..", "002_eStockAppAPIControllers", "Images", "Item", name)));
            // The stored path is also served over HTTP, returning the same bytes.
            Assert.Equal(image, Site.Http.GetByteArrayAsync(stored).Result);

            // An update without a file keeps the stored image.
            response = Upload(tag + " wide", tag, null, null, (int)row["Item_Id"], "update");
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            row = Assert.Single(Search(tag, ""));
            Assert.Equal(tag + " wide", (string)row["Item_Name"]);
            Assert.Equal(stored, (string)row["Image"]);
        }
    }
}
