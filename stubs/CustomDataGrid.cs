// Stand-in for the custom data grid: a DataGridView with the extra properties the files set, and
// Columns lookups that ignore case as .NET Framework's do (Mono's match case exactly). Where else
// Mono's grid differs from .NET Framework's in what the files rely on, it does as .NET does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace EltaZo.ZENDANIA.CustomControls
{
    public class ZENDANIACustomDataGridView : DataGridView
    {
        public float HeaderZoomLevel { get; set; }
        public float ZoomLevel { get; set; }

        /// <summary>False lets single cells be selected instead of whole rows.</summary>
        public bool RowSelect
        {
            get { return SelectionMode == DataGridViewSelectionMode.FullRowSelect; }
            set { SelectionMode = value ? DataGridViewSelectionMode.FullRowSelect : DataGridViewSelectionMode.CellSelect; }
        }

        /// <summary>
        /// Mono binds the data again when the handle is made (a grid on a tab shown later); the
        /// column settings made before are kept, as .NET Framework keeps them.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            List<DataGridViewColumn> before = new List<DataGridViewColumn>();
            foreach (DataGridViewColumn col in base.Columns) { before.Add(col); }
            base.OnHandleCreated(e);
            foreach (DataGridViewColumn old in before)
            {
                DataGridViewColumn col = Columns[old.Name];
                if (col != null && col != old)
                {
                    col.Visible = old.Visible;
                    col.HeaderText = old.HeaderText;
                    col.AutoSizeMode = old.AutoSizeMode;
                }
            }
        }

        /// <summary>
        /// .NET Framework raises SelectionChanged once the new row is selected; Mono raises it for
        /// each step too (the new current row not yet selected, or both rows selected). Those
        /// steps are left out.
        /// </summary>
        protected override void OnSelectionChanged(EventArgs e)
        {
            if (SelectionMode == DataGridViewSelectionMode.FullRowSelect &&
                ((CurrentRow != null && !CurrentRow.Selected) || (!MultiSelect && SelectedRows.Count > 1)))
            {
                return;
            }
            base.OnSelectionChanged(e);
        }

        /// <summary>
        /// Delete removes the selected rows, each after UserDeletingRow lets it go, as .NET
        /// Framework does; Mono removes them without asking.
        /// </summary>
        protected override bool ProcessDataGridViewKey(KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Delete || !AllowUserToDeleteRows || IsCurrentCellInEditMode) { return base.ProcessDataGridViewKey(e); }
            foreach (DataGridViewRow row in new List<DataGridViewRow>(SelectedRows.Cast<DataGridViewRow>()))
            {
                DataGridViewRowCancelEventArgs deleting = new DataGridViewRowCancelEventArgs(row);
                OnUserDeletingRow(deleting);
                if (!deleting.Cancel && !row.IsNewRow)
                {
                    if (row.DataBoundItem is System.Data.DataRowView) { ((System.Data.DataRowView)row.DataBoundItem).Delete(); }
                    else { Rows.Remove(row); }
                    OnUserDeletedRow(new DataGridViewRowEventArgs(row));
                }
            }
            return true;
        }

        /// <summary>Set while the grid moves its own current cell: Mono's row code re-enters.</summary>
        private bool moving;

        /// <summary>A bound grid the user adds rows to, as the uncounted-amanets dialog's.</summary>
        private bool UserAddsRows { get { return DataSource != null && AllowUserToAddRows && !moving; } }

        private CurrencyManager Data { get { return (CurrencyManager)BindingContext[DataSource, DataMember]; } }

        /// <summary>
        /// As .NET Framework does: leaving a row checks it (RowValidating, a cancel keeps the user on
        /// it), and entering the new row adds one data row there. Mono adds an empty row beside it
        /// and checks nothing.
        /// </summary>
        protected override bool SetCurrentCellAddressCore(int columnIndex, int rowIndex, bool setAnchorCellAddress, bool validateCurrentCell, bool throughMouseClick)
        {
            if (!UserAddsRows || rowIndex < 0) { return base.SetCurrentCellAddressCore(columnIndex, rowIndex, setAnchorCellAddress, validateCurrentCell, throughMouseClick); }
            bool toNewRow = rowIndex == NewRowIndex;
            moving = true;
            try
            {
                if ((CurrentCell == null || rowIndex != CurrentCell.RowIndex) && !LeaveRow())
                {
                    leaveRefused = true;
                    if (EditMode == DataGridViewEditMode.EditOnEnter) { BeginEdit(true); }
                    return false;
                }
                if (toNewRow)
                {
                    AllowUserToAddRows = false; // Mono's new row goes, so the added row takes its place
                    Data.AddNew();
                    AllowUserToAddRows = true;
                    rowIndex = Data.Position;
                }
                return base.SetCurrentCellAddressCore(columnIndex, rowIndex, setAnchorCellAddress, validateCurrentCell, throughMouseClick);
            }
            finally { moving = false; }
        }

        /// <summary>Mono's own adding for a bound grid (which commits an empty row too) is left out; SetCurrentCellAddressCore adds the row.</summary>
        protected override void OnUserAddedRow(DataGridViewRowEventArgs e)
        {
            if (DataSource == null) { base.OnUserAddedRow(e); }
        }

        /// <summary>
        /// Ends the edit and checks the current row: RowValidating, then RowValidated and the row
        /// committed. A row being added that the user never typed into is dropped unchecked.
        /// </summary>
        private bool LeaveRow()
        {
            DataGridViewCell cell = CurrentCell; // Mono's CurrentCellAddress can lag behind it
            int row = cell == null ? -1 : cell.RowIndex;
            if (row < 0 || row == NewRowIndex) { return true; }
            if (!EndEdit(DataGridViewDataErrorContexts.LeaveControl)) { return false; }
            DataRowView item = Rows[row].DataBoundItem as DataRowView;
            if (item != null && item.IsNew && item.Row.ItemArray.All(v => v == DBNull.Value))
            {
                base.SetCurrentCellAddressCore(-1, -1, true, false, false); // else Mono moves it onto its new row
                Data.CancelCurrentEdit();
                return true;
            }
            DataGridViewCellCancelEventArgs e = new DataGridViewCellCancelEventArgs(cell.ColumnIndex, row);
            OnRowValidating(e);
            if (e.Cancel) { return false; }
            OnRowValidated(new DataGridViewCellEventArgs(cell.ColumnIndex, row));
            if (item != null && item.IsNew)
            {
                Data.EndCurrentEdit();
                Data.Refresh(); // Mono's DataView reports the committed row as added once more
            }
            return true;
        }

        /// <summary>Focus leaving the grid leaves its current row; a cancel keeps the focus.</summary>
        protected override void OnValidating(CancelEventArgs e)
        {
            if (UserAddsRows)
            {
                moving = true;
                try { e.Cancel = !LeaveRow(); }
                finally { moving = false; }
            }
            base.OnValidating(e);
        }

        private bool leaveRefused;

        /// <summary>
        /// A click on another row that the check refuses leaves the selection on the current cell.
        /// A click begins no edit where EditMode is EditProgrammatically.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            leaveRefused = false;
            userInput = true;
            try { base.OnMouseDown(e); }
            finally { userInput = false; }
            if (leaveRefused && CurrentCell != null)
            {
                ClearSelection();
                CurrentCell.Selected = true;
            }
        }

        /// <summary>Set while a click or a key is handled.</summary>
        private bool userInput;

        /// <summary>A keystroke begins no edit where EditMode is EditProgrammatically.</summary>
        protected override bool ProcessKeyEventArgs(ref Message m)
        {
            userInput = true;
            try { return base.ProcessKeyEventArgs(ref m); }
            finally { userInput = false; }
        }

        /// <summary>
        /// With EditProgrammatically only code begins an edit, as on .NET Framework; Mono also begins
        /// one on a click on the current cell and on a keystroke.
        /// </summary>
        public override bool BeginEdit(bool selectAll)
        {
            return !(userInput && EditMode == DataGridViewEditMode.EditProgrammatically) && base.BeginEdit(selectAll);
        }

        /// <summary>Empty text stores DBNull, as .NET Framework's cells do.</summary>
        protected override void OnColumnAdded(DataGridViewColumnEventArgs e)
        {
            if (e.Column.CellTemplate != null && e.Column.CellTemplate.GetType() == typeof(DataGridViewTextBoxCell)) { e.Column.CellTemplate = new TextCell(); }
            base.OnColumnAdded(e);
        }

        private class TextCell : DataGridViewTextBoxCell
        {
            public override object ParseFormattedValue(object formattedValue, DataGridViewCellStyle cellStyle, TypeConverter formattedValueTypeConverter, TypeConverter valueTypeConverter)
            {
                return "".Equals(formattedValue) ? DBNull.Value : base.ParseFormattedValue(formattedValue, cellStyle, formattedValueTypeConverter, valueTypeConverter);
            }
        }

        /// <summary>
        /// The first row shown; set, it scrolls that row to the top, as .NET Framework's
        /// FirstDisplayedScrollingRowIndex does (Mono's only keeps the number, so its scroll bar is
        /// moved and its own scroll handler lays the rows out). The two-panel control pages with it.
        /// </summary>
        internal int FirstShownRow
        {
            get
            {
                int row = 0;
                for (int top = 0; row < Rows.Count && top + Rows[row].Height <= VerticalScrollBar.Value; row++) { top += Rows[row].Height; }
                return row;
            }
            set
            {
                int top = Rows.Cast<DataGridViewRow>().Take(value).Sum(r => r.Height);
                VerticalScrollBar.Value = Math.Max(VerticalScrollBar.Minimum, Math.Min(top, VerticalScrollBar.Maximum - VerticalScrollBar.LargeChange + 1));
                MethodInfo scrolled = typeof(DataGridView).GetMethod("OnVScrollBarScroll", BindingFlags.Instance | BindingFlags.NonPublic);
                if (scrolled == null) { FirstDisplayedScrollingRowIndex = value; }
                else { scrolled.Invoke(this, new object[] { this, new ScrollEventArgs(ScrollEventType.ThumbPosition, VerticalScrollBar.Value) }); }
            }
        }

        /// <summary>Mono lays Fill columns out again only on a resize; .NET Framework does it here.</summary>
        public new void AutoResizeColumns()
        {
            base.AutoResizeColumns();
            OnResize(EventArgs.Empty);
        }

        public new ColumnLookup Columns { get { return new ColumnLookup(base.Columns); } }

        public class ColumnLookup : IEnumerable
        {
            private readonly DataGridViewColumnCollection columns;

            public ColumnLookup(DataGridViewColumnCollection columns) { this.columns = columns; }

            public DataGridViewColumn this[string name]
            {
                get
                {
                    foreach (DataGridViewColumn col in columns)
                    {
                        if (String.Equals(col.Name, name, StringComparison.OrdinalIgnoreCase)) { return col; }
                    }
                    return null;
                }
            }

            public bool Contains(string name) { return this[name] != null; }

            public IEnumerator GetEnumerator() { return columns.GetEnumerator(); }
        }
    }
}
