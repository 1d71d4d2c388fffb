using System.Data;

namespace EltaZo.SubForm.ZENDANIA.StockInventory
{
    /// <summary>
    /// The report data: FinancialData holds one line per denomination; LoadInventoryData adds
    /// PerObjectRep beside it.
    /// </summary>
    public class dsReportData : DataSet
    {
        public dsReportData()
        {
            DataTable financialData = Tables.Add("FinancialData");
            financialData.Columns.Add("CoinVal", typeof(decimal));
            financialData.Columns.Add("DispName", typeof(string));
            financialData.Columns.Add("CoinAmount", typeof(int));
            financialData.Columns.Add("CoinEURTotal", typeof(decimal));
        }
    }
}
