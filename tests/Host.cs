using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using System.Data.Odbc;
using System.Reflection;
using EltaZo.Common;
using EltaZo.Common.CustomComponents;
using EltaZo.SubForm.ZENDANIA.AccessControl;
using EltaZo.SubForm.ZENDANIA.StockInventory;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace StockInventory.Tests
{
    /// <summary>
    /// Does the host program's part: registers the access-control stand-in and the plug-in, as
    /// the host would, and logs the workers in. Each test starts from empty databases.
    /// </summary>
    static class Host
    {
        public static readonly ZENDANIAAccessPlugin Access = new ZENDANIAAccessPlugin();
        public static readonly StockInvPlugin Plugin = new StockInvPlugin();

        static Host()
        {
            InterFormCommunication.Singleton.PluginsSubForms.Add(Access);
            InterFormCommunication.Singleton.PluginsSubForms.Add(Plugin);
        }

        public static ZENDANIAAccessForm AccessForm { get { return (ZENDANIAAccessForm)Access.GetForm(); } }

        /// <summary>Logs out (closing an open screen), empties the databases and the messages.</summary>
        public static void Fresh()
        {
            AccessForm.LogOut();
            CustomMessageBox.Answers = new System.Collections.Generic.Queue<CustomMessageBoxResult>();
            if (System.IO.File.Exists(Printed)) { System.IO.File.Delete(Printed); }
            CustomMessageBox.Messages.Clear();
            Db.Exec("TRUNCATE db2nspajek.Head, db2nspajek.DelNote, db2nspajek.Position, db2nspajek.Stock, db2nspajek.Documents_Stock_Link, " +
                    "db2nspajek.Products, db2nspajek.Object, db2nspajek.Object_Interconnections, db2nspajek.Types, db2nspajek.Subject, " +
                    "db2nspajek.Customer, db2nspajek.BoxLocations");
            Db.Exec("TRUNCATE s_poslovalnica", Db.Abraxas);
        }

        /// <summary>What the printer stand-in wrote for the workers' big printer.</summary>
        public static readonly string Printed = System.IO.Path.Combine(MainProgramSettings.defaultInstance.settingsFile["printerFolder"], "bigPrinter.txt");

        public static void LogIn()
        {
            AccessForm.LogIn(1, 11, "Ana Novak");
            AccessForm.LogIn(2, 12, "Bojan Kos");
        }

        /// <summary>Opens the screen as the host does: GetForm, then Show.</summary>
        public static StockInvForm Open()
        {
            LogIn();
            StockInvForm form = (StockInvForm)Plugin.GetForm();
            form.Show();
            return form;
        }

        public static DataGridView Grid(StockInvForm form, string name) { return Field<DataGridView>(form, name); }

        /// <summary>The screen's two-panel control with its toolbar.</summary>
        public static TwoPanels Panels(StockInvForm form) { return Field<TwoPanels>(form, "panele"); }

        /// <summary>The money total shown under the money tab.</summary>
        public static string Sum(StockInvForm form) { return Field<FinancialReportTabForm>(form, "finRepTab").labelSum.Text; }

        /// <summary>Chooses the grid's row whose cell in the column holds the text, as a click does.</summary>
        public static void Choose(DataGridView grid, string column, string text)
        {
            foreach (DataGridViewRow row in grid.Rows)
            {
                if (row.Cells[column].Value.ToString() == text) { grid.CurrentCell = row.Cells[column]; return; }
            }
            throw new ArgumentException(text + " is not in " + grid.Name);
        }

        /// <summary>The grid's column as shown, a text per row.</summary>
        public static string[] Shown(DataGridView grid, string column)
        {
            return grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[column].Value.ToString()).ToArray();
        }

        public static T Field<T>(object target, string name)
        {
            return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
        }

        public static void Call(object target, string name, params object[] args)
        {
            target.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, args);
        }
    }

    static class Db
    {
        public static readonly string Pajek = MainProgramSettings.defaultInstance.settingsFile["PajekConnString"];
        public static readonly string Abraxas = MainProgramSettings.defaultInstance.settingsFile["AbraxasConnString"];

        public static void Exec(string sql, string connString = null)
        {
            using (OdbcConnection conn = new OdbcConnection(connString ?? Pajek))
            using (OdbcCommand cmd = new OdbcCommand(sql, conn))
            {
                conn.Open();
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Firm 4's coins and locations 0001 Sortirka and 0002 Blagajna. Object list 51010 has one
        /// group whose chain (C050, C200, C010) differs from the order of codes and of ids.
        /// </summary>
        public static void Coins()
        {
            Exec("SET search_path TO db2nspajek;" +
                 "INSERT INTO Types VALUES (103, 'kos', 'KOS'), (104, 'rola', 'ROL');" +
                 "INSERT INTO Customer VALUES ('0001', 4, 1002, 'Sortirka'), ('0002', 4, 1002, 'Blagajna');" +
                 "INSERT INTO Subject VALUES ('0001', 4, 1002, 'Sortirka'), ('0002', 4, 1002, 'Blagajna');" +
                 "INSERT INTO Products VALUES ('C200', 4, 1011, '2 EUR', 2, 25, 104, 103), ('C050', 4, 1011, '50 c', 0.5, 40, 104, 103), " +
                 "  ('C010', 4, 1011, '10 c', 0.1, 40, 104, 103);" +
                 "INSERT INTO Object VALUES ('C200', 4, 1011, '2 EUR'), ('C050', 4, 1011, '50 c'), ('C010', 4, 1011, '10 c');" +
                 "INSERT INTO Object_Interconnections VALUES (1, '51010', 4, 2023, 'G1', 4, 2024, NULL, NULL, NULL), " +
                 "  (10, 'G1', 4, 2024, 'C010', 4, 1011, 'C200', 4, 1011), (11, 'G1', 4, 2024, 'C200', 4, 1011, 'C050', 4, 1011), " +
                 "  (12, 'G1', 4, 2024, 'C050', 4, 1011, NULL, NULL, NULL);");
        }

        /// <summary>A stock row of a coin; owner 1 with status 1 is active stock.</summary>
        public static void Stock(int sidd, string location, string code, decimal amount, string serial = null, int owner = 1, int status = 1)
        {
            Exec(String.Format(System.Globalization.CultureInfo.InvariantCulture,
                "INSERT INTO db2nspajek.Stock VALUES ({0}, '{1}', 4, 1002, {5}, 4, 1001, '{2}', 4, 1011, {3}, 104, 0, 103, {4}, {6})",
                sidd, location, code, amount, serial == null ? "NULL" : "'" + serial + "'", owner, status));
        }

        public static void Head(string head, int docType, string created)
        {
            Exec("INSERT INTO db2nspajek.Head (Firm, Head, DocType, DTCreation) VALUES (4, '" + head + "', " + docType + ", " + created + ")");
        }

        /// <summary>INV1 counts C200 at 0001 and C050 at 0002, a serial at 0002 and at 0001 an amanet AM1
        /// whose 10005 document holds 2 units of C200.</summary>
        public static void CountDocument()
        {
            Head("INV1", 10004, "CURRENT_DATE");
            Exec("SET search_path TO db2nspajek;" +
                "INSERT INTO Position (Firm, DocType, Head, DelNote, Position, Code, Type, AddParam1, Amount1, Unit1) VALUES " +
                "  (4, 10004, 'INV1', '0', 1, 'C200', 1011, '0001', 4, 104), (4, 10004, 'INV1', '0', 2, 'C050', 1011, '0002', 2, 104)," +
                "  (4, 10004, 'INV1', '0', 3, 'INVSER0000', 1011, '0002', 1, 103), (4, 10004, 'INV1', '0', 4, 'INVAMA0000', 1011, '0001', 1, 103);" +
                "INSERT INTO Position (Firm, DocType, Head, DelNote, Position, Code, Type, Amount2) VALUES (4, 10005, 'AM1', 'AM1', 1, 'C200', 1011, 2);" +
                "INSERT INTO Documents_Stock_Link (Firm, DocType, Didd, Sidd, Head, DelNote, Position) VALUES " +
                "  (4, 10004, 1, 101, 'INV1', '0', 1), (4, 10004, 2, 102, 'INV1', '0', 2), (4, 10004, 3, 103, 'INV1', '0', 3), (4, 10004, 4, 104, 'INV1', '0', 4);");
            Stock(101, "0001", "C200", 4, null, 0, 9);
            Stock(102, "0002", "C050", 2, null, 0, 9);
            Exec("INSERT INTO db2nspajek.Stock (Sidd, LocCode, LocFirm, LocType, ObjectCode, ObjectAmount1, ObjectSerial) VALUES " +
                "(103, '0002', 4, 1002, 'INVSER0000', 1, 'S-1'), (104, '0001', 4, 1002, 'INVAMA0000', 1, 'AM1')");
        }

        public static DataTable Query(string sql)
        {
            using (OdbcConnection conn = new OdbcConnection(Pajek))
            using (OdbcDataAdapter adapter = new OdbcDataAdapter(sql, conn))
            {
                DataTable table = new DataTable();
                adapter.Fill(table);
                return table;
            }
        }
    }
}
