using System;
using System.Data.SqlClient;
using System.Reflection;
using System.Windows.Forms;
using CommerceSuite;
using IDGenerator;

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

        /// <summary>
        /// Runs <paramref name="sql"/> (its values as @p0, @p1, ...) on a database given by its connection string
        /// ("SQLNET;" first or not); gives the first value.
        /// </summary>
        public static object Scalar(string connectionString, string sql, params object[] values)
        {
            using (var connection = new SqlConnection(UniqueIDGenerator.GetConnectionString(connectionString)))
            {
                connection.Open();
                var command = connection.CreateCommand();
                command.CommandText = sql;
                for (int i = 0; i < values.Length; i++)
                    command.Parameters.AddWithValue("@p" + i, values[i]);
                return command.ExecuteScalar();
            }
        }
    }

    /// <summary>The context menu that Mono's WinForms shows on a form, through its internal menu tracker.</summary>
    static class ShownMenu
    {
        /// <summary>Closes the menu shown on <paramref name="form"/> and gives it.</summary>
        public static Menu Close(Form form)
        {
            var tracker = typeof(Form).GetProperty("ActiveTracker", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
            tracker.GetType().GetMethod("Deactivate", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(tracker, null);
            return tracker.GetType().GetField("TopMenu").GetValue(tracker) as Menu;
        }
    }
}
