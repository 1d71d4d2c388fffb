using System.Drawing;

namespace EltaZo.SubForm.ZENDANIA.StockInventory.Properties
{
    /// <summary>
    /// The plug-in's images. StockInv.png is a blank placeholder for the toolbar art.
    /// </summary>
    internal static class Resources
    {
        internal static Bitmap StockInv
        {
            get { return new Bitmap(typeof(Resources).Assembly.GetManifestResourceStream("StockInv.png")); }
        }
    }
}
