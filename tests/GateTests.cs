using System.Net;
using System.Net.Http;
using Xunit;

namespace BraveNix.Tests
{
    public class GateTests
    {
        [Fact]
        public void ProtectedPagesGoToLicenseWithoutALicenceFile()
        {
            using (HttpClient client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false }))
            {
                foreach (string page in new[] { "Menu/Index", "Mikro/Index", "Mesaj/Index?mesaj=x" })
                {
                    HttpResponseMessage response = client.GetAsync(App.Url + page).Result;
                    Assert.Equal(HttpStatusCode.Found, response.StatusCode);
                    Assert.Equal("/Setup/License", response.Headers.Location.OriginalString);
                }
                Assert.Contains("<h1>Lisans</h1>", client.GetStringAsync(App.Url + "Setup/License").Result);
            }
        }
    }
}
