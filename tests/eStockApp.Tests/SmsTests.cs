/*
 * Posts an empty body to the SMS test endpoint, expects HTTP 200, then checks the run folder's
 * sms.log for the recipient number followed by the registration text.
 */
using System.IO;
using Xunit;

namespace eStockApp.Tests
{
    public class SmsTests
    {
        [Fact]
        public void TestSmsReachesTheGateway()
        {
            var (status, _) = Site.Send("api/User/TestSMS", new { });
            Assert.Equal(System.Net.HttpStatusCode.OK, status);
            string sent = File.ReadAllText(Path.Combine(Site.RunFolder, "sms.log"));
            Assert.Contains("9000000001 Thank you for your successful registration! You're now enrolled in our exclusive jewellery purchase plan at Sample Gold House.\r\nHappy shopping!", sent);
        }
    }
}
