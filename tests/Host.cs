using System;
using System.Data;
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
            CustomMessageBox.Answer = CustomMessageBoxResult.Yes;
            CustomMessageBox.Messages.Clear();
            Db.Exec("TRUNCATE db2nspajek.Head, db2nspajek.DelNote, db2nspajek.Position, db2nspajek.Stock, db2nspajek.Documents_Stock_Link, " +
                    "db2nspajek.Products, db2nspajek.Object, db2nspajek.Object_Interconnections, db2nspajek.Types, db2nspajek.Subject, " +
                    "db2nspajek.Customer, db2nspajek.BoxLocations");
            Db.Exec("TRUNCATE s_poslovalnica", Db.Abraxas);
        }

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
