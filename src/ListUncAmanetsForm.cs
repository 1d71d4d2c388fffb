/*
 * Collects a list of entries, each a text and an amount, in a grid bound to an in-memory table.
 * Callers read that table through Contents once the dialog closes with OK or Cancel. Each edited
 * row is checked when the user leaves it: a fully blank row is held back silently, the text is
 * required and cut to 50 characters, and the amount must parse as a whole number. The table is
 * disposed together with the form, so Contents has to be read before the form is disposed.
 */
using DevExpress.XtraEditors;
using EltaZo.Common;
using EltaZo.Common.CustomComponents;
using EltaZo.ZENDANIA.CustomControls;
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace EltaZo.SubForm.ZENDANIA.StockInventory
{
    public partial class ListUncAmanetsForm : XtraForm
    {
        #region FIELDS

        /// <summary>
        /// Backing store for the grid; it holds the two columns SenderText and Amount, in that
        /// order, which the validator reaches by index 0 and 1.
        /// </summary>
        private DataTable tableContents;

        #endregion FIELDS

        #region PROPERTIES


        #region PUBLIC

        public DataTable Contents { get { return tableContents; } }

        #endregion PUBLIC

        #endregion PROPERTIES


        #region CONSTRUCTORS

        public ListUncAmanetsForm()
        {
            InitializeComponent();
            this.BackColor = InterFormCommunication.Singleton.StandardBackGroundColor;

            btnCancel.BackColor = Color.White;
            btnOK.BackColor     = Color.White;

            tableContents = new DataTable("Contents");

            tableContents.Columns.Add("SenderText", typeof(string));
            tableContents.Columns.Add("Amount", typeof(decimal));

            // Binding generates the grid columns from the table, so the loop below finds both of
            // them.
            gridContents.DataSource = tableContents;

            gridContents.RowSelect = false;

            // Replaces the designer's FullRowSelect so single cells can be selected and edited as
            // soon as they are entered.
            gridContents.SelectionMode = DataGridViewSelectionMode.CellSelect;
            gridContents.EditMode = DataGridViewEditMode.EditOnEnter;

            foreach (DataGridViewColumn col in gridContents.Columns)
            {
                col.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            }

            // With the text column left at the default weight of 100, Amount gets about 20/120 of
            // the width and the text about 100/120.
            gridContents.Columns["Amount"].FillWeight = 20;

            gridContents.AutoResizeColumns();
        }


        #endregion CONSTRUCTORS


        #region EVENT_METHODS

        #region MEMBER_CONTROLS

        private void OnGridContents_RowValidating(object sender, DataGridViewCellCancelEventArgs e)
        {
            // The blank new row holds no data, and its cells no values: it is not checked.
            if (gridContents.Rows[e.RowIndex].IsNewRow) { return; }

            // Empty bound cells hold DBNull, whose ToString gives an empty string, so a row with
            // neither value is kept from being committed without any message.
            if (String.IsNullOrEmpty(gridContents[0, e.RowIndex].Value.ToString()) &&
                String.IsNullOrEmpty(gridContents[1, e.RowIndex].Value.ToString()))
            {
                e.Cancel = true;
                return;
            }

            if (String.IsNullOrEmpty(gridContents[0, e.RowIndex].Value.ToString()))
            {
                CustomMessageBox.Show("Vnos naslova zbirnika/pošiljatelja je obvezen!", true);
                e.Cancel = true;
                return;
            }

            // A 60-character entry keeps only its first 50 characters, and the row is still
            // accepted.
            if (gridContents[0, e.RowIndex].Value.ToString().Length > 50)
            {
                CustomMessageBox.Show("Največja dovoljena dolžina naziva zbirnika/pošiljatelja je 50 znakov! Vnos bo skrajšan.", true);
                gridContents[0, e.RowIndex].Value = gridContents[0, e.RowIndex].Value.ToString().Substring(0, 50);
            }

            int num;

            // The amount text must parse as an Int32; otherwise focus stays on the row.
            if (!Int32.TryParse(gridContents[1, e.RowIndex].Value.ToString(), out num))
            {
                CustomMessageBox.Show("Vnos količine je obvezen!", true);
                e.Cancel = true;
                return;
            }
        }

        #endregion MEMBER_CONTROLS

        #endregion EVENT_METHODS


        #region METHODS
        #region PROTECTED

        /// <summary>
        /// Also disposes the table that Contents exposes.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null) { components.Dispose(); }
                if (tableContents != null) { tableContents.Dispose(); }
            }

            base.Dispose(disposing);
        }

        #endregion PROTECTED

        #endregion METHODS
    }
}
