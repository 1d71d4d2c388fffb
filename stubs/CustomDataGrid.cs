// Stand-in for the custom data grid: a DataGridView with the extra properties the files set, and
// Columns lookups that ignore case as .NET Framework's do (Mono's match case exactly).
using System;
using System.Collections;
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
