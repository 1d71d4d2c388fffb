using System.Windows.Forms;

namespace EltaZo.SubForm.ZENDANIA.StockInventory
{
    /// <summary>
    /// The money tab: the grid goes into cell (0,0) of tlpMain, with the total in labelSum below it.
    /// </summary>
    public class FinancialReportTabForm : Form
    {
        public TableLayoutPanel tlpMain = new TableLayoutPanel();
        public Label labelSum = new Label();

        public FinancialReportTabForm()
        {
            tlpMain.Dock = DockStyle.Fill;
            tlpMain.ColumnCount = 1;
            tlpMain.RowCount = 2;
            tlpMain.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tlpMain.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tlpMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
            labelSum.Dock = DockStyle.Fill;
            labelSum.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            tlpMain.Controls.Add(labelSum, 0, 1);
            Controls.Add(tlpMain);
        }
    }
}
