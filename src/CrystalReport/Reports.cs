using CrystalDecisions.CrystalReports.Engine;

namespace EltaZo.SubForm.ZENDANIA.StockInventory.CrystalReport
{
    /// <summary>Money report of a view: one line per denomination.</summary>
    public class CRFinancial : ReportClass { }

    /// <summary>Pieces report of a view: items and serials by location.</summary>
    public class CRPerOBjectReport : ReportClass { }

    /// <summary>Slip of a count document transferred into active stock.</summary>
    public class CRTransferReport : ReportClass { }

    /// <summary>Slip of all Sortirka stock issued.</summary>
    public class CRFreeIssue : ReportClass { }

    /// <summary>List of uncounted amanets.</summary>
    public class CRUncountedAmanets : ReportClass { }
}
