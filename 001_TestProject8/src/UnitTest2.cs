/*
 * Launches a WPF application from a fixed local path within an MSTest test, using the test base
 * class's Manager.
 */
using Microsoft.VisualStudio.TestTools.UnitTesting;

using ArtOfTest.WebAii.TestTemplates;
using ArtOfTest.WebAii.Core;
using ArtOfTest.WebAii.Controls.HtmlControls;
using ArtOfTest.WebAii.ObjectModel;
using ArtOfTest.WebAii.Wpf;

namespace TestProject8
{
    [TestClass]
    public class UnitTest2 : BaseWpfTest
    {
        [TestMethod]
        public void TestMethod1()
        {
            // Manager is the inherited instance, not one built from local settings as in
            // UnitTest1.
            WpfApplication app = Manager.LaunchNewApplication(@"C:\\Build_2013-09-22_07-59-PM\\Sample.App.ePCR.Mobile");
        }
    }
}
