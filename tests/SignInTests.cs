/*
 * Drives the running site over HTTP: a test user is added through App, forms are posted to
 * Login/Login, Home/DBCheck is read, and cookies are checked by decrypting them with Cry and
 * App.Key.
 */
using BraveNix.Entity;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Xunit;

namespace BraveNix.Tests
{
    public class SignInTests
    {
        /// <summary>
        /// Posts the credentials as form fields and returns the raw body, which for these actions
        /// is a JSON string such as "True", quotes included.
        /// </summary>
        static async Task<string> Post(HttpClient client, string username, string password)
        {
            FormUrlEncodedContent form = new FormUrlEncodedContent(new Dictionary<string, string> { { "username", username }, { "password", password } });
            return await (await client.PostAsync(App.Url + "Login/Login", form)).Content.ReadAsStringAsync();
        }

        [Fact]
        public async Task LoginSetsTheCookiesForTheRightPasswordOnly()
        {
            string kod = App.AddUser("gizli şifre");
            CookieContainer cookies = new CookieContainer();
            // The shared CookieContainer records cookies set by each response, so later asserts
            // can read what the logins left behind.
            using (HttpClient client = new HttpClient(new HttpClientHandler { CookieContainer = cookies }))
            {
                Assert.Equal("\"False\"", await Post(client, kod, "yanlış"));
                Assert.Equal("\"False\"", await Post(client, "yok" + kod, "gizli şifre"));
                // Both failed logins must leave no un cookie; a missing cookie reads as empty.
                Assert.Empty(cookies.GetCookies(new Uri(App.Url))["un"]?.Value ?? "");

                Assert.Equal("\"True\"", await Post(client, kod, "gizli şifre"));
                CookieCollection set = cookies.GetCookies(new Uri(App.Url));
                Assert.Equal(kod, Cry.Decrypt(set["un"].Value, App.Key));
                Assert.Equal("gizli şifre", Cry.Decrypt(set["pw"].Value, App.Key));
            }
        }

        [Fact]
        public async Task DBCheckFindsTheAppDatabaseAndTheUsersStartForm()
        {
            string kod = App.AddUser("p", startform: "Mikro/StokSorgula");
            CookieContainer cookies = new CookieContainer();
            using (HttpClient client = new HttpClient(new HttpClientHandler { CookieContainer = cookies }))
            {
                Assert.Equal("\"True\"", await client.GetStringAsync(App.Url + "Home/DBCheck"));
                // Without this cookie DBCheck answers "True" alone; with the encrypted user code
                // it appends that user's start form.
                cookies.Add(new Uri(App.Url), new Cookie("un", Cry.Encrypt(kod, App.Key)));
                Assert.Equal("\"TrueMikro/StokSorgula\"", await client.GetStringAsync(App.Url + "Home/DBCheck"));
            }
        }
    }
}
