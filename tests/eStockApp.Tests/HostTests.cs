/*
 * Checks the host itself: the home page renders, the banner test endpoint answers a number, and a
 * CORS preflight to a POST route gets the allow headers.
 */
using System.Net.Http;
using Xunit;

namespace eStockApp.Tests
{
    public class HostTests
    {
        [Fact]
        public void HomePageShowsItsTitle()
        {
            string page = Site.Http.GetStringAsync("").Result;
            Assert.Contains("Home Page", page);
        }

        [Fact]
        public void BannerTestAnswersItsNumber()
        {
            string number = (string)Site.Post("api/Banner/test", new { });
            // The answer is a string of seven zeros followed by one or more digits.
            Assert.Matches("^0000000[0-9]+$", number);
        }

        [Fact]
        public void PreflightToARoutedPostGetsTheCorsHeaders()
        {
            // An OPTIONS request carrying Origin and the requested method and headers, as a
            // browser sends before a cross-origin POST.
            var request = new HttpRequestMessage(HttpMethod.Options, "api/Brand/fetchBrand");
            request.Headers.Add("Origin", "http://client.example");
            request.Headers.Add("Access-Control-Request-Method", "POST");
            request.Headers.Add("Access-Control-Request-Headers", "content-type");
            HttpResponseMessage response = Site.Http.SendAsync(request).Result;
            // Any origin is allowed, and POST is the only method granted.
            Assert.Equal("*", string.Join(",", response.Headers.GetValues("Access-Control-Allow-Origin")));
            Assert.Equal("POST", string.Join(",", response.Headers.GetValues("Access-Control-Allow-Methods")));
        }
    }
}
