/*
 * Shows stock per location for either an INV document or current stock, in three views: money
 * totals per price in dgvFinancno, item rows in dgvKosovno and a box list in dgvBoxes. It also
 * writes stock changes back over ODBC. Load builds the item order (BuildItemList) and fills the
 * document and location grids. LoadInventoryData then fills dsRepData and decFinSum from the
 * selected document and location rows, and the two SelectionChanged handlers repeat that load. The
 * print, transfer, free-issue and uncounted-amanet actions read this shared state, the access form
 * found through iAccForm, and strDB2NS, which prefixes every table name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Odbc;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using EltaZo.Common;
using EltaZo.Common.CustomComponents;
using EltaZo.Common.Plugin;
using EltaZo.ZENDANIA.CustomControls;
using EltaZo.SubForm.ZENDANIA.AccessControl;
using EltaZo.SubForm.ZENDANIA.StockInventory.CrystalReport;
using CrystalDecisions.ReportAppServer.Controllers;

namespace EltaZo.SubForm.ZENDANIA.StockInventory
{
    public class StockInvForm : BasePluginForm
    {
        /// <summary>
        /// Index into InterFormCommunication.Singleton.PluginsSubForms of the access form. That
        /// form supplies the two logged-in users (ids and full names), the printer name and the
        /// second connection string. The field is public and left at -1 here, and Load already
        /// needs it through LoadBoxesInventory; a bad index throws inside each caller's try and
        /// shows that caller's error box.
        /// </summary>
        public int iAccForm = -1;
        /// <summary>
        /// Schema prefix written in front of each table name as strDB2NS + ".Table". It is pasted
        /// into the SQL text itself, not passed as a parameter.
        /// </summary>
        public string strDB2NS = "";

        /// <summary>
        /// Two-panel container built in Load: panel1 receives tabControlView, and its
        /// groupBoxToolBar receives the five buttons made by CreateCustomTwoPanelButtons.
        /// </summary>
        private TwoPanels panele = new TwoPanels();
        /// <summary>
        /// Money view with one row per distinct product price. It is bound to dsRepData's
        /// FinancialData table and placed into finRepTab's layout in Load.
        /// </summary>
        private ZENDANIACustomDataGridView dgvFinancno = new ZENDANIACustomDataGridView();
        /// <summary>
        /// Item view bound to dsRepData's PerObjectRep table: ordered item rows, then serial,
        /// amanet or Pakiranje rows depending on document and location.
        /// </summary>
        private ZENDANIACustomDataGridView dgvKosovno = new ZENDANIACustomDataGridView();
        /// <summary>
        /// Document list: INV documents plus the synthetic Aktualno stanje row. The Head of its
        /// selected row decides which branch LoadInventoryData takes and what the transfer and
        /// print use.
        /// </summary>
        private ZENDANIACustomDataGridView dgvStockType = new ZENDANIACustomDataGridView();
        /// <summary>
        /// Location list from LoadStockLocations, including the pseudo rows XXX_ALL_XXX and
        /// AAA_PACKING_AAA. The Code of the selected row filters the stock and document queries.
        /// </summary>
        private ZENDANIACustomDataGridView dgvLocation = new ZENDANIACustomDataGridView();
        /// <summary>
        /// Box list from LoadBoxesInventory. It is the only grid where users may delete rows, and
        /// each delete goes through OnDGVBoxes_UserDeletingRow.
        /// </summary>
        private ZENDANIACustomDataGridView dgvBoxes = new ZENDANIACustomDataGridView();

        /// <summary>
        /// The three pages hold, in order, finRepTab with dgvFinancno, then dgvKosovno, then
        /// dgvBoxes. Their indexes 0, 1 and 2 are what tabControlView_SelectedIndexChanged and
        /// panele_PrintButtonClick switch on.
        /// </summary>
        private TabPage tabPage1 = new TabPage();
        private TabPage tabPage2 = new TabPage();
        private TabPage tabPage3 = new TabPage();

        /// <summary>
        /// Borderless child form shown inside tabPage1. Its labelSum shows decFinSum after each
        /// load.
        /// </summary>
        private FinancialReportTabForm finRepTab;
        private StandardTabControl tabControlView;
        /// <summary>
        /// Money total of the last LoadInventoryData run, the sum of the CoinEURTotal values it
        /// added. It is -1 until the first run and is reset to 0 at the start of every run.
        /// panele_PrenosButtonClick reads it to refuse a zero total and to compare with the current
        /// stock.
        /// </summary>
        private decimal decFinSum = -1;

        /// <summary>
        /// Created by CreateCustomTwoPanelButtons. The first three switch which grid panele shows;
        /// the last two start the uncounted-amanet and free-issue actions.
        /// </summary>
        private ToolBoxButton buttonPanelTopLeft;
        private ToolBoxButton buttonPanelTopRight;
        private ToolBoxButton buttonPanelBottom;
        private ToolBoxButton buttonAddUncAmanet;
        private ToolBoxButton buttonFreeIssueEverything;

        /// <summary>
        /// Kept as fields so each reload can dispose the previous table once its replacement has
        /// been read, then rebind the grid to the new one.
        /// </summary>
        private DataTable dtInvDocuments = null;
        private DataTable dtLocations = null;
        /// <summary>
        /// Holds FinancialData and PerObjectRep for the grids, the printouts and the transfer
        /// report. LoadInventoryData unbinds both grids, disposes it and creates a new one on each
        /// run.
        /// </summary>
        private dsReportData dsRepData = null;
        private DataTable dtBoxesLocation = null;

        /// <summary>
        /// Head and location name of the last load. The selection handlers compare against them so
        /// that a SelectionChanged for the same row does not query the database again.
        /// </summary>
        private string strOldHead = "";
        private string strOldLocation = "";

        /// <summary>
        /// Line ids in their list order, and for each line id the tree nodes of its items in chain
        /// order. Both are filled by BuildItemList, which runs once in Load, and LoadInventoryData
        /// walks them to build the Pakiranje rows.
        /// </summary>
        private List<string> orderedParentSIC = new List<string>();
        Dictionary<string, List<TreeNode>> leavesOrdered = new Dictionary<string, List<TreeNode>>();

        /// <summary>
        /// Sets up the tab control, tab pages and grid settings but reads no data; all loading
        /// waits for the Load event hooked at the end.
        /// </summary>
        public StockInvForm(string connString, LocalizationHelper locHelper)
            : base(connString, locHelper)
        {
            InitializeComponent();

            // The fixed Location and Size give way to Dock Fill once StockInvForm_Load adds the
            // control to panele.panel1.
            tabControlView = new StandardTabControl();
            tabControlView.Appearance = TabAppearance.FlatButtons;
            tabControlView.Controls.Add(tabPage1);
            tabControlView.Controls.Add(tabPage2);
            tabControlView.Controls.Add(tabPage3);
            tabControlView.Dock = DockStyle.Fill;
            tabControlView.Location = new Point(3, 3);
            tabControlView.Name = "tabControlView";
            tabControlView.SelectedIndex = 0;
            tabControlView.Size = new Size(943, 105);
            tabControlView.TabIndex = 1;
            tabControlView.BackColor = ControlPaint.LightLight(InterFormCommunication.Singleton.StandardBackGroundColor);


            this.tabPage1.Location = new System.Drawing.Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(935, 79);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "Finančno stanje";
            this.tabPage1.UseVisualStyleBackColor = true;

            this.tabPage2.Location = new System.Drawing.Point(4, 22);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage2.Size = new System.Drawing.Size(935, 79);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "Kosovno stanje";
            this.tabPage2.UseVisualStyleBackColor = true;

            this.tabPage3.Location = new System.Drawing.Point(4, 22);
            this.tabPage3.Name = "tabPage3";
            this.tabPage3.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage3.Size = new System.Drawing.Size(935, 79);
            this.tabPage3.TabIndex = 1;
            this.tabPage3.Text = "Škatle";
            this.tabPage3.UseVisualStyleBackColor = true;
            

            // dgvLocation goes into column 1, row 1 of tableLayoutPanel1 and spans two rows, so it
            // sits beside both the date panel and dgvStockType.
            dgvLocation.AllowUserToResizeRows = false;
            dgvLocation.EnableHeadersVisualStyles = false;
            dgvLocation.Location = new Point(477, 28);
            dgvLocation.Name = "dgvLocation";
            dgvLocation.RowHeadersVisible = false;
            dgvLocation.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dgvLocation.MultiSelect = false;
            dgvLocation.TabIndex = 2;
            dgvLocation.Dock = DockStyle.Fill;
            dgvLocation.AllowUserToAddRows = false;
            dgvLocation.AllowUserToDeleteRows = false;
            dgvLocation.EnableHeadersVisualStyles = false;
            // EditProgrammatically together with the disabled add and delete flags makes each grid
            // read-only for users. Every grid is set up this way except dgvBoxes, which allows
            // deletes.
            dgvLocation.EditMode = DataGridViewEditMode.EditProgrammatically;
            this.tableLayoutPanel1.Controls.Add(this.dgvLocation, 1, 1);
            this.tableLayoutPanel1.SetRowSpan(this.dgvLocation, 2);

            dgvStockType.AllowUserToResizeRows = false;
            dgvStockType.BackgroundColor = System.Drawing.Color.White;
            dgvStockType.EnableHeadersVisualStyles = false;
            dgvStockType.Location = new Point(3, 28);
            dgvStockType.Name = "dgvStockType";
            dgvStockType.RowHeadersVisible = false;
            dgvStockType.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dgvStockType.Size = new Size(468, 144);
            dgvStockType.TabIndex = 1;
            dgvStockType.Dock = DockStyle.Fill;
            dgvStockType.AllowUserToAddRows = false;
            dgvStockType.AllowUserToDeleteRows = false;
            dgvStockType.EnableHeadersVisualStyles = false;
            dgvStockType.EditMode = DataGridViewEditMode.EditProgrammatically;
            // dgvStockType goes into column 0, row 2, under the date pickers that bound its query.
            this.tableLayoutPanel1.Controls.Add(this.dgvStockType, 0, 2);

            // Hosted as a control (TopLevel false) so the form can be placed inside tabPage1 like
            // any other control.
            finRepTab = new FinancialReportTabForm();
            finRepTab.TopLevel = false;
            finRepTab.FormBorderStyle = FormBorderStyle.None;
            finRepTab.Dock = DockStyle.Fill;

            // dgvFinancno and dgvKosovno get Dock Fill in Load, when they are placed into
            // finRepTab and tabPage2.
            dgvFinancno.AllowUserToResizeRows = false;
            dgvFinancno.BackgroundColor = System.Drawing.Color.White;
            dgvFinancno.EnableHeadersVisualStyles = false;
            dgvFinancno.RowHeadersVisible = false;
            dgvFinancno.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dgvFinancno.AllowUserToAddRows = false;
            dgvFinancno.AllowUserToDeleteRows = false;
            dgvFinancno.EnableHeadersVisualStyles = false;
            dgvFinancno.EditMode = DataGridViewEditMode.EditProgrammatically;

            dgvKosovno.AllowUserToResizeRows = false;
            dgvKosovno.BackgroundColor = System.Drawing.Color.White;
            dgvKosovno.EnableHeadersVisualStyles = false;
            dgvKosovno.RowHeadersVisible = false;
            dgvKosovno.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dgvKosovno.AllowUserToAddRows = false; 
            dgvKosovno.AllowUserToDeleteRows = false;
            dgvKosovno.EnableHeadersVisualStyles = false;
            dgvKosovno.EditMode = DataGridViewEditMode.EditProgrammatically;

            // The UserDeletingRow event fires before the grid removes a row, so the handler hooked
            // below can cancel the removal.
            dgvBoxes.AllowUserToResizeRows = false;
            dgvBoxes.Dock = DockStyle.Fill;
            dgvBoxes.BackgroundColor = System.Drawing.Color.White;
            dgvBoxes.EnableHeadersVisualStyles = false;
            dgvBoxes.RowHeadersVisible = false;
            dgvBoxes.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dgvBoxes.AllowUserToAddRows = false;
            dgvBoxes.AllowUserToDeleteRows = false;
            dgvBoxes.EnableHeadersVisualStyles = false;
            dgvBoxes.EditMode = DataGridViewEditMode.EditProgrammatically;
            // This later assignment overrides the false set above, so users can delete box rows.
            // Each delete is confirmed and written to the database before the row disappears.
            dgvBoxes.AllowUserToDeleteRows = true;
            dgvBoxes.UserDeletingRow += OnDGVBoxes_UserDeletingRow;


            // All backgrounds use the lightest tint of the shared standard colour so the hosted
            // panels and tabs match the form.
            BackColor = ControlPaint.LightLight(InterFormCommunication.Singleton.StandardBackGroundColor);
            panele.BackColor = ControlPaint.LightLight(InterFormCommunication.Singleton.StandardBackGroundColor);
            this.twoPanels.BackColor = ControlPaint.LightLight(InterFormCommunication.Singleton.StandardBackGroundColor);
            this.tabPage1.BackColor = ControlPaint.LightLight(InterFormCommunication.Singleton.StandardBackGroundColor);
            this.tabPage2.BackColor = ControlPaint.LightLight(InterFormCommunication.Singleton.StandardBackGroundColor);
            this.tabPage3.BackColor = ControlPaint.LightLight(InterFormCommunication.Singleton.StandardBackGroundColor);
            this.finRepTab.BackColor = ControlPaint.LightLight(InterFormCommunication.Singleton.StandardBackGroundColor);
            this.finRepTab.labelSum.BackColor = ControlPaint.LightLight(InterFormCommunication.Singleton.StandardBackGroundColor);
            this.finRepTab.labelSum.Font = InterFormCommunication.Singleton.StandardTitleLabelFont;

            this.lblLocation.Font = InterFormCommunication.Singleton.StandardTitleLabelFont;
            this.lblLocation.Font = InterFormCommunication.Singleton.StandardTitleLabelFont;
            this.lblStockType.Font = InterFormCommunication.Singleton.StandardTitleLabelFont;

            lblStockType.Text = "Izbira stanja:";
            lblLocation.Text = "Izbira lokacije:";



            // Hooked last, so every control configured above exists before the first load runs.
            Load += StockInvForm_Load;
        }
        #region Events
        /// <summary>
        /// Runs before the grid drops a box row; setting e.Cancel keeps the row. After confirmation
        /// it deletes the box from five tables in one transaction. The key is the code in cell 1,
        /// the Škatla ID column of LoadBoxesInventory, with the default firm and type 1017, the
        /// same type LoadBoxesInventory lists.
        /// </summary>
        private void OnDGVBoxes_UserDeletingRow(object sender, DataGridViewRowCancelEventArgs e)
        {
            try
            {
                // Answering No cancels the delete, so the row stays and nothing is written.
                if (CustomMessageBox.Show("Ste prepričani, da želite izbrisati škatlo s serijsko številko " + e.Row.Cells[1].Value.ToString().Trim() + "?", CustomMessageBoxButtons.YesNo, true) == CustomMessageBoxResult.No)
                {
                    e.Cancel = true;
                    return;
                }

                using (OdbcConnection odbcConn = new OdbcConnection(ConnectionString))
                {
                    odbcConn.Open();

                    using (OdbcCommand odbcCommand = new OdbcCommand("", odbcConn))
                    {

                        // The transaction is committed only after all five deletes. Leaving this
                        // using block early disposes it uncommitted, which rolls back the deletes
                        // already run.
                        using (OdbcTransaction trans = odbcConn.BeginTransaction())
                        {
                            odbcCommand.Transaction = trans;
                            // Links go first because their subquery finds Sidd values through
                            // STOCK rows, which the next statement deletes.
                            odbcCommand.CommandText = "DELETE FROM " + strDB2NS + ".Documents_Stock_Link WHERE SIDD IN (SELECT SIDD FROM " + strDB2NS + ".STOCK WHERE ObjectCode = ? AND ObjectFirm = ? AND ObjectType = ?)";
                            odbcCommand.Parameters.Clear();
                            // The key is the trimmed box code, the row's second cell ("Škatla ID").
                            odbcCommand.Parameters.AddWithValue("@CODE", e.Row.Cells[1].Value.ToString().Trim());
                            // Firm comes from defaultFirm in the program settings file and is
                            // converted on every use. A value that is not a number throws here and
                            // the delete is cancelled.
                            odbcCommand.Parameters.AddWithValue("@FIRM", Convert.ToInt32(MainProgramSettings.defaultInstance.settingsFile["defaultFirm"]));
                            odbcCommand.Parameters.AddWithValue("@TYPE", 1017);
                            odbcCommand.ExecuteNonQuery();

                            // Then come the stock rows, followed by the Position, Products and
                            // Object rows that carry the same code, firm and type.
                            odbcCommand.CommandText = "DELETE FROM " + strDB2NS + ".STOCK WHERE ObjectCode = ? AND ObjectFirm = ? AND ObjectType = ?";
                            odbcCommand.Parameters.Clear();
                            odbcCommand.Parameters.AddWithValue("@CODE", e.Row.Cells[1].Value.ToString().Trim());
                            odbcCommand.Parameters.AddWithValue("@FIRM", Convert.ToInt32(MainProgramSettings.defaultInstance.settingsFile["defaultFirm"]));
                            odbcCommand.Parameters.AddWithValue("@TYPE", 1017);
                            odbcCommand.ExecuteNonQuery();

                            odbcCommand.CommandText = "DELETE FROM " + strDB2NS + ".Position WHERE Code = ? AND Firm = ? AND Type = ?";
                            odbcCommand.Parameters.Clear();
                            odbcCommand.Parameters.AddWithValue("@CODE", e.Row.Cells[1].Value.ToString().Trim());
                            odbcCommand.Parameters.AddWithValue("@FIRM", Convert.ToInt32(MainProgramSettings.defaultInstance.settingsFile["defaultFirm"]));
                            odbcCommand.Parameters.AddWithValue("@TYPE", 1017);
                            odbcCommand.ExecuteNonQuery();

                            odbcCommand.CommandText = "DELETE FROM " + strDB2NS + ".Products WHERE Code = ? AND Firm = ? AND Type = ?";
                            odbcCommand.Parameters.Clear();
                            odbcCommand.Parameters.AddWithValue("@CODE", e.Row.Cells[1].Value.ToString().Trim());
                            odbcCommand.Parameters.AddWithValue("@FIRM", Convert.ToInt32(MainProgramSettings.defaultInstance.settingsFile["defaultFirm"]));
                            odbcCommand.Parameters.AddWithValue("@TYPE", 1017);
                            odbcCommand.ExecuteNonQuery();

                            odbcCommand.CommandText = "DELETE FROM " + strDB2NS + ".Object WHERE Code = ? AND Firm = ? AND Type = ?";
                            odbcCommand.Parameters.Clear();
                            odbcCommand.Parameters.AddWithValue("@CODE", e.Row.Cells[1].Value.ToString().Trim());
                            odbcCommand.Parameters.AddWithValue("@FIRM", Convert.ToInt32(MainProgramSettings.defaultInstance.settingsFile["defaultFirm"]));
                            odbcCommand.Parameters.AddWithValue("@TYPE", 1017);
                            odbcCommand.ExecuteNonQuery();

                            trans.Commit();
                        }
                    }
                    odbcConn.Close();
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a failed connection, cancels the delete, so the grid
                // still shows the box.
                CustomMessageBox.Show("Med brisanjem škatle je prišlo do napake. Napaka:" + ex.Message, true);
                e.Cancel = true;
            }
        }

        #region Self
        /// <summary>
        /// Builds panele and its toolbar, places the grids, loads the lists and the first view, and
        /// only then hooks the selection handlers. That way, binding the grids during setup does
        /// not start extra loads.
        /// </summary>
        private void StockInvForm_Load(object sender, EventArgs e)
        {
            try
            {
                // panele is docked into the designer panel twoPanels, with its toolbox on the left
                // and a horizontal split.
                panele.Dock = DockStyle.Fill;
                panele.PositionOfToolbox = ToolBoxPositionEnum.Left;
                panele.OneFixedSizePanel = FixedSizePanel.Panel2;
                panele.initPercentX = 0.5;
                panele.initPercentY = 1;
                panele.OrientationOfPanel = PanelOrientation.Horizontal;
                this.twoPanels.Controls.Add(panele);


                // Turns on panele's built-in controls, including the Prenos and printer icons
                // whose click events are wired below.
                panele.showPageControls();
                panele.showRingMover();
                panele.showPrenosIcon();
                panele.showPrinterIcon();
                panele.button1.Hide();


                // Must run before the Controls.Add calls below, which add the buttons it creates;
                // before it runs those fields are null.
                CreateCustomTwoPanelButtons();

                panele.groupBoxToolBar.Controls.Add(buttonPanelBottom);
                panele.groupBoxToolBar.Controls.Add(buttonPanelTopRight);
                panele.groupBoxToolBar.Controls.Add(buttonPanelTopLeft);
                panele.groupBoxToolBar.Controls.Add(buttonAddUncAmanet);
                panele.groupBoxToolBar.Controls.Add(buttonFreeIssueEverything);

                // The bottom button starts active, in line with tab 0 and its first target,
                // dgvFinancno.
                buttonPanelBottom.Active = true;

                // The Prenos and printer icons of panele call the transfer and print handlers of
                // this form.
                panele.PrenosButtonClick += panele_PrenosButtonClick;
                panele.PrintButtonClick += panele_PrintButtonClick;





                dgvFinancno.Dock = DockStyle.Fill;
                dgvKosovno.Dock = DockStyle.Fill;

                // Placement: tabControlView goes into panele.panel1, dgvFinancno into cell 0,0 of
                // finRepTab.tlpMain on tabPage1, and dgvKosovno and dgvBoxes directly onto
                // tabPage2 and tabPage3.
                panele.panel1.Controls.Add(tabControlView);
                finRepTab.tlpMain.Controls.Add(dgvFinancno, 0, 0);

                tabPage1.Controls.Add(finRepTab);
                tabPage2.Controls.Add(dgvKosovno);
                tabPage3.Controls.Add(this.dgvBoxes);

                // Shows the finRepTab
                finRepTab.Show();

                // Moves the start date seven days back. The change raises DateTime_ValueChanged,
                // which loads the document list once before the explicit call below.
                dtFrom.Value = dtFrom.Value.AddDays(-7);

                // Order matters. BuildItemList fills orderedParentSIC and leavesOrdered, which
                // LoadInventoryData needs for the Pakiranje rows. LoadInventoryData also returns
                // at once unless both dgvStockType and dgvLocation have a selected row, so both
                // lists are loaded before it.
                BuildItemList();
                LoadStockDocuments();
                LoadStockLocations();
                LoadBoxesInventory();

                // strOldHead is set after the load so the first SelectionChanged for this same row
                // does not load again.
                if (dgvStockType.CurrentRow != null)
                {
                    LoadInventoryData(dgvStockType.CurrentRow.Cells["Head"].Value.ToString());
                    strOldHead = dgvStockType.CurrentRow.Cells["Head"].Value.ToString();
                }

                dgvLocation.MultiSelect = false;
                dgvStockType.MultiSelect = false;
                dgvLocation.AllowUserToAddRows = false;
                dgvStockType.AllowUserToAddRows = false;
                dgvKosovno.AllowUserToAddRows = false;
                dgvFinancno.AllowUserToAddRows = false;
                // Hooked only after the first load, so the rebinding above raises no reloads.
                dgvLocation.SelectionChanged += dgvLocation_SelectionChanged;
                dgvStockType.SelectionChanged += dgvStockType_SelectionChanged;
                this.tabControlView.SelectedIndexChanged += tabControlView_SelectedIndexChanged;

            }
            catch (Exception ex)
            {
                CustomMessageBox.Show("StockInvForm->StockInvForm_Load(). Napaka: " + ex.Message, true);
            }
            // Outside the try, so the cursor is reset after a failure too.
            Cursor = Cursors.Default;
        }

        /// <summary>
        /// Points the bottom toolbar button at the grid of the chosen tab. The box tab (index 2)
        /// has no case and falls back to dgvFinancno. The null check covers a tab change before
        /// CreateCustomTwoPanelButtons has run.
        /// </summary>
        private void tabControlView_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (buttonPanelBottom != null)
            {
                switch (tabControlView.SelectedIndex)
                {
                    case 0:
                        buttonPanelBottom.targetPanel = dgvFinancno;
                        break;
                    case 1:
                        buttonPanelBottom.targetPanel = dgvKosovno;
                        break;
                    default:
                        buttonPanelBottom.targetPanel = dgvFinancno;
                        break;
                }
            }
        }

        /// <summary>
        /// Creates the five toolbar buttons and draws their icons into bitmaps that become
        /// BackgroundImage. All five take the size of panele.toolBoxButtonPanel1, so using one
        /// button's width or height while drawing another gives the same numbers. The three panel
        /// buttons show a small plan of the layout with their own area filled. The two action
        /// buttons get their own Click handlers. Errors show a message and leave the buttons made
        /// so far.
        /// </summary>
        private void CreateCustomTwoPanelButtons()
        {
            try
            {
                // White-to-standard-colour gradient over the diagonal from 5,5 to 35,35, used to
                // fill both action icons.
                LinearGradientBrush bkgBrushNormal = new LinearGradientBrush(
                    new Point(5, 5), new Point(40 - 5, 40 - 5), Color.White,
                    Definitions.Singleton.standardBackGroundColor);

                LinearGradientBrush bkgBrushDecidedState = new LinearGradientBrush(
                        new Point(0, 0),
                        new Point(35, 35), Color.Goldenrod, Color.Silver);

                LinearGradientBrush bkgBrushSelected = new LinearGradientBrush(
                    new Point(20, 20),
                    new Point(40 - 20 + 5, 40 - 20 + 5), Color.Black, Definitions.Singleton.standardBackGroundColor);


                #region definicija button-ov
                // targetPanel tells panele which grid the button brings forward: dgvStockType
                // here, dgvLocation and dgvFinancno for the next two.
                buttonPanelTopLeft = new ToolBoxButton();
                this.buttonPanelTopLeft.Active = false;
                this.buttonPanelTopLeft.Name = "toolBoxButtonPanelTopLeft";
                this.buttonPanelTopLeft.targetPanel = dgvStockType;
                this.buttonPanelTopLeft.Size = panele.toolBoxButtonPanel1.Size;
                this.buttonPanelTopLeft.FlatStyle = FlatStyle.Popup;
                this.buttonPanelTopLeft.Tag = ToolBoxButtonsAlignment.Transparent;
                this.buttonPanelTopLeft.BackColor = Color.White;
                this.buttonPanelTopLeft.ForeColor = Color.White;

                buttonPanelTopRight = new ToolBoxButton();
                this.buttonPanelTopRight.Active = false;
                this.buttonPanelTopRight.Name = "toolBoxButtonPanelTopRight";
                this.buttonPanelTopRight.targetPanel = dgvLocation;
                this.buttonPanelTopRight.Size = panele.toolBoxButtonPanel1.Size;
                this.buttonPanelTopRight.FlatStyle = FlatStyle.Popup;
                this.buttonPanelTopRight.Tag = ToolBoxButtonsAlignment.Transparent;
                this.buttonPanelTopRight.BackColor = Color.White;

                buttonPanelBottom = new ToolBoxButton();
                this.buttonPanelBottom.Active = false;
                this.buttonPanelBottom.Name = "toolBoxButtonPanelBottom";
                this.buttonPanelBottom.targetPanel = dgvFinancno;
                this.buttonPanelBottom.Size = panele.toolBoxButtonPanel1.Size;
                this.buttonPanelBottom.FlatStyle = FlatStyle.Popup;
                this.buttonPanelBottom.Tag = ToolBoxButtonsAlignment.Transparent;
                this.buttonPanelBottom.BackColor = Color.White;
                #endregion
                Bitmap bmTopLeft = new Bitmap(buttonPanelTopLeft.Width, buttonPanelTopLeft.Height);
                Bitmap bmTopRight = new Bitmap(buttonPanelTopRight.Width, buttonPanelTopRight.Height);
                Bitmap bmBottom = new Bitmap(buttonPanelBottom.Width, buttonPanelBottom.Height);

                Graphics gTopLeft = Graphics.FromImage(bmTopLeft);
                Graphics gTopRight = Graphics.FromImage(bmTopRight);
                Graphics gBottom = Graphics.FromImage(bmBottom);

                // Top-left icon: fills the upper-left quarter, then draws the horizontal midline
                // and the upper half of the vertical midline, giving a three-area plan. For a 40
                // by 40 button the filled square is 20 by 20 at 0,0.
                gTopLeft.FillRectangle(
                                  Definitions.Singleton.standardPanelSelectorBrush
                                , new Rectangle(new Point(0, 0), new Size(buttonPanelTopLeft.Width / 2, buttonPanelTopLeft.Height / 2)));
                gTopLeft.DrawLine(Pens.Black, new Point(0, buttonPanelTopLeft.Height / 2), new Point(buttonPanelTopLeft.Width, buttonPanelTopLeft.Height / 2));
                gTopLeft.DrawLine(Pens.Black, new Point(buttonPanelTopLeft.Width / 2, 0), new Point(buttonPanelTopLeft.Width / 2, buttonPanelTopLeft.Height / 2));

                gTopRight.FillRectangle(
                                  Definitions.Singleton.standardPanelSelectorBrush
                                , new Rectangle(new Point(buttonPanelTopRight.Width / 2, 0), new Size(buttonPanelTopRight.Width / 2, buttonPanelTopRight.Height / 2)));
                gTopRight.DrawLine(Pens.Black, new Point(0, buttonPanelTopRight.Height / 2), new Point(buttonPanelTopRight.Width, buttonPanelTopRight.Height / 2));
                gTopRight.DrawLine(Pens.Black, new Point(buttonPanelTopRight.Width / 2, 0), new Point(buttonPanelTopRight.Width / 2, buttonPanelTopRight.Height / 2));

                // Bottom icon: the fill spans the full width and the lower half of the height,
                // under the same dividing lines.
                gBottom.FillRectangle(
                                  Definitions.Singleton.standardPanelSelectorBrush
                                , new Rectangle(new Point(0, buttonPanelTopRight.Height / 2), new Size(bmBottom.Width, bmBottom.Height / 2)));
                gBottom.DrawLine(Pens.Black, new Point(0, bmBottom.Height / 2), new Point(bmBottom.Width, bmBottom.Height / 2));
                gBottom.DrawLine(Pens.Black, new Point(bmBottom.Width / 2, 0), new Point(bmBottom.Width / 2, bmBottom.Height / 2));


                #region definicija gumbov na desni koloni
                // Action buttons have no targetPanel, no border and a transparent background. They
                // are tagged ToolBoxButtonsAlignment.Right, unlike the panel buttons tagged
                // Transparent.
                buttonAddUncAmanet = new ToolBoxButton();
                this.buttonAddUncAmanet.Active = false;
                this.buttonAddUncAmanet.Name = "toolBoxButtonAddIntAmanet";
                this.buttonAddUncAmanet.targetPanel = null;
                this.buttonAddUncAmanet.Size = new Size(panele.toolBoxButtonPanel1.Width, panele.toolBoxButtonPanel1.Height);
                this.buttonAddUncAmanet.FlatStyle = FlatStyle.Flat;
                this.buttonAddUncAmanet.FlatAppearance.BorderSize = 0;
                this.buttonAddUncAmanet.BackColor = Color.Transparent;
                this.buttonAddUncAmanet.Tag = ToolBoxButtonsAlignment.Right;
                this.buttonAddUncAmanet.Click += OnButtonAddUncAmanet_Click;

                Bitmap bmOne = new Bitmap(buttonAddUncAmanet.Width, buttonAddUncAmanet.Height);
                Graphics g1 = Graphics.FromImage(bmOne);

                #region koordinate gumba "dodaj nepopisan amanet"
                // Icon corners below are fractions of the button size, so the shape scales with
                // the toolbar. In the first icon's points the first factor multiplies the height
                // and the second the width. The int cast truncates: with a size of 40, 0.6 gives
                // 24 and 0.8889 gives 35.
                double hei1 = buttonAddUncAmanet.Height;
                double wid1 = buttonAddUncAmanet.Width;

                Point[] figurePointsOuter = new Point[] 
                { new Point((int) (0.066666666666666666666666666666667 * hei1), (int) (0.86666666666666666666666666666667 * wid1)),
                new Point((int) (0.31111111111111111111111111111111 * hei1), (int) (0.1111111111111111111111111111111 * wid1)),
                new Point((int) (0.6 * hei1), (int) (0.1111111111111111111111111111111 * wid1)),
                new Point((int) (0.88888888888888888888888888888889 * hei1), (int) (0.86666666666666666666666666666667 * wid1)),
                new Point((int) (0.62222222222222222222222222222222 * hei1), (int) (0.86666666666666666666666666666667 * wid1)),
                new Point((int) (0.6 * hei1), (int) (0.75555555555555555555555555555556 * wid1)),
                new Point((int) (0.3333333333333333333333333333333 * hei1), (int) (0.7555555555555555555555555555556 * wid1)),
                new Point((int) (0.31111111111111111111111111111111 * hei1),(int) (0.86666666666666666666666666666667 * wid1)),  
                //zapre crto
                new Point((int) (0.066666666666666666666666666666667 * hei1), (int) (0.86666666666666666666666666666667 * wid1))};

                Point[] figurePointsInner = new Point[] 
                { new Point((int) (0.4 * hei1), (int) (0.55555555555555555555555555555556 * wid1)),
                new Point((int) (0.55555555555555555555555555555556 * hei1), (int) (0.55555555555555555555555555555556 * wid1)),
                new Point((int) (0.46666666666666666666666666666667 * hei1), (int) (0.3333333333333333333333333333333 * wid1)),
                //zapre crto
                new Point((int) (0.4 * hei1), (int) (0.55555555555555555555555555555556 * wid1))
                };
                #endregion
                // The outer shape is filled before the black outlines are drawn, so the lines stay
                // on top of the gradient.
                g1.SmoothingMode = SmoothingMode.None;
                g1.FillPolygon(bkgBrushNormal, figurePointsOuter, FillMode.Alternate);
                g1.FillPolygon(new SolidBrush(Color.Transparent), figurePointsInner, FillMode.Alternate);
                g1.DrawLines(Pens.Black, figurePointsInner);
                g1.DrawLines(Pens.Black, figurePointsOuter);

                buttonFreeIssueEverything = new ToolBoxButton();
                this.buttonFreeIssueEverything.Active = false;
                this.buttonFreeIssueEverything.Name = "toolBoxButtonFreeIssueEverything";
                this.buttonFreeIssueEverything.targetPanel = null;
                this.buttonFreeIssueEverything.Size = new Size(panele.toolBoxButtonPanel1.Width, panele.toolBoxButtonPanel1.Height);
                this.buttonFreeIssueEverything.FlatStyle = FlatStyle.Flat;
                this.buttonFreeIssueEverything.FlatAppearance.BorderSize = 0;
                this.buttonFreeIssueEverything.BackColor = Color.Transparent;
                this.buttonFreeIssueEverything.Tag = ToolBoxButtonsAlignment.Right;
                this.buttonFreeIssueEverything.Click += OnButtonFreeIssueEverything_Click;
                // Shown by dgvLocation_SelectionChanged only while location 0001 is chosen.
                this.buttonFreeIssueEverything.Visible = false;

                // bmTwo uses toolBoxButtonPanel1's size, the size this button was given. Its
                // points below reuse hei1 and wid1 taken from buttonAddUncAmanet, which has that
                // size too.
                Bitmap bmTwo = new Bitmap(panele.toolBoxButtonPanel1.Width, panele.toolBoxButtonPanel1.Height);
                Graphics g2 = Graphics.FromImage(bmTwo);

                #region koordinat gumba "gozdir"   (pol lepo okrogla skrinja z zaprtim pokrovom) 
                Point[] gozdirOuter = new Point[] 
                { new Point((int) (0.47169811320754716981132075471698 * hei1), (int) (0.1111111111111111111111111111111 * wid1)),
                new Point((int) (0.11320754716981132075471698113208 * hei1), (int) (0.2962962962962962962962962962963 * wid1)),
                new Point((int) (0.11320754716981132075471698113208 * hei1), (int) (0.7777777777777777777777777777778 * wid1)),   //leva stena
                new Point((int) (0.60377358490566037735849056603774 * hei1), (int) (0.98148148148148148148148148148148 * wid1)),
                new Point((int) (0.90566037735849056603773584905661 * hei1), (int) (0.7777777777777777777777777777778 * wid1)),
                new Point((int) (0.90566037735849056603773584905661 * hei1), (int) (0.29629629629629629629629629629629 * wid1)),
                new Point((int) (0.47169811320754716981132075471698 * hei1), (int) (0.1111111111111111111111111111111 * wid1)),    //šilca
                new Point((int) (0.11320754716981132075471698113208 * hei1), (int) (0.2962962962962962962962962962963 * wid1)),
                new Point((int) (0.60377358490566037735849056603774 * hei1), (int) (0.5 * wid1)),       //mid point sredi šilce
                new Point((int) (0.90566037735849056603773584905661 * hei1), (int) (0.2962962962962962962962962962963 * wid1))};

                Point[] gozdirInner1 = new Point[] 
                { new Point((int) (0.60377358490566037735849056603774 * hei1), (int) (0.98148148148148148148148148148148 * wid1)),       //spodnja stranica v inner
                new Point((int) (0.60377358490566037735849056603774 * hei1), (int) (0.5 * wid1))
                }; 

                Point[] gozdirInner2 = new Point[] 
                { new Point((int) (0.33962264150943396226415094339623 * hei1), (int) (0.20370370370370370370370370370370 * wid1)),   //notranji levi points
                new Point((int) (0.7547169811320754716981132075472 * hei1), (int) (0.38888888888888888888888888888889 * wid1))
                };

                Point[] figureScrollBar1 = new Point[] 
                { new Point((int) (0.09433962264150943396226415094340 * wid1), (int) (0.05660377358490566037735849056604 * hei1)),
                new Point((int) (0.96226415094339622641509433962264 * wid1), (int) (0.92452830188679245283018867924528 * hei1)),
                new Point((int) (0.92452830188679245283018867924528 * wid1), (int) (0.96226415094339622641509433962264 * hei1)),
                new Point((int) (0.05660377358490566037735849056604 * wid1), (int) (0.09433962264150943396226415094340 * hei1)),
                new Point((int) (0.09433962264150943396226415094340 * wid1), (int) (0.05660377358490566037735849056604 * hei1))
                };

                Point[] figureScroll2Bar = new Point[] 
                { new Point((int) (0.92452830188679245283018867924528 * wid1), (int) (0.05660377358490566037735849056604 * hei1)),
                new Point((int) (0.96226415094339622641509433962264 * wid1), (int) (0.13207547169811320754716981132075 * hei1)),
                new Point((int) (0.09433962264150943396226415094340 * wid1), (int) (0.96226415094339622641509433962264 * hei1)),
                new Point((int) (0.05660377358490566037735849056604 * wid1), (int) (0.92452830188679245283018867924528 * hei1)),
                new Point((int) (0.92452830188679245283018867924528 * wid1), (int) (0.05660377358490566037735849056604 * hei1))
                };

                #endregion
                // Drawn anti-aliased, unlike the first icon. The outlined shape is filled and
                // traced first, then the two red diagonal bars are painted across it.
                g2.SmoothingMode = SmoothingMode.AntiAlias;
                g2.FillPolygon(bkgBrushNormal, gozdirOuter, FillMode.Winding);
                g2.DrawLines(Pens.Black, gozdirOuter);
                g2.DrawLines(Pens.Black, gozdirInner1);
                g2.DrawLines(Pens.Black, gozdirInner2);
                g2.FillPolygon(Brushes.Red, figureScrollBar1, FillMode.Winding);
                g2.FillPolygon(Brushes.Red, figureScroll2Bar, FillMode.Winding);
                #endregion

                // The bitmaps stay in use as button images; only the Graphics objects drawing on
                // them are disposed below.
                this.buttonAddUncAmanet.BackgroundImage = bmOne;
                this.buttonPanelTopLeft.BackgroundImage = bmTopLeft;
                this.buttonPanelTopRight.BackgroundImage = bmTopRight;
                this.buttonPanelBottom.BackgroundImage = bmBottom;
                this.buttonFreeIssueEverything.BackgroundImage = bmTwo;



                // The panel buttons hand their mouse clicks to panele's own
                // toolBoxButtonPanel_MouseClick.
                this.buttonPanelTopLeft.MouseClick += panele.toolBoxButtonPanel_MouseClick;
                this.buttonPanelTopRight.MouseClick += panele.toolBoxButtonPanel_MouseClick;
                this.buttonPanelBottom.MouseClick += panele.toolBoxButtonPanel_MouseClick;



                gTopLeft.Dispose();
                gTopRight.Dispose();
                gBottom.Dispose();
                g1.Dispose();
                g2.Dispose();
            }
            catch (Exception ex)
            {
                CustomMessageBox.Show("StockInvForm->CreateCustomTwoPanelButtons(): " + ex.Message, true);
            }
        }

        /// <summary>
        /// Issues all status-1 stock of location 0001, the one location for which
        /// dgvLocation_SelectionChanged shows this button. It reads the rows with
        /// GetActiveStockStatus, writes them off with CreateFreeIssueDocument and prints a
        /// CRFreeIssue slip from the same rows on the access form's bigPrinter. It then reloads the
        /// current view.
        /// </summary>
        private void OnButtonFreeIssueEverything_Click(object sender, EventArgs e)
        {
            try
            {
                if (CustomMessageBox.Show("Ste prepričani, da želite izdati celotno zalogo lokacije Sortirka?", CustomMessageBoxButtons.YesNo, true) == CustomMessageBoxResult.No)
                { return; }

                // The wait cursor is set only after the confirmation and is reset both in the
                // catch and after it.
                Cursor = Cursors.WaitCursor;
                #region get user logged in information

                // The access form supplies the two users named on the slip and the printer. A bad
                // iAccForm index throws here, before anything is read or written.
                ZENDANIAAccessForm accForm = (ZENDANIAAccessForm)InterFormCommunication.Singleton.PluginsSubForms[iAccForm].GetForm();

                #endregion
                // If reading or writing fails, the error is shown and nothing is written or printed.
                using (DataTable data = GetActiveStockStatus("0001"))
                {
                    using (EltaZo.SubForm.ZENDANIA.StockInventory.CrystalReport.CRFreeIssue objCRCSortirka = new EltaZo.SubForm.ZENDANIA.StockInventory.CrystalReport.CRFreeIssue())
                    {

                        // Head is SKA followed by the current time as yyyyMMddHHmmss, with each
                        // part after the year padded to two digits: 3 letters plus 14 digits, 17
                        // characters in all.
                        String head = "SKA" + DateTime.Now.Year + Definitions.Singleton.AddLeadingZeros(DateTime.Now.Month, 2) + Definitions.Singleton.AddLeadingZeros(DateTime.Now.Day, 2) + Definitions.Singleton.AddLeadingZeros(DateTime.Now.Hour, 2) + Definitions.Singleton.AddLeadingZeros(DateTime.Now.Minute, 2) + Definitions.Singleton.AddLeadingZeros(DateTime.Now.Second, 2);
                       
                        // The document is written before printing, so a print failure still leaves
                        // the stock issued; a write failure prints nothing.
                        CreateFreeIssueDocument(head, data);
                        // The slip gets the rows read before the write, so it still lists what was
                        // issued after the source rows have been deleted.
                        objCRCSortirka.SetDataSource(data);
                        // Report parameters: a fixed title, the fixed source name, today's date
                        // and the full names of the two logged-in users.
                        objCRCSortirka.SetParameterValue("DocTitle", "Izdaja iz skladišča");
                        objCRCSortirka.SetParameterValue("SourceLoc", "Sortirka");
                        objCRCSortirka.SetParameterValue("PrintDate", DateTime.Now.Date);
                        objCRCSortirka.SetParameterValue("Trezorec1", accForm.user1LogedIn.wholeName);
                        objCRCSortirka.SetParameterValue("Trezorec2", accForm.user2LogedIn.wholeName);
                        // Printing goes through the report client document's PrintOutputController
                        // to the printer the access form names as bigPrinter.
                        PrintOutputController printController = objCRCSortirka.ReportClientDocument.PrintOutputController;

                        PrintReportOptions printOptions = new PrintReportOptions();

                        printOptions.PrinterName = accForm.bigPrinter;

                        printController.PrintReport(printOptions);
                    }
                }

                // Reloads the selected document and location, so the grids reflect the issue when
                // current stock is shown.
                LoadInventoryData(dgvStockType.CurrentRow.Cells["Head"].Value.ToString());
            }
            catch (Exception ex)
            {
                Cursor = Cursors.Default;
                CustomMessageBox.Show("Napaka pri prosti izdaji vsega iz skladišča sortirka. Napaka: " + ex.Message, true);
            }
            Cursor = Cursors.Default;
        }

        /// <summary>
        /// Opens ListUncAmanetsForm. On OK, writes its Contents as a 10009 document headed FREE
        /// plus the same yyyyMMddHHmmss timestamp as the free issue, then prints CRUncountedAmanets
        /// from the same table. Cancel writes and prints nothing. CreateUncountedAmanetsDocument
        /// rethrows, so a failed write skips the print and ends in this method's error box.
        /// </summary>
        private void OnButtonAddUncAmanet_Click(object sender, EventArgs e)
        {
            Cursor = Cursors.WaitCursor;
            try
            {
                // The dialog is disposed at the end of the using block; its Contents table is used
                // inside it, for both the write and the print.
                using (ListUncAmanetsForm formShowUnc = new ListUncAmanetsForm())
                {
                    if (formShowUnc.ShowDialog() == DialogResult.OK)
                    {
                        // The access form is read only after OK, so a cancelled dialog never needs
                        // it.
                        ZENDANIAAccessForm accForm = (ZENDANIAAccessForm)InterFormCommunication.Singleton.PluginsSubForms[iAccForm].GetForm();
                        string head = "FREE" + DateTime.Now.Year + Definitions.Singleton.AddLeadingZeros(DateTime.Now.Month, 2) + Definitions.Singleton.AddLeadingZeros(DateTime.Now.Day, 2) + Definitions.Singleton.AddLeadingZeros(DateTime.Now.Hour, 2) + Definitions.Singleton.AddLeadingZeros(DateTime.Now.Minute, 2) + Definitions.Singleton.AddLeadingZeros(DateTime.Now.Second, 2);
                        CreateUncountedAmanetsDocument(head, formShowUnc.Contents);

                        using (CRUncountedAmanets objCRUncounted = new CRUncountedAmanets())
                        {
                            objCRUncounted.SetDataSource(formShowUnc.Contents);
                            objCRUncounted.SetParameterValue("DocumentID", head);
                            // Date is passed as a d.M.yyyy string without leading zeros, whereas
                            // the free-issue slip gets a DateTime.
                            objCRUncounted.SetParameterValue("Date", DateTime.Now.ToString("d.M.yyyy"));
                            objCRUncounted.SetParameterValue("WorkerID1", accForm.user1LogedIn.wholeName);
                            objCRUncounted.SetParameterValue("WorkerID2", accForm.user2LogedIn.wholeName);
                            PrintOutputController printController = objCRUncounted.ReportClientDocument.PrintOutputController;

                            PrintReportOptions printOptions = new PrintReportOptions();

                            printOptions.PrinterName = accForm.bigPrinter;

                            printController.PrintReport(printOptions);

                        }
                    }


                }
            }
            catch (Exception ex)
            {
                Cursor = Cursors.Default;
                CustomMessageBox.Show("Pri izdelavi seznama nepopisanih amanetov je prišlo do napake. Napaka: " + ex.Message, true);
            }
            Cursor = Cursors.Default;
        }

        /// <summary>
        /// Returns nonzero active (status 1) stock at a location. Amount is Qty × Price1, and
        /// Unit1Type is kept so the issue can copy the unit. Errors are shown and handed on to the
        /// caller, so nothing is issued from a stock that could not be read.
        /// </summary>
        private DataTable GetActiveStockStatus(String locCode)
        {
            // Named Contents. Its columns Sidd, Code, Qty and Unit1Type are what
            // CreateFreeIssueDocument reads; the CRFreeIssue slip gets the whole table.
            DataTable table = new DataTable("Contents");
            try
            {
                ZENDANIAAccessForm accForm = (ZENDANIAAccessForm)InterFormCommunication.Singleton.PluginsSubForms[iAccForm].GetForm();

                using (OdbcConnection odbcConn = new OdbcConnection(ConnectionString))
                {
                    using (OdbcCommand odbcComm = new OdbcCommand("", odbcConn))
                    {
                        odbcConn.Open();

                        // LEFT JOINs keep a stock row even without a matching product or unit
                        // type. In that case Apoen and Unit are NULL, and so is Amount, because
                        // Qty times a NULL price is NULL.
                        odbcComm.CommandText = "SELECT " +
                        "Stock.Sidd, " +
                        "Stock.ObjectCode AS Code, " +
                        "Products.Name_Full AS Apoen, " +
                        "Stock.ObjectAmount1 AS Qty, " +
                        "Types.DocumentTitle AS Unit, " +
                        "(Stock.ObjectAmount1 * Products.Price1) AS Amount, " +
                        "Stock.ObjectUnit1 AS Unit1Type " +
                        "FROM " + strDB2NS + ".Stock Stock " +
                        "LEFT JOIN " + strDB2NS + ".Products Products " +
                        "ON Products.Firm = Stock.ObjectFirm " +
                        "AND Products.Type = Stock.ObjectType " +
                        "AND Products.Code = Stock.ObjectCode " +
                        "LEFT JOIN " + strDB2NS + ".Types Types " +
                        "ON Types.Type = Stock.ObjectUnit1 " +
                        "WHERE " +
                        "Stock.LocFirm = ? " +
                        "AND Stock.LocCode = ? " +
                        "AND Stock.LocType = ? " +
                        "AND Stock.Status = ? " +
                        "AND Stock.ObjectAmount1 <> 0";
                        odbcComm.Parameters.Clear();
                        odbcComm.Parameters.AddWithValue("@LOCFIRM", Convert.ToInt32(MainProgramSettings.defaultInstance.settingsFile["defaultFirm"]));
                        odbcComm.Parameters.AddWithValue("@LOCCODE", locCode);
                        // LocType 1002 is the type LoadStockLocations reads its locations with.
                        // Status 1 is also the status the transfer writes for live stock.
                        odbcComm.Parameters.AddWithValue("@LOCTYPE", 1002);
                        odbcComm.Parameters.AddWithValue("@STATUS", 1);
                        using (OdbcDataReader reader = odbcComm.ExecuteReader())
                        {
                            table.Load(reader);
                        }
                        odbcConn.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                CustomMessageBox.Show("StockInvForm->GetSortirkaStockStatus(). Napaka: " + ex.Message, true);
                throw;
            }

            return table;
        }

        /// <summary>
        /// Writes a 10009 document: a head, a delivery note with DelNote "0", and one FREEITEM0000
        /// position per row. Each position stores SenderText in AddParam1 and Amount in Amount1. All
        /// in one transaction; an error is shown and handed on, so the caller prints no slip.
        /// </summary>
        private void CreateUncountedAmanetsDocument(string documentHead, DataTable contents)
        {
            try
            {
                ZENDANIAAccessForm accForm = (ZENDANIAAccessForm)InterFormCommunication.Singleton.PluginsSubForms[iAccForm].GetForm();

                using (OdbcConnection odbcConn = new OdbcConnection(ConnectionString))
                {
                    using (OdbcCommand odbcComm = new OdbcCommand("", odbcConn))
                    {
                        odbcConn.Open();
                        // All rows are written in one transaction: an error leaves none of them.
                        odbcComm.Transaction = odbcConn.BeginTransaction();

                        #region insert into document head
                        // Head and DelNote come first with the 10009 doc type and status 9; each
                        // position below repeats their Firm, DocType, Head and DelNote values.
                        odbcComm.CommandText = "INSERT INTO " + strDB2NS + ".Head ( " +
                                                    "Firm, " +	    // Firm ID of the document head
                                                    "Head, " +   	// Document head code
                                                    "DocType, " + 	// Document head type
                                                    "Code, " +
                                                    "Type, " +
                                                    "Status, " +
                                                    "DTCreation, " +
                                                    "DTLastPrint, " +
                                                    "MWrite1, " +	//User ID
                                                    "MWrite2  " +	//User ID
                                                ") " +
                                                "VALUES ( " +
                                                    "?,  " +  
                                                    "?,  "	 +  
                                                    "?, " +	
                                                    "?, " +	
                                                    "?, " +	
                                                    "? , " +
                                                    "? ,  " +
                                                    "? ,  " +
                                                    "? ,  " +
                                                    "? " +	 
                                                ");";
                        // Firm is read from defaultFirm in the settings file for every statement.
                        // A value that is not a number throws, and the catch reports it and
                        // rethrows.
                        odbcComm.Parameters.Clear();
                        odbcComm.Parameters.AddWithValue("@FIRM", Convert.ToInt32(MainProgramSettings.defaultInstance.settingsFile["defaultFirm"]));
                        odbcComm.Parameters.AddWithValue("@HEAD", documentHead);
                        odbcComm.Parameters.AddWithValue("@DOCTYPE", 10009);
                        odbcComm.Parameters.AddWithValue("@CODE", 1);
                        odbcComm.Parameters.AddWithValue("@TYPE", 1001);
                        odbcComm.Parameters.AddWithValue("@STATUS", 9);
                        odbcComm.Parameters.AddWithValue("@DTCREATION", DateTime.Now.Date);
                        odbcComm.Parameters.AddWithValue("@DTLASTPRINT", DateTime.Now.Date);
                        odbcComm.Parameters.AddWithValue("@MWRITE1", accForm.user1LogedIn.user_id);
                        odbcComm.Parameters.AddWithValue("@MWRITE2", accForm.user2LogedIn.user_id);
                        odbcComm.ExecuteNonQuery();

                        odbcComm.CommandText = "INSERT INTO " + strDB2NS + ".DelNote ( " +
                                                    "Firm, " +	// Firm ID of the document head
                                                    "DocType, " +   // Document head type
                                                    "Head, " +  // Document head code
                                                    "DelNote, " +        //ALWAYS 0 for the original document. Digits for returning documents
                                                    "Status " +	//Status
                                                ") " +
                                                "VALUES ( " +
                                                    "?, " +
                                                    "?, " +
                                                    "?, " +
                                                    "?, " +
                                                    "? " +
                                                ");";
                        odbcComm.Parameters.Clear();
                        odbcComm.Parameters.AddWithValue("@FIRM", Convert.ToInt32(MainProgramSettings.defaultInstance.settingsFile["defaultFirm"]));
                        odbcComm.Parameters.AddWithValue("@DOCTYPE", 10009);
                        odbcComm.Parameters.AddWithValue("@HEAD", documentHead);
                        odbcComm.Parameters.AddWithValue("@DELNOTE", "0");
                        odbcComm.Parameters.AddWithValue("@STATUS", 9);
                        odbcComm.ExecuteNonQuery();
                        #endregion

                        #region	insert into document detail
                        // Positions are numbered from 1 in the order of contents.Rows. An empty
                        // table writes only the head and the delivery note.
                        int pos = 1;

                        foreach (DataRow row in contents.Rows)
                        {
                            odbcComm.CommandText = "INSERT INTO " + strDB2NS + ".Position ( " +
                                                    "Firm, " +	// Firm ID of the document head
                                                    "DocType, " +   // Document head type
                                                    "Head, " +   // Document head code
                                                    "DelNote, " +        //ALWAYS 0 for the original document. Digits for returning documents
                                                    "Position, " +         // Document detail position
                                                    "Code, " +
                                                    "Type, " +
                                                    "AddParam1," +                                                                    //SenderText
                                                    "Amount1, " +
                                                    "Unit1, " +
                                                    "Status " +	//Status
                                                ") " +
                                                "VALUES ( " +
                                                    "?, " +
                                                    "?, " +
                                                    "?, " +
                                                    "?, " +
                                                    "?, " +
                                                    "?, " +
                                                    "?, " +
                                                    "?, " +
                                                    "?, " +
                                                    "?, " +
                                                    "? " +
                                                ");";
                            odbcComm.Parameters.Clear();
                            odbcComm.Parameters.AddWithValue("@FIRM", Convert.ToInt32(MainProgramSettings.defaultInstance.settingsFile["defaultFirm"]));
                            odbcComm.Parameters.AddWithValue("@DOCTYPE", 10009);
                            odbcComm.Parameters.AddWithValue("@HEAD", documentHead);
                            odbcComm.Parameters.AddWithValue("@DELNOTE", "0");
                            odbcComm.Parameters.AddWithValue("@POSITION", pos);
                            odbcComm.Parameters.AddWithValue("@CODE", "FREEITEM0000");
                            odbcComm.Parameters.AddWithValue("@TYPE", 1011);
                            // Cell values are passed as they are, so a DBNull SenderText or Amount
                            // is sent as a NULL parameter.
                            odbcComm.Parameters.AddWithValue("@ADDPARAM1", row["SenderText"]);
                            odbcComm.Parameters.AddWithValue("@AMOUNT1", row["Amount"]);
                            odbcComm.Parameters.AddWithValue("@UNIT1", 103);
                            odbcComm.Parameters.AddWithValue("@STATUS", 9);
                            odbcComm.ExecuteNonQuery();

                            pos++;
                        }
                        #endregion
                        odbcComm.Transaction.Commit();
                        odbcConn.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                CustomMessageBox.Show("StockInvForm->CreateUncountedAmanetsDocument(). Napaka: " + ex.Message, true);
                throw;
            }
        }

        /// <summary>
        /// Per row: a position, a new Stock row at location "0" with status 9, and a link from that
        /// row to the position. The original active rows are then deleted. All in one transaction;
        /// an error is shown and handed on, so the caller prints no slip.
        /// </summary>
        private void CreateFreeIssueDocument(string documentHead, DataTable contents)
        {
            // Next free stock and link ids, worked out again for each row from the table maxima
            // inside the transaction.
            int SIdd = 0;
            int DIdd = 0;
            try
            {
                ZENDANIAAccessForm accForm = (ZENDANIAAccessForm)InterFormCommunication.Singleton.PluginsSubForms[iAccForm].GetForm();

                using (OdbcConnection odbcConn = new OdbcConnection(ConnectionString))
                {
                    using (OdbcCommand odbcComm = new OdbcCommand("", odbcConn))
                    {
                        odbcConn.Open();
                        // All rows are written in one transaction: an error leaves none of them.
                        odbcComm.Transaction = odbcConn.BeginTransaction();

                        #region insert into issue document head
                        // Head of doc type 10006 whose AddParam2 is 0001, the location
                        // OnButtonFreeIssueEverything reads from.
                        odbcComm.CommandText = "INSERT INTO " + strDB2NS + ".Head ( " +
                                                    "Firm, " +	    // Firm ID of the document head
                                                    "Head, " +   	// Document head code
                                                    "DocType, " + 	// Document head type
                                                    "Code, " +
                                                    "Type, " +
                                                    "Status, " +
                                                    "DTCreation, " +
                                                    "DTLastPrint, " +
                                                    "MWrite1, " +	//User ID
                                                    "MWrite2, " +	//User ID
                                                    "AddParam2" +	// Loc code of the return destination
                                                ") " +
                                                "VALUES ( " +
                                                    "?, " +  
                                                    "?, " +	 
                                                    "?, " +	
                                                    "?, " +	
                                                    "?, " +	
                                                    "? , " +
                                                    "? , " +
                                                    "? , " +
                                                    "? , " +
                                                    "? , " +
                                                    "? " +	 
                                                ");";
                        odbcComm.Parameters.Clear();
                        odbcComm.Parameters.AddWithValue("@FIRM", Convert.ToInt32(MainProgramSettings.defaultInstance.settingsFile["defaultFirm"]));
                        odbcComm.Parameters.AddWithValue("@HEAD", documentHead);
                        odbcComm.Parameters.AddWithValue("@DOCTYPE", 10006);
                        odbcComm.Parameters.AddWithValue("@CODE", 1);
                        odbcComm.Parameters.AddWithValue("@TYPE", 1001);
                        odbcComm.Parameters.AddWithValue("@STATUS", 9);
                        odbcComm.Parameters.AddWithValue("@DTCREATION", DateTime.Now.Date);
                        odbcComm.Parameters.AddWithValue("@DTLASTPRINT", DateTime.Now.Date);
                        odbcComm.Parameters.AddWithValue("@MWRITE1", accForm.user1LogedIn.user_id);
                        odbcComm.Parameters.AddWithValue("@MWRITE2", accForm.user2LogedIn.user_id);
                        odbcComm.Parameters.AddWithValue("@ADDPARAM2", "0001");
                        odbcComm.ExecuteNonQuery();

                        odbcComm.CommandText = "INSERT INTO " + strDB2NS + ".DelNote ( " +
                                                    "Firm, " +	// Firm ID of the document head
                                                    "DocType, " +   // Document head type
                                                    "Head, " +  // Document head code
                                                    "DelNote, " +        //ALWAYS 0 for the original document. Digits for returning documents
                                                    "Status " +	//Status
                                                ") " +
                                                "VALUES ( " +
                                                    "?, " +
                                                    "?, " +
                                                    "?, " +
                                                    "?, " +
                                                    "? " +
                                                ");";
                        odbcComm.Parameters.Clear();
                        odbcComm.Parameters.AddWithValue("@FIRM", Convert.ToInt32(MainProgramSettings.defaultInstance.settingsFile["defaultFirm"]));
                        odbcComm.Parameters.AddWithValue("@DOCTYPE", 10006);
                        odbcComm.Parameters.AddWithValue("@HEAD", documentHead);
                        odbcComm.Parameters.AddWithValue("@DELNOTE", "0");
                        odbcComm.Parameters.AddWithValue("@STATUS", 9);
                        odbcComm.ExecuteNonQuery();
                        #endregion

                        #region	insert into document detail and move items in stock entry
                        // pos numbers both the position and its link row, which is how each link
                        // finds its position.
                        int pos = 1;

                        foreach (DataRow row in contents.Rows)
                        {
                            odbcComm.CommandText = "INSERT INTO " + strDB2NS + ".Position ( " +
                                                    "Firm, " +	// Firm ID of the document head
                                                    "DocType, " +   // Document head type
                                                    "Head, " +   // Document head code
                                                    "DelNote, " +        //ALWAYS 0 for the original document. Digits for returning documents
                                                    "Position, " +         // Document detail position
                                                    "Code, " +
                                                    "Type, " +
                                                    "Amount1, " +
                                                    "Unit1, " +
                                                    "Status " +	//Status
                                                ") " +
                                                "VALUES ( " +
                                                    "?, " +
                                                    "?, " +
                                                    "?, " +
                                                    "?, " +
                                                    "?, " +
                                                    "?, " +
                                                    "?, " +
                                                    "?, " +
                                                    "?, " +
                                                    "? " +
                                                ");";
                            odbcComm.Parameters.Clear();
                            odbcComm.Parameters.AddWithValue("@FIRM", Convert.ToInt32(MainProgramSettings.defaultInstance.settingsFile["defaultFirm"]));
                            odbcComm.Parameters.AddWithValue("@DOCTYPE", 10006);
                            odbcComm.Parameters.AddWithValue("@HEAD", documentHead);
                            odbcComm.Parameters.AddWithValue("@DELNOTE", "0");
                            odbcComm.Parameters.AddWithValue("@POSITION", pos);
                            odbcComm.Parameters.AddWithValue("@CODE", row["Code"]);
                            odbcComm.Parameters.AddWithValue("@TYPE", 1011);
                            odbcComm.Parameters.AddWithValue("@AMOUNT1", row["Qty"]);
                            odbcComm.Parameters.AddWithValue("@UNIT1", row["Unit1Type"]);
                            odbcComm.Parameters.AddWithValue("@STATUS", 9);
                            odbcComm.ExecuteNonQuery();

                            // MAX(Sidd) is read on the same transaction, so it sees the row
                            // inserted for the previous item. With a maximum of 41 the first item
                            // gets 42 and the next 43; an empty Stock table gives NULL and the id
                            // 0.
                            odbcComm.CommandText = "SELECT MAX(Sidd) FROM " + strDB2NS + ".Stock;";
                            odbcComm.Parameters.Clear();
                            object val = odbcComm.ExecuteScalar();
                            if(val != null && val != DBNull.Value)
                            {
                                SIdd = Convert.ToInt32(val) + 1;
                            }
                            else
                            {
                                SIdd = 0;
                            }

                            //move issued items into entry
                            odbcComm.CommandText = "INSERT INTO " + strDB2NS + ".Stock( " +
                                                    "Sidd, " +
                                                    "LocCode, " +
                                                    "LocFirm, " +
                                                    "LocType, " +
                                                    "OwnCode, " +
                                                    "OwnFirm, " +
                                                    "OwnType, " +
                                                    "ObjectCode, " +
                                                    "ObjectFirm, " +
                                                    "ObjectType, " +
                                                    "ObjectAmount1, " +
                                                    "ObjectUnit1, " +
                                                    "Status " +	//Status
                                                ") " +
                                                "VALUES ( " +
                                                    "?, " +
                                                    "?, " +
                                                    "?, " +
                                                    "?, " +
                                                    "?, " +
                                                    "?, " +
                                                    "?, " +
                                                    "?, " +
                                                    "?, " +
                                                    "?, " +
                                                    "?, " +
                                                    "?, " +
                                                    "? " +
                                                ");";
                            // The copy keeps code, quantity and unit but moves to location 0 and
                            // owner 0, both of type 1001, with status 9. GetActiveStockStatus,
                            // which asks for location type 1002 and status 1, no longer returns
                            // it.
                            odbcComm.Parameters.Clear();
                            odbcComm.Parameters.AddWithValue("@SIDD", SIdd);
                            odbcComm.Parameters.AddWithValue("@LOCCODE", "0");
                            odbcComm.Parameters.AddWithValue("@LOCFIRM", Convert.ToInt32(MainProgramSettings.defaultInstance.settingsFile["defaultFirm"]));
                            odbcComm.Parameters.AddWithValue("@LOCTYPE", 1001);
                            odbcComm.Parameters.AddWithValue("@OWNCODE", "0");
                            odbcComm.Parameters.AddWithValue("@OWNFIRM", Convert.ToInt32(MainProgramSettings.defaultInstance.settingsFile["defaultFirm"]));
                            odbcComm.Parameters.AddWithValue("@OWNTYPE", 1001);
                            odbcComm.Parameters.AddWithValue("@OBJECTCODE", row["Code"]);
                            odbcComm.Parameters.AddWithValue("@OBJECTFIRM", Convert.ToInt32(MainProgramSettings.defaultInstance.settingsFile["defaultFirm"]));
                            odbcComm.Parameters.AddWithValue("@OBJECTTYPE", 1011);
                            odbcComm.Parameters.AddWithValue("@OBJECTAMOUNT1", row["Qty"]);
                            odbcComm.Parameters.AddWithValue("@OBJECTUNIT1", row["Unit1Type"]);
                            odbcComm.Parameters.AddWithValue("@STATUS", 9);
                            odbcComm.ExecuteNonQuery();

                            // Link ids follow the same rule as stock ids: maximum plus one, or 0
                            // when the link table is empty.
                            odbcComm.CommandText = "SELECT MAX(Didd) FROM " + strDB2NS + ".Documents_Stock_Link;";
                            odbcComm.Parameters.Clear();
                            val = odbcComm.ExecuteScalar();
                            if (val != null && val != DBNull.Value)
                            {
                                DIdd = Convert.ToInt32(val) + 1;
                            }
                            else
                            {
                                DIdd = 0;
                            }

                            odbcComm.CommandText = "INSERT INTO " + strDB2NS + ".Documents_Stock_Link( " +
                                                    "Firm, " +
                                                    "DocType, " +
                                                    "Didd, " +
                                                    "Sidd, " +
                                                    "Head, " +
                                                    "DelNote, " +
                                                    "Position, " +
                                                    "Status " +	//Status
                                                ") " +
                                                "VALUES ( " +
                                                    "?, " +
                                                    "?, " +
                                                    "?, " +
                                                    "?, " +
                                                    "?, " +
                                                    "?, " +
                                                    "?, " +
                                                    "? " +
                                                ");";
                            odbcComm.Parameters.Clear();
                            odbcComm.Parameters.AddWithValue("@FIRM", Convert.ToInt32(MainProgramSettings.defaultInstance.settingsFile["defaultFirm"]));
                            odbcComm.Parameters.AddWithValue("@DOCTYPE", 10006);
                            odbcComm.Parameters.AddWithValue("@DIDD", DIdd);
                            odbcComm.Parameters.AddWithValue("@SIDD", SIdd);
                            odbcComm.Parameters.AddWithValue("@HEAD", documentHead);
                            odbcComm.Parameters.AddWithValue("@DELNOTE", "0");
                            odbcComm.Parameters.AddWithValue("@POSITION", pos);
                            odbcComm.Parameters.AddWithValue("@STATUS", 9);
                            odbcComm.ExecuteNonQuery();

                            pos++;
                        }

                        //remove old entry
                        foreach (DataRow row in contents.Rows)
                        {
                            // The originals are deleted only after every insert has run, each by
                            // the Sidd it was read with. A row that is already gone deletes
                            // nothing.
                            odbcComm.CommandText = "DELETE FROM " + strDB2NS + ".Stock WHERE Sidd = ?";
                            odbcComm.Parameters.Clear();
                            odbcComm.Parameters.AddWithValue("@SIDD", row["Sidd"]);
                            odbcComm.ExecuteNonQuery();
                        }
                        #endregion
                        odbcComm.Transaction.Commit();
                        odbcConn.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                CustomMessageBox.Show("StockInvForm->CreateFreeIssueDocument(). Napaka: " + ex.Message, true);
                throw;
            }
        }

        /// <summary>
        /// Prints the report for the open tab: CRFinancial from FinancialData on tab 0,
        /// CRPerOBjectReport from PerObjectRep on tab 1, and nothing on the box tab. Document id,
        /// creation date and location name come from the selected rows of dgvStockType and
        /// dgvLocation. Printing therefore needs a selection in both and a loaded dsRepData; any
        /// failure ends in the error box.
        /// </summary>
        private void panele_PrintButtonClick(object sender, EventArgs e)
        {
            ZENDANIAAccessForm accForm = null;
            try
            {

                #region get user logged in information
                accForm = (ZENDANIAAccessForm)InterFormCommunication.Singleton.PluginsSubForms[iAccForm].GetForm();
                #endregion


                if (tabControlView.SelectedIndex == 0)
                {
                    // Tab 0 gets the financial report, fed with the default view of FinancialData.
                    CRFinancial objCRFinancial = new CRFinancial();

                    objCRFinancial.SetDataSource(dsRepData.Tables["FinancialData"].DefaultView);
                    objCRFinancial.SetParameterValue("DocumentID", dgvStockType.SelectedRows[0].Cells["Head"].Value.ToString().Trim());

                    // The date is built as day.month.year without padding, so day 5 of month 3
                    // prints as 5.3. followed by the year.
                    objCRFinancial.SetParameterValue("Date", Convert.ToDateTime(dgvStockType.SelectedRows[0].Cells["DTCreation"].Value).Day.ToString() +
                        "." +
                        Convert.ToDateTime(dgvStockType.SelectedRows[0].Cells["DTCreation"].Value).Month.ToString() +
                        "." +
                        Convert.ToDateTime(dgvStockType.SelectedRows[0].Cells["DTCreation"].Value).Year.ToString());

                    // Location is the Name_Full of the selected row, so the pseudo rows print as
                    // vse or Priprava amanetov.
                    objCRFinancial.SetParameterValue("Location", dgvLocation.SelectedRows[0].Cells["Name_Full"].Value.ToString().Trim());

                    objCRFinancial.SetParameterValue("WorkerID1", accForm.user1LogedIn.wholeName);
                    objCRFinancial.SetParameterValue("WorkerID2", accForm.user2LogedIn.wholeName);
                    PrintOutputController printController = objCRFinancial.ReportClientDocument.PrintOutputController;

                    PrintReportOptions printOptions = new PrintReportOptions();

                    printOptions.PrinterName = accForm.bigPrinter;

                    printController.PrintReport(printOptions);
                    objCRFinancial.Dispose();
                }
                else if (tabControlView.SelectedIndex == 1)
                {
                    // Tab 1 gets the per-item report, fed with PerObjectRep as last loaded.
                    CRPerOBjectReport objCRPerObjectReport = new CRPerOBjectReport();

                    objCRPerObjectReport.SetDataSource(dsRepData.Tables["PerObjectRep"].DefaultView);
                    objCRPerObjectReport.SetParameterValue("DocumentID", dgvStockType.SelectedRows[0].Cells["Head"].Value.ToString().Trim());

                    objCRPerObjectReport.SetParameterValue("Date", Convert.ToDateTime(dgvStockType.SelectedRows[0].Cells["DTCreation"].Value).Day.ToString() +
                        "." +
                        Convert.ToDateTime(dgvStockType.SelectedRows[0].Cells["DTCreation"].Value).Month.ToString() +
                        "." +
                        Convert.ToDateTime(dgvStockType.SelectedRows[0].Cells["DTCreation"].Value).Year.ToString());

                    objCRPerObjectReport.SetParameterValue("Location", dgvLocation.SelectedRows[0].Cells["Name_Full"].Value.ToString().Trim());

                    objCRPerObjectReport.SetParameterValue("WorkerID1", accForm.user1LogedIn.wholeName);
                    objCRPerObjectReport.SetParameterValue("WorkerID2", accForm.user2LogedIn.wholeName);
                    PrintOutputController printController = objCRPerObjectReport.ReportClientDocument.PrintOutputController;

                    PrintReportOptions printOptions = new PrintReportOptions();

                    printOptions.PrinterName = accForm.bigPrinter;

                    printController.PrintReport(printOptions);
                    objCRPerObjectReport.Dispose();
                }

            }
            catch (Exception ex)
            {

                CustomMessageBox.Show("StockInvForm->PrintButtonClick(). Napaka: " + ex.Message, true);
            }
        }

        /// <summary>
        /// Writes the selected INV document's quantities into live stock. In order it: stops when
        /// the current-stock row is selected; asks for confirmation; stops if stock sits at REL or
        /// 100 locations outside the location list; sums the live stock value; stops if decFinSum
        /// is 0; and asks again if that sum differs from decFinSum. In one transaction it then sets
        /// quantities and adds amanet contents, commits, and prints CRTransferReport.
        /// </summary>
        private void panele_PrenosButtonClick(object sender, EventArgs e)
        {
            #region variables
            OdbcCommand odbcCommand = null;
            OdbcCommand odbcCommand2 = null;
            OdbcConnection odbcConnCheck = null;
            OdbcDataReader reader = null;
            DataTable entryConflicts = null;
            DataTable dt = null;
            // Running Sidd for amanet inserts. It stays -1 when the Stock table is empty, so the
            // first insert then uses 0.
            int clerIdd = -1;
            #endregion
            // Only heads starting with INV are documents to transfer; the synthetic Aktualno
            // stanje row falls to the else branch.
            if (dgvStockType.SelectedRows[0].Cells["Head"].Value.ToString().StartsWith("INV"))
            {
                if (CustomMessageBox.Show("Ali ste prepričani, da želite prenesti inventurno stanje z dne '" +
                    Convert.ToDateTime(dgvStockType.CurrentRow.Cells["DTCreation"].Value).Day +
                    "." +
                    Convert.ToDateTime(dgvStockType.CurrentRow.Cells["DTCreation"].Value).Month +
                    "." +
                    Convert.ToDateTime(dgvStockType.CurrentRow.Cells["DTCreation"].Value).Year +
                    "', v aktivno zalogo (Dokument prenosa: '" + dgvStockType.CurrentRow.Cells["Head"].Value.ToString() + "')?", CustomMessageBoxButtons.YesNo, true) == CustomMessageBoxResult.Yes)
                {
                    try
                    {
                        // One connection serves the checks, the transaction and the report. The
                        // cleanup at the end of the method disposes it on every path except the
                        // zero-total return, which disposes it itself.
                        odbcConnCheck = new OdbcConnection(ConnectionString);
                        odbcConnCheck.Open();

                        odbcCommand = new OdbcCommand();
                        odbcCommand.Connection = odbcConnCheck;

                        #region Preveri ali je stanje relacij neko relacija na prodajalni 
                        // Conflict check: nonzero stock of owner 1/1001 whose location code starts
                        // with REL or 100 and is not one of the 1002 locations. Any such row
                        // blocks the transfer.
                        odbcCommand.CommandText = " SELECT SIdd, LocCode, ObjectAmount1 FROM " + strDB2NS + ".Stock Stock " +
                                                  "WHERE " +
                                                  " LocCode NOT IN (SELECT Code FROM " + strDB2NS + ".subject WHERE type = ? AND Firm = ?) AND " +
                                                  " Stock.OwnCode = ? AND " +
                                                  " Stock.OwnFirm = ? AND " +
                                                  " Stock.OwnType = ? AND " +
                                                  " (Stock.LocCode LIKE ? OR Stock.LocCode LIKE ?) AND " +
                                                  " Stock.ObjectAmount1 <> 0 ";
                        odbcCommand.Parameters.Clear();
                        odbcCommand.Parameters.AddWithValue("@LOCTYPE", 1002);
                        odbcCommand.Parameters.AddWithValue("@FIRM", Convert.ToInt32(MainProgramSettings.defaultInstance.settingsFile["defaultFirm"]));
                        odbcCommand.Parameters.AddWithValue("@OWNCODE", 1);
                        odbcCommand.Parameters.AddWithValue("@OWNFIRM", Convert.ToInt32(MainProgramSettings.defaultInstance.settingsFile["defaultFirm"]));
                        odbcCommand.Parameters.AddWithValue("@OWNTYPE", 1001);
                        odbcCommand.Parameters.AddWithValue("@LOCCODE1", "REL%");
                        odbcCommand.Parameters.AddWithValue("@LOCCODE2", "100%");
                        reader = odbcCommand.ExecuteReader();
                        entryConflicts = new DataTable("Documents");
                        entryConflicts.Load(reader);
                        reader.Dispose();
                        #endregion

                        // When there are conflicts nothing is written; the list is shown only if
                        // the user asks for it.
                        if (entryConflicts.Rows.Count > 0)
                        {
                            if (CustomMessageBox.Show("Prenos inventure v trenutno stanje ni mogoč, ker poteka priprava" +
                                " relacije! Ali prikažem katere vrstice zaloge, ki so v konfliktu? ", CustomMessageBoxButtons.YesNo, true) == CustomMessageBoxResult.Yes)
                            {
                                String logMsg = "";
                                // One [Sidd, LocCode, Kolicina] entry per conflicting row, each
                                // ending in a line break.
                                foreach (DataRow dr in entryConflicts.Rows)
                                {
                                    logMsg += "[Sidd:"
                            + dr["SIdd"] +
                            ", LocCode:" +
                            dr["LocCode"] +
                            ", Kolicina:" +
                            dr["ObjectAmount1"] +
                            "]; \n";
                                }
                                CustomMessageBox.Show("Vrstice v konfliktu:\n" +
                            logMsg, false);
                            }
                        }
                        else
                        {
                            #region Preveri če je finančo stanje inventurnega dokumenta različno od finančnega stanja aktivne zaloge v MOBOSU
                            // Live value at every 1002 location for owner 1/1001 and status 1, as
                            // quantity × Price1 × Price2, the same product LoadInventoryData sums
                            // per price.
                            odbcCommand.CommandText = " SELECT SUM(ObjectAmount1 * Price1 * Price2) FROM " + strDB2NS + ".Stock Stock " +
                                                      " JOIN " + strDB2NS + ".Products Products ON Products.Code = Stock.ObjectCode AND Products.Firm = Stock.ObjectFirm AND Products.Type = Stock.ObjectType " +
                                                      "WHERE " +
                                                      " LocCode IN (SELECT Code FROM " + strDB2NS + ".Subject WHERE type = ? AND Firm = ?) AND " +
                                                      " Stock.OwnCode = ? AND " +
                                                      " Stock.OwnFirm = ? AND " +
                                                      " Stock.OwnType = ? AND" +
                                                      " Stock.Status = ? ";
                            odbcCommand.Parameters.Clear();
                            odbcCommand.Parameters.AddWithValue("@LOCTYPE", 1002);
                            odbcCommand.Parameters.AddWithValue("@FIRM", Convert.ToInt32(MainProgramSettings.defaultInstance.settingsFile["defaultFirm"]));
                            odbcCommand.Parameters.AddWithValue("@OWNCODE", 1);
                            odbcCommand.Parameters.AddWithValue("@OWNFIRM", Convert.ToInt32(MainProgramSettings.defaultInstance.settingsFile["defaultFirm"]));
                            odbcCommand.Parameters.AddWithValue("@OWNTYPE", 1001);
                            odbcCommand.Parameters.AddWithValue("@STATUS", 1);
                            decimal zalogaSum = new decimal();
                            try
                            {
                                // When no row matches, SUM is NULL and Convert.ToDecimal cannot
                                // convert DBNull, so that case also ends in the wrapped message.
                                zalogaSum = Convert.ToDecimal(odbcCommand.ExecuteScalar());
                            }
                            catch (Exception ex)
                            {
                                throw new Exception("Stanja aktivne zaloge ni mogoče dobiti!\nNapaka:" + ex.Message);
                            }
                            #endregion

                            // decFinSum is the total from the last LoadInventoryData, for the
                            // location selected in dgvLocation, while zalogaSum covers all 1002
                            // locations. A zero total returns here, past the cleanup at the end of
                            // the method, so the command, connection and table are disposed first.
                            if (decFinSum == 0)
                            {
                                odbcCommand.Dispose();
                                odbcConnCheck.Dispose();
                                if (entryConflicts != null)
                                {
                                    entryConflicts.Dispose();
                                }
                                CustomMessageBox.Show("Finančno stanje inventurnega dokumenta je enako 0 €. Prenos stanja onemogočen!", true);
                                return;
                            }

                            // The second question is asked only when the sums differ; equal sums
                            // go straight to the transfer.
                            if (decFinSum == zalogaSum || (decFinSum != zalogaSum && CustomMessageBox.Show("Finančno stanje inventure se ne ujema s finančnim stanjem trenutne zaloge v sistemu LANSAREN Pajek!\n (Stanje zaloge: " + zalogaSum + " €; Stanje inventure: " + decFinSum + " €) " + "\n\n Ali zares želite narediti prepis?", CustomMessageBoxButtons.YesNo, true) == CustomMessageBoxResult.Yes))
                            {
                                #region izris CR in narejen prenos

                                // committed turns true only after Commit; the catch uses it to
                                // choose between rollback and the report-failure message.
                                OdbcTransaction t = null;
                                bool committed = false;
                                try
                                {
                                    // Every write below runs in t, through odbcCommand and later
                                    // odbcCommand2, on the same connection.
                                    t = odbcConnCheck.BeginTransaction();
                                    odbcCommand.Transaction = t;

                                    #region uskladitev zaloge z inventuro
                                    // Reconciliation set. A pairs every 1002 location with every
                                    // 1011 item. B gives the document's quantity for a pair from
                                    // its linked stock rows, leaving out the serial and amanet
                                    // codes. C gives the live status-1 row for a pair. Only pairs
                                    // found in B or C are kept, so each row is document only, live
                                    // only, or both.
                                    odbcCommand.CommandText = " SELECT * FROM ( " +
                                                                          "SELECT Subject.Code SCode, Subject.Firm SFirm, Subject.Type SType, Object.Code OCode, Object.Firm OFirm, Object.Type OType " +
                                                                          " FROM " + strDB2NS + ".Subject Subject, " + strDB2NS + ".Object Object " +
                                                                          " WHERE Subject.type = ? AND Object.Type = ? AND Subject.Firm = ? AND Object.Firm = ?) AS A " +
                                                                    " LEFT JOIN " +
                                                                          "(SELECT Stock.SIdd InvSIdd, LocCode InvCode, LocFirm InvFirm, LocType InvType, Stock.ObjectUnit1 InvUnit, ObjectCode ICode, ObjectFirm IFirm, ObjectType IType, Amount1 InvKol " +
                                                                          " FROM " + strDB2NS + ".Position Position " +
                                                                          " LEFT JOIN " + strDB2NS + ".Documents_Stock_link DSL ON DSL.Head = Position.Head AND DSL.Position = Position.Position AND DSL.Firm = Position.Firm" +
                                                                          " LEFT JOIN " + strDB2NS + ".Stock Stock ON Stock.Sidd = DSL.Sidd " +
                                                                            " WHERE Position.Head = ? AND Position.Firm = ? AND Position.DocType = ? AND Stock.ObjectCode NOT IN (?, ?)) AS B " +
                                                                    " ON A.SCode = B.InvCode AND A.SFirm = B.InvFirm AND A.SType = B.InvType AND " +
                                                                    "   A.OCode = B.ICode AND A.OFirm = B.IFirm AND A.OType = B.IType " +
                                                                    " LEFT JOIN " +
                                                                          "(SELECT Stock.SIdd, LocCode, LocFirm, LocType, ObjectCode,ObjectFirm, ObjectType, ObjectAmount1 StockKol " +
                                                                          " FROM " + strDB2NS + ".Stock Stock " +
                                                                            " WHERE OwnCode = ? AND OwnFirm = ? AND OwnType = ? AND Status = ?) AS C " +
                                                                    " ON A.SCode = C.LocCode AND A.SFirm = C.LocFirm AND A.SType = C.LocType AND " +
                                                                    "   A.OCode = C.ObjectCode AND A.OFirm = C.ObjectFirm AND A.OType = C.ObjectType " +
                                                                    " WHERE " +
                                                                    "  B.InvCode IS NOT NULL OR C.LocCode IS NOT NULL ";
                                    // Parameters follow the placeholders of A, then B, then C, in
                                    // the order the text lists them.
                                    odbcCommand.Parameters.Clear();
                                    odbcCommand.Parameters.AddWithValue("@A_SubjectType", 1002);
                                    odbcCommand.Parameters.AddWithValue("@A_ObjectType", 1011);
                                    odbcCommand.Parameters.AddWithValue("@A_SubjectFirm", Convert.ToInt32(MainProgramSettings.defaultInstance.settingsFile["defaultFirm"]));
                                    odbcCommand.Parameters.AddWithValue("@A_ObjectFirm", Convert.ToInt32(MainProgramSettings.defaultInstance.settingsFile["defaultFirm"]));
                                    // The document head is taken from the selected dgvStockType
                                    // row.
                                    odbcCommand.Parameters.AddWithValue("@B_Head", dgvStockType.SelectedRows[0].Cells["Head"].Value.ToString());
                                    odbcCommand.Parameters.AddWithValue("@B_Firm", Convert.ToInt32(MainProgramSettings.defaultInstance.settingsFile["defaultFirm"]));
                                    odbcCommand.Parameters.AddWithValue("@B_DocType", 10004);
                                    // INVSER0000 and INVAMA0000 rows are left out of B; amanet
                                    // contents are added in their own step below.
                                    odbcCommand.Parameters.AddWithValue("@B_StockSerCode1", "INVSER0000");
                                    odbcCommand.Parameters.AddWithValue("@B_StockSerCode2", "INVAMA0000");
                                    odbcCommand.Parameters.AddWithValue("@C_OwnCode", 1);
                                    odbcCommand.Parameters.AddWithValue("@C_OwnFirm", Convert.ToInt32(MainProgramSettings.defaultInstance.settingsFile["defaultFirm"]));
                                    odbcCommand.Parameters.AddWithValue("@C_OwnType", 1001);
                                    odbcCommand.Parameters.AddWithValue("@C_Status", 1);
                                    reader = odbcCommand.ExecuteReader();
                                    dt = new DataTable();
                                    dt.Load(reader);
                                    reader.Dispose();

                                    //če je artikel v inventuri, ne pa v zalogi, ga doda;
                                    //če je v obeh, posodobi količino; če je samo v zalogi, ga postavi na 0.
                                    foreach (DataRow r3 in dt.Rows)
                                    {
                                        // Example: a document quantity of 50 with a live 45
                                        // updates the live row to 50. A live 12 with no document
                                        // quantity becomes 0. A document 7 with no live row
                                        // inserts a new status-1 row of 7.
                                        if (r3["InvCode"] != DBNull.Value && r3["LocCode"] == DBNull.Value)
                                        {
                                            // The next id is read for every insert on the
                                            // transaction, so consecutive inserts get consecutive
                                            // ids; on an empty table COALESCE gives 0.
                                            odbcCommand.CommandText = "SELECT COALESCE(MAX(SIdd) + 1, 0) FROM " + strDB2NS + ".Stock";
                                            int sIdd = Convert.ToInt32(odbcCommand.ExecuteScalar());
                                            odbcCommand.CommandText = "INSERT INTO " + strDB2NS + ".Stock" +
                                            "(SIdd, LocCode, LocFirm, LocType, OwnCode, OwnFirm, OwnType, ObjectCode, ObjectFirm, ObjectType, ObjectAmount1, ObjectUnit1, Status) " +
                                            "VALUES(?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?)";
                                            odbcCommand.Parameters.Clear();
                                            odbcCommand.Parameters.AddWithValue("@SIDD", sIdd);
                                            odbcCommand.Parameters.AddWithValue("@LOCCODE", r3["SCode"]);
                                            odbcCommand.Parameters.AddWithValue("@LOCFIRM", r3["SFirm"]);
                                            odbcCommand.Parameters.AddWithValue("@LOCTYPE", r3["SType"]);
                                            odbcCommand.Parameters.AddWithValue("@OWNCODE", 1);
                                            odbcCommand.Parameters.AddWithValue("@OWNFIRM", Convert.ToInt32(MainProgramSettings.defaultInstance.settingsFile["defaultFirm"]));
                                            odbcCommand.Parameters.AddWithValue("@OWNTYPE", 1001);
                                            odbcCommand.Parameters.AddWithValue("@OBJCODE", r3["ICode"]);
                                            odbcCommand.Parameters.AddWithValue("@OBJFIRM", r3["IFirm"]);
                                            odbcCommand.Parameters.AddWithValue("@OBJTYPE", r3["IType"]);
                                            odbcCommand.Parameters.AddWithValue("@AMOUNT", r3["InvKol"]);
                                            // The new row takes its unit from the document's
                                            // linked stock row.
                                            odbcCommand.Parameters.AddWithValue("@ENM", r3["InvUnit"]);
                                            odbcCommand.Parameters.AddWithValue("@STATUS", 1);
                                            odbcCommand.ExecuteNonQuery();
                                        }
                                        else if (r3["InvCode"] != DBNull.Value && r3["LocCode"] != DBNull.Value)
                                        {
                                            odbcCommand.CommandText = "UPDATE " + strDB2NS + ".Stock SET ObjectAmount1 = ? WHERE SIdd = ?";
                                            odbcCommand.Parameters.Clear();
                                            odbcCommand.Parameters.AddWithValue("@AMOUNT", r3["InvKol"]);
                                            // SIdd is the live row's id from C; the document's own
                                            // stock id arrives separately as InvSIdd.
                                            odbcCommand.Parameters.AddWithValue("@SIDD", r3["SIdd"]);
                                            odbcCommand.ExecuteNonQuery();
                                        }
                                        else if (r3["InvCode"] == DBNull.Value && r3["LocCode"] != DBNull.Value)
                                        {
                                            // Live rows with no document quantity are set to 0,
                                            // not deleted.
                                            odbcCommand.CommandText = "UPDATE " + strDB2NS + ".Stock SET ObjectAmount1 = 0 WHERE SIdd = ?";
                                            odbcCommand.Parameters.Clear();
                                            odbcCommand.Parameters.AddWithValue("@SIDD", r3["SIdd"]);
                                            odbcCommand.ExecuteNonQuery();
                                        }
                                    }
                                    #endregion

                                    #region amaneti iz inventure v zalogo
                                    DataRow[] rows = null;
                                    // Amanets are read from the count document itself, for all its
                                    // locations as the counts above, whatever location is shown.
                                    odbcCommand.CommandText = "SELECT Stock.LocCode, Stock.ObjectSerial AS Apoen FROM " + strDB2NS + ".Stock Stock " +
                                        "WHERE Stock.Sidd IN (SELECT Sidd FROM " + strDB2NS + ".Documents_Stock_Link WHERE Head = ? AND Firm = ? AND DocType = ?) " +
                                        "AND Stock.ObjectCode = ? AND Stock.ObjectSerial IS NOT NULL";
                                    odbcCommand.Parameters.Clear();
                                    odbcCommand.Parameters.AddWithValue("@HEAD", dgvStockType.SelectedRows[0].Cells["Head"].Value.ToString());
                                    odbcCommand.Parameters.AddWithValue("@FIRM", Convert.ToInt32(MainProgramSettings.defaultInstance.settingsFile["defaultFirm"]));
                                    odbcCommand.Parameters.AddWithValue("@TYPE", 10004);
                                    odbcCommand.Parameters.AddWithValue("@SERCODE2", "INVAMA0000");
                                    reader = odbcCommand.ExecuteReader();
                                    DataTable amanets = new DataTable();
                                    amanets.Load(reader);
                                    reader.Dispose();
                                    // Select() with no filter returns all rows; an empty result
                                    // skips the amanet step.
                                    rows = amanets.Select();
                                    if (rows != null && rows.Length != 0)
                                    {
                                        // A second command is used because odbcCommand keeps a
                                        // reader open over the 10005 positions while these rows
                                        // are written. Both commands share the connection and t.
                                        odbcCommand2 = new OdbcCommand();
                                        odbcCommand2.Connection = odbcConnCheck;
                                        odbcCommand2.Transaction = t;
                                        // MAX(Sidd) is read once, after the reconciliation
                                        // inserts, and then raised locally for each new row: with
                                        // a maximum of 120, the inserts get 121, 122 and so on.
                                        odbcCommand2.CommandText = "SELECT MAX(Sidd) FROM " + strDB2NS + ".Stock;";
                                        reader = odbcCommand2.ExecuteReader();
                                        if (reader.Read() && reader[0] != DBNull.Value)
                                        {
                                            clerIdd = Convert.ToInt32(reader[0]);
                                        }
                                        else
                                        {
                                            clerIdd = -1;
                                        }
                                        reader.Dispose();

                                        // Each row's ObjectSerial, read as Apoen, is used as the
                                        // head of a 10005 document in the query below.
                                        foreach (DataRow amanet in rows)
                                        {
                                            // For one amanet: its 10005 positions where DelNote
                                            // equals Head. Each comes with the live stock row, if
                                            // any, of the same item at the amanet's location for
                                            // owner 1/1001, and with the product's units.
                                            odbcCommand.CommandText = "SELECT Position.Code, Position.Amount2, Stock.Sidd, Stock.ObjectAmount1, Stock.ObjectUnit1, Stock.ObjectAmount2, Stock.ObjectUnit2, Products.Unit1, Products.Unit2 " +
                                                "FROM " + strDB2NS + ".Position Position " +
                                                "LEFT JOIN " + strDB2NS + ".Stock Stock ON Stock.LocCode = ? AND Stock.LocFirm = ? AND Stock.LocType = ? AND Stock.ObjectCode = Position.Code AND Stock.OwnCode = ? AND Stock.OwnFirm = ? AND Stock.OwnType = ? " +
                                                "LEFT JOIN " + strDB2NS + ".Products Products ON Products.Code = Position.Code AND Products.Firm = Position.Firm AND Products.Type = ? " +
                                                "WHERE Position.DelNote = Position.Head AND Position.Firm = ? AND Position.DocType = ? AND Position.Head = ?;";
                                            odbcCommand.Parameters.Clear();
                                            odbcCommand.Parameters.AddWithValue("@SLOCCODE", amanet["LocCode"].ToString().Trim());
                                            odbcCommand.Parameters.AddWithValue("@SLOCFIRM", Convert.ToInt32(MainProgramSettings.defaultInstance.settingsFile["defaultFirm"]));
                                            odbcCommand.Parameters.AddWithValue("@SLOCTYPE", 1002);
                                            odbcCommand.Parameters.AddWithValue("@SOWNCODE", "1");
                                            odbcCommand.Parameters.AddWithValue("@SOWNFIRM", Convert.ToInt32(MainProgramSettings.defaultInstance.settingsFile["defaultFirm"]));
                                            odbcCommand.Parameters.AddWithValue("@SOWNTYPE", 1001);
                                            odbcCommand.Parameters.AddWithValue("@PRODTYPE", 1011);
                                            odbcCommand.Parameters.AddWithValue("@SLOCFIRM", Convert.ToInt32(MainProgramSettings.defaultInstance.settingsFile["defaultFirm"]));
                                            odbcCommand.Parameters.AddWithValue("@DOCTYPE", 10005);
                                            odbcCommand.Parameters.AddWithValue("@HEAD", amanet["Apoen"].ToString().Trim());
                                            reader = odbcCommand.ExecuteReader();
                                            while (reader.Read())
                                            {
                                                // With no live row, a new one takes Amount2 as
                                                // quantity, the product's two units, ObjectAmount2 0
                                                // and status 1. Otherwise Amount2 is added to the
                                                // live quantity: a live 30 plus 5 gives 35.
                                                if (reader["Sidd"] == DBNull.Value)
                                                {
                                                    clerIdd++;
                                                    odbcCommand2.CommandText = "INSERT INTO " + strDB2NS + ".Stock (Sidd, LocCode, LocFirm, LocType, OwnCode, OwnFirm, OwnType, ObjectCode, ObjectFirm, ObjectType, ObjectAmount1, ObjectUnit1, ObjectAmount2, ObjectUnit2, Status) " +
                                                        "VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, 0, ?, 1);";
                                                    odbcCommand2.Parameters.Clear();
                                                    odbcCommand2.Parameters.AddWithValue("@SIDD", clerIdd);
                                                    odbcCommand2.Parameters.AddWithValue("@LOCCODE", amanet["LocCode"].ToString().Trim());
                                                    odbcCommand2.Parameters.AddWithValue("@LOCFIRM", Convert.ToInt32(MainProgramSettings.defaultInstance.settingsFile["defaultFirm"]));
                                                    odbcCommand2.Parameters.AddWithValue("@LOCTYPE", 1002);
                                                    odbcCommand2.Parameters.AddWithValue("@OWNCODE", "1");
                                                    odbcCommand2.Parameters.AddWithValue("@OWNFIRM", Convert.ToInt32(MainProgramSettings.defaultInstance.settingsFile["defaultFirm"]));
                                                    odbcCommand2.Parameters.AddWithValue("@OWNTYPE", 1001);
                                                    odbcCommand2.Parameters.AddWithValue("@OBJECTCODE", reader["Code"].ToString().Trim());
                                                    odbcCommand2.Parameters.AddWithValue("@OBJECTFIRM", Convert.ToInt32(MainProgramSettings.defaultInstance.settingsFile["defaultFirm"]));
                                                    odbcCommand2.Parameters.AddWithValue("@OBJECTTYPE", 1011);
                                                    // The amount is passed as text in en-US format, so
                                                    // the decimal separator is a point whatever the UI
                                                    // culture.
                                                    odbcCommand2.Parameters.AddWithValue("@OBJECTAMOUNT1", Convert.ToDecimal(reader["Amount2"]).ToString(System.Globalization.CultureInfo.GetCultureInfo("en-US")));
                                                    odbcCommand2.Parameters.AddWithValue("@OBJECTUNIT1", Convert.ToInt32(reader["Unit1"]));
                                                    odbcCommand2.Parameters.AddWithValue("@OBJECTUNIT2", Convert.ToInt32(reader["Unit2"]));
                                                    odbcCommand2.ExecuteNonQuery();
                                                }
                                                else
                                                {
                                                    odbcCommand2.CommandText = "UPDATE " + strDB2NS + ".Stock SET ObjectAmount1 = ? WHERE Sidd = ?;";
                                                    odbcCommand2.Parameters.Clear();
                                                    odbcCommand2.Parameters.AddWithValue("@OBJECTAMOUNT1", Convert.ToDecimal(reader["ObjectAmount1"]) + Convert.ToDecimal(reader["Amount2"]));
                                                    odbcCommand2.Parameters.AddWithValue("@SIDD", Convert.ToInt32(reader["Sidd"]));
                                                    odbcCommand2.ExecuteNonQuery();
                                                }
                                            }
                                            reader.Dispose();
                                        }
                                    }
                                    #endregion

                                    //commit
                                    t.Commit();
                                    // Set right after Commit, so the catch below can tell a failed
                                    // transfer from a failed print.
                                    committed = true;

                                    #region IZRIS prepisa zaloge v sistemu LANSAREN
                                    // The access form is read after the commit, so a failure here
                                    // counts as a report failure and the transfer stands.
                                    ZENDANIAAccessForm accForm = (ZENDANIAAccessForm)InterFormCommunication.Singleton.PluginsSubForms[iAccForm].GetForm();
                                    CRTransferReport objCRTransfer = new CRTransferReport();

                                    // The transfer report prints the PerObjectRep already loaded
                                    // for the selected location, not a fresh read of the stock
                                    // just written.
                                    objCRTransfer.SetDataSource(dsRepData.Tables["PerObjectRep"].DefaultView);
                                    objCRTransfer.SetParameterValue("DocumentID", dgvStockType.SelectedRows[0].Cells["Head"].Value.ToString().Trim());
                                    objCRTransfer.SetParameterValue("Date", Convert.ToDateTime(dgvStockType.SelectedRows[0].Cells["DTCreation"].Value).Day.ToString() +
                                        "." + Convert.ToDateTime(dgvStockType.SelectedRows[0].Cells["DTCreation"].Value).Month.ToString() + "." +
                                        Convert.ToDateTime(dgvStockType.SelectedRows[0].Cells["DTCreation"].Value).Year.ToString());
                                    objCRTransfer.SetParameterValue("WorkerID1", accForm.user1LogedIn.wholeName);
                                    objCRTransfer.SetParameterValue("WorkerID2", accForm.user2LogedIn.wholeName);

                                    PrintOutputController printController = objCRTransfer.ReportClientDocument.PrintOutputController;

                                    PrintReportOptions printOptions = new PrintReportOptions();

                                    printOptions.PrinterName = accForm.bigPrinter;

                                    printController.PrintReport(printOptions);
                                    objCRTransfer.Dispose();
                                    #endregion

                                    CustomMessageBox.Show("Prenos Inventurnega stanja v trenutno stanje zaloge je bil uspešno izveden! (Prosim osvežite podatke na vseh terminalih!)", true);

                                }
                                catch (Exception ex)
                                {
                                    // After the commit only the report can fail: the transfer stands.
                                    if (!committed) { t.Rollback(); }
                                    CustomMessageBox.Show((committed ? "Prenos inventure v aktivno zalogo je bil izveden, poročila pa ni bilo mogoče natisniti!" : "Prišlo je do napake pri prepisu inventure v aktivno zalogo!") + "\nNapaka: "
                                + ex.Message, true);

                                }
                                #endregion
                            }
                        }

                        // Reached on every path that neither throws nor returns early, the
                        // conflict branch included.
                        odbcConnCheck.Close();
                    }
                    catch (Exception ex)
                    {
                        // Errors before the transaction, such as the conflict query or the wrapped
                        // live-sum error, end here.
                        CustomMessageBox.Show("Prišlo je do napake pri prenosu inventure v dejansko stanje zaloge!\nNapaka:" + ex.Message, false);
                    }
                }
            }
            else
            {
                CustomMessageBox.Show("Izbrano je trenutno stanje zaloge! Če želite narediti prenos inventure v stanje zaloge, prosim izberite dokument inventure!", true);
            }
            #region finaliza odpiranje conncetion-ov in preverjanje null-ov
            // Cleanup sits outside the if blocks, so it also runs after a refusal, a No answer or
            // a caught error.
            if (reader != null)
            {
                reader.Dispose();
            }
            if (odbcCommand != null)
            {
                odbcCommand.Dispose();
            }
            if (odbcConnCheck != null)
            {
                odbcConnCheck.Dispose();
            }
            if (entryConflicts != null)
            {
                entryConflicts.Dispose();
            }
            if (dt != null)
            {
                dt.Dispose();
            }
            #endregion

        }

        /// <summary>
        /// Reloads only when the current row's Head differs from strOldHead, so rebinding or
        /// reselecting the same document does not query again.
        /// </summary>
        private void dgvStockType_SelectionChanged(object sender, EventArgs e)
        {
            if ((dgvStockType.CurrentRow != null) && (dgvStockType.CurrentRow.Cells["Head"].Value.ToString() != strOldHead))
            {
                LoadInventoryData(dgvStockType.CurrentRow.Cells["Head"].Value.ToString());
                strOldHead = dgvStockType.CurrentRow.Cells["Head"].Value.ToString();
            }
        }

        /// <summary>
        /// Reloads when the current location's name differs from strOldLocation; the comparison
        /// uses Name_full, not Code. strOldLocation starts empty, so the first selection with a
        /// current document always reloads.
        /// </summary>
        private void dgvLocation_SelectionChanged(object sender, EventArgs e)
        {
            try
            {
                if ((dgvStockType.CurrentRow != null)
                && (dgvLocation.CurrentRow != null)
                && (dgvLocation.CurrentRow.Cells["Name_full"].Value.ToString() != strOldLocation))
                {
                    LoadInventoryData(dgvStockType.CurrentRow.Cells["Head"].Value.ToString());
                    strOldLocation = dgvLocation.CurrentRow.Cells["Name_full"].Value.ToString();
                }
                // Code 0001 is the location OnButtonFreeIssueEverything issues from. For any other
                // row, or with no current row, the button is disabled and hidden.
                if (dgvLocation.CurrentRow != null && dgvLocation.CurrentRow.Cells["Code"].Value.ToString().Equals("0001"))
                {
                    buttonFreeIssueEverything.Enabled = true;
                    buttonFreeIssueEverything.Visible = true;
                }
                else
                {
                    buttonFreeIssueEverything.Enabled = false;
                    buttonFreeIssueEverything.Visible = false;
                }
            }
            catch (Exception ex)
            {
                CustomMessageBox.Show("StockInvForm->dgvLocation_SelectionChanged(). Napaka: " + ex.Message, true);
            }
        }
        #endregion

        #region Data
        /// <summary>
        /// Reads the locations (Customer rows of type 1002) and adds two pseudo rows that
        /// LoadInventoryData recognises by code: XXX_ALL_XXX, shown as vse, and AAA_PACKING_AAA. A
        /// failure shows the error box and leaves the grid as it was.
        /// </summary>
        private void LoadStockLocations()
        {
            OdbcDataReader reader = null;
            OdbcCommand odbcCommand = null;
            OdbcConnection odbcConn = null;

            try
            {
                odbcConn = new OdbcConnection(ConnectionString);
                odbcCommand = new OdbcCommand();
                odbcConn.Open();
                odbcCommand.Connection = odbcConn;

                odbcCommand.CommandType = CommandType.Text;
                odbcCommand.CommandText = "SELECT Code, Name_Full FROM " + strDB2NS + ".Customer WHERE Firm = ? AND Type = ?;";
                odbcCommand.Parameters.Clear();
                odbcCommand.Parameters.AddWithValue("@FIRM", Convert.ToInt32(MainProgramSettings.defaultInstance.settingsFile["defaultFirm"]));
                odbcCommand.Parameters.AddWithValue("@TYPE", 1002);

                reader = odbcCommand.ExecuteReader();
                // The old table is disposed only after the new query has run, and the grid is
                // rebound to the new table below.
                if (dtLocations != null)
                {
                    dtLocations.Dispose();
                }
                dtLocations = new DataTable("Locations");
                dtLocations.Load(reader);
                reader.Close();
                odbcConn.Close();

                // The pseudo rows are added in code, never read from the database.
                // LoadInventoryData compares the trimmed Code against them exactly.
                DataRow newRowVse = dtLocations.NewRow();
                newRowVse["Code"] = "XXX_ALL_XXX";
                newRowVse["Name_Full"] = "vse";
                dtLocations.Rows.Add(newRowVse);

                DataRow newRowPack = dtLocations.NewRow();
                newRowPack["Code"] = "AAA_PACKING_AAA";
                newRowPack["Name_Full"] = "Priprava amanetov";
                dtLocations.Rows.Add(newRowPack);

                // Descending code order sets the grid's row order, and with it which location is
                // selected after binding.
                dtLocations.DefaultView.Sort = "Code DESC";


                dgvLocation.DataSource = dtLocations;
                // Code is hidden but still read from the selected row by every stock and document
                // query.
                dgvLocation.Columns["Code"].Visible = false;
                dgvLocation.Columns["Name_full"].HeaderText = "Naziv";
                foreach (DataGridViewColumn col in dgvLocation.Columns)
                {
                    col.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                }
                dgvLocation.AutoResizeColumns();
            }

            catch (Exception ex)
            {
                CustomMessageBox.Show("StockInvForm->LoadStockLocations(). Napaka: " + ex.Message, true);
            }
            #region finaliza odpiranje conncetion-ov in preverjanje null-ov
            if (reader != null)
            {
                reader.Dispose();
            }
            if (odbcCommand != null)
            {
                odbcCommand.Dispose();
            }
            if (odbcConn != null)
            {
                odbcConn.Dispose();
            }
            #endregion
        }

        /// <summary>
        /// Lists INV documents (Head starting with INV, doc type 10004) created within the date
        /// range, newest first, plus one synthetic Aktualno stanje row for current stock. Errors
        /// show a message and leave the grid as it was.
        /// </summary>
        private void LoadStockDocuments()
        {
            OdbcDataReader reader = null;
            OdbcCommand odbcCommand = null;
            OdbcConnection odbcConn = null;

            try
            {
                odbcConn = new OdbcConnection(ConnectionString);
                odbcCommand = new OdbcCommand();
                odbcConn.Open();
                odbcCommand.Connection = odbcConn;


                odbcCommand.CommandType = CommandType.Text;
                // Datum is a converted copy for display. The raw DTCreation is also returned so
                // the view can sort on it and printing and transfer can read it.
                odbcCommand.CommandText = "SELECT Head, "
                    + "CONVERT(Datetime, DTCreation, 113)  \"Datum\", DTCreation "
                    + "FROM " + strDB2NS + ".Head "
                    + "WHERE "
                    + "Firm = ? AND "
                    + "Head LIKE ? AND "
                    + "DocType = ? AND "
                    + "(DTCreation >= ? AND DTCreation <= ?) "
                    + "ORDER BY DTCreation DESC, Head DESC;";
                odbcCommand.Parameters.Clear();
                odbcCommand.Parameters.AddWithValue("@FIRM", Convert.ToInt32(MainProgramSettings.defaultInstance.settingsFile["defaultFirm"]));
                odbcCommand.Parameters.AddWithValue("@HEADLIKE", "INV%");
                odbcCommand.Parameters.AddWithValue("@DOCTYPE", 10004);
                odbcCommand.Parameters.AddWithValue("@DTFROM", dtFrom.Value.Date);
                // One day is added to dtTo so the whole last day counts: a to-date of day D gives
                // an upper bound of midnight at the start of D+1, and <= also matches a document
                // created exactly then.
                odbcCommand.Parameters.AddWithValue("@DTTO", dtTo.Value.Date.AddDays(1));


                reader = odbcCommand.ExecuteReader();
                if (dtInvDocuments != null)
                {
                    dtInvDocuments.Dispose();
                }
                dtInvDocuments = new DataTable("InvDocList");
                dtInvDocuments.Load(reader);
                reader.Close();

                // The synthetic row gets the current time as DTCreation, so the descending sort
                // puts it above the INV documents. Its Head does not start with INV, which is how
                // LoadInventoryData and the transfer tell it apart.
                DataRow currentState = dtInvDocuments.NewRow();
                currentState["Head"] = "Aktualno stanje";
                currentState["DTCreation"] = DateTime.Now;
                currentState["Datum"] = DateTime.Now.ToShortDateString();
                dtInvDocuments.Rows.Add(currentState);
                dtInvDocuments.DefaultView.Sort = "DTCreation DESC";

                dgvStockType.DataSource = dtInvDocuments;
                // DTCreation is hidden but kept, because printing and the transfer read it from
                // the selected row.
                dgvStockType.Columns["Head"].HeaderText = "Dokument";
                dgvStockType.Columns["DTCreation"].Visible = false;
                foreach (DataGridViewColumn col in dgvStockType.Columns)
                {
                    col.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                }
                dgvStockType.AutoResizeColumns();

                odbcConn.Close();
            }
            catch (Exception ex)
            {
                CustomMessageBox.Show("StockInvForm->LoadStockDocuments(). Napaka: " + ex.Message, true);
            }

            #region finaliza odpiranje conncetion-ov in preverjanje null-ov
            if (reader != null)
            {
                reader.Dispose();
            }
            if (odbcCommand != null)
            {
                odbcCommand.Dispose();
            }
            if (odbcConn != null)
            {
                odbcConn.Dispose();
            }
            #endregion
        }

        /// <summary>
        /// Builds the item order used for the Pakiranje rows. The first query reads the type-2024
        /// lines into orderedParentSIC in reader order. The second reads the 1011 items with the
        /// line holding them (ParentSIC) and the item before them (PrevSIC), sorted by line. For
        /// each line it orders the items by their chain with OrderGroup and appends their tree
        /// nodes to leavesOrdered under that line id. Errors show a message and keep what was
        /// filled so far.
        /// </summary>
        private void BuildItemList()
        {
            OdbcDataReader reader = null;
            OdbcCommand odbcCommand = null;
            OdbcConnection odbcConn = null;
            try
            {
                odbcConn = new OdbcConnection(ConnectionString);
                odbcCommand = new OdbcCommand();
                odbcConn.Open();
                odbcCommand.Connection = odbcConn;
                odbcCommand.CommandType = CommandType.Text;

                // ElementObjTypeCoins (1011) is the same item type the stock queries use;
                // ElementObjListNo (2024) selects the lines.
                int ElementObjTypeCoins = 1011;
                int ElementObjListNo = 2024;
                string ObjectTable = strDB2NS + ".Object";
                string ObjectListTable = strDB2NS + ".ObjectLists";
                string ObjectInterconnectionTable = strDB2NS + ".Object_Interconnections";

                String colInterconnectionIdd = "OIC_Idd";
                string firstSIC = "";


                // Dictionary.Add throws on a repeated key, so a repeated OIC_Idd in the first
                // result ends the build in the catch.
                Dictionary<string, string> allCurrCodes = new Dictionary<string, string>();
                Dictionary<string, string> allNextCurrCodes = new Dictionary<string, string>();

                Dictionary<string, string> onlyNames = new Dictionary<string, string>();
                Dictionary<string, string> onlyCodes = new Dictionary<string, string>();


                Dictionary<String, List<String>> parentSIC = new Dictionary<String, List<String>>();
                Dictionary<String, TreeNodeInfo> tagMap = new Dictionary<String, TreeNodeInfo>();
                Dictionary<String, List<String>> prevSIC = new Dictionary<String, List<String>>();
                Dictionary<String, List<String>> linesOrdered = new Dictionary<String, List<String>>();
                List<String> parentSICOrdered = new List<string>();

                odbcCommand.Parameters.Clear();
                // Firm is passed as the literal 4 here, while the second parameter selects the
                // line type.
                odbcCommand.Parameters.AddWithValue("0", 4);
                odbcCommand.Parameters.AddWithValue("1", ElementObjListNo);
                // PrevSIC is the id of the row whose Curr_Code matches this row's Prev_Code under
                // the same Code, or -1 when there is none, which marks the start of a chain.
                odbcCommand.CommandText = " SELECT COALESCE(PR." + colInterconnectionIdd + ",-1) AS PrevSIC, SI." + colInterconnectionIdd + ", SI.Curr_Code, SI.Code, SI.Curr_Firm, SI.Curr_Type, S.Name FROM " + ObjectInterconnectionTable + " SI" +
                    " LEFT JOIN " + ObjectInterconnectionTable + " PR ON PR.Curr_Code = SI.Prev_Code AND PR.Curr_Firm = SI.Prev_Firm AND PR.Curr_Type = SI.Prev_Type AND SI.Code = PR.Code" +
                    " LEFT JOIN " + ObjectTable + " S ON S.Code = SI.Curr_Code AND S.Firm = SI.Curr_Firm AND S.Type = SI.Curr_Type" +
                    " WHERE SI.Firm = ? AND SI.Curr_Type = ? ";
                reader = odbcCommand.ExecuteReader();

                while (reader.Read())
                {

                    allCurrCodes.Add(reader[colInterconnectionIdd].ToString(), reader["Code"].ToString());
                    onlyNames.Add(reader[colInterconnectionIdd].ToString(), reader["Name"].ToString());
                    onlyCodes.Add(reader[colInterconnectionIdd].ToString(), reader["Curr_Code"].ToString());


                    TreeNodeInfo t1 = new TreeNodeInfo();
                    t1.Code = reader["Curr_Code"].ToString();
                    t1.Firm = Convert.ToInt32(reader["Curr_Firm"]);
                    t1.Type = Convert.ToInt32(reader["Curr_Type"]);

                    tagMap.Add(reader[colInterconnectionIdd].ToString(), t1);

                    if (parentSIC.ContainsKey(reader["Curr_Code"].ToString()))
                    {
                        parentSIC[reader["Curr_Code"].ToString()].Add(reader[colInterconnectionIdd].ToString());
                    }
                    else
                    {
                        List<string> list2 = new List<string>();
                        list2.Add(reader[colInterconnectionIdd].ToString());
                        parentSIC.Add(reader["Curr_Code"].ToString(), list2);
                    }

                    // Every line goes under key -1, so OrderGroup returns the lines in the order
                    // the reader delivered them.
                    if (linesOrdered.ContainsKey("-1"))
                        linesOrdered["-1"].Add(reader[colInterconnectionIdd].ToString());
                    else
                    {
                        List<string> list3 = new List<string>();
                        list3.Add(reader[colInterconnectionIdd].ToString());
                        linesOrdered.Add("-1", list3);
                    }
                }
                reader.Close();

                //napolni orderedParentSIC
                orderedParentSIC = OrderGroup(linesOrdered);

                odbcCommand.Parameters.Clear();
                odbcCommand.Parameters.AddWithValue("0", 4);
                odbcCommand.Parameters.AddWithValue("1", ElementObjTypeCoins);
                // ParentSIC is the id of the row whose Curr_Code equals this item's Code, that is,
                // the line holding it. Sorting by it keeps each line's items together, so a change
                // of ParentSIC ends a group.
                odbcCommand.CommandText = " SELECT PA." + colInterconnectionIdd + " AS ParentSIC, COALESCE(PR." + colInterconnectionIdd + ", -1) AS PrevSIC, SI.Curr_Code, SI.Curr_Firm, SI.Curr_Type, SI." + colInterconnectionIdd + ", SI.Code, S.Name FROM " + ObjectInterconnectionTable + " SI" +
                    " LEFT JOIN " + ObjectInterconnectionTable + " PA ON SI.Code = PA.Curr_Code AND SI.Firm = PA.Curr_Firm AND SI.Type = PA.Curr_Type" +
                    " LEFT JOIN " + ObjectInterconnectionTable + " PR ON PR.Curr_Code = SI.Prev_Code AND PR.Curr_Firm = SI.Prev_Firm AND PR.Curr_Type = SI.Prev_Type AND SI.Code = PR.Code" +
                    " LEFT JOIN " + ObjectTable + " S ON S.Code = SI.Curr_Code AND S.Firm = SI.Curr_Firm AND S.Type = SI.Curr_Type" +
                    " WHERE SI.Firm = ? AND SI.Curr_Type = ? " +
                    " ORDER BY ParentSIC ASC,PrevSIC ASC";
                reader = odbcCommand.ExecuteReader();

                Dictionary<string, List<TreeNode>> childIdOrdered = new Dictionary<string, List<TreeNode>>();

                while (reader.Read())
                {

                    String curParSIC = reader["ParentSIC"].ToString();
                    // firstSIC holds the ParentSIC of the group being collected, starting with the
                    // first row's value.
                    if (firstSIC == "")
                    {
                        firstSIC = reader["ParentSIC"].ToString();
                    }
                    // A new ParentSIC closes the previous group: its chain is ordered, its nodes
                    // are appended under the old id, and the group maps are cleared before the
                    // current row joins the new group.
                    if (curParSIC != firstSIC)
                    {

                        // Example: rows with PrevSIC and id of (-1, 10), (10, 12) and (12, 11)
                        // give prevSIC {-1:[10], 10:[12], 12:[11]} and the order 10, 12, 11.
                        parentSICOrdered = OrderGroup(prevSIC);

                        // As for the last group below: a group with no chain start gets no entry.
                        foreach(String s in parentSICOrdered ?? new List<String>())
                        {
                        if (leavesOrdered.ContainsKey(firstSIC))
                            {
                                // childIdOrdered has an entry for every id in the order, because
                                // each row puts its id into both maps.
                                leavesOrdered[firstSIC].AddRange(childIdOrdered[s]);
                            }
                            else
                            {
                                List<TreeNode> l = new List<TreeNode>();
                                l.AddRange(childIdOrdered[s]);
                                leavesOrdered.Add(firstSIC, l);
                            }
                        }

                        firstSIC = reader["ParentSIC"].ToString();
                        // Cleared after use, so each group's maps hold only that group's rows.
                        childIdOrdered.Clear();
                        prevSIC.Clear();
                    }

                    #region zapolni prevSIC
                    if (prevSIC.ContainsKey(reader["PrevSIC"].ToString()))
                    {
                        prevSIC[reader["PrevSIC"].ToString()].Add(reader[colInterconnectionIdd].ToString());
                    }
                    else
                    {
                        List<String> c = new List<String>();
                        c.Add(reader[colInterconnectionIdd].ToString());
                        prevSIC.Add(reader["PrevSIC"].ToString(), c);
                    }
                    #endregion
                    #region Fill Main Elements
                    // One TreeNode per item row, with Object.Name as text; the code here only
                    // reads the TreeNodeInfo tag it carries.
                    TreeNode newNode = new TreeNode();
                    String s1 = reader[colInterconnectionIdd].ToString();

                    newNode.Text = reader["Name"].ToString();
                    TreeNodeInfo t = new TreeNodeInfo();
                    t.Code = reader["Curr_Code"].ToString();
                    t.Firm = Convert.ToInt32(reader["Curr_Firm"]);
                    t.Type = Convert.ToInt32(reader["Curr_Type"]);
                    t.Simpleton = true;
                    // The tag keeps the item's code, firm and type, its line and its own id;
                    // LoadInventoryData reads Code from it.
                    t.ParentSIC = reader["ParentSIC"].ToString();
                    t.LineSIC = Convert.ToInt32(reader[colInterconnectionIdd]);
                    newNode.Tag = t;

                    if (childIdOrdered.ContainsKey(s1))
                    {
                        childIdOrdered[s1].Add(newNode);
                    }
                    else
                    {
                        List<TreeNode> l = new List<TreeNode>();
                        l.Add(newNode);
                        childIdOrdered.Add(s1, l);
                    }
                    #endregion
                    #region fill onlyCodes
                    if (!onlyCodes.ContainsKey(reader[colInterconnectionIdd].ToString()))
                    {
                        onlyCodes.Add(reader[colInterconnectionIdd].ToString(), reader["Curr_Code"].ToString());
                    }
                    #endregion
                    #region Fill parentSIC
                    if (parentSIC.ContainsKey(reader["Curr_Code"].ToString()))
                    {
                        parentSIC[reader["Curr_Code"].ToString()].Add(reader[colInterconnectionIdd].ToString());
                    }
                    else
                    {
                        List<string> list2 = new List<string>();
                        list2.Add(reader[colInterconnectionIdd].ToString());
                        parentSIC.Add(reader["Curr_Code"].ToString(), list2);
                    }
                    #endregion
                }
                reader.Dispose();

                // The last group is never closed inside the loop, so it is ordered and stored
                // here.
                parentSICOrdered = OrderGroup(prevSIC);

                if (parentSICOrdered != null)
                {
                    foreach (string s in parentSICOrdered)
                    {
                        if (leavesOrdered.ContainsKey(firstSIC))
                        {
                            //listaj vse elemente v grupi
                            leavesOrdered[firstSIC].AddRange(childIdOrdered[s]);
                        }
                        else
                        {
                            List<TreeNode> l = new List<TreeNode>();
                            //listaj vse elemente v grupi
                            l.AddRange(childIdOrdered[s]);
                            leavesOrdered.Add(firstSIC, l);
                        }
                    }
                }
                odbcConn.Close();
            }
            catch (Exception ex)
            {
                CustomMessageBox.Show("Prišlo je do napake pri avtomatskem predpoljnjenju inventurnega seznama! Napaka:" + ex.Message, true);
            }

            #region finaliza odpiranje conncetion-ov in preverjanje null-ov
            if (reader != null)
            {
                reader.Dispose();
            }
            if (odbcCommand != null)
            {
                odbcCommand.Dispose();
            }
            if (odbcConn != null)
            {
                odbcConn.Dispose();
            }
            #endregion
        }

        /// <summary>
        /// Turns a map of previous id to following ids into one ordered list. It starts with the
        /// ids under -1, then follows the chain: at each step it appends the list stored under the
        /// current id and moves to that list's first element, until an id has no entry. Visited
        /// keys are removed from the map passed in, and null is returned when there is no -1 key.
        /// </summary>
        private List<String> OrderGroup(Dictionary<String, List<String>> elements)
        {
            List<String> orderedResult = new List<String>();
            string nextCurrCode = "";
            string oldElm = "";
            // Without a -1 key there is no chain start; the callers in BuildItemList skip a null
            // result.
            if (elements.ContainsKey("-1"))
            {
                orderedResult.AddRange(elements["-1"]);

                //najprej najdi next iz zadnjega prev
                foreach (String s in orderedResult)
                {
                    // The chain continues from the last start id that has a successor in the map.
                    if (elements.ContainsKey(s))
                    {
                        nextCurrCode = s;
                    }
                }

                elements.Remove("-1");

                while (elements.Count != 0)
                {
                    // Stops at the end of the chain; keys it never reaches stay in the map and are
                    // left out of the result.
                    if (!elements.ContainsKey(nextCurrCode))
                        break;
                    orderedResult.AddRange(elements[nextCurrCode]);
                    oldElm = nextCurrCode;
                    nextCurrCode = elements[nextCurrCode][0];   //0 ker je unique cons prevSIC
                    elements.Remove(oldElm);
                }
                return orderedResult;
            }
            else
                return null;
        }

        /// <summary>
        /// Fills dsRepData for the selected document and location. FinancialData gets one row per
        /// price and adds to decFinSum; PerObjectRep gets the item rows. An INV head reads that
        /// document's positions and linked serial stock, any other head reads live stock. Head and
        /// location come from the selected rows of dgvStockType and dgvLocation. With no selected
        /// row in either grid it returns with decFinSum at 0.
        /// </summary>
        private void LoadInventoryData(string Document)
        {
            OdbcDataReader reader = null;
            OdbcCommand odbcCommand = null;
            OdbcConnection odbcConn = null;
            DataTable dtStock = null;
            decFinSum = new decimal();
            DataTable PerObjectRep = null;

            try
            {
                // Returns before any connection is opened; decFinSum was already reset above.
                if (dgvLocation.SelectedRows.Count == 0 || dgvStockType.SelectedRows.Count == 0)
                    return;

                // Copy of the current culture with a point as decimal separator, so a price such
                // as 0.5 appears as 0.5 in the DataTable.Select filters below.
                System.Globalization.CultureInfo ci = new System.Globalization.CultureInfo(System.Globalization.CultureInfo.CurrentCulture.Name);
                ci.NumberFormat.NumberDecimalSeparator = ".";
                odbcConn = new OdbcConnection(ConnectionString);
                odbcConn.Open();
                odbcCommand = new OdbcCommand();
                odbcCommand.Connection = odbcConn;

                #region Electronic Inventory
                // INV heads take this branch; the synthetic current-stock row takes the else
                // branch.
                if (dgvStockType.SelectedRows[0].Cells["Head"].Value.ToString().StartsWith("INV"))
                {
                    // Both grids are unbound before the old dataset is disposed and a new one
                    // replaces it.
                    if (dsRepData != null)
                    {
                        dgvFinancno.DataSource = null;
                        dgvKosovno.DataSource = null;
                        dsRepData.Dispose();
                    }
                    dsRepData = new dsReportData();

                    #region Per object report
                
                    // OrderTable holds the 1011 items of the lines listed under code 51010, with
                    // their ids. Joining the data to it by code drops items not in that list and
                    // orders the rest by location, then by id.
                    odbcCommand.CommandText = "SELECT Data.* FROM (" +
                        "SELECT Curr_Code, OIC_Idd FROM " + strDB2NS + ".Object_Interconnections OI WHERE OI.Firm = ? AND OI.Curr_Type = ? "
                        + "AND OI.Code IN (SELECT Curr_Code FROM " + strDB2NS + ".Object_Interconnections WHERE Code = ?)) " +
                        "AS OrderTable ";
                    odbcCommand.Parameters.Clear();
                    odbcCommand.Parameters.AddWithValue("@FIRM", Convert.ToInt32(MainProgramSettings.defaultInstance.settingsFile["defaultFirm"]));
                    odbcCommand.Parameters.AddWithValue("@ELEMENTTYPE", 1011);
                    odbcCommand.Parameters.AddWithValue("@INVOBJLISTCODE", "51010");    //inventory report object list number - primerja se z Code

                    odbcCommand.CommandText += " LEFT JOIN " +
                        "(SELECT Subject.Code LocCode, Products.Code, Subject.Name Lokacija, " +
                        "Products.Name_full Apoen, " +
                        "Position.Amount1 \"Količina\", " +
                        "Types.DocumentIdent \"E.M.\" " +
                        "FROM " + strDB2NS + ".Position Position " +
                        "LEFT JOIN " + strDB2NS + ".Products Products ON Products.Code = Position.Code AND Products.Type = Position.Type AND Products.Firm = Position.Firm " +
                        " " +
                        "LEFT JOIN " + strDB2NS + ".Types Types ON Types.Type = Position.Unit1 " +
                        "LEFT JOIN " + strDB2NS + ".Subject Subject ON Subject.Code = Position.AddParam1 AND Subject.Firm = Position.Firm AND Subject.Type = ? " +
                        "WHERE Position.Head = ? AND Position.Firm = ? AND Position.DocType = ? AND Position.Code NOT IN (?, ?)";
                    // Placeholders inside Data come in this order: the Subject type of the join,
                    // then head, firm and doc type, the two excluded codes, and the optional
                    // location.
                    odbcCommand.Parameters.AddWithValue("@LOCTYPE", 1002);
                    odbcCommand.Parameters.AddWithValue("@HEAD", dgvStockType.SelectedRows[0].Cells["Head"].Value.ToString());
                    odbcCommand.Parameters.AddWithValue("@FIRM", Convert.ToInt32(MainProgramSettings.defaultInstance.settingsFile["defaultFirm"]));
                    odbcCommand.Parameters.AddWithValue("@TYPE", 10004);
                    odbcCommand.Parameters.AddWithValue("@SERCODE1", "INVSER0000");
                    odbcCommand.Parameters.AddWithValue("@SERCODE2", "INVAMA0000");

                    #region locacija WHERE clause
                    // Adds the location filter for every choice except XXX_ALL_XXX. For
                    // AAA_PACKING_AAA it compares AddParam1 with that code itself.
                    if (!(dgvLocation.SelectedRows[0].Cells["Code"].Value.ToString().Trim() == "XXX_ALL_XXX") ||
                        !(dgvLocation.SelectedRows[0].Cells["Code"].Value.ToString().Trim() != "AAA_PACKING_AAA"))
                    {
                        odbcCommand.CommandText += " AND Position.AddParam1 = ?";
                        odbcCommand.Parameters.AddWithValue("@LOCATION",
                            dgvLocation.SelectedRows[0].Cells["Code"].Value.ToString());
                    }
                    #endregion

                    // Closes the Data subquery. Its parameters were added in the same order the
                    // pieces of text were appended.
                    odbcCommand.CommandText += ") " +
                        "AS Data " +
                       "ON OrderTable.Curr_Code = Data.Code " +
                       "WHERE Data.Code IS NOT NULL " +
                       "ORDER BY Data.LocCode, OrderTable.OIC_Idd";
                    reader = odbcCommand.ExecuteReader();
                    PerObjectRep = new DataTable("PerObjectRep");
                    PerObjectRep.Load(reader);
                    reader.Dispose();
                    #endregion

                    #region Ser in ama
                    // Serial and amanet stock linked to the document. The location filter for
                    // these rows is applied in code below, not in SQL.
                    odbcCommand.CommandText = "SELECT Stock.LocCode, Stock.ObjectCode, Stock.ObjectSerial, Customer.Name_Full FROM " + strDB2NS + ".Stock Stock " +
                        "LEFT JOIN " + strDB2NS + ".Customer Customer ON Stock.LocCode = Customer.Code AND Customer.Firm = Stock.LocFirm AND Customer.Type = Stock.LocType " +
                        "WHERE Stock.Sidd IN (SELECT Sidd FROM " + strDB2NS + ".Documents_Stock_Link WHERE Head = ? AND Firm = ? AND DocType = ?) " +
                        "AND Stock.ObjectCode IN (?, ?)";
                    odbcCommand.Parameters.Clear();
                    odbcCommand.Parameters.AddWithValue("@HEAD", dgvStockType.SelectedRows[0].Cells["Head"].Value.ToString());
                    odbcCommand.Parameters.AddWithValue("@FIRM", Convert.ToInt32(MainProgramSettings.defaultInstance.settingsFile["defaultFirm"]));
                    odbcCommand.Parameters.AddWithValue("@TYPE", 10004);
                    odbcCommand.Parameters.AddWithValue("@SERCODE1", "INVSER0000");
                    odbcCommand.Parameters.AddWithValue("@SERCODE2", "INVAMA0000");
                    reader = odbcCommand.ExecuteReader();
                    while (reader.Read())
                    {
                        // Rows without a serial are skipped.
                        if (reader["ObjectSerial"] != DBNull.Value)
                        {
                            DataRow r = PerObjectRep.NewRow();
                            r["LocCode"] = reader["LocCode"].ToString();
                            r["Lokacija"] = reader["Name_Full"].ToString();
                            r["Code"] = reader["ObjectCode"].ToString();
                            r["Apoen"] = reader["ObjectSerial"].ToString();
                            // Each serial counts as one piece. Amanets are marked "REL" and other
                            // serials "ID"; the amanet money totals below find them by Code
                            // INVAMA0000.
                            r["Količina"] = 1;
                            if (reader["ObjectCode"].ToString() == "INVAMA0000")
                            {
                                r["E.M."] = "REL";
                            }
                            else
                            {
                                r["E.M."] = "ID";
                            }


                            // With XXX_ALL_XXX every serial row is kept; otherwise only rows whose
                            // LocCode equals the selected code.
                            if (dgvLocation.SelectedRows[0].Cells["Code"].Value.ToString().Trim() != "XXX_ALL_XXX")
                            {
                                if (dgvLocation.SelectedRows[0].Cells["Code"].Value.ToString().Trim() == r["LocCode"].ToString().Trim())
                                {
                                    PerObjectRep.Rows.Add(r);
                                }
                            }
                            else
                            {
                                PerObjectRep.Rows.Add(r);
                            }

                        }
                    }
                    reader.Dispose();
                    #endregion
                    dsRepData.Tables.Add(PerObjectRep);

                    // dgvKosovno finds the table by name, so it must be added to dsRepData first.
                    dgvKosovno.DataSource = dsRepData.Tables["PerObjectRep"];
                    dgvKosovno.Columns["LocCode"].Visible = false;
                    dgvKosovno.Columns["Code"].Visible = false;
                    foreach (DataGridViewColumn col in dgvKosovno.Columns)
                    {
                        col.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                    }
                    dgvKosovno.AutoResizeColumns();

                    // Document quantities with both prices, under the same code and location
                    // filters as the item query, feed the money totals.
                    odbcCommand.CommandText = " SELECT Position.Amount1, Products.Price1, Products.Price2 FROM " + strDB2NS + ".Position Position " +
                        "LEFT JOIN " + strDB2NS + ".Products Products ON Products.Code = Position.Code AND Products.Type = Position.Type AND Products.Firm = Position.Firm " +
                        "WHERE Position.Head = ? AND Position.Firm = ? AND Position.DocType = ? AND Position.Code NOT IN (?, ?)";
                    odbcCommand.Parameters.Clear();
                    odbcCommand.Parameters.AddWithValue("@HEAD", dgvStockType.SelectedRows[0].Cells["Head"].Value.ToString());
                    odbcCommand.Parameters.AddWithValue("@FIRM", Convert.ToInt32(MainProgramSettings.defaultInstance.settingsFile["defaultFirm"]));
                    odbcCommand.Parameters.AddWithValue("@TYPE", 10004);
                    odbcCommand.Parameters.AddWithValue("@SERCODE1", "INVSER0000");
                    odbcCommand.Parameters.AddWithValue("@SERCODE2", "INVAMA0000");

                    #region odbcCommand.CommandTextLocation
                    if (!(dgvLocation.SelectedRows[0].Cells["Code"].Value.ToString().Trim() == "XXX_ALL_XXX") ||
                        !(dgvLocation.SelectedRows[0].Cells["Code"].Value.ToString().Trim() != "AAA_PACKING_AAA"))
                    {
                        odbcCommand.CommandText += " AND Position.AddParam1 = ?";
                        odbcCommand.Parameters.AddWithValue("@LOCATION",
                            dgvLocation.SelectedRows[0].Cells["Code"].Value.ToString());
                    }
                    #endregion
                    reader = odbcCommand.ExecuteReader();
                    dtStock = new DataTable("TempStock");
                    dtStock.Load(reader);
                    reader.Dispose();

                    #region AMANET INVENTORY POPIS
                    // Each amanet row's Apoen is the head of a 10005 document. Its positions'
                    // Amount2 values are added as extra rows with their product prices, so amanet
                    // contents count in the totals.
                    DataRow[] rows = PerObjectRep.Select("[Code] = 'INVAMA0000'");
                    if (rows.Length > 0)
                    {
                        foreach (DataRow row1 in rows)
                        {
                            odbcCommand.CommandText = "SELECT Position.Amount2, Prod.Price1, Prod.Price2 FROM " + strDB2NS + ".Position Position " +
                                "LEFT JOIN " + strDB2NS + ".Products Prod ON Prod.Code = Position.Code AND Prod.Firm = Position.Firm AND Prod.Type = Position.Type " +
                                "WHERE Position.DelNote = Position.Head AND Position.Firm = ? AND Position.DocType = ? AND Position.Head = ?;";
                            odbcCommand.Parameters.Clear();
                            odbcCommand.Parameters.AddWithValue("@FIRM", Convert.ToInt32(MainProgramSettings.defaultInstance.settingsFile["defaultFirm"]));
                            odbcCommand.Parameters.AddWithValue("@DOCTYPE", 10005);
                            odbcCommand.Parameters.AddWithValue("@HEAD", row1["Apoen"].ToString().Trim());
                            reader = odbcCommand.ExecuteReader();

                            while (reader.Read())
                            {
                                DataRow r = dtStock.NewRow();
                                // Amount2 becomes the Amount1 of the extra row, converted to int.
                                r["Amount1"] = Convert.ToInt32(reader["Amount2"]);
                                r["Price1"] = Convert.ToDecimal(reader["Price1"]);
                                r["Price2"] = Convert.ToDecimal(reader["Price2"]);
                                dtStock.Rows.Add(r);
                            }

                                reader.Dispose();
                        }   
                    }
                    #endregion
                    #region "round-up" prices


                    // Prices are rounded to two decimals here, before they are matched against the
                    // product prices below.
                    foreach (DataRow dr in dtStock.Rows)
                    {
                        dr["Price1"] = Math.Round(Convert.ToDecimal(dr["Price1"]), 2);
                    }
                    #endregion
                    odbcCommand.Connection = odbcConn;
                    // One FinancialData row per distinct product price found in dtStock, highest
                    // first. CoinAmount sums Amount1 × Price2 and CoinEURTotal sums Amount1 ×
                    // Price1 × Price2. Example: amounts 3 and 2 at price 0.50 with Price2 40 give
                    // CoinAmount 200 and CoinEURTotal 100.00, which is added to decFinSum.
                    odbcCommand.CommandText = "SELECT DISTINCT(Price1) FROM " + strDB2NS + ".Products WHERE Firm = ? AND Type = ? ORDER BY Price1 DESC;";
                    odbcCommand.Parameters.Clear();
                    odbcCommand.Parameters.AddWithValue("@FIRM", Convert.ToInt32(MainProgramSettings.defaultInstance.settingsFile["defaultFirm"]));
                    odbcCommand.Parameters.AddWithValue("@TYPE", 1011);
                    reader = odbcCommand.ExecuteReader();
                    while (reader.Read())
                    {
                        DataRow[] availableCoinDefinitions = dtStock.Select("[Price1] = " + Convert.ToDecimal(reader["Price1"]).ToString(ci));
                        if (availableCoinDefinitions.Length > 0)
                        {
                            DataRow r = dsRepData.Tables["FinancialData"].NewRow();
                            r["CoinVal"] = Convert.ToDecimal(availableCoinDefinitions[0]["Price1"]);
                            // The display name is made from the first matching row's price by
                            // Definitions.Singleton.CreateApoenNameFromPrice.
                            r["DispName"] = Definitions.Singleton.CreateApoenNameFromPrice(Convert.ToDecimal(availableCoinDefinitions[0]["Price1"]));
                            r["CoinAmount"] = 0;
                            r["CoinEURTotal"] = 0;

                            foreach (DataRow r2 in availableCoinDefinitions)
                            {
                                r["CoinAmount"] = Convert.ToInt32(r["CoinAmount"]) + Convert.ToInt32(r2["Amount1"]) * Convert.ToInt32(r2["Price2"]);
                                r["CoinEURTotal"] = Convert.ToDecimal(r["CoinEURTotal"]) + Convert.ToInt32(r2["Amount1"]) * Convert.ToDecimal(r2["Price1"]) * Convert.ToInt32(r2["Price2"]);
                            }

                            dsRepData.Tables["FinancialData"].Rows.Add(r);
                            decFinSum += Convert.ToDecimal(r["CoinEURTotal"]);
                        }
                    }
                    reader.Dispose();

                    // Headers are renamed for display and the raw price column CoinVal is hidden.
                    dgvFinancno.DataSource = dsRepData.Tables["FinancialData"];
                    dgvFinancno.Columns["DispName"].HeaderText = "Apoen";
                    dgvFinancno.Columns["CoinAmount"].HeaderText = "Sum";
                    dgvFinancno.Columns["CoinEURTotal"].HeaderText = "Sum €";
                    dgvFinancno.Columns["CoinVal"].Visible = false;

                    finRepTab.labelSum.Text = "Skupaj: " + decFinSum.ToString() + " €";

                    foreach (DataGridViewColumn col in dgvFinancno.Columns)
                    {
                        col.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                    }
                    dgvFinancno.AutoResizeColumns();


                                       
                }
                #endregion
                #region ordinary state of the stock
                else
                {
                    #region ordinary stock state - Financial
                    #region stock state reader command
                    // Live branch, money source. With XXX_ALL_XXX: nonzero owner 1/1001 stock at
                    // any 1002 location or at a location coded REL or 100. With AAA_PACKING_AAA:
                    // only the REL or 100 locations outside the location list. Otherwise: the
                    // selected code alone. INVSER0000 rows are left out every time.
                    if (dgvLocation.SelectedRows[0].Cells["Code"].Value.ToString().Trim() == "XXX_ALL_XXX" &&
                        dgvLocation.SelectedRows[0].Cells["Code"].Value.ToString().Trim() != "AAA_PACKING_AAA")
                    {
                        odbcCommand.CommandText = "SELECT Stock.ObjectAmount1, Products.Price1, Products.Price2 FROM " + strDB2NS + ".Stock Stock " +
                           "LEFT JOIN " + strDB2NS + ".Products Products ON Products.Code = Stock.ObjectCode AND Products.Type = Stock.ObjectType AND Products.Firm = Stock.ObjectFirm " +
                           "WHERE Stock.OwnFirm = ? AND Stock.OwnCode = ? AND Stock.OwnType = ? " +
                           "AND (Stock.LocCode IN " +
                               "(SELECT Code FROM " + strDB2NS + ".Customer WHERE Firm = ? AND Type = ?) " +
                           "OR Stock.LocCode LIKE ? OR Stock.LocCode LIKE ?) AND Stock.ObjectAmount1 <> 0 " +
                           "AND Stock.ObjectCode <> ?;";
                        odbcCommand.Parameters.Clear();
                        odbcCommand.Parameters.AddWithValue("@OWNFIRM", Convert.ToInt32(MainProgramSettings.defaultInstance.settingsFile["defaultFirm"]));
                        odbcCommand.Parameters.AddWithValue("@OWNCODE", 1);
                        odbcCommand.Parameters.AddWithValue("@OWNTYPE", 1001);
                        odbcCommand.Parameters.AddWithValue("@FIRM", Convert.ToInt32(MainProgramSettings.defaultInstance.settingsFile["defaultFirm"]));
                        odbcCommand.Parameters.AddWithValue("@TYPE", 1002);
                        odbcCommand.Parameters.AddWithValue("@LIKEREL", "REL%");
                        odbcCommand.Parameters.AddWithValue("@LIKEREL", "100%");
                        odbcCommand.Parameters.AddWithValue("@OBJCODE1", "INVSER0000");
                    }
                    else if (dgvLocation.SelectedRows[0].Cells["Code"].Value.ToString().Trim() == "AAA_PACKING_AAA")
                    {
                        odbcCommand.CommandText = "SELECT Stock.ObjectAmount1, Products.Price1, Products.Price2 FROM " + strDB2NS + ".Stock Stock " +
                           "LEFT JOIN " + strDB2NS + ".Products Products ON Products.Code = Stock.ObjectCode AND Products.Type = Stock.ObjectType AND Products.Firm = Stock.ObjectFirm " +
                           "WHERE Stock.OwnFirm = ? AND Stock.OwnCode = ? AND Stock.OwnType = ? " +
                           "AND Stock.LocCode NOT IN " +
                              "(SELECT Code FROM " + strDB2NS + ".Customer Customer WHERE Firm = ? AND Type = ?) " +
                           "AND (Stock.LocCode LIKE ? OR Stock.LocCode LIKE ?) AND Stock.ObjectAmount1 <> 0 " +
                           "AND Stock.ObjectCode <> ?;";
                        odbcCommand.Parameters.Clear();
                        odbcCommand.Parameters.AddWithValue("@OWNFIRM", Convert.ToInt32(MainProgramSettings.defaultInstance.settingsFile["defaultFirm"]));
                        odbcCommand.Parameters.AddWithValue("@OWNCODE", 1);
                        odbcCommand.Parameters.AddWithValue("@OWNTYPE", 1001);
                        odbcCommand.Parameters.AddWithValue("@FIRM", Convert.ToInt32(MainProgramSettings.defaultInstance.settingsFile["defaultFirm"]));
                        odbcCommand.Parameters.AddWithValue("@TYPE", 1002);
                        odbcCommand.Parameters.AddWithValue("@LIKEREL", "REL%");
                        odbcCommand.Parameters.AddWithValue("@LIKEREL", "100%");
                        odbcCommand.Parameters.AddWithValue("@OBJCODE1", "INVSER0000");
                    }
                    else
                    {
                        odbcCommand.CommandText = "SELECT Stock.ObjectAmount1, Products.Price1, Products.Price2 FROM " + strDB2NS + ".Stock Stock " +
                            "LEFT JOIN " + strDB2NS + ".Products Products ON Products.Code = Stock.ObjectCode AND Products.Type = Stock.ObjectType AND Products.Firm = Stock.ObjectFirm " +
                            "WHERE Stock.OwnFirm = ? AND Stock.OwnCode = ? AND Stock.OwnType = ? AND Stock.LocCode = ? AND Stock.ObjectAmount1 <> 0 " +
                            "AND Stock.ObjectCode <> ?;";
                        odbcCommand.Parameters.Clear();
                        odbcCommand.Parameters.AddWithValue("@OWNFIRM", Convert.ToInt32(MainProgramSettings.defaultInstance.settingsFile["defaultFirm"]));
                        odbcCommand.Parameters.AddWithValue("@OWNCODE", 1);
                        odbcCommand.Parameters.AddWithValue("@OWNTYPE", 1001);
                        odbcCommand.Parameters.AddWithValue("@LOCCODE", dgvLocation.SelectedRows[0].Cells["Code"].Value.ToString().Trim());
                        odbcCommand.Parameters.AddWithValue("@OBJCODE1", "INVSER0000");
                    }
                    #endregion
                    // Live rows carry ObjectAmount1, which the totals below use where the INV
                    // branch uses Amount1.
                    reader = odbcCommand.ExecuteReader();
                    dtStock = new DataTable("TempStock");
                    dtStock.Load(reader);

                    #region round-up prices
                    foreach (DataRow dr in dtStock.Rows)
                    {
                        dr["Price1"] = Math.Round(Convert.ToDecimal(dr["Price1"]), 2);
                    }
                    #endregion
                    reader.Dispose();

                    // Unlike the INV branch, live stock is read before the old dataset is
                    // released.
                    if (dsRepData != null)
                    {
                        dgvFinancno.DataSource = null;
                        dgvKosovno.DataSource = null;
                        dsRepData.Dispose();
                    }
                    dsRepData = new dsReportData();

                    odbcCommand.Connection = odbcConn;
                    odbcCommand.CommandText = "SELECT DISTINCT(Price1) FROM " + strDB2NS + ".Products WHERE Firm = ? AND Type = ? ORDER BY Price1 DESC;";
                    odbcCommand.Parameters.Clear();
                    odbcCommand.Parameters.AddWithValue("@FIRM", Convert.ToInt32(MainProgramSettings.defaultInstance.settingsFile["defaultFirm"]));
                    odbcCommand.Parameters.AddWithValue("@TYPE", 1011);
                    reader = odbcCommand.ExecuteReader();
                    while (reader.Read())
                    {
                        DataRow[] availableCoinDefinitions = dtStock.Select("[Price1] = " + Convert.ToDecimal(reader["Price1"]).ToString(ci));
                        if (availableCoinDefinitions.Length > 0)
                        {

                            DataRow r = dsRepData.Tables["FinancialData"].NewRow();
                            r["CoinVal"] = Convert.ToDecimal(availableCoinDefinitions[0]["Price1"]);
                            r["DispName"] = Definitions.Singleton.CreateApoenNameFromPrice(Convert.ToDecimal(availableCoinDefinitions[0]["Price1"]));
                            r["CoinAmount"] = 0;
                            r["CoinEURTotal"] = 0;

                            foreach (DataRow r2 in availableCoinDefinitions)
                            {
                                //for summary purposes, Amount = Price2 * Amount1
                                r["CoinAmount"] = Convert.ToInt32(r["CoinAmount"]) + Convert.ToInt32(r2["ObjectAmount1"]) * Convert.ToInt32(r2["Price2"]);
                                r["CoinEURTotal"] = Convert.ToDecimal(r["CoinEURTotal"]) + Convert.ToInt32(r2["ObjectAmount1"]) * Convert.ToDecimal(r2["Price1"]) * Convert.ToInt32(r2["Price2"]);
                            }

                            dsRepData.Tables["FinancialData"].Rows.Add(r);
                            decFinSum += Convert.ToDecimal(r["CoinEURTotal"]);
                        }
                    }
                    reader.Dispose();

                    dgvFinancno.DataSource = dsRepData.Tables["FinancialData"];
                    dgvFinancno.Columns["DispName"].HeaderText = "Apoen";
                    dgvFinancno.Columns["CoinAmount"].HeaderText = "Sum";
                    dgvFinancno.Columns["CoinEURTotal"].HeaderText = "Sum €";
                    dgvFinancno.Columns["CoinVal"].Visible = false;

                    finRepTab.labelSum.Text = "Skupaj: " + decFinSum.ToString() + " €";

                    foreach (DataGridViewColumn col in dgvFinancno.Columns)
                    {
                        col.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                    }
                    dgvFinancno.AutoResizeColumns();
                    #endregion

                    #region stock state - Objects
                    // Item view, using the same OrderTable as the INV branch; the Data subquery is
                    // chosen by location in the same three ways as the money query.
                    odbcCommand.CommandText = "SELECT Data.* FROM (" +
                        "SELECT Curr_Code, OIC_Idd FROM " + strDB2NS + ".Object_Interconnections OI WHERE OI.Firm = ? AND OI.Curr_Type = ? " +
                        "AND OI.Code IN (SELECT Curr_Code FROM " + strDB2NS + ".Object_Interconnections WHERE Code = ?)) AS OrderTable " +
                        "LEFT JOIN (";
                    odbcCommand.Parameters.Clear();
                    odbcCommand.Parameters.AddWithValue("@FIRM", Convert.ToInt32(MainProgramSettings.defaultInstance.settingsFile["defaultFirm"]));
                    odbcCommand.Parameters.AddWithValue("@ELEMENTTYPE", 1011);
                    odbcCommand.Parameters.AddWithValue("@INVOBJLISTCODE", "51010");    //inventory report object list number

                    if (dgvLocation.SelectedRows[0].Cells["Code"].Value.ToString().Trim() == "XXX_ALL_XXX"
                        && dgvLocation.SelectedRows[0].Cells["Code"].Value.ToString().Trim() != "AAA_PACKING_AAA")
                    {
                        odbcCommand.CommandText += "SELECT Products.Code, Customer.Code AS LocCode, Customer.Name_Full Lokacija, " +
                            "Products.Name_Full Apoen, Stock.ObjectAmount1 \"Količina\", Types.DocumentTitle \"E.M.\" FROM " + strDB2NS + ".Stock Stock " +
                            "LEFT JOIN " + strDB2NS + ".Products Products ON Products.Code = Stock.ObjectCode AND Products.Type = Stock.ObjectType AND Products.Firm = Stock.ObjectFirm " +
                            "LEFT JOIN " + strDB2NS + ".Types Types ON Stock.ObjectUnit1 = Types.Type LEFT JOIN " + strDB2NS + ".Customer Customer ON Stock.LocCode = Customer.Code AND Stock.LocFirm = Customer.Firm " +
                            "AND Stock.LocType = Customer.Type WHERE Stock.OwnFirm = ? AND Stock.OwnCode = ? AND Stock.OwnType = ? " +
                            "AND Stock.LocCode IN " +
                                "(SELECT Code FROM " + strDB2NS + ".Customer WHERE Firm = ? AND Type = ?) AND (Stock.LocCode NOT LIKE ? OR Stock.LocCode NOT LIKE ?) AND " +
                                "Stock.ObjectAmount1 <> 0 AND " +
                                "Stock.ObjectCode <> ?";
                        odbcCommand.Parameters.AddWithValue("@OWNFIRM", Convert.ToInt32(MainProgramSettings.defaultInstance.settingsFile["defaultFirm"]));
                        odbcCommand.Parameters.AddWithValue("@OWNCODE", 1);
                        odbcCommand.Parameters.AddWithValue("@OWNTYPE", 1001);
                        odbcCommand.Parameters.AddWithValue("@FIRM", Convert.ToInt32(MainProgramSettings.defaultInstance.settingsFile["defaultFirm"]));
                        odbcCommand.Parameters.AddWithValue("@TYPE", 1002);
                        odbcCommand.Parameters.AddWithValue("@LIKEREL", "REL%");
                        odbcCommand.Parameters.AddWithValue("@LIKEREL", "100%");
                        odbcCommand.Parameters.AddWithValue("@OBJCODE", "INVSER0000");

                    }
                    else if (dgvLocation.SelectedRows[0].Cells["Code"].Value.ToString().Trim() == "AAA_PACKING_AAA")
                    {
                        odbcCommand.CommandText += "SELECT Products.Code, Customer.Code AS LocCode, Customer.Name_Full Lokacija, " +
                            "Products.Name_Full Apoen, Stock.ObjectAmount1 \"Količina\", Types.DocumentTitle \"E.M.\" FROM " + strDB2NS + ".Stock Stock " +
                            "LEFT JOIN " + strDB2NS + ".Products Products ON Products.Code = Stock.ObjectCode AND Products.Type = Stock.ObjectType AND " +
                            "Products.Firm = Stock.ObjectFirm LEFT JOIN " + strDB2NS + ".Types Types ON Stock.ObjectUnit1 = Types.Type LEFT JOIN " + strDB2NS + ".Customer Customer ON " +
                            "Stock.LocCode = Customer.Code AND Stock.LocFirm = Customer.Firm " +
                            "AND Stock.LocType = Customer.Type WHERE Stock.OwnFirm = ? AND Stock.OwnCode = ? AND Stock.OwnType = ? AND Stock.LocCode NOT IN " +
                                "(SELECT Code FROM " + strDB2NS + ".Customer WHERE Firm = ? AND Type = ?) AND (Stock.LocCode LIKE ? OR Stock.LocCode LIKE ?) AND " +
                                "Stock.ObjectAmount1 <> 0 AND Stock.ObjectCode <> ?";
                        odbcCommand.Parameters.AddWithValue("@OWNFIRM", Convert.ToInt32(MainProgramSettings.defaultInstance.settingsFile["defaultFirm"]));
                        odbcCommand.Parameters.AddWithValue("@OWNCODE", 1);
                        odbcCommand.Parameters.AddWithValue("@OWNTYPE", 1001);
                        odbcCommand.Parameters.AddWithValue("@FIRM", Convert.ToInt32(MainProgramSettings.defaultInstance.settingsFile["defaultFirm"]));
                        odbcCommand.Parameters.AddWithValue("@TYPE", 1002);
                        odbcCommand.Parameters.AddWithValue("@LIKEREL", "REL%");
                        odbcCommand.Parameters.AddWithValue("@LIKEREL", "100%");
                        odbcCommand.Parameters.AddWithValue("@OBJCODE", "INVSER0000");

                    }
                    else
                    {
                        odbcCommand.CommandText += "SELECT Products.Code, Customer.Code AS LocCode, Customer.Name_Full Lokacija, Products.Name_Full Apoen, Stock.ObjectAmount1 \"Količina\", Types.DocumentTitle \"E.M.\" " +
                          "FROM " + strDB2NS + ".Stock Stock LEFT JOIN " + strDB2NS + ".Products Products ON Products.Code = Stock.ObjectCode AND Products.Type = Stock.ObjectType AND Products.Firm = Stock.ObjectFirm LEFT JOIN " + strDB2NS + ".Types Types ON Stock.ObjectUnit1 = Types.Type " +
                          "LEFT JOIN " + strDB2NS + ".Customer Customer ON Stock.LocCode = Customer.Code AND Stock.LocFirm = Customer.Firm AND Stock.LocType = Customer.Type " +
                          "WHERE Stock.OwnFirm = ? AND Stock.OwnCode = ? AND Stock.OwnType = ? AND Stock.LocCode = ? AND Stock.ObjectAmount1 <> 0 AND Stock.ObjectCode <> ?";
                        odbcCommand.Parameters.AddWithValue("@OWNFIRM", Convert.ToInt32(MainProgramSettings.defaultInstance.settingsFile["defaultFirm"]));
                        odbcCommand.Parameters.AddWithValue("@OWNCODE", 1);
                        odbcCommand.Parameters.AddWithValue("@OWNTYPE", 1001);
                        odbcCommand.Parameters.AddWithValue("@LOCCODE", dgvLocation.SelectedRows[0].Cells["Code"].Value.ToString().Trim());
                        odbcCommand.Parameters.AddWithValue("@OBJCODE", "INVSER0000");

                    }

                    odbcCommand.CommandText += ") " +
                        "AS Data " +
                        "ON OrderTable.Curr_Code = Data.Code " +
                        "WHERE Data.Code IS NOT NULL " +
                        "ORDER BY Data.LocCode, OrderTable.OIC_Idd";
                    reader = odbcCommand.ExecuteReader();
                    // For AAA_PACKING_AAA the item rows replace dtStock, whose money totals are
                    // already done, and PerObjectRep stays null so the empty table below is used.
                    // Other choices load PerObjectRep directly.
                    if (dgvLocation.SelectedRows[0].Cells["Code"].Value.ToString().Trim() == "AAA_PACKING_AAA")
                    {
                        dtStock.Dispose();
                        dtStock = new DataTable("TempStock");
                        dtStock.Load(reader);
                    }
                    else
                    {
                        PerObjectRep = new DataTable("PerObjectRep");
                        PerObjectRep.Load(reader);
                    }

                    #region soritrani del
                    reader.Close();
                    // The packing table has only five columns and no LocCode, which is why LocCode
                    // is hidden later only when present.
                    if (PerObjectRep == null)
                    {
                        PerObjectRep = new DataTable("PerObjectRep");
                        PerObjectRep.Columns.Add("Code", typeof(string));
                        PerObjectRep.Columns.Add("Lokacija", typeof(string));
                        PerObjectRep.Columns.Add("Apoen", typeof(string));
                        PerObjectRep.Columns.Add("Količina", typeof(decimal));
                        PerObjectRep.Columns.Add("E.M.", typeof(string));
                    }
                    #endregion

                    #region Iz sortirke
                    // With XXX_ALL_XXX, dtStock is reloaded with the stock at REL or 100 locations
                    // outside the location list, for the Pakiranje rows below. Stock at the listed
                    // locations is already in PerObjectRep.
                    if (dgvLocation.SelectedRows[0].Cells["Code"].Value.ToString().Trim() == "XXX_ALL_XXX" &&
                        dgvLocation.SelectedRows[0].Cells["Code"].Value.ToString().Trim() != "AAA_PACKING_AAA")
                    {
                        reader.Dispose();
                        odbcCommand.CommandText = "SELECT Products.Code, Customer.Name_Full \"Lokacija\", Products.Name_Full \"Apoen\", Stock.ObjectAmount1 \"Količina\", Types.DocumentTitle \"E.M.\" " +
                                "FROM " + strDB2NS + ".Stock Stock LEFT JOIN " + strDB2NS + ".Products Products ON Products.Code = Stock.ObjectCode AND Products.Type = Stock.ObjectType AND Products.Firm = Stock.ObjectFirm LEFT JOIN " + strDB2NS + ".Types Types ON Stock.ObjectUnit1 = Types.Type " +
                                "LEFT JOIN " + strDB2NS + ".Customer Customer ON Stock.LocCode = Customer.Code AND Stock.LocFirm = Customer.Firm AND Stock.LocType = Customer.Type " +
                                "WHERE Stock.OwnFirm = ? AND Stock.OwnCode = ? AND Stock.OwnType = ? AND Stock.LocCode NOT IN " +
                                    "(SELECT Code FROM " + strDB2NS + ".Customer WHERE Firm = ? AND Type = ?) AND (Stock.LocCode LIKE ? OR Stock.LocCode LIKE ?) AND Stock.ObjectCode <> ? " +
                                    "AND Stock.ObjectAmount1 <> 0;";
                        odbcCommand.Parameters.Clear();
                        odbcCommand.Parameters.AddWithValue("@OWNFIRM", Convert.ToInt32(MainProgramSettings.defaultInstance.settingsFile["defaultFirm"]));
                        odbcCommand.Parameters.AddWithValue("@OWNCODE", 1);
                        odbcCommand.Parameters.AddWithValue("@OWNTYPE", 1001);
                        odbcCommand.Parameters.AddWithValue("@FIRM", Convert.ToInt32(MainProgramSettings.defaultInstance.settingsFile["defaultFirm"]));
                        odbcCommand.Parameters.AddWithValue("@TYPE", 1002);
                        odbcCommand.Parameters.AddWithValue("@LIKEREL", "REL%");
                        odbcCommand.Parameters.AddWithValue("@LIKEREL", "100%");
                        odbcCommand.Parameters.AddWithValue("@OBJCCODE", "INVSER0000");

                        // The money-step dtStock is disposed and replaced; its totals are already
                        // in FinancialData.
                        reader = odbcCommand.ExecuteReader();
                        dtStock.Dispose();
                        dtStock = new DataTable("TempStock");
                        dtStock.Load(reader);
                        reader.Close();

                    }
                    #endregion

                    #region Summed Up

                    // Adds one Pakiranje row per item code, in tree order. For each line in
                    // orderedParentSIC and each of its leaves, the quantities of all dtStock rows
                    // with that code are summed into the row. Example: rows of 30 and 20 for one
                    // code give a single Pakiranje row of 50.
                    if ((dgvLocation.SelectedRows[0].Cells["Code"].Value.ToString().Trim() == "XXX_ALL_XXX"
                        || dgvLocation.SelectedRows[0].Cells["Code"].Value.ToString().Trim() == "AAA_PACKING_AAA")
                        )
                    {
                        foreach (String s in orderedParentSIC)
                        {
                            // Each line id in orderedParentSIC must have a leavesOrdered entry
                            // from BuildItemList; the indexer throws for a missing key, and the
                            // load ends in the error box.
                            foreach (TreeNode tn in leavesOrdered[s])
                            {
                                DataRow[] rows = dtStock.Select("[Code] = '" + ((TreeNodeInfo)tn.Tag).Code.Trim() + "'");
                                if (rows.Length > 0)
                                {
                                    foreach (DataRow row in rows)
                                    {
                                        // Looks up an existing Pakiranje row for the code, so
                                        // repeated stock rows and repeated leaves add to one row.
                                        DataRow[] rows1 = PerObjectRep.Select("[Code] = '" + ((TreeNodeInfo)tn.Tag).Code.Trim() + "' AND [Lokacija] = 'Pakiranje'");
                                        if (rows1.Length > 0)
                                        {
                                            rows1[0]["Količina"] = Convert.ToDecimal(rows1[0]["Količina"]) + Convert.ToDecimal(row["Količina"]);
                                        }
                                        else
                                        {
                                            DataRow r = PerObjectRep.NewRow();
                                            r["Code"] = row["Code"].ToString();
                                            r["Lokacija"] = "Pakiranje";
                                            r["Apoen"] = row["Apoen"].ToString();
                                            r["Količina"] = Convert.ToDecimal(row["Količina"]);
                                            r["E.M."] = row["E.M."].ToString();
                                            PerObjectRep.Rows.Add(r);
                                        }
                                    }
                                }                          
                            }
                        }
                    }
                    #endregion

                    #region serijske številke
                    // Serial rows for every choice except AAA_PACKING_AAA: all 1002 locations for
                    // XXX_ALL_XXX, otherwise the selected code. Each gets quantity 1, unit Ser.
                    // and no Code.
                    if (dgvLocation.SelectedRows[0].Cells["Code"].Value.ToString().Trim() != "AAA_PACKING_AAA")
                    {
                        odbcCommand.CommandText = " SELECT Stock.LocCode, Stock.ObjectCode, Stock.ObjectSerial, Customer.Name_Full FROM " + strDB2NS + ".Stock Stock " +
                            "LEFT JOIN " + strDB2NS + ".Customer Customer ON Stock.LocCode = Customer.Code AND Customer.Firm = Stock.LocFirm AND Customer.Type = Stock.LocType " +
                            "WHERE Stock.OwnFirm = ? AND Stock.OwnCode = ? AND Stock.OwnType = ? AND (Stock.LocCode NOT LIKE ? OR Stock.LocCode NOT LIKE ?) AND " +
                            "Stock.ObjectAmount1 <> 0 AND Stock.ObjectCode <> ?";
                        odbcCommand.Parameters.Clear();
                        odbcCommand.Parameters.AddWithValue("@OWNFIRM", Convert.ToInt32(MainProgramSettings.defaultInstance.settingsFile["defaultFirm"]));
                        odbcCommand.Parameters.AddWithValue("@OWNCODE", 1);
                        odbcCommand.Parameters.AddWithValue("@OWNTYPE", 1001);
                        odbcCommand.Parameters.AddWithValue("@LIKEREL", "REL%");
                        odbcCommand.Parameters.AddWithValue("@LIKEREL", "100%");
                        odbcCommand.Parameters.AddWithValue("@OBJCODE", "INVSER0000");
                        if (dgvLocation.SelectedRows[0].Cells["Code"].Value.ToString().Trim() == "XXX_ALL_XXX")
                        {
                            odbcCommand.CommandText += " AND Stock.LocCode IN (SELECT Code FROM " + strDB2NS + ".Customer WHERE Firm = ? AND Type = ?)";
                            odbcCommand.Parameters.AddWithValue("@FIRM", Convert.ToInt32(MainProgramSettings.defaultInstance.settingsFile["defaultFirm"]));
                            odbcCommand.Parameters.AddWithValue("@TYPE", 1002);
                        }
                        else
                        {
                            odbcCommand.CommandText += " AND Stock.LocCode = ?";
                            odbcCommand.Parameters.AddWithValue("@LOCCODE", dgvLocation.SelectedRows[0].Cells["Code"].Value.ToString().Trim());
                        }

                        reader = odbcCommand.ExecuteReader();
                        while (reader.Read())
                        {
                            if (reader["ObjectSerial"] != DBNull.Value)
                            {
                                DataRow r = PerObjectRep.NewRow();
                                r["Lokacija"] = reader["Name_Full"].ToString();
                                r["Apoen"] = reader["ObjectSerial"].ToString();
                                r["Količina"] = 1;
                                r["E.M."] = "Ser.";
                                PerObjectRep.Rows.Add(r);
                            }
                        }
                        reader.Dispose();
                    }
                    #endregion
                    #endregion

                    #region ODBC 1st:
                    // Added under its table name PerObjectRep, the name the grid, the print and
                    // the transfer report look up.
                    dsRepData.Tables.Add(PerObjectRep);

                    dgvKosovno.DataSource = dsRepData.Tables["PerObjectRep"];
                    dgvKosovno.Columns["Code"].Visible = false;
                    // Only tables read from a Data query have LocCode.
                    if (dgvKosovno.Columns.Contains("LocCode"))
                    {
                        dgvKosovno.Columns["LocCode"].Visible = false;
                    }

                    foreach (DataGridViewColumn col in dgvKosovno.Columns)
                    {
                        col.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                    }
                    dgvKosovno.AutoResizeColumns();

                    reader.Close();
                    #endregion
                }
                #endregion
                #region ODBC 2st
                odbcConn.Close();
                #endregion
            }
            catch (Exception ex)
            {
                CustomMessageBox.Show("StockInvForm->LoadInventoryData(). Napaka: " + ex.Message, true);
            }
            #region finaliza odpiranje conncetion-ov in preverjanje null-ov
            // dtStock and the ODBC objects are released here. PerObjectRep stays alive because
            // dsRepData now owns it.
            if (dtStock != null)
            {
                dtStock.Dispose();
            }
            if (reader != null)
            {
                reader.Dispose();
            }
            if (odbcCommand != null)
            {
                odbcCommand.Dispose();
            }
            if (odbcConn != null)
            {
                odbcConn.Dispose();
            }
            #endregion
        }

        /// <summary>
        /// Either date picker reloads the document list. The dependent grids reload through
        /// dgvStockType_SelectionChanged only if the current head changes.
        /// </summary>
        private void DateTime_ValueChanged(object sender, EventArgs e)
        {
            LoadStockDocuments();
        }
        #endregion

        #region Boxes
        /// <summary>
        /// Lists every product of type 1017 with its BoxLocations vault id, numbered by code. Names
        /// are added from a second database reached through the access form's connection string,
        /// with one lookup in s_poslovalnica per row. Cell 1, Škatla ID, is the code
        /// OnDGVBoxes_UserDeletingRow deletes by.
        /// </summary>
        private void LoadBoxesInventory()
        {
            OdbcDataReader reader = null;
            OdbcCommand odbcCommand = null;
            OdbcConnection odbcConn = null;
            OdbcDataReader readerAbraxas = null;
            OdbcCommand odbcCommandAbraxas = null;
            OdbcConnection odbcConnAbraxas = null;
            ZENDANIAAccessForm accForm = null;
            try
            {
                accForm = (ZENDANIAAccessForm)InterFormCommunication.Singleton.PluginsSubForms[iAccForm].GetForm();

                odbcConn = new OdbcConnection(ConnectionString);
                odbcConn.Open();
                odbcCommand = new OdbcCommand();
                odbcCommand.Connection = odbcConn;

                odbcConnAbraxas = new OdbcConnection();
                // Both connections are opened before any query, so a failure in either ends the
                // load in the error box with the grid unchanged.
                odbcConnAbraxas.ConnectionString = accForm.GetAbraxasConnString();
                odbcConnAbraxas.Open();
                odbcCommandAbraxas = new OdbcCommand();
                odbcCommandAbraxas.Connection = odbcConnAbraxas;

                // The quoted empty columns are placeholders filled in code below. ROW_NUMBER gives
                // Zap. št values 1, 2, 3 in code order.
                odbcCommand.CommandText = "SELECT ROW_NUMBER() OVER(ORDER BY Products.Code) AS \"Zap. št\", Products.Code \"Škatla ID\", BoxLocations.VaultID AS VAULT_ID, '' AS \"Banka\", '' AS \"Lokacija\", '' AS ORG_UNIT_ID, '' AS VAULT_OWNER_ID, BoxLocations.Change AS \"Datum\"" +
                   " FROM " + strDB2NS + ".Products Products " +
                   "LEFT JOIN " + strDB2NS + ".BoxLocations BoxLocations ON BoxLocations.Firm = Products.Firm " +
                   "AND BoxLocations.Type = Products.Type " +
                   "AND BoxLocations.Code = Products.Code " +
                   "WHERE Products.Firm = ? AND Products.Type = ?";
                odbcCommand.Parameters.AddWithValue("@FIRM", Convert.ToInt32(MainProgramSettings.defaultInstance.settingsFile["defaultFirm"]));
                odbcCommand.Parameters.AddWithValue("@TYPE", 1017);

                reader = odbcCommand.ExecuteReader();

                if (dtBoxesLocation != null)
                    dtBoxesLocation.Dispose();

                dtBoxesLocation = new DataTable("BoxesLocation");
                dtBoxesLocation.Load(reader);

                reader.Close();

                // DataTable.Load takes column settings from the result schema. The Banka, Lokacija
                // and VAULT_ID columns are made writable, and Banka and Lokacija are widened by
                // 100 characters, so the values written below fit.
                dtBoxesLocation.Columns["Banka"].ReadOnly = false;
                dtBoxesLocation.Columns["Lokacija"].ReadOnly = false;
                dtBoxesLocation.Columns["VAULT_ID"].ReadOnly = false;
                dtBoxesLocation.Columns["Banka"].MaxLength = dtBoxesLocation.Columns["Banka"].MaxLength + 100;
                dtBoxesLocation.Columns["Lokacija"].MaxLength = dtBoxesLocation.Columns["Lokacija"].MaxLength + 100;

                foreach (DataRow row in dtBoxesLocation.Rows)
                {
                    // When the lookup returns a row, its Naziv becomes Lokacija and its id
                    // replaces VAULT_ID.
                    odbcCommandAbraxas.CommandText = "SELECT id, Naziv FROM s_poslovalnica WHERE id = ?";
                    odbcCommandAbraxas.Parameters.Clear();
                    odbcCommandAbraxas.Parameters.AddWithValue("@LocationId", row["VAULT_ID"]);
                    readerAbraxas = odbcCommandAbraxas.ExecuteReader();
                    if (readerAbraxas.Read())
                    {
                        row["Lokacija"] = readerAbraxas["Naziv"].ToString();
                        row["VAULT_ID"] = readerAbraxas["id"].ToString();
                    }
                    readerAbraxas.Close();
                }
                // Both connections close before the formatting pass, which only touches the
                // in-memory table.
                odbcConn.Close();
                odbcConnAbraxas.Close();

                // A null or empty VAULT_ID marks Banka and Lokacija as nedefinirano. Otherwise
                // each becomes an id - name pair, so vault 12 with name X gives 12 - X.
                foreach (DataRow row in dtBoxesLocation.Rows)
                {
                    if (row["VAULT_ID"].ToString().Equals(""))
                    {
                        row["Banka"] = "nedefinirano";
                        row["Lokacija"] = "nedefinirano";
                    }
                    else
                    {
                        row["Banka"] = row["VAULT_OWNER_ID"].ToString() + " - " + row["Banka"].ToString();
                        row["Lokacija"] = row["VAULT_ID"].ToString() + " - " + row["Lokacija"].ToString();

                    }
                }

                dgvBoxes.DataSource = dtBoxesLocation;
                // The id columns stay in the table for the formatting above but are hidden in the
                // grid.
                dgvBoxes.Columns["VAULT_ID"].Visible = false;
                dgvBoxes.Columns["ORG_UNIT_ID"].Visible = false;
                dgvBoxes.Columns["VAULT_OWNER_ID"].Visible = false;
                foreach (DataGridViewColumn col in dgvBoxes.Columns)
                {
                    col.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                }
                dgvBoxes.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.AllCells);
            }
            catch (Exception ex)
            {
                CustomMessageBox.Show("StockInvForm->LoadBoxesInventory(). Napaka: " + ex.Message, true);
            }
            #region finaliza odpiranje conncetion-ov in preverjanje null-ov
            if (reader != null)
            {
                reader.Dispose();
            }
            if (odbcCommand != null)
            {
                odbcCommand.Dispose();
            }
            if (odbcConn != null)
            {
                odbcConn.Dispose();
            }
            if (readerAbraxas != null)
            {
                readerAbraxas.Dispose();
            }
            if (odbcCommandAbraxas != null)
            {
                odbcCommandAbraxas.Dispose();
            }
            if (odbcConnAbraxas != null)
            {
                odbcConnAbraxas.Dispose();
            }
            #endregion
        }
        #endregion

        #region Overrides
        /// <summary>
        /// Reloads the box, location and document lists and the current view. Unlike Load it does
        /// not rebuild the item order, so orderedParentSIC and leavesOrdered keep their first
        /// values. Rebinding the grids can raise the SelectionChanged handlers, which reload by
        /// themselves when head or location change.
        /// </summary>
        public override void RefreshData()
        {
            LoadBoxesInventory();
            LoadStockLocations();
            LoadStockDocuments();

            if (dgvStockType.CurrentRow != null)
            {
                LoadInventoryData(dgvStockType.CurrentRow.Cells["Head"].Value.ToString());
                strOldHead = dgvStockType.CurrentRow.Cells["Head"].Value.ToString();
            }
            Cursor = Cursors.Default;
        }
        #endregion

        #endregion

        #region Help
        /// <summary>
        /// F1 on the form requests the help topic with this key.
        /// </summary>
        private void StockInvForm_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            InterFormCommunication.Singleton.HelpRequest("ZENDANIA_Stock_Inventory");
        }
        #endregion

        #region Dispose
        /// <summary>
        /// Disposes the designer container when disposing, then lets the base form release the
        /// rest.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #region Form Designer generated code

        /// <summary>
        /// Designer layout: tableLayoutPanel1 has two equal columns and rows of 25, 22 and 207
        /// pixels plus the remainder. Row 0 holds the labels, row 1 the date panel, and row 3
        /// twoPanels across both columns; the constructor adds the two upper grids. Both date
        /// pickers raise DateTime_ValueChanged.
        /// </summary>
        private void InitializeComponent()
        {
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.lblStockType = new System.Windows.Forms.Label();
            this.lblLocation = new System.Windows.Forms.Label();
            this.twoPanels = new System.Windows.Forms.Panel();
            this.panelDateSelection = new System.Windows.Forms.Panel();
            this.dtTo = new System.Windows.Forms.DateTimePicker();
            this.dtFrom = new System.Windows.Forms.DateTimePicker();
            this.lblDateTo = new System.Windows.Forms.Label();
            this.lblDateFrom = new System.Windows.Forms.Label();
            this.tableLayoutPanel1.SuspendLayout();
            this.panelDateSelection.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Controls.Add(this.lblStockType, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.lblLocation, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.twoPanels, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.panelDateSelection, 0, 1);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 4;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 22F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 207F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(949, 432);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // lblStockType
            // 
            this.lblStockType.AutoSize = true;
            this.lblStockType.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblStockType.Location = new System.Drawing.Point(3, 0);
            this.lblStockType.Name = "lblStockType";
            this.lblStockType.Size = new System.Drawing.Size(468, 25);
            this.lblStockType.TabIndex = 3;
            this.lblStockType.Text = "lblStockType";
            this.lblStockType.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblLocation
            // 
            this.lblLocation.AutoSize = true;
            this.lblLocation.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblLocation.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblLocation.Location = new System.Drawing.Point(477, 0);
            this.lblLocation.Name = "lblLocation";
            this.lblLocation.Size = new System.Drawing.Size(469, 25);
            this.lblLocation.TabIndex = 4;
            this.lblLocation.Text = "lblLocation";
            this.lblLocation.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // twoPanels
            // 
            this.tableLayoutPanel1.SetColumnSpan(this.twoPanels, 2);
            this.twoPanels.Dock = System.Windows.Forms.DockStyle.Fill;
            this.twoPanels.Location = new System.Drawing.Point(2, 254);
            this.twoPanels.Margin = new System.Windows.Forms.Padding(2, 0, 0, 0);
            this.twoPanels.Name = "twoPanels";
            this.twoPanels.Size = new System.Drawing.Size(947, 178);
            this.twoPanels.TabIndex = 0;
            // 
            // panelDateSelection
            // 
            this.panelDateSelection.Controls.Add(this.dtTo);
            this.panelDateSelection.Controls.Add(this.dtFrom);
            this.panelDateSelection.Controls.Add(this.lblDateTo);
            this.panelDateSelection.Controls.Add(this.lblDateFrom);
            this.panelDateSelection.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelDateSelection.Location = new System.Drawing.Point(3, 25);
            this.panelDateSelection.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.panelDateSelection.Name = "panelDateSelection";
            this.panelDateSelection.Size = new System.Drawing.Size(468, 22);
            this.panelDateSelection.TabIndex = 5;
            // 
            // dtTo
            // 
            this.dtTo.Location = new System.Drawing.Point(158, 0);
            this.dtTo.Name = "dtTo";
            this.dtTo.Size = new System.Drawing.Size(117, 20);
            this.dtTo.TabIndex = 3;
            this.dtTo.ValueChanged += new System.EventHandler(this.DateTime_ValueChanged);
            // 
            // dtFrom
            // 
            this.dtFrom.Location = new System.Drawing.Point(23, 0);
            this.dtFrom.Name = "dtFrom";
            this.dtFrom.Size = new System.Drawing.Size(118, 20);
            this.dtFrom.TabIndex = 2;
            this.dtFrom.ValueChanged += new System.EventHandler(this.DateTime_ValueChanged);
            // 
            // lblDateTo
            // 
            this.lblDateTo.AutoSize = true;
            this.lblDateTo.Location = new System.Drawing.Point(139, 4);
            this.lblDateTo.Name = "lblDateTo";
            this.lblDateTo.Size = new System.Drawing.Size(19, 13);
            this.lblDateTo.TabIndex = 1;
            this.lblDateTo.Text = "do";
            // 
            // lblDateFrom
            // 
            this.lblDateFrom.AutoSize = true;
            this.lblDateFrom.Location = new System.Drawing.Point(0, 4);
            this.lblDateFrom.Name = "lblDateFrom";
            this.lblDateFrom.Size = new System.Drawing.Size(24, 13);
            this.lblDateFrom.TabIndex = 0;
            this.lblDateFrom.Text = "Od:";
            // 
            // StockInvForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(949, 432);
            this.Controls.Add(this.tableLayoutPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "StockInvForm";
            this.Text = "StockInvForm";
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.StockInvForm_HelpRequested);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.panelDateSelection.ResumeLayout(false);
            this.panelDateSelection.PerformLayout();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Controls created by InitializeComponent. dtFrom and dtTo bound the document list query.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private TableLayoutPanel tableLayoutPanel1;
        private Panel twoPanels;
        private Label lblStockType;
        private Label lblLocation;
        private Panel panelDateSelection;
        private Label lblDateFrom;
        private Label lblDateTo;
        private DateTimePicker dtTo;
        private DateTimePicker dtFrom;
        #endregion
        #endregion
    }
}
