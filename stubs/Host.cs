// Stand-in for the host program's library (plug-in contract, base form, inter-form communication,
// definitions, settings). The host itself is not rebuilt: only the members the plug-ins call.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace EltaZo.Common.Plugin
{
    [AttributeUsage(AttributeTargets.Class)]
    public class EltaZoFormPluginAttribute : Attribute { }

    public interface IEltaZoFormPlugin
    {
        Form GetForm();
        bool ShowInToolbar { get; }
        bool PrintingSupport { get; }
        bool ModalWindow { get; }
        Bitmap PluginButtonImage { get; }
        List<string> FormMainMenuLocation { get; }
        void ShowPageSetupDialog();
        void ShowPrintPreview();
        void ShowPrintDialog();
    }

    /// <summary>
    /// A plug-in opens one screen of FormType; GetForm creates it once and hands back the same one.
    /// </summary>
    public class BaseLansarenPlugin
    {
        public Type FormType { get; private set; }
        public Form SubForm { get; set; }
        public Bitmap PluginButtonImage { get; set; }
        public bool ShowInToolbar { get; set; }
        public bool PrintingSupport { get; set; }
        public bool ModalWindow { get; set; }
        public List<string> FormMainMenuLocation { get; private set; }

        public BaseLansarenPlugin(Type formType)
        {
            FormType = formType;
            ShowInToolbar = true;
            FormMainMenuLocation = new List<string>();
        }

        /// <summary>Menu path, levels separated by ';'.</summary>
        public string PluginMainMenuCSV
        {
            get { return String.Join(";", FormMainMenuLocation); }
            set { FormMainMenuLocation = new List<string>(value.Split(';')); }
        }

        public virtual Form GetForm()
        {
            if (SubForm == null || SubForm.IsDisposed) { SubForm = (Form)Activator.CreateInstance(FormType); }
            return SubForm;
        }

        public void Dispose()
        {
            if (SubForm != null) { SubForm.Dispose(); }
        }

        // The host's page setup, preview and print dialogs are not rebuilt.
        public void ShowPageSetupDialog() { }
        public void ShowPrintPreview() { }
        public void ShowPrintDialog() { }
    }

    /// <summary>A plug-in's screen: it reads the main database through ConnectionString.</summary>
    public class BasePluginForm : Form
    {
        public string ConnectionString { get; set; }

        public BasePluginForm(string connString, LocalizationHelper locHelper)
        {
            ConnectionString = connString;
        }

        /// <summary>
        /// Mono hands F1 only to the focused control; .NET Framework hands the help request on to
        /// the form, and so does this.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == Keys.F1) { OnHelpRequested(new HelpEventArgs(MousePosition)); return true; }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>The host calls this when the user asks for fresh data.</summary>
        public virtual void RefreshData() { }
    }
}

namespace EltaZo.Common
{
    using EltaZo.Common.Plugin;

    /// <summary>Translations; the plug-ins here are handed none.</summary>
    public class LocalizationHelper { }

    /// <summary>What a tree node of an object list stands for.</summary>
    public class TreeNodeInfo
    {
        public string Code;
        public int Firm;
        public int Type;
        public bool Simpleton;
        public string ParentSIC;
        public int LineSIC;
    }

    /// <summary>The registered plug-ins, shared look and the help entry.</summary>
    public class InterFormCommunication
    {
        public static readonly InterFormCommunication Singleton = new InterFormCommunication();

        public List<BaseLansarenPlugin> PluginsSubForms = new List<BaseLansarenPlugin>();
        public Color StandardBackGroundColor = Definitions.Singleton.standardBackGroundColor;
        public Font StandardTitleLabelFont = new Font("Tahoma", 9.75F, FontStyle.Bold);

        /// <summary>The host shows the help topic asked for.</summary>
        public event Action<string> HelpRequested;

        /// <summary>Index of the plug-in whose screen has this full type name, else -1.</summary>
        public int FindSubFormIndex(string formTypeFullName)
        {
            return PluginsSubForms.FindIndex(p => p.FormType.FullName == formTypeFullName);
        }

        /// <summary>Makes sure the plug-in's screen exists, and shows it when asked; -1 does nothing.</summary>
        public void OnCreateSubForm(int index, bool show)
        {
            if (index < 0) { return; }
            Form form = PluginsSubForms[index].GetForm();
            if (show) { form.Show(); }
        }

        public void HelpRequest(string topic)
        {
            if (HelpRequested != null) { HelpRequested(topic); }
        }
    }

    public class Definitions
    {
        public static readonly Definitions Singleton = new Definitions();

        public Color standardBackGroundColor = Color.FromArgb(104, 189, 227);
        public Brush standardPanelSelectorBrush;

        private Definitions() { standardPanelSelectorBrush = new SolidBrush(standardBackGroundColor); }

        public string AddLeadingZeros(int value, int length)
        {
            return value.ToString().PadLeft(length, '0');
        }

        /// <summary>A denomination's name from its price: 2 gives "2 €", 0.5 gives "50 c".</summary>
        public string CreateApoenNameFromPrice(decimal price)
        {
            return price >= 1 ? (price.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture) + " €")
                              : ((price * 100).ToString("0.##", System.Globalization.CultureInfo.InvariantCulture) + " c");
        }
    }

    /// <summary>
    /// The host's settings, read from a key=value file: STOCKINV_SETTINGS, else settings.txt
    /// beside the program.
    /// </summary>
    public class MainProgramSettings
    {
        public static readonly MainProgramSettings defaultInstance = new MainProgramSettings();

        public Dictionary<string, string> settingsFile = new Dictionary<string, string>();

        private MainProgramSettings()
        {
            string path = Environment.GetEnvironmentVariable("STOCKINV_SETTINGS");
            if (String.IsNullOrEmpty(path)) { path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "settings.txt"); }
            foreach (string line in File.ReadAllLines(path))
            {
                int eq = line.IndexOf('=');
                if (eq > 0 && !line.StartsWith("#")) { settingsFile[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim(); }
            }
        }
    }
}
