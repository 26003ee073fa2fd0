using System;
using CommerceSuite;

namespace Tests
{
    /// <summary>
    /// Databases of the SQL Server stand-in (started by tests/run.sh; port from SQL_PORT, else 1433),
    /// registered in the application registry as the installer registers them.
    /// </summary>
    static class TestDatabase
    {
        public static string DataSource
        {
            get
            {
                var port = Environment.GetEnvironmentVariable("SQL_PORT");
                return string.IsNullOrEmpty(port) || port == "1433" ? "localhost" : "localhost," + port;
            }
        }

        public static string ConnectionString(string database)
        {
            return string.Format("Data Source={0};Initial Catalog={1};User ID=sa;Password=commerce", DataSource, database);
        }

        /// <summary>Points the logical database at a new database of its own and gives its name.</summary>
        public static string Register(string logicalName)
        {
            var database = logicalName + Guid.NewGuid().ToString("N").Substring(0, 8);
            var key = AppRegistry.OpenSubKey(@"HKEY_CURRENT_USER\SOFTWARE\ZaldavexSoftware\Commerce\Database\" + logicalName, true);
            key.SetValue("ConnectionString", "SQLNET;" + ConnectionString(database));
            return database;
        }
    }
}
