/*
 * Registers the stock inventory screen under a menu path with a button image, and opens that
 * screen only through the access-control plugin. GetForm looks that plugin up, requires both of
 * its logged-in users to be enabled, and then builds or reuses a single StockInvForm. It passes
 * the connection string, the database value and the access plugin index to that screen. The screen
 * is closed when those users log out, and when it closes it is disposed and cleared, so the next
 * call builds a fresh one. The explicit interface members forward to the base class.
 */
using EltaZo.Common.Plugin;
using EltaZo.SubForm.ZENDANIA.AccessControl;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using EltaZo.Common;
using EltaZo.Common.CustomComponents;
using System.Drawing;

namespace EltaZo.SubForm.ZENDANIA.StockInventory
{
    [EltaZoFormPluginAttribute]

    public class StockInvPlugin : BaseLansarenPlugin, IEltaZoFormPlugin, IDisposable
    {
        public StockInvPlugin()
            : base(typeof(StockInvForm))
        {
            this.PluginMainMenuCSV = "Datoteka;Inventura skladišča";
            this.PluginButtonImage = Properties.Resources.StockInv;
        }

        public override System.Windows.Forms.Form GetForm()
        {
            int iAccForm = InterFormCommunication.Singleton.FindSubFormIndex("EltaZo.SubForm.ZENDANIA.AccessControl.ZENDANIAAccessForm");
            InterFormCommunication.Singleton.OnCreateSubForm(iAccForm, false);

            if (iAccForm >= 0)
            {
                AccessControl.ZENDANIAAccessForm accForm = (AccessControl.ZENDANIAAccessForm)InterFormCommunication.Singleton.PluginsSubForms[iAccForm].GetForm();
                UserData user1 = accForm.user1LogedIn;
                UserData user2 = accForm.user2LogedIn;
                // Both users must be enabled; if either is not, any open screen is closed and the
                // current SubForm value is returned.
                if (user1.Enabled == false || user2.Enabled == false)
                {
                    CustomMessageBox.Show("Neprijavljen uporabnik. Dostop zavrnjen!", true, true);
                    if (this.SubForm != null) { this.SubForm.Close(); }
                    return this.SubForm;
                }

                // Reuses an open screen rather than creating a second one. Handlers are attached
                // once, when the screen is created.
                if (this.SubForm == null)
                {
                    // The second constructor argument is passed as null.
                    this.SubForm = new StockInvForm(accForm.GetPajekConnString(), null);
                    this.SubForm.FormClosed += new System.Windows.Forms.FormClosedEventHandler(subForm_FormClosed);
                    // A logout on the access form closes this screen.
                    accForm.eventLogOutUsers += accForm_eventLogOutUsers;
                }
                ((StockInvForm)this.SubForm).strDB2NS = accForm.DB2NSPAJEK;
                ((StockInvForm)this.SubForm).iAccForm = iAccForm;
            }
            else
            {
                // The access-control plugin is missing, so any open screen is closed and the
                // current SubForm value is returned.
                CustomMessageBox.Show("Kritična napaka - v namestitvi programske opreme ni mogoče najti potrebnega vtiča (ZENDANIA.AccessControl). Preverite namestitev sistema LANSAREN!", true);
                if (this.SubForm != null) { this.SubForm.Close(); }
            }

            return this.SubForm;
        }

        private void accForm_eventLogOutUsers()
        {
            if (this.SubForm != null) { this.SubForm.Close(); }
        }

        /// <summary>
        /// Disposing the screen and clearing the reference makes GetForm create and wire up a new
        /// screen the next time.
        /// </summary>
        private void subForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            this.SubForm.Dispose();
            this.SubForm = null;
        }

        #region IEltaZoFormPlugin

        /// <summary>
        /// Explicit interface members that only return or call the matching base members.
        /// </summary>
        bool IEltaZoFormPlugin.ShowInToolbar { get { return base.ShowInToolbar; } }
        bool IEltaZoFormPlugin.PrintingSupport { get { return base.PrintingSupport; } }
        bool IEltaZoFormPlugin.ModalWindow { get { return base.ModalWindow; } }
        Bitmap IEltaZoFormPlugin.PluginButtonImage { get { return base.PluginButtonImage; } }
        List<string> IEltaZoFormPlugin.FormMainMenuLocation { get { return base.FormMainMenuLocation; } }

        void IEltaZoFormPlugin.ShowPageSetupDialog()
        {
            base.ShowPageSetupDialog();
        }

        void IEltaZoFormPlugin.ShowPrintPreview()
        {
            base.ShowPrintPreview();
        }

        void IEltaZoFormPlugin.ShowPrintDialog()
        {
            base.ShowPrintDialog();
        }

        #endregion
    }
}
