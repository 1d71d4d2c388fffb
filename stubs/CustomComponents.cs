// Stand-in for the host library's custom components: message box, two-panel control, tool-box
// button and tab control. Plain layout; only the members the plug-ins call.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using EltaZo.ZENDANIA.CustomControls;

namespace EltaZo.Common.CustomComponents
{
    public enum CustomMessageBoxButtons { OK, YesNo }
    public enum CustomMessageBoxResult { OK, Yes, No }

    /// <summary>
    /// A message dialog. Every message shown is kept in Messages. While Answers is set (a test
    /// sets it), no dialog opens and each Yes/No question takes the next answer, Yes when none
    /// is left.
    /// </summary>
    public static class CustomMessageBox
    {
        public static readonly List<string> Messages = new List<string>();
        public static Queue<CustomMessageBoxResult> Answers;

        public static CustomMessageBoxResult Show(string text, bool topMost)
        {
            return Show(text, CustomMessageBoxButtons.OK, topMost);
        }

        public static CustomMessageBoxResult Show(string text, bool topMost, bool critical)
        {
            return Show(text, CustomMessageBoxButtons.OK, topMost);
        }

        public static CustomMessageBoxResult Show(string text, CustomMessageBoxButtons buttons, bool topMost)
        {
            Messages.Add(text);
            if (buttons == CustomMessageBoxButtons.OK)
            {
                if (Answers == null) { MessageBox.Show(text); }
                return CustomMessageBoxResult.OK;
            }
            if (Answers != null) { return Answers.Count > 0 ? Answers.Dequeue() : CustomMessageBoxResult.Yes; }
            return MessageBox.Show(text, "", MessageBoxButtons.YesNo) == DialogResult.Yes ? CustomMessageBoxResult.Yes : CustomMessageBoxResult.No;
        }
    }

    public enum ToolBoxPositionEnum { Left, Right }
    public enum FixedSizePanel { None, Panel1, Panel2 }
    public enum PanelOrientation { Horizontal, Vertical }
    public enum ToolBoxButtonsAlignment { Left, Right, Transparent }

    public class StandardTabControl : TabControl { }

    /// <summary>A square toolbar button; targetPanel is the control it stands for.</summary>
    public class ToolBoxButton : Button
    {
        public bool Active { get; set; }
        public Control targetPanel { get; set; }
    }

    /// <summary>
    /// A toolbar of square buttons (groupBoxToolBar) beside the content (panel1). The transfer
    /// and printer icons raise PrenosButtonClick and PrintButtonClick; the page controls and the
    /// ring mover act on the list of the active panel button (targetPanel).
    /// </summary>
    public class TwoPanels : Panel
    {
        public FlowLayoutPanel groupBoxToolBar = new FlowLayoutPanel();
        public Panel panel1 = new Panel();
        public Button button1 = new Button();
        public ToolBoxButton toolBoxButtonPanel1 = new ToolBoxButton();
        public ToolBoxButton buttonPrenos = new ToolBoxButton();
        public ToolBoxButton buttonPrint = new ToolBoxButton();

        public ToolBoxPositionEnum PositionOfToolbox { get; set; }
        public FixedSizePanel OneFixedSizePanel { get; set; }
        public PanelOrientation OrientationOfPanel { get; set; }
        public double initPercentX;
        public double initPercentY;

        public event EventHandler PrenosButtonClick;
        public event EventHandler PrintButtonClick;

        public TwoPanels()
        {
            toolBoxButtonPanel1.Size = new Size(40, 40);
            groupBoxToolBar.FlowDirection = FlowDirection.TopDown;
            groupBoxToolBar.Dock = DockStyle.Left;
            groupBoxToolBar.Width = 50;
            groupBoxToolBar.AutoSize = true; // a second column when the buttons outgrow the height
            panel1.Dock = DockStyle.Fill;
            foreach (ToolBoxButton b in new[] { buttonPrenos, buttonPrint })
            {
                b.Size = toolBoxButtonPanel1.Size;
                b.Visible = false;
                groupBoxToolBar.Controls.Add(b);
            }
            buttonPrenos.Text = "Prenos";
            buttonPrint.Text = "Tisk";
            buttonPrenos.Click += (s, e) => { if (PrenosButtonClick != null) { PrenosButtonClick(this, e); } };
            buttonPrint.Click += (s, e) => { if (PrintButtonClick != null) { PrintButtonClick(this, e); } };
            groupBoxToolBar.Controls.Add(button1);
            Controls.Add(panel1);
            Controls.Add(groupBoxToolBar);
        }

        public void showPrenosIcon() { buttonPrenos.Visible = true; }
        public void showPrinterIcon() { buttonPrint.Visible = true; }

        private readonly Button buttonPageUp = new Button { Text = "▲▲" };
        private readonly Button buttonPageDown = new Button { Text = "▼▼" };
        private readonly Button buttonRingUp = new Button { Text = "▲" };
        private readonly Button buttonRingDown = new Button { Text = "▼" };

        /// <summary>Two buttons that page the active button's list up and down by the rows it shows at once.</summary>
        public void showPageControls()
        {
            AddToolButton(buttonPageUp, () => Page(-1));
            AddToolButton(buttonPageDown, () => Page(1));
        }

        /// <summary>Two buttons that move the active button's list's current row one up and one down, as a click on that row does.</summary>
        public void showRingMover()
        {
            AddToolButton(buttonRingUp, () => MoveCurrentRow(-1));
            AddToolButton(buttonRingDown, () => MoveCurrentRow(1));
        }

        private void AddToolButton(Button button, Action click)
        {
            button.Size = toolBoxButtonPanel1.Size;
            button.Click += (s, e) => click();
            groupBoxToolBar.Controls.Add(button);
        }

        /// <summary>The list of the active panel button.</summary>
        private DataGridView ActiveList
        {
            get
            {
                foreach (Control c in groupBoxToolBar.Controls)
                {
                    if (c is ToolBoxButton && ((ToolBoxButton)c).Active) { return ((ToolBoxButton)c).targetPanel as DataGridView; }
                }
                return null;
            }
        }

        private void Page(int pages)
        {
            ZENDANIACustomDataGridView list = ActiveList as ZENDANIACustomDataGridView;
            if (list == null || list.Rows.Count == 0) { return; }
            int first = list.FirstShownRow + pages * Math.Max(1, list.DisplayedRowCount(false));
            list.FirstShownRow = Math.Max(0, Math.Min(list.Rows.Count - 1, first));
        }

        private void MoveCurrentRow(int rows)
        {
            DataGridView list = ActiveList;
            if (list == null || list.Rows.Count == 0) { return; }
            int row = list.CurrentCell == null ? (rows > 0 ? 0 : -1) : list.CurrentCell.RowIndex + rows;
            int column = list.CurrentCell == null ? list.Columns.GetFirstColumn(DataGridViewElementStates.Visible).Index : list.CurrentCell.ColumnIndex;
            if (row >= 0 && row < list.Rows.Count) { list.CurrentCell = list[column, row]; }
        }

        /// <summary>The clicked button becomes the active one.</summary>
        public void toolBoxButtonPanel_MouseClick(object sender, MouseEventArgs e)
        {
            foreach (Control c in groupBoxToolBar.Controls)
            {
                if (c is ToolBoxButton) { ((ToolBoxButton)c).Active = c == sender; }
            }
        }
    }
}
