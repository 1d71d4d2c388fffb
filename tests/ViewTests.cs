using System;
using System.Windows.Forms;
using EltaZo.SubForm.ZENDANIA.StockInventory;
using Xunit;

namespace StockInventory.Tests
{
    /// <summary>Jobs 2 to 6: the screen's views, on data each test makes.</summary>
    public class ViewTests
    {
        public ViewTests() { Host.Fresh(); Db.Coins(); }

        private static DataGridView Grid(StockInvForm form, string name) { return Host.Field<DataGridView>(form, name); }

        private static string Sum(StockInvForm form) { return Host.Field<FinancialReportTabForm>(form, "finRepTab").labelSum.Text; }

        private static void Head(string head, int docType, string created)
        {
            Db.Exec("INSERT INTO db2nspajek.Head (Firm, Head, DocType, DTCreation) VALUES (4, '" + head + "', " + docType + ", " + created + ")");
        }

        [Fact]
        public void CountDocumentsOfTheChosenDatesAreListedAfterTheActiveStock()
        {
            Head("INV1", 10004, "CURRENT_DATE");
            Head("INV2", 10004, "CURRENT_DATE - 20");
            Head("XYZ1", 10004, "CURRENT_DATE");
            Head("INV3", 10005, "CURRENT_DATE");
            StockInvForm form = Host.Open();
            Assert.Equal(new[] { "Aktualno stanje", "INV1" }, Host.Shown(Grid(form, "dgvStockType"), "Head"));

            Host.Field<DateTimePicker>(form, "dtFrom").Value = DateTime.Today.AddDays(-30);
            Assert.Equal(new[] { "Aktualno stanje", "INV1", "INV2" }, Host.Shown(Grid(form, "dgvStockType"), "Head"));
        }

        [Fact]
        public void LocationsAreTheCustomersOfType1002WithAllAndPacking()
        {
            Db.Exec("INSERT INTO db2nspajek.Customer VALUES ('0009', 4, 1003, 'Stranka')");
            StockInvForm form = Host.Open();
            Assert.Equal(new[] { "vse", "Priprava amanetov", "Blagajna", "Sortirka" }, Host.Shown(Grid(form, "dgvLocation"), "Name_Full"));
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
            Host.Choose(Grid(form, "dgvLocation"), "Code", "0001");

            Assert.Equal(new[] { "2 €", "50 c", "10 c" }, Host.Shown(Grid(form, "dgvFinancno"), "DispName"));
            Assert.Equal(new[] { "100", "120", "40" }, Host.Shown(Grid(form, "dgvFinancno"), "CoinAmount"));
            Assert.Equal(new[] { "200.00", "60.00", "4.00" }, Host.Shown(Grid(form, "dgvFinancno"), "CoinEURTotal"));
            Assert.Equal("Skupaj: 264.00 €", Sum(form));
            Assert.Equal(new[] { "10 c", "2 EUR", "50 c", "SER-9" }, Host.Shown(Grid(form, "dgvKosovno"), "Apoen"));
            Assert.Equal("Ser.", Host.Shown(Grid(form, "dgvKosovno"), "E.M.")[3]);
        }

        [Fact]
        public void AllAddsPackingSummedPerItemInTheListsOrderAndPackingShowsOnlyThose()
        {
            Db.Stock(1, "0001", "C200", 1);
            Db.Stock(2, "REL01", "C010", 2);
            Db.Stock(3, "1000123", "C200", 1);
            Db.Stock(4, "1000124", "C010", 3);
            Db.Stock(5, "REL02", "C050", 1);
            StockInvForm form = Host.Open();

            Assert.Equal(new[] { "Sortirka", "Pakiranje", "Pakiranje", "Pakiranje" }, Host.Shown(Grid(form, "dgvKosovno"), "Lokacija"));
            Assert.Equal(new[] { "2 EUR", "50 c", "2 EUR", "10 c" }, Host.Shown(Grid(form, "dgvKosovno"), "Apoen"));
            Assert.Equal(new[] { "1.0000", "1.0000", "1.0000", "5.0000" }, Host.Shown(Grid(form, "dgvKosovno"), "Količina"));
            Assert.Equal("Skupaj: 140.00 €", Sum(form));

            Host.Choose(Grid(form, "dgvLocation"), "Code", "AAA_PACKING_AAA");
            Assert.Equal(new[] { "Pakiranje", "Pakiranje", "Pakiranje" }, Host.Shown(Grid(form, "dgvKosovno"), "Lokacija"));
            Assert.Equal("Skupaj: 90.00 €", Sum(form));
        }

        /// <summary>INV1 counts C200 at 0001 and C050 at 0002, a serial at 0002 and at 0001 an amanet AM1
        /// whose 10005 document holds 2 units of C200.</summary>
        private static void CountDocument()
        {
            Head("INV1", 10004, "CURRENT_DATE");
            Db.Exec("SET search_path TO db2nspajek;" +
                "INSERT INTO Position (Firm, DocType, Head, DelNote, Position, Code, Type, AddParam1, Amount1, Unit1) VALUES " +
                "  (4, 10004, 'INV1', '0', 1, 'C200', 1011, '0001', 4, 104), (4, 10004, 'INV1', '0', 2, 'C050', 1011, '0002', 2, 104)," +
                "  (4, 10004, 'INV1', '0', 3, 'INVSER0000', 1011, '0002', 1, 103), (4, 10004, 'INV1', '0', 4, 'INVAMA0000', 1011, '0001', 1, 103);" +
                "INSERT INTO Position (Firm, DocType, Head, DelNote, Position, Code, Type, Amount2) VALUES (4, 10005, 'AM1', 'AM1', 1, 'C200', 1011, 2);" +
                "INSERT INTO Documents_Stock_Link (Firm, DocType, Didd, Sidd, Head, DelNote, Position) VALUES " +
                "  (4, 10004, 1, 101, 'INV1', '0', 1), (4, 10004, 2, 102, 'INV1', '0', 2), (4, 10004, 3, 103, 'INV1', '0', 3), (4, 10004, 4, 104, 'INV1', '0', 4);");
            Db.Stock(101, "0001", "C200", 4, null, 0, 9);
            Db.Stock(102, "0002", "C050", 2, null, 0, 9);
            Db.Exec("INSERT INTO db2nspajek.Stock (Sidd, LocCode, LocFirm, LocType, ObjectCode, ObjectAmount1, ObjectSerial) VALUES " +
                "(103, '0002', 4, 1002, 'INVSER0000', 1, 'S-1'), (104, '0001', 4, 1002, 'INVAMA0000', 1, 'AM1')");
        }

        [Fact]
        public void ACountDocumentShowsItsPositionsSerialsAndAmanetAmounts()
        {
            CountDocument();
            StockInvForm form = Host.Open();
            Host.Choose(Grid(form, "dgvStockType"), "Head", "INV1");

            Assert.Equal(new[] { "2 EUR", "50 c", "S-1", "AM1" }, Host.Shown(Grid(form, "dgvKosovno"), "Apoen"));
            Assert.Equal(new[] { "ROL", "ROL", "ID", "REL" }, Host.Shown(Grid(form, "dgvKosovno"), "E.M."));
            Assert.Equal(new[] { "150", "80" }, Host.Shown(Grid(form, "dgvFinancno"), "CoinAmount"));
            Assert.Equal("Skupaj: 340.00 €", Sum(form));

            Host.Choose(Grid(form, "dgvLocation"), "Code", "0002");
            Assert.Equal(new[] { "50 c", "S-1" }, Host.Shown(Grid(form, "dgvKosovno"), "Apoen"));
            Assert.Equal("Skupaj: 40.00 €", Sum(form));
        }

        [Fact]
        public void BoxesShowTheirPlaceFromTheSecondDatabase()
        {
            Db.Exec("SET search_path TO db2nspajek;" +
                "INSERT INTO Products (Code, Firm, Type, Name_Full) VALUES ('BOX1', 4, 1017, 'Škatla 1'), ('BOX2', 4, 1017, 'Škatla 2');" +
                "INSERT INTO BoxLocations VALUES (4, 1017, 'BOX1', 12, CURRENT_DATE);");
            Db.Exec("INSERT INTO s_poslovalnica VALUES (12, 'Center')", Db.Abraxas);
            StockInvForm form = Host.Open();
            Assert.Equal(new[] { "BOX1", "BOX2" }, Host.Shown(Grid(form, "dgvBoxes"), "Škatla ID"));
            Assert.Equal(new[] { "12 - Center", "nedefinirano" }, Host.Shown(Grid(form, "dgvBoxes"), "Lokacija"));
        }
    }
}
