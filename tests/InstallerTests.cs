/*
 * Runs the installer's install and uninstall steps in this process against a small XML
 * configuration. It then checks the files, registry values and ODBC data source they leave. Run
 * writes the configuration to the temp folder, clears AppRegistry.ApplicationName, and calls the
 * steps through reflection with one shared state table. The constructor registers the test ODBC
 * driver and removes the Commerce data source, so each test starts without it. One test instead
 * drives a single table copy of the data migration directly.
 */
using System;
using System.Collections;
using System.Configuration.Install;
using System.Data.OleDb;
using System.IO;
using System.Reflection;
using CommerceSuite;
using IDGenerator;
using Microsoft.Win32;
using ODBC;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The installer as installutil drives it: the parameters from the command line in its Context, then
    /// OnBefore..., Install/Uninstall, OnAfter... (Mono's installutil can't load an assembly holding WPF
    /// types nor take parameters, and Mono's Installer.Install doesn't call the hooks itself).
    /// </summary>
    public class InstallerTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own application name
        /// and product ID.
        /// </summary>
        readonly string application = "InstallTest" + Guid.NewGuid().ToString("N");
        readonly Guid product = Guid.NewGuid();
        readonly string localData = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);

        public InstallerTests()
        {
            ODBCManagerTests.RegisterDriver();
            ODBCManager.RemoveDSN("Commerce");
        }

        void Run(bool install, string modules = "")
        {
            var config = Path.Combine(Path.GetTempPath(), application + ".xml");
            // InstanceName, ProductGuid and ApplicationName are attributes of the root element.
            // Modules, when given, become its Module children.
            File.WriteAllText(config, $@"<DBCreation InstanceName=""localhost\COMMERCE"" ProductGuid=""{product}"" ApplicationName=""{application}"">{modules}</DBCreation>");
            AppRegistry.ApplicationName = null; // as in installutil's own process
            // installutil's "/AppConfigParameter=<file>"; Mono's InstallContext would keep the '/' in the name.
            var installer = new CommerceInsaller.Installer { Context = new InstallContext(null, new[] { "AppConfigParameter=" + config }) };
            // The same state table is passed to all three steps of a run.
            var state = new Hashtable();
            // GetMethod with NonPublic reaches the protected OnBefore... and OnAfter... hooks. A
            // failing step arrives wrapped in a TargetInvocationException and ends the run.
            foreach (var step in install ? new[] { "OnBeforeInstall", "Install", "OnAfterInstall" } : new[] { "OnBeforeUninstall", "Uninstall", "OnAfterUninstall" })
                typeof(Installer).GetMethod(step, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(installer, new object[] { state });
        }

        [Fact]
        public void InstallMovesAllUsersDataAndRecordsTheProductTheDsnAndTheModules()
        {
            // The all-users folder holds the application's registry document, with OrderServer's connection string.
            var allUsers = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "arionsoftware", application);
            // A report file whose text, "report", is checked again at its new place.
            Directory.CreateDirectory(Path.Combine(allUsers, "reports"));
            File.WriteAllText(Path.Combine(allUsers, "reports", "sales.rpt"), "report");
            // The server in this connection string, dbhost\COMMERCE, is what the data source's
            // Server value must become.
            File.WriteAllText(Path.Combine(allUsers, application + ".config.xml"), @"<Main><HKEY_CURRENT_USER><SOFTWARE><ZaldavexSoftware><Commerce><Database><OrderServer>
                <V_ConnectionString Value=""SQLNET;Data Source=dbhost\COMMERCE;Initial Catalog=orderserver"" Type=""System.String"" /></OrderServer></Database></Commerce></ZaldavexSoftware></SOFTWARE></HKEY_CURRENT_USER></Main>");

            // ModuleDBCreator can't load a native module here: each run fails and the installer's retries end.
            Run(true, @"<Module ModuleFileName=""orders.dll"" /><Module ModuleFileName=""stock.dll"" />");

            // The all-users folder is moved, not copied, so it no longer exists.
            Assert.False(Directory.Exists(allUsers));
            Assert.Equal("report", File.ReadAllText(Path.Combine(localData, "arionsoftware", application, "reports", "sales.rpt")));
            // Run cleared the application name, and Refresh must read back the one the install
            // recorded.
            AppRegistry.Refresh();
            Assert.Equal(application, AppRegistry.ApplicationName);
            var productKey = AppRegistry.OpenSubKey(@"Software\ZaldavexSoftware\{" + product + "}");
            // ReportFolder ends in a backslash and names a report folder beside the application's
            // folder, not inside it.
            Assert.Equal(localData + @"\arionsoftware\report\", productKey.GetValue("ReportFolder"));
            var installDir = Path.GetDirectoryName(typeof(CommerceInsaller.Installer).Assembly.Location);
            // installDirName is the installer assembly's folder with a trailing backslash.
            Assert.Equal(installDir + @"\", productKey.GetValue("installDirName"));
            var dsn = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\ODBC\ODBC.INI\Commerce");
            Assert.Equal(@"dbhost\COMMERCE", dsn.GetValue("Server"));
            Assert.Equal(ODBCManagerTests.DriverLibrary, dsn.GetValue("Driver"));
        }

        [Fact]
        public void ReinstallWithoutAllUsersFolderKeepsTheExistingDsnAndReportFolder()
        {
            // A data source on oldhost and a ReportFolder exist before the run. With no all-users
            // folder, nothing replaces them.
            ODBCManager.CreateDSN("Commerce", "Commerce", "oldhost", "user", ODBCManagerTests.Driver, true, "orderserver");
            AppRegistry.ApplicationName = application;
            AppRegistry.CreateSubKey(@"Software\ZaldavexSoftware\{" + product + "}").SetValue("ReportFolder", "/srv/reports/");

            Run(true);

            Assert.Equal("oldhost", Registry.LocalMachine.OpenSubKey(@"SOFTWARE\ODBC\ODBC.INI\Commerce").GetValue("Server"));
            Assert.Equal("/srv/reports/", AppRegistry.OpenSubKey(@"Software\ZaldavexSoftware\{" + product + "}").GetValue("ReportFolder"));
        }

        /// <summary>The Access migration's copy of one table, modelled as the Access schema gives it; a stand-in database plays the Access file.</summary>
        [Fact]
        public void ATableCopyThatTheServerRefusesFails()
        {
            // Two fresh databases with random names: source holds the row, and target receives it.
            var source = TestDatabase.ConnectionString("Access" + Guid.NewGuid().ToString("N"));
            var target = TestDatabase.ConnectionString("SalesAppReg" + Guid.NewGuid().ToString("N"));
            // The source row has Title N'Shop', but the target's Title column is an int. The
            // server can't take that value, so the copy must fail.
            TestDatabase.Scalar(source, "CREATE TABLE [salesgeninfo]([IntOID] [int] NOT NULL, [Title] [nvarchar](50) NULL); INSERT INTO [salesgeninfo] VALUES (5, N'Shop')");
            TestDatabase.Scalar(target, "CREATE TABLE [UsedIDs]([SourceID] [int] IDENTITY(1,1) NOT NULL, [Auxiliary] [int] NULL); CREATE TABLE [salesgeninfo]([IntOID] [int] NOT NULL, [Title] [int] NULL)");
            var assembly = typeof(CommerceInsaller.Installer).Assembly;
            // DataBase is created through its non-public constructor, which is what the true
            // argument allows.
            var dataBase = Activator.CreateInstance(assembly.GetType("CommerceInsaller.DataBase"), true);
            var table = dataBase.GetType().GetMethod("GetTable").Invoke(dataBase, new object[] { "salesgeninfo", true });
            // The columns get OleDb types as the source schema would report them: Integer for
            // IntOID and WChar for Title.
            foreach (var column in new[] { Tuple.Create("IntOID", OleDbType.Integer), Tuple.Create("Title", OleDbType.WChar) })
            {
                var model = table.GetType().GetMethod("GetColumn").Invoke(table, new object[] { column.Item1, true });
                model.GetType().GetProperty("DataType").SetValue(model, column.Item2);
            }
            var ids = new UniqueIDGenerator();
            ids.SetDataBaseConnection("sqlnet;" + target);

            using (var access = new System.Data.SqlClient.SqlConnection(source))
            using (var sql = new System.Data.SqlClient.SqlConnection(target))
            {
                // Only the target connection is opened here.
                sql.Open();
                var copy = table.GetType().GetMethod("CopyData");
                var error = Assert.Throws<TargetInvocationException>(() => copy.Invoke(table, new object[] { access, sql, false, ids }));
                // The refused copy comes back as an InvalidOperationException inside the
                // reflection wrapper.
                Assert.IsType<InvalidOperationException>(error.InnerException);
            }
        }

        [Fact]
        public void UninstallRemovesTheDsn()
        {
            ODBCManager.CreateDSN("Commerce", "Commerce", "dbhost", "user", ODBCManagerTests.Driver, true, "orderserver");
            Run(false);
            // The uninstall steps alone must delete the data source created just before.
            Assert.False(ODBCManager.DSNExists("Commerce"));
        }
    }
}
