using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Data.SqlClient;

namespace IDGenerator
{
    [ComVisible(true)]
    [Guid("1C7E5A30-5B0E-4F4B-A0E4-2B7C9D11E6A5")]
    public class UniqueIDGenerator
    {
        /// <summary>
        /// Open connections, one per connection string (as GetConnectionString gives it).
        /// </summary>
        public static Dictionary<string, SqlConnection> ConnectionsPool = new Dictionary<string, SqlConnection>();

        private string ConnectionString;

        /// <summary>
        /// The string that SqlConnection accepts: the "sqlnet;" prefix, in any case, is removed.
        /// </summary>
        public static string GetConnectionString(string connectionString)
        {
            if (connectionString.ToLower(new CultureInfo(1033)).IndexOf("sqlnet;") == 0)
                connectionString = connectionString.Substring("sqlnet;".Length);
            return connectionString.Trim();
        }

        public void SetDataBaseConnection(string connectionString)
        {
            ConnectionString = GetConnectionString(connectionString);
        }

        /// <summary>
        /// The pooled connection of this generator's database, opened (again) when needed.
        /// </summary>
        public SqlConnection Connection
        {
            get
            {
                lock (ConnectionsPool)
                {
                    SqlConnection connection;
                    if (!ConnectionsPool.TryGetValue(ConnectionString, out connection))
                    {
                        connection = new SqlConnection(ConnectionString);
                        ConnectionsPool[ConnectionString] = connection;
                    }
                    if (connection.State != System.Data.ConnectionState.Open)
                    {
                        connection.Close();
                        connection.Open();
                    }
                    return connection;
                }
            }
        }

        public IRecordset ExecuteReader(string sql)
        {
            var command = Connection.CreateCommand();
            command.CommandText = sql;
            lock (command.Connection)
                return new Recordset(command.ExecuteReader());
        }

        /// <summary>
        /// A new id: the identity that a new row of UsedIDs gets.
        /// </summary>
        public int NextID
        {
            get
            {
                var command = Connection.CreateCommand();
                command.CommandText = "INSERT INTO [UsedIDs] ([Auxiliary]) VALUES (NULL); SELECT CAST(SCOPE_IDENTITY() AS int)";
                lock (command.Connection)
                    return Convert.ToInt32(command.ExecuteScalar());
            }
        }
    }
}
