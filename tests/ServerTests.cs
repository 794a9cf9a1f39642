/*
 * Runs the program against server databases that each test creates through Root: specifying the
 * database, falling back at startup, signing in and managing users. The constructor makes a test
 * login for both host forms, NewName records every name it hands out, and Dispose drops those
 * databases and the login; xUnit makes a new instance for each test, so each list holds only that
 * test's names. Dialogs are answered through UI.Answer registered before the click or start that
 * shows them, and StartOn saves the settings first because startup reads them. User checks read
 * alcAMUsers directly to see what was stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using HostServices;
using ILStandardLIB;
using ILVSLib;
using ILVSLib.Datastores;
using ILVSLib.ilAppSettings;
using Xunit;
using static exnLib.exnServices;

namespace evveLin.Tests
{
    /// <summary>Server database (MariaDB), sign-in and users; each test drops the databases it made.</summary>
    public class ServerTests : IDisposable
    {
        /// <summary>
        /// Trusted is a connection-string prefix that a database name is appended to.
        /// </summary>
        const string User = "evvelin_t", Pw = "pw-1", Trusted = "Data Source=localhost;Trusted_Connection=True;Initial catalog=";
        /// <summary>
        /// Shared by all tests; it does the setup, cleanup and existence checks that bypass the
        /// program.
        /// </summary>
        internal static readonly Datastore Root = Datastores.CreateDatastore("Trusted_Connection=True", ConnectionType.SQLNative);
        readonly List<string> m_Dbs = new List<string>();

        static readonly string[] Hosts = { "localhost", "127.0.0.1" };

        public ServerTests()
        {
            // "If Not Exists" lets construction succeed when the login is still there from before.
            foreach (string host in Hosts)
                Root.ExecuteNonQuery(string.Format("Create User If Not Exists {0}@'{1}' Identified By '{2}'; Grant All On *.* To {0}@'{1}'", User, host, Pw));
        }

        public void Dispose()
        {
            // Backticks are needed because the names contain a hyphen; "If Exists" covers names
            // that were handed out but never created.
            m_Dbs.ForEach(db => Root.ExecuteNonQuery("Drop Database If Exists `" + db + "`"));
            foreach (string host in Hosts) Root.ExecuteNonQuery(string.Format("Drop User If Exists {0}@'{1}'", User, host));
        }

        string NewName()
        {
            // Shape: "t_", the first 8 hex digits of a new GUID, then "-s".
            m_Dbs.Add("t_" + Guid.NewGuid().ToString("N").Substring(0, 8) + "-s");
            return m_Dbs.Last();
        }

        /// <summary>A server database with the schema whose alcDBStatus.DBApp is mode.</summary>
        string NewDb(ApplicationMode mode = ApplicationMode.General)
        {
            // The spec is always General; the requested mode is written afterwards into
            // alcDBStatus.DBApp as its int value.
            DatastoreSpec spec = new DatastoreSpec { AppMode = ApplicationMode.General, ServerName = "localhost", DBName = NewName(), SQLServerAuthentication = SQLServerAuthenticationMode.Windows };
            new bririzoServerHost.bririzoServerProjectsHostServices(spec).InitializeProjectsDatabase(spec.CreateDatastore());
            spec.CreateDatastore().ExecuteNonQuery("Update alcDBStatus Set DBApp = @p0", (int)mode);
            return spec.DBName;
        }

        /// <summary>Starts the program with conStr saved as its server store; signs in as admin unless admin is false.</summary>
        static EvveLinRBFrm StartOn(string conStr, bool admin = true)
        {
            // Datastore 1 selects the saved server store; the fallback assertions show that 2 is
            // the local single-user one.
            AppSettings.ConnectionString = conStr;
            AppSettings.Datastore = 1;
            AppSettings.Save();
            // The admin sign-in answer is registered before start because the dialog appears
            // during startup; admin has an empty password here.
            if (admin) SignInAs("admin", "");
            return UI.StartProgram();
        }

        static void Click(Form f, string name) { UI.Find<SimpleButton>(f, name).PerformClick(); }
        /// <summary>
        /// The click must throw a MessageException, whose message is returned.
        /// </summary>
        static string Refused(Form f, string button = "sbOK") { return Assert.Throws<MessageException>(() => Click(f, button)).Message; }
        static void Fill(Form f, params string[] nameValues)
        {
            // Arguments come in pairs: control name, then value.
            for (int i = 0; i < nameValues.Length; i += 2) UI.Find<TextEdit>(f, nameValues[i]).Text = nameValues[i + 1];
        }
        static void FillSpec(Form f, int auth, string pw, int mode, string db)
        {
            // As the tests use them, auth 1 is a SQL login with user and password and 0 a Windows
            // login; mode 0 is a new database and 1 an existing one picked from the list.
            Fill(f, "teServerName", "localhost", "teDBUser", User, "teDBUserPassword", pw, "teDBName", db);
            UI.Find<RadioGroup>(f, "rgAuthentication").SelectedIndex = auth;
            UI.Find<RadioGroup>(f, "rgSelectDBMode").SelectedIndex = mode;
        }
        static void Specify(EvveLinRBFrm frm, Action<Form> fill)
        {
            // Both answers are registered before the click: the spec dialog first, then an admin
            // sign-in.
            UI.Answer<SQLServerDBSpecFrm>(f => { fill(f); Click(f, "sbOK"); });
            SignInAs("admin", "");
            UI.Click(frm, "bbiSpecifyDB");
        }
        static void SignInAs(string user, string pw) { UI.Answer<SignInFrm>(f => { Fill(f, "teUser", user, "tePassword", pw); Click(f, "sbOK"); }); }
        static void EditUser(string code)
        {
            UI.Answer<UserInfoFrm>(f => { Fill(f, "teCode", code, "teName", code + " N.", "tePassword", "pw", "tePassword2", "pw"); Click(f, "sbOK"); });
        }
        /// <summary>
        /// UserId values in grid row order.
        /// </summary>
        static string[] Users(Form f) { return UI.Find<GridControl>(f, "gcUsers").Rows.Cast<DataGridViewRow>().Select(r => r.Cells["UserId"].Value.ToString()).ToArray(); }
        /// <summary>
        /// Makes the row with that UserId current through its column 1 cell.
        /// </summary>
        static void Select(Form f, string userId) { GridControl g = UI.Find<GridControl>(f, "gcUsers"); g.CurrentCell = g[1, Array.IndexOf(Users(f), userId)]; }
        /// <summary>
        /// Reads the user's stored code, name and password by GID; Rows[0] throws if no such user
        /// exists.
        /// </summary>
        static object[] UserRow(string gid) { return ExnAppServices.InstanceServices.ProjectsHostServices.Datastore.CreateAndLoadDatatable("t", "Select UserId, Name, Password From alcAMUsers Where UserGID = @p0", gid).Rows[0].ItemArray; }

        [Fact]
        public void SpecifyDBNewWithSqlLoginExistingWithWindowsLoginAndBackToLocal() => UI.Run(() =>
        {
            // A database marked Single, and an unused name for the new database.
            string single = NewDb(ApplicationMode.Single), db = NewName();
            EvveLinRBFrm frm = UI.StartProgram();
            Specify(frm, f => FillSpec(f, 1, Pw, 0, db));
            Assert.EndsWith("(Database=localhost:" + db + ") (User=admin)", frm.Text);
            // The password is kept encrypted in the saved connection string; decrypting it gives
            // the typed one back.
            Assert.Equal(Pw, ilStandardLIB.Decrypt(ilStandardLIB.ReadToken("Password", AppSettings.ConnectionString, ";"), ilLIB.pswrdEncryptionKey));

            object[] listed = null;
            Specify(frm, f =>
            {
                FillSpec(f, 0, "", 1, "");
                // The list is read with the Windows login just chosen, and the Single database
                // must not appear in it.
                Click(f, "sbGetDBs");
                ComboBoxEdit cb = UI.Find<ComboBoxEdit>(f, "cbDatabases");
                listed = cb.Properties.Items.Cast<object>().ToArray();
                cb.SelectedItem = db;
            });
            Assert.Contains(db, listed);
            Assert.DoesNotContain(single, listed);
            Assert.Equal("True", ilStandardLIB.ReadToken("Trusted_Connection", AppSettings.ConnectionString, ";"));

            // sbToSingleUser switches back to the local store without filling anything.
            UI.Answer<SQLServerDBSpecFrm>(f => Click(f, "sbToSingleUser"));
            UI.Click(frm, "bbiSpecifyDB");
            Assert.Equal(2, AppSettings.Datastore);
            Assert.True(ExnAppServices.ExnDataStores.Proj.IsSingleUser);
        });

        [Fact]
        public void SpecifyDBMistakesShowTheirMessagesAndChangeNothing() => UI.Run(() =>
        {
            string existing = NewDb(), fresh = NewName();
            EvveLinRBFrm frm = UI.StartProgram();
            List<string> seen = null;
            UI.Answer<SQLServerDBSpecFrm>(f =>
            {
                // Four refused attempts in order: an empty name, a name with a space, an existing
                // database offered as new, and a new one with the password left empty.
                seen = new[] { "", "proj 01", existing, fresh }.Select(db => { FillSpec(f, 1, db == fresh ? "" : Pw, 0, db); return Refused(f); }).ToList();
                // An existing database is checked with the login typed now, not the one its list was read with.
                FillSpec(f, 1, Pw, 1, "");
                Click(f, "sbGetDBs");
                UI.Find<ComboBoxEdit>(f, "cbDatabases").SelectedItem = existing;
                // Wrong password after the list was read; this OK must not save, as the empty
                // ConnectionString shows afterwards, and Cancel then closes the dialog.
                Fill(f, "teDBUserPassword", "bad");
                Click(f, "sbOK");
                Click(f, "sbCancel");
            });
            UI.Click(frm, "bbiSpecifyDB");
            Assert.Equal(new[] { "Empty db name", "Wrong name", "db exists", "Give the user and the password." }, seen);
            Assert.Equal("", AppSettings.ConnectionString);
            // The name from the refused attempt was never created.
            Assert.False(Root.DBExists(fresh));
        });

        [Fact]
        public void StartUsesSavedServerDatabaseElseFallsBackToLocal() => UI.Run(() =>
        {
            string db = NewDb();
            // A trusted server database starts signed in as admin, as the caption shows.
            Assert.EndsWith("(Database=localhost:" + db + ") (User=admin)", StartOn(Trusted + db).Text);
            foreach (string conStr in new[] { Trusted + NewDb(ApplicationMode.Single), Trusted + NewName(), "Data Source=127.0.0.2;User Id=u;Password=p;Initial catalog=" + db })
            {
                StartOn(conStr, false);
                Assert.True(ExnAppServices.ExnDataStores.Proj.IsSingleUser);
                Assert.Equal(2, AppSettings.Datastore);
            }
        });

        [Fact]
        public void AdminManagesUsersThenNewUserSignsInAndChangesOnlyOwnPassword() => UI.Run(() =>
        {
            string db = NewDb();
            EvveLinRBFrm frm = StartOn(Trusted + db);
            UI.Answer<UsersFrm>(f =>
            {
                // EditUser queues the details before sbNew opens the user dialog, adding bob and
                // then carl.
                foreach (string code in new[] { "bob", "carl" })
                {
                    EditUser(code);
                    Click(f, "sbNew");
                }
                // Editing the selected carl renames it to carla.
                Select(f, "carl");
                EditUser("carla");
                Click(f, "sbEdit");
                Assert.Equal(new[] { "admin", "bob", "carla" }, Users(f));
                Select(f, "admin");
                Assert.Equal("The administrator cannot be deleted.", Refused(f, "sbDelete"));
                Select(f, "carla");
                // The delete is confirmed with Yes.
                UI.AnswerMessageBox("Yes");
                Click(f, "sbDelete");
                Assert.Equal(new[] { "admin", "bob" }, Users(f));
                // Closing the dialog lets the bbiUsers click return.
                f.Close();
            });
            UI.Click(frm, "bbiUsers");

            // Restart without an admin answer: the first sign-in fails with a bad password, shown
            // in a message box answered OK, and the second succeeds with the pw that EditUser gave
            // bob.
            frm.Close();
            string refused = null;
            UI.Answer<SignInFrm>(f =>
            {
                Fill(f, "teUser", "bob", "tePassword", "bad");
                UI.AnswerMessageBox("OK", text => refused = text);
                Click(f, "sbOK");
                Fill(f, "tePassword", "pw");
                Click(f, "sbOK");
            });
            frm = StartOn(Trusted + db, false);
            Assert.Equal("Wrong user or password.", refused);
            Assert.False(ilLIB.AppFlags.UserIsAdmin);
            Assert.EndsWith("(User=bob)", frm.Text);
            Assert.True(UI.Item(frm, "bbiUserEdit").Enabled);

            // A user editing himself cannot change his code; only the password is changed.
            UI.Answer<UserInfoFrm>(u => { Assert.False(UI.Find<TextEdit>(u, "teCode").Enabled); Fill(u, "tePassword", "new", "tePassword2", "new"); Click(u, "sbOK"); });
            UI.Click(frm, "bbiUserEdit");
            // Code and name unchanged; the stored password is the encrypted new one.
            Assert.Equal(new object[] { "bob", "bob N.", ilLIB.EncryptPassword("new") }, UserRow(ilLIB.AppFlags.UserGID));
        });

        [Fact]
        public void SignInCancelEndsProgramAndUnreachableServerFails() => UI.Run(() =>
        {
            string db = NewDb();
            UI.Answer<SignInFrm>(f => Click(f, "sbCancel"));
            EvveLinRBFrm frm = StartOn(Trusted + db, false);
            // Cancelling sign-in disposes the main form.
            Assert.True(frm.IsDisposed);

            Initialize(new DatastoreSpec { AppMode = ApplicationMode.General, ServerName = "127.0.0.2", DBName = db, ServerUserId = User, ServerPassword = Pw }, true);
            Assert.False(SignInFrm.SignIn(frm));
        });

        [Fact]
        public void UserJobsOnLocalStore() => UI.Run(() =>
        {
            EvveLinRBFrm frm = UI.StartProgram();
            List<string> seen = null;
            UI.Answer<UsersFrm>(f =>
            {
                UI.Answer<UserInfoFrm>(u =>
                {
                    // Three refused entries: an empty code, passwords that differ, and the
                    // existing code admin.
                    seen = new[] { new[] { "", "a" }, new[] { "bob", "b" }, new[] { "admin", "a" } }.Select(v =>
                    {
                        Fill(u, "teCode", v[0], "teName", "Bob", "tePassword", "a", "tePassword2", v[1]);
                        return Refused(u);
                    }).ToList();
                    // Only the code changes; the passwords left from the last attempt match, so OK
                    // is accepted.
                    Fill(u, "teCode", "bob");
                    Click(u, "sbOK");
                });
                Click(f, "sbNew");
                Assert.Equal(new[] { "admin", "bob" }, Users(f));
                f.Close();
            });
            UI.Click(frm, "bbiUsers");
            Assert.Equal(new[] { "Some data are missing.", "The passwords differ.", "A user with this code already exists." }, seen);

            // The row is read by AdminGID, so on the local store bbiUserEdit edits the
            // administrator.
            EditUser("boss");
            UI.Click(frm, "bbiUserEdit");
            Assert.Equal(new object[] { "boss", "boss N.", ilLIB.EncryptPassword("pw") }, UserRow(ilStandardLIB.AdminGID));
        });
    }
}
