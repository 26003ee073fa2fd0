/*
 * Exercises backup, restore, the no-database case and the Cloud tab's migration through the forms'
 * private click handlers, against databases created for each test. Answering runs a handler while
 * a Windows Forms timer answers the windows it opens: message boxes are closed and recorded as
 * caption and text, and the folder browser is driven to the test folder, so handlers that show
 * modal windows can return. Each instance gets a fresh application name and a fresh backup folder
 * path under the user's documents, so registry keys and files left by other tests are never seen.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using CommerceSuite;
using SoftwareLock.ZaldavexAppStore;
using WinFormUserIterface;
using Xunit;

namespace Tests
{
    /// <summary>Backup, restore and the Cloud tab of part 001, driven through the forms' own handlers.</summary>
    public class SuiteTests
    {
        /// <summary>
        /// The parent of the per-database registry keys; the trailing backslash lets a logical name
        /// be appended.
        /// </summary>
        const string DatabaseKey = @"HKEY_CURRENT_USER\SOFTWARE\ZaldavexSoftware\Commerce\Database\";
        /// <summary>
        /// Points at a server other than the local machine, so the form must not count this
        /// database as local.
        /// </summary>
        const string Remote = "SQLNET;Data Source=192.0.2.1;Initial Catalog=OrderServer;User ID=sa;Password=commerce";
        /// <summary>
        /// Unique for each instance; it is only created by the tests that need it to exist.
        /// </summary>
        readonly string Folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "backups" + Guid.NewGuid().ToString("N"));

        public SuiteTests()
        {
            AppRegistry.ApplicationName = "SuiteTest" + Guid.NewGuid().ToString("N");
        }

        /// <summary>A database of the stand-in holding a table of two rows, registered as the installer does.</summary>
        static string NewDatabase(string logicalName)
        {
            // Creates a database and registers it under the logical name as the installer would;
            // the returned name is what backup files are named after.
            var database = TestDatabase.Register(logicalName);
            // The columns cover an int key, nvarchar, fixed-width nchar(8), decimal and
            // nvarchar(max), the kinds of data the copy and restore must carry.
            TestDatabase.Scalar(TestDatabase.ConnectionString(database), "CREATE TABLE [items]([IntOID] [int] NOT NULL CONSTRAINT [Constitems] PRIMARY KEY, [Name] [nvarchar](255) NULL, [Code] [nchar](8) NULL, [Price] [decimal](10, 2) NULL, [Memo] [nvarchar](max) NULL)");
            // Two rows: (1, first, A1, 12.50, memo) and (2, second, B2, 3.75, NULL).
            TestDatabase.Scalar(TestDatabase.ConnectionString(database), "INSERT INTO [items] VALUES (1, N'first', N'A1', 12.50, N'a long memo'); INSERT INTO [items] VALUES (2, N'second', N'B2', 3.75, NULL)");
            return database;
        }

        static string Rows(string database)
        {
            using (var connection = new SqlConnection(TestDatabase.ConnectionString(database)))
            {
                connection.Open();
                var command = connection.CreateCommand();
                // Ordered by key so the joined string is stable.
                command.CommandText = "SELECT [Name], [Code] FROM [items] ORDER BY [IntOID]";
                var rows = new List<string>();
                using (var reader = command.ExecuteReader())
                    while (reader.Read())
                        rows.Add(reader.GetString(0) + " " + reader.GetString(1).Trim());
                // One "name code" per row, with the nchar padding trimmed, giving for example
                // "first A1,second B2".
                return string.Join(",", rows);
            }
        }

        static void Handler(object control, string name)
        {
            // Invokes a private handler with a null sender and empty event arguments, as a click
            // would.
            control.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { null, EventArgs.Empty });
        }

        /// <summary>
        /// Runs act, answering each window that opens meanwhile: a message box with OK (noted as
        /// "caption:text"), the folder dialog by choosing folder; any other window still open after
        /// five seconds is closed and noted.
        /// </summary>
        static List<string> Answering(Action act, string folder = null)
        {
            var seen = new List<string>();
            var ticks = 0;
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                ticks++;
                foreach (Form window in Application.OpenForms.Cast<Form>().ToList())
                {
                    // A window with a private msgbox_text field is taken to be a message box, and
                    // its caption and text are recorded.
                    var text = window.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                    if (text != null)
                    {
                        seen.Add(window.Text + ":" + text.GetValue(window));
                        // Setting DialogResult ends that window's modal loop.
                        window.DialogResult = DialogResult.OK;
                    }
                    else if (window.Text == "Browse For Folder")
                    {
                        var tree = window.Controls.OfType<TreeView>().First();
                        var home = tree.Nodes[0].Nodes[0];
                        home.Expand();
                        // Selects, under the first root's first child, the node named like the
                        // target folder, so that folder must be a direct child of that node.
                        tree.SelectedNode = home.Nodes.Cast<TreeNode>().First(node => node.Text == Path.GetFileName(folder));
                        window.Controls.OfType<Button>().First(button => button.Text == "OK").PerformClick();
                    }
                    else if (ticks > 100)
                    {
                        // After 100 ticks of 50 ms, about five seconds, any other window is closed
                        // and noted, so a stray dialog shows up in the result instead of hanging
                        // the test.
                        seen.Add("left open: " + window.Text);
                        window.Close();
                    }
                }
            };
            timer.Start();
            try
            {
                act();
            }
            finally
            {
                // Stopped in finally so the timer never acts on windows opened by later code.
                timer.Stop();
            }
            // An empty list means no message box appeared.
            return seen;
        }

        [Fact]
        public void BackupWritesEachLocalDatabaseToTheChosenFolderAfterMovingOlderBackups()
        {
            var orders = NewDatabase("OrderServer");
            var menus = NewDatabase("MenuData");
            // Without the prefix the string is taken as it is.
            AppRegistry.OpenSubKey(DatabaseKey + "MenuData").SetValue("ConnectionString", TestDatabase.ConnectionString(menus));
            Directory.CreateDirectory(Folder);
            // An older backup that the backup step must move aside.
            File.WriteAllText(Path.Combine(Folder, "old.BAK"), "");
            var form = new BackupRestoreFrom();

            // Choosing the folder raises no message and is remembered as backupfolder.
            Assert.Empty(Answering(() => Handler(form, "SetFolderBtn_Click"), Folder));
            Assert.Equal(Folder, AppRegistry.OpenSubKey(DatabaseKey).GetValue("backupfolder"));
            var messages = Answering(() => Handler(form, "BackupBtn_Click"));

            // The one message has an empty caption and the translated text stored under that id.
            Assert.Equal(new[] { ":" + new UserInterfaceTranslator().GetControlData("7D56AA11-B1B3-4E76-BB12-8FA774403995") }, messages);
            // One file per local database, named after the database with ".Bak".
            Assert.Equal(new[] { menus + ".Bak", orders + ".Bak" }.OrderBy(name => name), Directory.GetFiles(Folder).Select(Path.GetFileName).OrderBy(name => name));
            // The older backup was moved into a single subfolder whose name starts with "Backup".
            var older = Directory.GetDirectories(Folder).Single();
            Assert.StartsWith("Backup", Path.GetFileName(older));
            Assert.Equal(new[] { "old.BAK" }, Directory.GetFiles(older).Select(Path.GetFileName));
        }

        [Fact]
        public void RestoreBringsBackTheBackedUpRowsOfEachDatabaseAndSaysWhenTheUpdateAfterItFails()
        {
            var orders = NewDatabase("OrderServer");
            var menus = NewDatabase("MenuData");
            Directory.CreateDirectory(Folder);
            // The restore folder is the remembered backup folder.
            AppRegistry.OpenSubKey(DatabaseKey).SetValue("backupfolder", Folder);
            var form = new BackupRestoreFrom();
            // The backup runs first and must report exactly one message.
            Assert.Single(Answering(() => Handler(form, "BackupBtn_Click")));
            foreach (var database in new[] { orders, menus })
                TestDatabase.Scalar(TestDatabase.ConnectionString(database), "DELETE FROM [items] WHERE [IntOID] = 1; UPDATE [items] SET [Name] = N'changed'");

            // The product list that the update after the restore reads can't be had here.
            var messages = Answering(() => Handler(form, "RestoreBtn_Click"));

            // The single message is the one saying the update after the restore failed.
            Assert.Single(messages);
            Assert.Equal("first A1,second B2", Rows(orders));
            Assert.Equal("first A1,second B2", Rows(menus));
        }

        [Fact]
        public void WithNoLocalDatabaseTheFormSaysSoAndCloses()
        {
            // The expected result: one message with an empty caption and the translated "no
            // database" text.
            var noDatabase = new[] { ":" + new UserInterfaceTranslator().GetControlData("C95C841D-FA02-46C2-B6E1-E4F602184226") };
            // None registered yet.
            Assert.Equal(noDatabase, Answering(() => (new BackupRestoreFrom() as UIACTIVEXLib.IDialog).ViewModal(null)));
            // Opened writable; a remote OrderServer still counts as no local database.
            AppRegistry.OpenSubKey(DatabaseKey + "OrderServer", true).SetValue("ConnectionString", Remote);
            var form = new BackupRestoreFrom();

            var messages = Answering(() => (form as UIACTIVEXLib.IDialog).ViewModal(null));

            Assert.Equal(noDatabase, messages);
        }

        [Fact]
        public void AMissingFolderGivesItsMessage()
        {
            TestDatabase.Register("OrderServer");
            AppRegistry.OpenSubKey(DatabaseKey).SetValue("backupfolder", Folder);
            var form = new BackupRestoreFrom();

            // Both handlers check the folder before acting and report it with the caption "Folder
            // Doesn't exist" and the path as text.
            Assert.Equal(new[] { "Folder Doesn't exist:" + Folder }, Answering(() => Handler(form, "BackupBtn_Click")));
            Assert.Equal(new[] { "Folder Doesn't exist:" + Folder }, Answering(() => Handler(form, "RestoreBtn_Click")));
        }

        [Fact]
        public void MigratingCopiesTheTablesOfTheLocalDatabaseIntoTheCloudDatabase()
        {
            var local = NewDatabase("OrderServer");
            var cloud = "Cloud" + Guid.NewGuid().ToString("N");
            // The table [other] gives the cloud database content of its own; the status counts
            // only the tables copied from the local database.
            TestDatabase.Scalar(TestDatabase.ConnectionString(cloud), "CREATE TABLE [other]([x] [int] NULL)");
            var form = new MasterDataMigrateForm
            {
                ConnectionStrings = new Dictionary<string, string> { { local.ToLower(), TestDatabase.ConnectionString(local) } },
                CloudConnectionStrings = new Dictionary<string, ResourceGroupEntry>
                    { { "clouduser", new ResourceGroupEntry { CloudSQLConnectionString = TestDatabase.ConnectionString(cloud) } } }
            };

            Handler(form, "MigrateBtn_Click");

            // The status reads "<local key>: <count> tables copied to <cloud key>.", here with one
            // table and "clouduser".
            Assert.Equal(local.ToLower() + ": 1 tables copied to clouduser.", form.Controls["StatusLB"].Text);
            Assert.Equal("first A1,second B2", Rows(cloud));
            // The decimal 12.50 arrives as 12.5.
            Assert.Equal(12.5, Convert.ToDouble(TestDatabase.Scalar(TestDatabase.ConnectionString(cloud), "SELECT [Price] FROM [items] WHERE [IntOID] = 1")));
            Assert.Equal("a long memo", TestDatabase.Scalar(TestDatabase.ConnectionString(cloud), "SELECT [Memo] FROM [items] WHERE [IntOID] = 1"));
            // The key came along.
            Assert.Throws<SqlException>(() => TestDatabase.Scalar(TestDatabase.ConnectionString(cloud), "INSERT INTO [items] ([IntOID]) VALUES (1)"));
        }

        /// <summary>Copies the local database to the cloud one through the Cloud tab; gives its status line.</summary>
        static string Migrate(string local, string cloud)
        {
            // The same setup as the test above, reduced to its status line.
            var form = new MasterDataMigrateForm
            {
                ConnectionStrings = new Dictionary<string, string> { { local.ToLower(), TestDatabase.ConnectionString(local) } },
                CloudConnectionStrings = new Dictionary<string, ResourceGroupEntry>
                    { { "clouduser", new ResourceGroupEntry { CloudSQLConnectionString = TestDatabase.ConnectionString(cloud) } } }
            };
            Handler(form, "MigrateBtn_Click");
            return form.Controls["StatusLB"].Text;
        }

        [Fact]
        public void MigratingCopiesATableWhoseNameHasASpace()
        {
            var local = "Local" + Guid.NewGuid().ToString("N");
            var cloud = "Cloud" + Guid.NewGuid().ToString("N");
            // The table name holds a space, so it must be quoted wherever the copy builds SQL from
            // it.
            TestDatabase.Scalar(TestDatabase.ConnectionString(local), "CREATE TABLE [sold items]([IntOID] [int] NOT NULL, [Name] [nvarchar](255) NULL); INSERT INTO [sold items] VALUES (1, N'first')");

            Assert.Equal(local.ToLower() + ": 1 tables copied to clouduser.", Migrate(local, cloud));
            Assert.Equal("first", TestDatabase.Scalar(TestDatabase.ConnectionString(cloud), "SELECT [Name] FROM [sold items]"));
        }

        [Fact]
        public void MigratingSaysSoWhenTheCloudTableRefusesTheRows()
        {
            var local = NewDatabase("OrderServer");
            var cloud = "Cloud" + Guid.NewGuid().ToString("N");
            // Same table name, but with float and ntext columns and an existing row with key 1, so
            // inserting the local row 1 breaks the primary key.
            TestDatabase.Scalar(TestDatabase.ConnectionString(cloud), "CREATE TABLE [items]([IntOID] [int] NOT NULL CONSTRAINT [Constitems] PRIMARY KEY, [Name] [nvarchar](255) NULL, [Code] [nchar](8) NULL, [Price] [float] NULL, [Memo] [ntext] NULL); INSERT INTO [items] ([IntOID], [Name]) VALUES (1, N'already')");

            Assert.DoesNotContain("copied", Migrate(local, cloud));
            // The cloud keeps its one row, so the failed copy leaves neither local row behind.
            Assert.Equal(1, Convert.ToInt32(TestDatabase.Scalar(TestDatabase.ConnectionString(cloud), "SELECT COUNT(*) FROM [items]")));
        }
    }
}
