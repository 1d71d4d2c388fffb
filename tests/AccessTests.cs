/*
 * Tests that the stock inventory screen opens through the host plug-in only when both workers are
 * logged in, and that a critical message shows when the access-control plug-in is missing. They
 * also check that one open screen is reused until it is closed or the workers log out, that help
 * asks for the screen's topic, and that refresh reloads the lists. xUnit builds a new AccessTests
 * for every test, so Host.Fresh() in the constructor runs before each one.
 */
using EltaZo.Common;
using EltaZo.Common.CustomComponents;
using EltaZo.SubForm.ZENDANIA.StockInventory;
using Xunit;

namespace StockInventory.Tests
{
    /// <summary>Opening the screen from the host.</summary>
    public class AccessTests
    {
        public AccessTests() { Host.Fresh(); }

        [Fact]
        public void BothWorkersLoggedInOpenTheScreenOnTheSettingsSchema()
        {
            StockInvForm form = Host.Open();
            Assert.Equal("DB2NSPAJEK", form.strDB2NS);
        }

        [Fact]
        public void NobodyOrOneWorkerLoggedInIsDenied()
        {
            // Each refused open adds one denial message, first with nobody logged in and then with
            // only worker 1. That is why the same text is expected twice, in order.
            Assert.Null(Host.Plugin.GetForm());
            Host.AccessForm.LogIn(1, 11, "Ana Novak");
            Assert.Null(Host.Plugin.GetForm());
            Assert.Equal(new[] { "Neprijavljen uporabnik. Dostop zavrnjen!", "Neprijavljen uporabnik. Dostop zavrnjen!" }, CustomMessageBox.Messages);
        }

        [Fact]
        public void WithoutTheAccessControlPluginTheCriticalMessageShows()
        {
            // The plug-in is put back at index 0 in finally, so the shared list is restored even
            // when an assertion fails.
            InterFormCommunication.Singleton.PluginsSubForms.Remove(Host.Access);
            try
            {
                Assert.Null(Host.Plugin.GetForm());
                Assert.StartsWith("Kritična napaka", Assert.Single(CustomMessageBox.Messages));
            }
            finally { InterFormCommunication.Singleton.PluginsSubForms.Insert(0, Host.Access); }
        }
    
        [Fact]
        public void ASecondOpenReusesTheScreenAndClosingOrLoggingOutClearsIt()
        {
            StockInvForm form = Host.Open();
            Assert.Same(form, Host.Plugin.GetForm());
            // Closing disposes the form, so the next Open is expected to build a new screen.
            // LogOut raises eventLogOutUsers, and the test expects that to dispose this screen and
            // clear the plug-in's SubForm.
            form.Close();
            Assert.True(form.IsDisposed);
            StockInvForm again = Host.Open();
            Assert.NotSame(form, again);
            Host.AccessForm.LogOut();
            Assert.True(again.IsDisposed);
            Assert.Null(Host.Plugin.SubForm);
        }

        [Fact]
        public void HelpAsksTheHostForTheScreensTopic()
        {
            StockInvForm form = Host.Open();
            string topic = null;
            System.Action<string> onHelp = t => topic = t;
            // The handler is detached in finally because HelpRequested belongs to the singleton,
            // which outlives this form.
            InterFormCommunication.Singleton.HelpRequested += onHelp;
            try { Host.Call(form, "OnHelpRequested", new System.Windows.Forms.HelpEventArgs(System.Drawing.Point.Empty)); }
            finally { InterFormCommunication.Singleton.HelpRequested -= onHelp; }
            Assert.Equal("ZENDANIA_Stock_Inventory", topic);
        }
    
        [Fact]
        public void RefreshReloadsTheLists()
        {
            Db.Coins();
            StockInvForm form = Host.Open();
            // The 4 units are written after the screen has opened, so the expected 200.00 € can
            // only come from RefreshData reading the database again.
            Db.Stock(1, "0001", "C200", 4);
            form.RefreshData();
            Assert.Equal("Skupaj: 200.00 €", Host.Sum(form));
        }
    }
}
