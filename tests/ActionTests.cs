/*
 * Tests the screen's write actions from end to end against the database and the printer file:
 * deleting a box, issuing a location's stock, entering uncounted amanets in a dialog, printing the
 * money and piece reports, and moving a count document into active stock. Each test drives the
 * screen through its buttons, grid keys, or a timer for a modal dialog. It then checks rows with
 * SQL counts, the message texts, and the text the report stub appended to Host.Printed. Answers
 * queued on CustomMessageBox decide the next questions. Where none are queued, the tests expect
 * the action to go ahead.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using EltaZo.Common.CustomComponents;
using EltaZo.SubForm.ZENDANIA.StockInventory;
using Xunit;

namespace StockInventory.Tests
{
    /// <summary>The screen's actions, from its own buttons and handlers.</summary>
    public class ActionTests
    {
        public ActionTests() { Host.Fresh(); Db.Coins(); }

        /// <summary>
        /// A missing file means nothing was printed, so it reads as the empty string that the
        /// not-printed tests compare against.
        /// </summary>
        private static string Printed() { return File.Exists(Host.Printed) ? File.ReadAllText(Host.Printed) : ""; }

        /// <summary>
        /// The from text is pasted after the schema name, so it may carry a WHERE clause, as in
        /// Count("Head WHERE DocType = 10006").
        /// </summary>
        private static int Count(string from) { return Convert.ToInt32(Db.Query("SELECT count(*) FROM db2nspajek." + from).Rows[0][0]); }

        /// <summary>
        /// Rows[0] assumes the row exists, so a missing stock row fails the test with an index
        /// error rather than reading as zero.
        /// </summary>
        private static decimal Amount(string location, string code)
        {
            return Convert.ToDecimal(Db.Query("SELECT ObjectAmount1 FROM db2nspajek.Stock WHERE OwnCode = 1 AND LocCode = '" + location + "' AND ObjectCode = '" + code + "'").Rows[0][0]);
        }

        /// <summary>
        /// After OpenOnBoxes each of these tables (filtered where needed) holds one row per box.
        /// The delete tests therefore expect every count to fall from 2 to 1, or to stay at 2.
        /// </summary>
        private static readonly string[] BoxTables = { "Documents_Stock_Link", "Stock", "Position", "Products WHERE Type = 1017", "Object WHERE Type = 1017" };

        private static StockInvForm OpenOnBoxes()
        {
            // BOX1 and BOX2 each get a product, object, position, stock and link row, joined by
            // Sidd 1 and 2 and by positions 1 and 2 under head B. The delete test expects every
            // one of BOX1's rows to go.
            Db.Exec("SET search_path TO db2nspajek;" +
                "INSERT INTO Products (Code, Firm, Type) VALUES ('BOX1', 4, 1017), ('BOX2', 4, 1017);" +
                "INSERT INTO Object (Code, Firm, Type) VALUES ('BOX1', 4, 1017), ('BOX2', 4, 1017);" +
                "INSERT INTO Position (Firm, DocType, Head, Position, Code, Type) VALUES (4, 10007, 'B', 1, 'BOX1', 1017), (4, 10007, 'B', 2, 'BOX2', 1017);" +
                "INSERT INTO Stock (Sidd, ObjectCode, ObjectFirm, ObjectType) VALUES (1, 'BOX1', 4, 1017), (2, 'BOX2', 4, 1017);" +
                "INSERT INTO Documents_Stock_Link (Firm, Didd, Sidd, Head, Position) VALUES (4, 1, 1, 'B', 1), (4, 2, 2, 'B', 2);");
            StockInvForm form = Host.Open();
            // BOX1 is made the current row, so the Delete key that follows acts on it.
            Host.Choose(Host.Grid(form, "dgvBoxes"), "Škatla ID", "BOX1");
            return form;
        }

        [Fact]
        public void DeletingABoxRemovesAllItsRows()
        {
            StockInvForm form = OpenOnBoxes();
            // The key goes to ProcessDataGridViewKey, the grid method that handles navigation and
            // editing keys, just as a real press of Delete would.
            Host.Call(Host.Grid(form, "dgvBoxes"), "ProcessDataGridViewKey", new KeyEventArgs(Keys.Delete));

            // No answer is queued, and the test expects the question to be asked once and the box
            // to be deleted.
            Assert.Equal("Ste prepričani, da želite izbrisati škatlo s serijsko številko BOX1?", Assert.Single(CustomMessageBox.Messages));
            Assert.Equal(new[] { "BOX2" }, Host.Shown(Host.Grid(form, "dgvBoxes"), "Škatla ID"));
            Assert.All(BoxTables, table => Assert.Equal(1, Count(table)));
        }

        [Fact]
        public void AnsweringNoKeepsTheBox()
        {
            StockInvForm form = OpenOnBoxes();
            // The queued No answers the delete question, so all five tables keep both boxes.
            CustomMessageBox.Answers.Enqueue(CustomMessageBoxResult.No);
            Host.Call(Host.Grid(form, "dgvBoxes"), "ProcessDataGridViewKey", new KeyEventArgs(Keys.Delete));

            Assert.Equal(new[] { "BOX1", "BOX2" }, Host.Shown(Host.Grid(form, "dgvBoxes"), "Škatla ID"));
            Assert.All(BoxTables, table => Assert.Equal(2, Count(table)));
        }

        private static Button IssueButton(StockInvForm form) { return Host.Field<Button>(form, "buttonFreeIssueEverything"); }

        [Fact]
        public void IssuingSortirkaMovesItsStockToAnIssueDocumentAndPrintsIt()
        {
            Db.Stock(1, "0001", "C200", 4);
            Db.Stock(2, "0001", "C050", 2);
            Db.Stock(3, "0002", "C200", 1);
            StockInvForm form = Host.Open();
            // The issue button is expected to stay hidden until location 0001 is chosen, and to be
            // hidden again for 0002 at the end.
            Assert.False(IssueButton(form).Visible);
            Host.Choose(Host.Grid(form, "dgvLocation"), "Code", "0001");
            Assert.True(IssueButton(form).Visible);
            IssueButton(form).PerformClick();

            // Only the two rows at 0001 are expected to move. That gives one head of type 10006
            // whose name starts with SKA and whose AddParam2 is the source location, plus two
            // positions. It also gives two stock rows now at location '0' with status 9, each
            // linked to the new document, while the row at 0002 stays.
            Assert.Equal(1, Count("Head WHERE DocType = 10006 AND Head LIKE 'SKA%' AND AddParam2 = '0001' AND MWrite1 = 11 AND MWrite2 = 12"));
            Assert.Equal(1, Count("DelNote WHERE DocType = 10006"));
            Assert.Equal(2, Count("Position WHERE DocType = 10006"));
            Assert.Equal(2, Count("Stock WHERE LocCode = '0' AND Status = 9"));
            Assert.Equal(2, Count("Documents_Stock_Link WHERE DocType = 10006 AND Sidd IN (SELECT Sidd FROM db2nspajek.Stock WHERE LocCode = '0')"));
            Assert.Equal(0, Count("Stock WHERE LocCode = '0001'"));
            Assert.Equal(1, Count("Stock WHERE LocCode = '0002'"));
            Assert.Contains("Report: CRFreeIssue", Printed());
            Assert.Contains("SourceLoc = Sortirka", Printed());
            Assert.Contains("Trezorec2 = Bojan Kos", Printed());
            // Location 0001 is still chosen and has nothing left, so the money grid is expected to
            // be empty.
            Assert.Equal(0, Host.Grid(form, "dgvFinancno").Rows.Count);

            Host.Choose(Host.Grid(form, "dgvLocation"), "Code", "0002");
            Assert.False(IssueButton(form).Visible);
        }

        [Fact]
        public void AnsweringNoIssuesNothing()
        {
            Db.Stock(1, "0001", "C200", 4);
            StockInvForm form = Host.Open();
            Host.Choose(Host.Grid(form, "dgvLocation"), "Code", "0001");
            // The No is queued before the click, so it answers the issue question, and neither a
            // head is written nor the stock moved.
            CustomMessageBox.Answers.Enqueue(CustomMessageBoxResult.No);
            IssueButton(form).PerformClick();
            Assert.Equal(0, Count("Head"));
            Assert.Equal(1, Count("Stock WHERE LocCode = '0001'"));
        }

        /// <summary>Runs the action while the database refuses the table's rows of the document type.</summary>
        private static void Refusing(string table, int docType, Action action)
        {
            // The CHECK constraint makes the database refuse every row of that DocType in the
            // table, so the action fails. Finally drops the constraint even when the action
            // throws.
            Db.Exec("ALTER TABLE db2nspajek." + table + " ADD CONSTRAINT refused CHECK (DocType <> " + docType + ")");
            try { action(); }
            finally { Db.Exec("ALTER TABLE db2nspajek." + table + " DROP CONSTRAINT refused"); }
        }

        [Fact]
        public void AnIssueOrAListOfUncountedAmanetsThatFailsToBeWrittenLeavesNoRowsAndIsNotPrinted()
        {
            Db.Stock(1, "0001", "C200", 4);
            StockInvForm form = Host.Open();
            Host.Choose(Host.Grid(form, "dgvLocation"), "Code", "0001");
            // With link rows of type 10006 refused, the test expects no head, no position, and the
            // stock still at 0001. The issue's writes must therefore be undone together.
            Refusing("Documents_Stock_Link", 10006, () => IssueButton(form).PerformClick());
            Assert.Equal(0, Count("Head"));
            Assert.Equal(0, Count("Position"));
            Assert.Equal(1, Count("Stock WHERE LocCode = '0001'"));

            // In the second case the positions of type 10009 are refused while the dialog enters
            // one row. The test expects no head, no DelNote, and an empty printer file.
            Refusing("Position", 10009, () => OnUncountedAmanets(form, (dialog, grid) =>
            {
                TypeRow(grid, "Banka Sever", "1");
                Press(dialog, "btnOK");
            }));
            Assert.Equal(0, Count("Head"));
            Assert.Equal(0, Count("DelNote"));
            Assert.Equal("", Printed());
        }

        /// <summary>Clicks the button while a timer works the dialog that it opens, as a user does.</summary>
        private static void OnUncountedAmanets(StockInvForm form, Action<ListUncAmanetsForm, DataGridView> work)
        {
            Exception failed = null;
            // The click returns only once the dialog closes. So the work runs in a WinForms Timer,
            // whose Tick comes on this thread inside the dialog's message loop and polls every 100
            // ms until the dialog is among the open forms.
            Timer timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                ListUncAmanetsForm dialog = Application.OpenForms.OfType<ListUncAmanetsForm>().FirstOrDefault();
                if (dialog == null) { return; }
                timer.Stop();
                // An exception from the work, such as a failed Assert, is kept rather than thrown
                // out of Tick, where it would reach the dialog's message loop instead of the test.
                try { work(dialog, Host.Field<DataGridView>(dialog, "gridContents")); }
                catch (Exception ex) { failed = ex; }
                // If the work did not close the dialog, setting Abort closes it, so the click
                // returns and the test does not hang.
                if (dialog.DialogResult == DialogResult.None) { dialog.DialogResult = DialogResult.Abort; }
            };
            timer.Start();
            Host.Field<Button>(form, "buttonAddUncAmanet").PerformClick();
            timer.Dispose();
            // ExceptionDispatchInfo rethrows the kept exception with its original stack trace, so
            // the failing assertion is reported where it happened.
            if (failed != null) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(failed).Throw(); }
        }

        /// <summary>Enters the grid's cell and types the text into it.</summary>
        private static void Type(DataGridView grid, int column, int row, string text)
        {
            // This relies on the grid starting an edit as soon as a cell becomes current, because
            // EditingControl is null when no cell is being edited.
            grid.CurrentCell = grid[column, row];
            grid.EditingControl.Text = text;
        }

        /// <summary>Types a row into the grid's new row and leaves it for the new row below.</summary>
        private static void TypeRow(DataGridView grid, string senderText, string amount)
        {
            // Typing into the new row's first cell starts a new row, and its index is then read
            // from CurrentCell for the amount.
            Type(grid, 0, grid.NewRowIndex, senderText);
            Type(grid, 1, grid.CurrentCell.RowIndex, amount);
            // Moving back to the new row leaves the typed row, which is when the dialog checks it.
            grid.CurrentCell = grid[0, grid.NewRowIndex];
        }

        /// <summary>Clicks a dialog button: the focus goes to it, the grid's row is checked, and the click follows if it got there.</summary>
        private static void Press(ListUncAmanetsForm dialog, string button)
        {
            // Focus fails when the dialog keeps the user on a rejected row, and then the click is
            // skipped, as it would be for a user.
            Button b = Host.Field<Button>(dialog, button);
            if (b.Focus()) { b.PerformClick(); }
        }

        [Fact]
        public void UncountedAmanetsAreWrittenAndPrinted()
        {
            StockInvForm form = Host.Open();
            OnUncountedAmanets(form, (dialog, grid) =>
            {
                TypeRow(grid, "Pošta Center", "3");
                TypeRow(grid, "Banka Sever", "1");
                Press(dialog, "btnOK");
            });

            // Two typed rows are expected to give one head of type 10009 named FREE…, one DelNote,
            // and two positions. Each position stores its sender in AddParam1 and its amount in
            // Amount1 under item FREEITEM0000, and the report prints each row as "sender |
            // amount".
            Assert.Equal(1, Count("Head WHERE DocType = 10009 AND Head LIKE 'FREE%'"));
            Assert.Equal(1, Count("DelNote WHERE DocType = 10009"));
            Assert.Equal(1, Count("Position WHERE DocType = 10009 AND Code = 'FREEITEM0000' AND AddParam1 = 'Pošta Center' AND Amount1 = 3"));
            Assert.Equal(2, Count("Position WHERE DocType = 10009"));
            Assert.Contains("Report: CRUncountedAmanets", Printed());
            Assert.Contains("Banka Sever | 1", Printed());
        }

        [Fact]
        public void CancellingTheUncountedAmanetsWritesNothing()
        {
            StockInvForm form = Host.Open();
            OnUncountedAmanets(form, (dialog, grid) =>
            {
                // Only the new row is made current, so nothing is typed and Cancel finds no row to
                // check.
                grid.CurrentCell = grid[0, grid.NewRowIndex];
                Press(dialog, "btnCancel");
            });
            Assert.Equal(0, Count("Head"));
            Assert.Equal("", Printed());
        }

        [Fact]
        public void AnUncountedAmanetRowIsCheckedWhenItIsLeftAndKeepsTheUserOnIt()
        {
            StockInvForm form = Host.Open();
            OnUncountedAmanets(form, (dialog, grid) =>
            {
                // Only an amount goes into the new row. OK therefore meets a row without a sender,
                // which gives the first message, keeps the dialog open, and keeps row 0 current.
                Type(grid, 1, grid.NewRowIndex, "3");
                Press(dialog, "btnOK");
                Assert.True(dialog.Visible);
                Assert.Equal(0, grid.CurrentCell.RowIndex);
                // Once the sender is filled in, leaving row 0 succeeds.
                Type(grid, 0, 0, "Banka Sever");
                grid.CurrentCell = grid[0, grid.NewRowIndex];

                // The 60-character sender is cut to 50 with the second message. The amount 2.5
                // gets the third message and keeps row 1 current.
                TypeRow(grid, new string('x', 60), "2.5");
                Assert.Equal(1, grid.CurrentCell.RowIndex);
                // With the amount 2, row 1 passes, so OK writes both rows: 3 for the first and 2
                // for the fifty x's.
                Type(grid, 1, 1, "2");
                grid.CurrentCell = grid[0, grid.NewRowIndex];
                Press(dialog, "btnOK");
            });

            Assert.Equal(new[] { "Vnos naslova zbirnika/pošiljatelja je obvezen!",
                "Največja dovoljena dolžina naziva zbirnika/pošiljatelja je 50 znakov! Vnos bo skrajšan.", "Vnos količine je obvezen!" }, CustomMessageBox.Messages);
            Assert.Equal(1, Count("Position WHERE DocType = 10009 AND AddParam1 = 'Banka Sever' AND Amount1 = 3"));
            Assert.Equal(1, Count("Position WHERE DocType = 10009 AND AddParam1 = '" + new string('x', 50) + "' AND Amount1 = 2"));
            Assert.Equal(2, Count("Position WHERE DocType = 10009"));
        }

        [Fact]
        public void PrintingSendsTheMoneyOrThePiecesReport()
        {
            Db.Stock(1, "0001", "C200", 4);
            StockInvForm form = Host.Open();
            Host.Choose(Host.Grid(form, "dgvLocation"), "Code", "0001");
            Host.Panels(form).buttonPrint.PerformClick();
            // On the second tab the same print button is expected to send the pieces report
            // instead of the money report.
            Host.Field<TabControl>(form, "tabControlView").SelectedIndex = 1;
            Host.Panels(form).buttonPrint.PerformClick();

            // Splitting on "Report: " gives one part per printed report, in print order, each
            // starting with the report's class name.
            string[] reports = Printed().Split(new[] { "Report: " }, StringSplitOptions.RemoveEmptyEntries);
            Assert.Equal(2, reports.Length);
            foreach (string report in reports)
            {
                Assert.Contains("DocumentID = Aktualno stanje", report);
                // The date is expected as day.month.year without leading zeros.
                Assert.Contains("Date = " + DateTime.Today.ToString("d.M.yyyy"), report);
                Assert.Contains("Location = Sortirka", report);
                Assert.Contains("WorkerID1 = Ana Novak", report);
                Assert.Contains("WorkerID2 = Bojan Kos", report);
            }
            Assert.StartsWith("CRFinancial", reports[0]);
            // A money row reads coin, coin count, euros. The 4 units of C200 are expected as 100
            // coins of 2 €, which is 200.00 €.
            Assert.Contains("2 € | 100 | 200.00", reports[0]);
            Assert.StartsWith("CRPerOBjectReport", reports[1]);
            Assert.Contains("C200 | 0001 | Sortirka | 2 EUR | 4.0000 | rola", reports[1]);
        }

        private static StockInvForm OpenOnCount()
        {
            // The count document INV1 is made current in dgvStockType, so the transfer acts on it.
            Db.CountDocument();
            StockInvForm form = Host.Open();
            Host.Choose(Host.Grid(form, "dgvStockType"), "Head", "INV1");
            return form;
        }

        [Fact]
        public void TransferringACountReconcilesActiveStockAddsAmanetsAndPrints()
        {
            Db.Stock(1, "0001", "C200", 3);
            Db.Stock(2, "0002", "C010", 5);
            StockInvForm form = OpenOnCount();
            Host.Panels(form).buttonPrenos.PerformClick();

            // The second message gives the stock as 170. That is 3 units of C200 (75 coins, 150 €)
            // plus 5 units of C010 (200 coins, 20 €), at the 25 and 40 coins per unit that the
            // view tests show.
            Assert.Contains("Stanje zaloge: 170", CustomMessageBox.Messages[1]);
            // INV1 counts 150 coins of 2 € and 80 of 50 c. At 25 and 40 coins per unit, that is
            // why C200 at 0001 goes from 3 to 6, C010 at 0002 drops to 0, and C050 at 0002 appears
            // with 2.
            Assert.Equal(6, Amount("0001", "C200"));
            Assert.Equal(0, Amount("0002", "C010"));
            Assert.Equal(2, Amount("0002", "C050"));
            Assert.Contains("Report: CRTransferReport", Printed());
            Assert.StartsWith("Prenos Inventurnega stanja v trenutno stanje zaloge je bil uspešno izveden!", CustomMessageBox.Messages.Last());
        }

        [Fact]
        public void AmanetsOfAllLocationsAreTransferredWhileOneLocationIsShown()
        {
            Db.Stock(1, "0001", "C200", 3);
            StockInvForm form = OpenOnCount();
            Host.Choose(Host.Grid(form, "dgvLocation"), "Code", "0002");
            Host.Panels(form).buttonPrenos.PerformClick();
            // C200 at 0001 still reaches 6 while only 0002 is shown, so the transfer covers every
            // location.
            Assert.Equal(6, Amount("0001", "C200"));
        }

        [Fact]
        public void ATransferWhoseReportFailsToPrintStandsAndSaysSo()
        {
            Directory.CreateDirectory(Host.Printed); // the printer refuses: its file can't be written
            try
            {
                Db.Stock(1, "0001", "C200", 3);
                StockInvForm form = OpenOnCount();
                Host.Panels(form).buttonPrenos.PerformClick();
            }
            finally { Directory.Delete(Host.Printed); }
            // The stock is expected to be moved even though the report could not be written, so
            // the transfer does not depend on printing.
            Assert.Equal(6, Amount("0001", "C200"));
            Assert.StartsWith("Prenos inventure v aktivno zalogo je bil izveden, poročila pa ni bilo mogoče natisniti!", CustomMessageBox.Messages.Last());
        }

        [Fact]
        public void AMismatchAnsweredNoKeepsTheStock()
        {
            Db.Stock(1, "0001", "C200", 3);
            StockInvForm form = OpenOnCount();
            // Yes answers the first question and No the mismatch question that follows. So the
            // stock stays at 3 in its single row and nothing is printed.
            CustomMessageBox.Answers.Enqueue(CustomMessageBoxResult.Yes);
            CustomMessageBox.Answers.Enqueue(CustomMessageBoxResult.No);
            Host.Panels(form).buttonPrenos.PerformClick();
            Assert.Equal(3, Amount("0001", "C200"));
            Assert.Equal(1, Count("Stock WHERE OwnCode = 1"));
            Assert.Equal("", Printed());
        }

        [Fact]
        public void StockBeingPackedBlocksTheTransferAndCanBeListed()
        {
            // Stock at REL01 is expected to block the transfer. The second message refuses it, the
            // third lists the row with its LocCode, and the amount at REL01 stays 3.
            Db.Stock(1, "REL01", "C200", 3);
            StockInvForm form = OpenOnCount();
            Host.Panels(form).buttonPrenos.PerformClick();
            Assert.StartsWith("Prenos inventure v trenutno stanje ni mogoč", CustomMessageBox.Messages[1]);
            Assert.Contains("LocCode:REL01", CustomMessageBox.Messages[2]);
            Assert.Equal(3, Amount("REL01", "C200"));
        }

        [Fact]
        public void AZeroCountOrTheActiveStockRowIsRefused()
        {
            Db.Head("INV2", 10004, "CURRENT_DATE");
            Db.Stock(1, "0001", "C200", 3);
            StockInvForm form = Host.Open();
            // With no count chosen, the current row is the active stock, and the transfer is
            // refused with that message.
            Host.Panels(form).buttonPrenos.PerformClick();
            Assert.StartsWith("Izbrano je trenutno stanje zaloge!", CustomMessageBox.Messages.Last());

            // INV2 is given only a head, so its financial state is 0 € and the transfer is
            // refused.
            Host.Choose(Host.Grid(form, "dgvStockType"), "Head", "INV2");
            Host.Panels(form).buttonPrenos.PerformClick();
            Assert.Equal("Finančno stanje inventurnega dokumenta je enako 0 €. Prenos stanja onemogočen!", CustomMessageBox.Messages.Last());
        }
    }
}
