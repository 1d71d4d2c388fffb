/*
 * Declares an empty class that holds no state and has only a parameterless constructor.
 */
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;

namespace EltaZo.SubForm.ZENDANIA.StockInventory.CrystalReport
{
    public class dsReportFreeIssue
    {
        public dsReportFreeIssue()
        {
        }
    }
}
