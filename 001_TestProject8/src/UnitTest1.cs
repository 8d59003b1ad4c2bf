using Microsoft.VisualStudio.TestTools.UnitTesting;

using ArtOfTest.WebAii.TestTemplates;
using ArtOfTest.WebAii.Core;
using ArtOfTest.WebAii.Controls.HtmlControls;
using ArtOfTest.WebAii.ObjectModel;

namespace TestProject8
{
    [TestClass]
    public class UnitTest1 : BaseTest
    {
        [TestMethod]
        public void TestMethod1()
        {
            Settings settings = new Settings();
            settings.Web.DefaultBrowser = BrowserType.FireFox;

            // This Manager is built from its own settings rather than the base class's, so the
            // Firefox choice applies only here. Disposing it closes the browser it launched, also
            // when navigation throws.
            using (Manager manager = new Manager(settings))
            {
                manager.Start();

                // Opens the browser type set in the settings, so that setting must precede
                // construction.
                manager.LaunchNewBrowser();

                manager.ActiveBrowser.NavigateTo("http://www.abcnews.com", true);
            }
        }
    }
}
