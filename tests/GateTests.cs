/*
 * Requests each protected page over HTTP and expects a 302 that points to the licence page, then
 * checks that the licence page itself renders.
 */
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Xunit;

namespace BraveNix.Tests
{
    public class GateTests
    {
        [Fact]
        public async Task ProtectedPagesGoToLicenseWithoutALicenceFile()
        {
            // Redirects are not followed, so the 302 and its Location header stay visible.
            using (HttpClient client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false }))
            {
                foreach (string page in new[] { "Menu/Index", "Mikro/Index", "Mesaj/Index?mesaj=x" })
                {
                    HttpResponseMessage response = await client.GetAsync(App.Url + page);
                    Assert.Equal(HttpStatusCode.Found, response.StatusCode);
                    Assert.Equal("/Setup/License", response.Headers.Location.OriginalString);
                }
                Assert.Contains("<h1>Lisans</h1>", await client.GetStringAsync(App.Url + "Setup/License"));
            }
        }
    }
}
