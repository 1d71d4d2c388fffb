// Stand-in for the custom data grid: a DataGridView with the extra properties the files set, and
// Columns lookups that ignore case as .NET Framework's do (Mono's match case exactly). Where else
// Mono's grid differs from .NET Framework's in what the files rely on, it does as .NET does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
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
