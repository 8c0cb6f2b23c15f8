/*
 * Checks that every page action has a Razor view, and calls two controllers directly, with no web
 * server, to check what they return.
 */
using BraveNix.Controllers;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Web.Mvc;
using Xunit;

namespace BraveNix.Tests
{
    public class ScreenTests
    {
        static readonly string Views = Path.Combine(App.Src, "Views");

        [Fact]
        public void EveryActionThatShowsAPageHasItsView()
        {
            // Only public instance methods declared on the controller itself whose return type is
            // exactly ActionResult count, so an Index on MesajController would map to
            // Views/Mesaj/Index.cshtml.
            string[] pages = typeof(MikroController).Assembly.GetTypes().Where(t => typeof(Controller).IsAssignableFrom(t))
                .SelectMany(t => t.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly).Where(m => m.ReturnType == typeof(ActionResult))
                    .Select(m => Path.Combine(Views, t.Name.Replace("Controller", ""), m.Name + ".cshtml"))).ToArray();
            // The fixed count makes adding or removing such an action fail here until the number
            // is updated.
            Assert.Equal(23, pages.Length);
            Assert.DoesNotContain(pages, p => !File.Exists(p));
        }

        [Fact]
        public void MesajShowsTheMessageAndMenuSaveAnswersTrueWithoutALicenceFile()
        {
            Assert.Equal("Kayıt tamam", ((ViewResult)new MesajController().Index("Kayıt tamam")).ViewBag.Mesaj);
            Assert.Equal("True", new MenuController().MenuSave("Mikro").Data);
        }
    }
}
