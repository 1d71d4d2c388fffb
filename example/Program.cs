// The start: a short program doing the host's part. It registers the access-control plug-in and
// the stock-inventory plug-in, builds its menu and toolbar from them, and shows the screen that a
// plug-in's GetForm() returns inside the main window.
using System;
using System.Windows.Forms;
using EltaZo.Common;
using EltaZo.Common.Plugin;
using EltaZo.SubForm.ZENDANIA.AccessControl;
using EltaZo.SubForm.ZENDANIA.StockInventory;

namespace Example
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.Run(new MainWindow());
        }
    }

    class MainWindow : Form
    {
        private readonly Panel content = new Panel { Dock = DockStyle.Fill };

        public MainWindow()
        {
            Text = "Gostitelj vtičnikov";
            Size = new System.Drawing.Size(1100, 760);
            MenuStrip menu = new MenuStrip();
            ToolStrip tools = new ToolStrip();

            InterFormCommunication.Singleton.PluginsSubForms.Add(new ZENDANIAAccessPlugin());
            InterFormCommunication.Singleton.PluginsSubForms.Add(new StockInvPlugin());
            foreach (IEltaZoFormPlugin plugin in InterFormCommunication.Singleton.PluginsSubForms)
            {
                ToolStripMenuItem item = AddMenu(menu, plugin.FormMainMenuLocation.ToArray());
                item.Click += (s, e) => Open(plugin);
                if (plugin.ShowInToolbar)
                {
                    tools.Items.Add(item.Text, plugin.PluginButtonImage, (s, e) => Open(plugin));
                }
            }
            AddMenu(menu, "Pogled", "Osveži").Click += (s, e) =>
            {
                if (content.Controls.Count > 0 && content.Controls[0] is BasePluginForm) { ((BasePluginForm)content.Controls[0]).RefreshData(); }
            };
            AddMenu(menu, "Pogled", "Zapri").Click += (s, e) =>
            {
                if (content.Controls.Count > 0) { ((Form)content.Controls[0]).Close(); }
            };
            InterFormCommunication.Singleton.HelpRequested += topic => MessageBox.Show("Tema pomoči: " + topic, "Pomoč");
            // With no window manager Mono leaves no control focused once a modal dialog closes; it
            // enables this window again then, and the focus goes back to its active control.
            EnabledChanged += (s, e) => { if (Enabled) { BeginInvoke((Action)FocusActiveControl); } };

            Controls.Add(content);
            Controls.Add(tools);
            Controls.Add(menu);
            MainMenuStrip = menu;
        }

        private static ToolStripMenuItem AddMenu(MenuStrip menu, params string[] path)
        {
            ToolStripItemCollection items = menu.Items;
            ToolStripMenuItem item = null;
            foreach (string level in path)
            {
                item = null;
                foreach (ToolStripItem existing in items)
                {
                    if (existing.Text == level) { item = (ToolStripMenuItem)existing; }
                }
                if (item == null) { item = new ToolStripMenuItem(level); items.Add(item); }
                items = item.DropDownItems;
            }
            return item;
        }

        private void FocusActiveControl()
        {
            Control active = this;
            while (active is ContainerControl && ((ContainerControl)active).ActiveControl != null) { active = ((ContainerControl)active).ActiveControl; }
            active.Focus();
        }

        /// <summary>Shows the plug-in's screen filling the main window; a second open brings it forward.</summary>
        private void Open(IEltaZoFormPlugin plugin)
        {
            Form form = plugin.GetForm();
            if (form == null) { return; }
            if (form.Parent != content)
            {
                form.TopLevel = false;
                form.FormBorderStyle = FormBorderStyle.None;
                form.Dock = DockStyle.Fill;
                content.Controls.Add(form);
            }
            form.Show();
            form.BringToFront();
            form.Focus();
        }
    }
}
