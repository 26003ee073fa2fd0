/*
 * Checks the ODBC helper against the registry: a driver is registered under HKLM before each test,
 * and the tests then read the driver lists, create and remove a DSN, read the server out of a
 * stored OrderServer connection string, and check that installing makes no DSN without one. xUnit
 * builds a new instance for every test, so the constructor's registration runs before each of
 * them, and registry writes are never undone between tests.
 */
using System;
using System.Linq;
using CommerceSuite;
using Microsoft.Win32;
using ODBC;
using Xunit;

namespace Tests
{
    /// <summary>ODBCManager against Mono's registry (HKLM lives under MONO_REGISTRY_PATH, set by tests/run.sh).</summary>
    public class ODBCManagerTests
    {
        /// <summary>
        /// CreateDSN is expected to copy this library path into the new DSN's Driver value, reading
        /// it from the driver's own key.
        /// </summary>
        public const string Driver = "ODBC Driver 13 for SQL Server", DriverLibrary = "/opt/microsoft/msodbcsql/lib64/libmsodbcsql-13.1.so";

        /// <summary>The driver as its setup registers it: listed under "ODBC Drivers", with a key naming its library.</summary>
        public static void RegisterDriver()
        {
            Registry.LocalMachine.CreateSubKey(@"SOFTWARE\ODBC\ODBCINST.INI\ODBC Drivers").SetValue(Driver, "Installed");
            Registry.LocalMachine.CreateSubKey(@"SOFTWARE\ODBC\ODBCINST.INI\" + Driver).SetValue("Driver", DriverLibrary);
        }

        public ODBCManagerTests()
        {
            // CreateSubKey opens a key that already exists, so repeating this for every test still
            // leaves one listing and one driver key.
            RegisterDriver();
        }

        [Fact]
        public void DriverListsNameTheInstalledDriverSoNothingIsDownloaded()
        {
            Assert.Contains(Driver, ODBCManager.GetSystemDriverList());
            Assert.Contains(Driver, ODBCManager.GetInstalledDrivers());
            // The test takes -1 to mean that no download was started because the driver is already
            // listed.
            Assert.Equal(-1, ODBCManager.DownloadODBC());
        }

        [Fact]
        public void CreatedDsnIsFoundWithoutRegardToCaseAndRemoved()
        {
            ODBCManager.CreateDSN("Reports", "Reports", "dbhost", "user", Driver, false, "reports");
            var dsn = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\ODBC\ODBC.INI\Reports");
            Assert.Equal(new object[] { DriverLibrary, "dbhost", "reports", "No" },
                new[] { "Driver", "Server", "Database", "Trusted_Connection" }.Select(n => dsn.GetValue(n)));
            Assert.Equal(Driver, Registry.LocalMachine.OpenSubKey(@"SOFTWARE\ODBC\ODBC.INI\ODBC Data Sources").GetValue("Reports"));
            // The key was created as "Reports", so this upper-case lookup is found only if
            // DSNExists ignores case.
            Assert.True(ODBCManager.DSNExists("REPORTS"));

            ODBCManager.RemoveDSN("Reports");
            Assert.False(ODBCManager.DSNExists("Reports"));
            Assert.Null(Registry.LocalMachine.OpenSubKey(@"SOFTWARE\ODBC\ODBC.INI\ODBC Data Sources").GetValue("Reports"));
            // A second removal of a DSN that is already gone must return without throwing.
            ODBCManager.RemoveDSN("Reports");
        }

        [Theory]
        [InlineData(null, null)]
        [InlineData("SQLNET;Initial Catalog=orderserver;User ID=sa", null)]
        [InlineData("SQLNET;Initial Catalog=orderserver;DATA SOURCE=dbhost,1444", "dbhost,1444")]
        [InlineData("SQLNET;Data Source=dbhost\\COMMERCE;Initial Catalog=orderserver", "dbhost\\COMMERCE")]
        public void GetServerReadsTheDataSourceOfOrderServersConnectionString(string connectionString, string server)
        {
            // A fresh application name means no OrderServer key from an earlier case can be read.
            var application = "OdbcTest" + Guid.NewGuid().ToString("N");
            // With no connection string the application gets no registry entry at all, so
            // GetServer must answer null for it.
            if (connectionString != null)
            {
                AppRegistry.ApplicationName = application;
                AppRegistry.CreateSubKey(@"HKEY_CURRENT_USER\SOFTWARE\ZaldavexSoftware\Commerce\Database\OrderServer").SetValue("ConnectionString", connectionString);
            }
            Assert.Equal(server, ODBCManager.GetServer(application));
        }

        [Fact]
        public void InstallOdbcMakesNoDsnWhileOrderServerHasNoConnectionString()
        {
            // Clears any Commerce DSN left by an earlier run, so the assertions below judge this
            // InstallODBC call alone.
            ODBCManager.RemoveDSN("Commerce");
            ODBCManager.InstallODBC("OdbcTest" + Guid.NewGuid().ToString("N"));
            Assert.False(ODBCManager.DSNExists("Commerce"));
            // The ?. keeps the check valid when the Data Sources key was never created.
            Assert.Null(Registry.LocalMachine.OpenSubKey(@"SOFTWARE\ODBC\ODBC.INI\ODBC Data Sources")?.GetValue("Commerce"));
        }
    }
}
