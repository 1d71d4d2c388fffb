// Stand-in for the access-control plug-in: a plain sign-in of two workers, no credentials checked.
// Nobody is logged in at start. The connection strings, DB2NSPAJEK and bigPrinter come from the
// settings file.
using System;
using System.Drawing;
using System.Windows.Forms;
using EltaZo.Common;
using EltaZo.Common.Plugin;

namespace EltaZo.SubForm.ZENDANIA.AccessControl
{
    public class UserData
    {
        public bool Enabled;
        public int user_id;
        public string wholeName = "";
    }

    [EltaZoFormPlugin]
    public class ZENDANIAAccessPlugin : BaseLansarenPlugin, IEltaZoFormPlugin
    {
        public ZENDANIAAccessPlugin()
            : base(typeof(ZENDANIAAccessForm))
        {
            PluginMainMenuCSV = "Datoteka;Prijava delavcev";
            ShowInToolbar = false;
        }
    }

    public class ZENDANIAAccessForm : Form
    {
        public UserData user1LogedIn = new UserData();
        public UserData user2LogedIn = new UserData();
        public string DB2NSPAJEK = MainProgramSettings.defaultInstance.settingsFile["DB2NSPAJEK"];
        public string bigPrinter = MainProgramSettings.defaultInstance.settingsFile["bigPrinter"];

        /// <summary>Raised when the workers log out.</summary>
        public event Action eventLogOutUsers;

        private readonly TextBox[] ids = { new TextBox(), new TextBox() };
        private readonly TextBox[] names = { new TextBox(), new TextBox() };
        private readonly Label status = new Label();

        public ZENDANIAAccessForm()
        {
            Text = "Prijava delavcev";
            FormBorderStyle = FormBorderStyle.None;
            for (int i = 0; i < 2; i++)
            {
                Controls.Add(new Label { Text = "Delavec " + (i + 1) + " (ID, ime):", Location = new Point(10, 14 + i * 30), AutoSize = true });
                ids[i].SetBounds(140, 10 + i * 30, 50, 22);
                names[i].SetBounds(200, 10 + i * 30, 180, 22);
                Controls.Add(ids[i]);
                Controls.Add(names[i]);
            }
            Button logIn = new Button { Text = "Prijava", Location = new Point(140, 75) };
            Button logOut = new Button { Text = "Odjava", Location = new Point(230, 75) };
            status.SetBounds(10, 110, 400, 22);
            logIn.Click += (s, e) =>
            {
                // A worker whose ID is not a number is not logged in.
                for (int i = 0; i < 2; i++)
                {
                    int id;
                    if (Int32.TryParse(ids[i].Text, out id)) { LogIn(i + 1, id, names[i].Text); }
                }
            };
            logOut.Click += (s, e) => LogOut();
            Controls.AddRange(new Control[] { logIn, logOut, status });
        }

        public void LogIn(int worker, int userId, string wholeName)
        {
            UserData user = worker == 1 ? user1LogedIn : user2LogedIn;
            user.user_id = userId;
            user.wholeName = wholeName;
            user.Enabled = true;
            status.Text = "Prijavljena: " + user1LogedIn.wholeName + ", " + user2LogedIn.wholeName;
        }

        public void LogOut()
        {
            user1LogedIn = new UserData();
            user2LogedIn = new UserData();
            status.Text = "";
            if (eventLogOutUsers != null) { eventLogOutUsers(); }
        }

        public string GetPajekConnString() { return MainProgramSettings.defaultInstance.settingsFile["PajekConnString"]; }

        public string GetAbraxasConnString() { return MainProgramSettings.defaultInstance.settingsFile["AbraxasConnString"]; }
    }
}
