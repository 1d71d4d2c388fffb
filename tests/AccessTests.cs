using EltaZo.Common;
using EltaZo.Common.CustomComponents;
using EltaZo.SubForm.ZENDANIA.StockInventory;
using Xunit;

namespace StockInventory.Tests
{
    /// <summary>Job 1: opening the screen from the host.</summary>
    public class AccessTests
    {
        public AccessTests() { Host.Fresh(); }

        [Fact]
        public void BothWorkersLoggedInOpenTheScreenOnTheSettingsSchema()
        {
            Host.LogIn();
            StockInvForm form = (StockInvForm)Host.Plugin.GetForm();
            Assert.NotNull(form);
            Assert.Equal("DB2NSPAJEK", form.strDB2NS);
        }

        [Fact]
        public void NobodyOrOneWorkerLoggedInIsDenied()
        {
            Assert.Null(Host.Plugin.GetForm());
            Host.AccessForm.LogIn(1, 11, "Ana Novak");
            Assert.Null(Host.Plugin.GetForm());
            Assert.Equal(new[] { "Neprijavljen uporabnik. Dostop zavrnjen!", "Neprijavljen uporabnik. Dostop zavrnjen!" }, CustomMessageBox.Messages);
        }

        [Fact]
        public void WithoutTheAccessControlPluginTheCriticalMessageShows()
        {
            InterFormCommunication.Singleton.PluginsSubForms.Remove(Host.Access);
            try
            {
                Assert.Null(Host.Plugin.GetForm());
                Assert.StartsWith("Kritična napaka", Assert.Single(CustomMessageBox.Messages));
            }
            finally { InterFormCommunication.Singleton.PluginsSubForms.Insert(0, Host.Access); }
        }
    }
}
