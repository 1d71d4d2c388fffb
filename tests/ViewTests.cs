/*
 * Tests what the screen lists and sums from data each test writes. They cover which count
 * documents and locations appear, the money and piece grids for active stock and for a count
 * document, and the packing rows. They also cover the ring buttons that move a list's current row,
 * and boxes whose place comes from the second database. xUnit builds the class anew for every
 * test, so Host.Fresh() and Db.Coins() run before each one.
 */
using System;
using System.Windows.Forms;
using EltaZo.Common.CustomComponents;
using EltaZo.SubForm.ZENDANIA.StockInventory;
using Xunit;

namespace StockInventory.Tests
{
    /// <summary>The screen's views, on data each test makes.</summary>
    public class ViewTests
    {
        public ViewTests() { Host.Fresh(); Db.Coins(); }

        [Fact]
        public void CountDocumentsOfTheChosenDatesAreListedAfterTheActiveStock()
        {
            // INV2 is 20 days old and is expected only once dtFrom is moved back. XYZ1, of type
            // 10004 and dated today, and INV3, of type 10005, are expected in neither list.
            Db.Head("INV1", 10004, "CURRENT_DATE");
            Db.Head("INV2", 10004, "CURRENT_DATE - 20");
            Db.Head("XYZ1", 10004, "CURRENT_DATE");
            Db.Head("INV3", 10005, "CURRENT_DATE");
            StockInvForm form = Host.Open();
            Assert.Equal(new[] { "Aktualno stanje", "INV1" }, Host.Shown(Host.Grid(form, "dgvStockType"), "Head"));

            // Changing dtFrom alone is expected to reload the list, with no explicit refresh.
            Host.Field<DateTimePicker>(form, "dtFrom").Value = DateTime.Today.AddDays(-30);
            Assert.Equal(new[] { "Aktualno stanje", "INV1", "INV2" }, Host.Shown(Host.Grid(form, "dgvStockType"), "Head"));
        }

        [Fact]
        public void LocationsAreTheCustomersOfType1002WithAllAndPacking()
        {
            // The customer of type 1003 must not appear. The list is expected to start with the
            // all and packing rows, followed by the locations.
            Db.Exec("INSERT INTO db2nspajek.Customer VALUES ('0009', 4, 1003, 'Stranka')");
            StockInvForm form = Host.Open();
            Assert.Equal(new[] { "vse", "Priprava amanetov", "Blagajna", "Sortirka" }, Host.Shown(Host.Grid(form, "dgvLocation"), "Name_Full"));
        }

        [Fact]
        public void ActiveStockOfALocationInMoneyAndPieces()
        {
            Db.Stock(1, "0001", "C200", 4);
            Db.Stock(2, "0001", "C050", 3);
            Db.Stock(3, "0001", "C010", 0);
            Db.Stock(4, "0002", "C200", 7);
            Db.Stock(5, "0001", "C010", 1, "SER-9");
            StockInvForm form = Host.Open();
            Host.Choose(Host.Grid(form, "dgvLocation"), "Code", "0001");

            // At 0001 the C010 rows of 0 and 1 units (the serial SER-9) give 40 coins. Together
            // with 100 coins of C200 and 120 of C050, that makes 200.00 + 60.00 + 4.00 = 264.00 €,
            // while the 7 units at 0002 are left out.
            Assert.Equal(new[] { "2 €", "50 c", "10 c" }, Host.Shown(Host.Grid(form, "dgvFinancno"), "DispName"));
            Assert.Equal(new[] { "100", "120", "40" }, Host.Shown(Host.Grid(form, "dgvFinancno"), "CoinAmount"));
            Assert.Equal(new[] { "200.00", "60.00", "4.00" }, Host.Shown(Host.Grid(form, "dgvFinancno"), "CoinEURTotal"));
            Assert.Equal("Skupaj: 264.00 €", Host.Sum(form));
            Assert.Equal(new[] { "10 c", "2 EUR", "50 c", "SER-9" }, Host.Shown(Host.Grid(form, "dgvKosovno"), "Apoen"));
            Assert.Equal("Ser.", Host.Shown(Host.Grid(form, "dgvKosovno"), "E.M.")[3]);
        }

        [Fact]
        public void AllAddsPackingSummedPerItemInTheListsOrderAndPackingShowsOnlyThose()
        {
            // Under all locations, the four packing stock rows are summed per item after 0001's
            // row: C010 2 + 3 = 5 units, and C200 and C050 one each. The total is 140.00 €, that
            // is 50 € at 0001 plus 90 € of packing (50 € C200, 20 € C050, 20 € C010).
            Db.Stock(1, "0001", "C200", 1);
            Db.Stock(2, "REL01", "C010", 2);
            Db.Stock(3, "1000123", "C200", 1);
            Db.Stock(4, "1000124", "C010", 3);
            Db.Stock(5, "REL02", "C050", 1);
            StockInvForm form = Host.Open();

            Assert.Equal(new[] { "Sortirka", "Pakiranje", "Pakiranje", "Pakiranje" }, Host.Shown(Host.Grid(form, "dgvKosovno"), "Lokacija"));
            Assert.Equal(new[] { "2 EUR", "50 c", "2 EUR", "10 c" }, Host.Shown(Host.Grid(form, "dgvKosovno"), "Apoen"));
            Assert.Equal(new[] { "1.0000", "1.0000", "1.0000", "5.0000" }, Host.Shown(Host.Grid(form, "dgvKosovno"), "Količina"));
            Assert.Equal("Skupaj: 140.00 €", Host.Sum(form));

            // Choosing AAA_PACKING_AAA is expected to keep only the three packing rows and their
            // 90.00 €.
            Host.Choose(Host.Grid(form, "dgvLocation"), "Code", "AAA_PACKING_AAA");
            Assert.Equal(new[] { "Pakiranje", "Pakiranje", "Pakiranje" }, Host.Shown(Host.Grid(form, "dgvKosovno"), "Lokacija"));
            Assert.Equal("Skupaj: 90.00 €", Host.Sum(form));
        }

        [Fact]
        public void ACountDocumentShowsItsPositionsSerialsAndAmanetAmounts()
        {
            // INV1 is expected to list two coin rows, the serial S-1 and the amanet AM1. Its 150
            // coins of 2 € and 80 of 50 c give 300 + 40 = 340.00 €.
            Db.CountDocument();
            StockInvForm form = Host.Open();
            Host.Choose(Host.Grid(form, "dgvStockType"), "Head", "INV1");

            Assert.Equal(new[] { "2 EUR", "50 c", "S-1", "AM1" }, Host.Shown(Host.Grid(form, "dgvKosovno"), "Apoen"));
            Assert.Equal(new[] { "ROL", "ROL", "ID", "REL" }, Host.Shown(Host.Grid(form, "dgvKosovno"), "E.M."));
            Assert.Equal(new[] { "150", "80" }, Host.Shown(Host.Grid(form, "dgvFinancno"), "CoinAmount"));
            Assert.Equal("Skupaj: 340.00 €", Host.Sum(form));

            // At 0002 only 50 c and S-1 remain, and 80 coins of 50 c give 40.00 €.
            Host.Choose(Host.Grid(form, "dgvLocation"), "Code", "0002");
            Assert.Equal(new[] { "50 c", "S-1" }, Host.Shown(Host.Grid(form, "dgvKosovno"), "Apoen"));
            Assert.Equal("Skupaj: 40.00 €", Host.Sum(form));
        }

        [Fact]
        public void TheRingMoverMovesTheListOfTheActivePanelButton()
        {
            Db.CountDocument();
            Db.Stock(1, "0001", "C200", 4);
            Db.Stock(2, "0001", "C050", 2);
            StockInvForm form = Host.Open();
            Button ringDown = Host.Field<Button>(Host.Panels(form), "buttonRingDown");
            // On the second tab, the ring button is expected to move the pieces grid's current row
            // down by one.
            Host.Field<TabControl>(form, "tabControlView").SelectedIndex = 1;
            DataGridView pieces = Host.Grid(form, "dgvKosovno");
            int row = pieces.CurrentCell.RowIndex;
            ringDown.PerformClick();
            Assert.Equal(row + 1, pieces.CurrentCell.RowIndex);

            // Clicking the top-left panel button makes the stock-type list the one the ring
            // buttons move. The next ring-down is then expected to go from the active stock to
            // INV1, and the total to follow to 340.00 €.
            Host.Call(Host.Field<ToolBoxButton>(form, "buttonPanelTopLeft"), "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
            ringDown.PerformClick();
            Assert.Equal("INV1", Host.Grid(form, "dgvStockType").CurrentRow.Cells["Head"].Value);
            Assert.Equal("Skupaj: 340.00 €", Host.Sum(form));
        }

        [Fact]
        public void BoxesShowTheirPlaceFromTheSecondDatabase()
        {
            // BOX1 gets a place with id 12, which the second database names Center, so it is
            // expected as "12 - Center". BOX2 has no place and is expected as nedefinirano.
            Db.Exec("SET search_path TO db2nspajek;" +
                "INSERT INTO Products (Code, Firm, Type, Name_Full) VALUES ('BOX1', 4, 1017, 'Škatla 1'), ('BOX2', 4, 1017, 'Škatla 2');" +
                "INSERT INTO BoxLocations VALUES (4, 1017, 'BOX1', 12, CURRENT_DATE);");
            Db.Exec("INSERT INTO s_poslovalnica VALUES (12, 'Center')", Db.Abraxas);
            StockInvForm form = Host.Open();
            Assert.Equal(new[] { "BOX1", "BOX2" }, Host.Shown(Host.Grid(form, "dgvBoxes"), "Škatla ID"));
            Assert.Equal(new[] { "12 - Center", "nedefinirano" }, Host.Shown(Host.Grid(form, "dgvBoxes"), "Lokacija"));
        }
    }
}
