/*
 * Creates or extends a SQL Server table from column definitions held in memory. Callers add
 * columns with AddColumn, set TableName and ConnectionData, then call UpDate. UpDate opens one
 * connection and checks the table list from GetTablesNames. If the table is missing, it creates
 * the bookkeeping tables, the target table and its orgsource row; otherwise it adds only the
 * columns the database lacks. RetrieveTableColumns reads the existing columns through sp_columns,
 * and QuoteName brackets every table, column and type name placed in the generated statements.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Data.SqlClient;
using System.Data.Common;

namespace IDGenerator
{
    [ComVisible(true)]
    [Guid("49CAE849-84CB-4658-9545-453D1D6E2761")]
    public class Table : ITable
    {
        /// <summary>
        /// Requested column definition as given to AddColumn; ColumnName keeps the caller's casing
        /// and is lower-cased only when SQL is generated.
        /// </summary>
        private class DataColumn
        {
            public string ColumnName;
            public string ColumnType;
            public int Size;
            public bool IsPrimaryKey;
        }
        /// <summary>
        /// Describes a column already in the database, as built by RetrieveTableColumns; UpDate
        /// uses only its Name.
        /// </summary>
        public class ColumnData
        {
            public string Name;
            public string TypeName;
            public int Length;
            public bool Nullable;
            public bool Identity;
            public int IdentityIncrement;
            

            public ColumnData(string name, string typeName, int length, bool nullable, bool identity, int identityIncrement)
            {
                Name = name;
                TypeName = typeName;
                Length = length;
                Nullable = nullable;
                Identity = identity;
                IdentityIncrement = identityIncrement;
            }
        }

        public string TableName
        {
            get { return _TableName; }
            set{_TableName = value; }
        }

        public void AddColumn(string columnName, string columnType, int size, bool isPrimaryKey)
        {
            // Plain character types are widened to their Unicode forms, so varchar with size 50 is
            // created as nvarchar(50); the comparison ignores case, and a null type passes through
            // unchanged.
            if (columnType != null && columnType.ToLower() == "varchar")
                columnType =  "nvarchar";
            if (columnType != null && columnType.ToLower() == "text")
                columnType = "ntext";
            // Keys are lower-cased, so adding "Name" after "name" replaces the first definition
            // instead of adding a second column.
            Columns[columnName.ToLower(new CultureInfo(1033))] = new DataColumn()
                                                {
                                                    ColumnName = columnName,
                                                    ColumnType = columnType,
                                                    Size = size,
                                                    IsPrimaryKey=isPrimaryKey
                                                };
        }

        public void RemoveColumn(string columnName)
        {
            // Removes by the same lower-cased key; a name that was never added is ignored.
            Columns.Remove(columnName.ToLower(new CultureInfo(1033)));
        }

        /// <summary>
        /// Column definitions keyed by lower-cased name; the dictionary's enumeration order sets
        /// the column order in the generated CREATE and ALTER statements.
        /// </summary>
        private Dictionary<string, DataColumn> Columns = new Dictionary<string, DataColumn>();
        private string _TableName;
        private IConnectionData _ConnectionData;
        public IConnectionData ConnectionData { get { return _ConnectionData; } set { _ConnectionData = value; } }

        public void UpDate(string sourceid, string sourcename, string factoryclass)
        {
            // A leading "sqlnet;" is stripped regardless of case, and a 30 second timeout is
            // appended unless the string already contains "Connect Timeout" with exactly that
            // casing; for example "sqlnet;Server=s" becomes "Server=s;;Connect Timeout = 30".
            var connectionString = ConnectionData.ConnectionString;
            if (ConnectionData.ConnectionString.ToLower(new CultureInfo(1033)).IndexOf("sqlnet;") == 0)
                connectionString = ConnectionData.ConnectionString.Substring("sqlnet;".Length);
            if (connectionString.IndexOf("Connect Timeout") == -1)
            {
                connectionString = connectionString.Trim();
                // The connection string must not be empty or blank here, because its last
                // character is read directly.
                if (connectionString[connectionString.Length-1] != ';')
                   connectionString += ";";
                connectionString += ";Connect Timeout = 30";
            }

            // GetTablesNames opens this one connection, and every later statement in this method
            // reuses it; disposal closes it on every path.
            using var connection = new SqlConnection(connectionString);
            bool tableExists = false;
            // GetTablesNames returns lower-cased names and throws the error of a failed lookup.
            foreach (var table in GetTablesNames(connection))
            {

                // The configured name is lowered with the same fixed culture, so a table set as
                // "People" matches an existing "people".
                if (table == _TableName.ToLower(new CultureInfo(1033)))
                {
                    tableExists = true;
                    break;
                }
            }
            if (!tableExists)
            {
                // Bookkeeping tables are created only on this branch, that is, only when the
                // target table itself is missing.
                CreateSysTables(connection);
                string command = null;
                // Columns must hold at least one entry, because the statement text is built only
                // from it.
                foreach (var dataColumn in Columns)
                {
                    // The first column opens the statement and later ones are comma-separated. For
                    // Name, nvarchar, 50 with a key on table People, this yields "CREATE TABLE
                    // [people]([name] [nvarchar](50) CONSTRAINT [ConstPeople] PRIMARY KEY )".
                    if (command == null)
                        command = "CREATE TABLE " + QuoteName(TableName.ToLower()) + "(";
                    else
                        command += ",";
                    command += QuoteName(dataColumn.Value.ColumnName.ToLower()) + " " +
                                   QuoteName(dataColumn.Value.ColumnType);
                    // A size of zero or less omits the length, which suits types such as int or
                    // ntext.
                    if (dataColumn.Value.Size > 0)
                        command += "(" + dataColumn.Value.Size.ToString() + ")";
                    // The constraint name is "Const" plus the table name as set, without
                    // lower-casing.
                    if (dataColumn.Value.IsPrimaryKey)
                        command += string.Format(" CONSTRAINT {0} PRIMARY KEY ", QuoteName("Const" + _TableName));
                }
                command += ")";
                var sqlCommand = connection.CreateCommand();
                sqlCommand.CommandText = command;
                sqlCommand.ExecuteNonQuery();

                //Update orgsources
                command = "SELECT count(*) as rowscount FROM OrgSource WHERE SourceName = @sourceName";
                // The count matches SourceName against the table name, while the row inserted
                // below stores the sourcename argument; a row is added only when no match is
                // found.
                var countCommand = connection.CreateCommand();
                countCommand.CommandText = command;
                countCommand.Parameters.AddWithValue("@sourceName", _TableName);
                int rowsCount;
                var reader = countCommand.ExecuteReader();
                reader.Read();
                // COUNT(*) without grouping always returns exactly one int row, so Read and the
                // unboxing cast hold.
                rowsCount = (int)reader["rowscount"];
                reader.Close();

                if (rowsCount == 0)
                {
                    command = "INSERT INTO orgsource (sourceid, sourcename, factoryclass) VALUES " +
                    "    (@sourceid, @sourcename, @factoryclass)";
                    var insertCommand = connection.CreateCommand();
                    insertCommand.CommandText = command;
                    // Null arguments are stored as empty strings; the orgsource columns are
                    // fixed-length nchar, so the database pads stored values with spaces.
                    insertCommand.Parameters.AddWithValue("@sourceid", sourceid ?? "");
                    insertCommand.Parameters.AddWithValue("@sourcename", sourcename ?? "");
                    insertCommand.Parameters.AddWithValue("@factoryclass", factoryclass ?? "");
                    insertCommand.ExecuteNonQuery();
                }

                connection.Close();
            }

            else
            {
                // Existing columns come back with their database casing and are lowered for the
                // lookup, so only definitions with no existing column of the same name remain.
                var tableColumns = RetrieveTableColumns(this.TableName, connection);
                // A copy is filtered so that the configured Columns stay intact for later calls.
                IDictionary<string, DataColumn> columnslist = new Dictionary<string, DataColumn>(Columns);
                foreach (var data in tableColumns)
                {
                    columnslist.Remove(data.Name.ToLower(new CultureInfo(1033)));
                }
                // Nothing runs when every configured column already exists; existing columns are
                // never altered, resized or dropped, and added columns never get a primary key.
                if (columnslist.Count > 0)
                {
                    string command = null;
                    foreach (var dataColumn in columnslist)
                    {
                        // All missing columns share one statement, for example "ALTER TABLE
                        // [people]  ADD [age] [int],[city] [nvarchar](40)".
                        if (command == null)
                            command = "ALTER TABLE " + QuoteName(TableName.ToLower()) +"  ADD ";
                        else
                            command += ",";
                        command += QuoteName(dataColumn.Value.ColumnName.ToLower()) + " " +
                                       QuoteName(dataColumn.Value.ColumnType);
                        if (dataColumn.Value.Size > 0)
                            command += "(" + dataColumn.Value.Size.ToString() + ")";
                    }
                    var sqlCommand = connection.CreateCommand();
                    sqlCommand.CommandText = command;
                    sqlCommand.ExecuteNonQuery();

                    connection.Close();
                }
            }
        }


        /// <summary>
        /// Wraps a name in brackets and doubles any closing bracket, so "a]b" becomes "[a]]b]" and
        /// null becomes "[]".
        /// </summary>
        private static string QuoteName(string name)
        {
            return "[" + (name ?? "").Replace("]", "]]") + "]";
        }

        /// <summary>
        /// Creates whichever of UsedIDs, RemovedIDs, RelationshipDef, Relationship and orgsource
        /// the table list lacks; the list is read once before any CREATE, and the lower-cased names
        /// match those from GetTablesNames.
        /// </summary>
        private void CreateSysTables(SqlConnection connection)
        {
            var tableNames = GetTablesNames(connection);
            if (!tableNames.Contains("UsedIDs".ToLower(new CultureInfo(1033))))
            {
                string command = @"CREATE TABLE [UsedIDs](
	                                [SourceID] [int] IDENTITY(1,1) NOT NULL,
	                                [Auxiliary] [int] NULL
                                    ) ON [PRIMARY]";
                var sqlCommand = connection.CreateCommand();
                sqlCommand.CommandText = command;
                sqlCommand.ExecuteNonQuery();
            }
            if (!tableNames.Contains("RemovedIDs".ToLower(new CultureInfo(1033))))
            {
                string command = @"CREATE TABLE [RemovedIDs](
	                                [SourceID] [int] NULL
                                    ) ON [PRIMARY]";
                var sqlCommand = connection.CreateCommand();
                sqlCommand.CommandText = command;
                sqlCommand.ExecuteNonQuery();
            }
            if (!tableNames.Contains("RelationshipDef".ToLower(new CultureInfo(1033))))
            {
                string command = @"CREATE TABLE [RelationshipDef](
	                                [EndTypeID] [varchar](64) NULL,
	                                [IntOID] [int] NULL,
	                                [OriginTypeID] [varchar](64) NULL,
	                                [RelationID] [varchar](64) NULL,
	                                [RelationName] [text] NULL,
	                                [RelationshipType] [int] NULL
                                    ) ON [PRIMARY] TEXTIMAGE_ON [PRIMARY]";
                var sqlCommand = connection.CreateCommand();
                sqlCommand.CommandText = command;
                sqlCommand.ExecuteNonQuery();
            }
            if (!tableNames.Contains("Relationship".ToLower(new CultureInfo(1033))))
            {
                string command = @"CREATE TABLE [Relationship](
	                                [FirstIntID] [int] NOT NULL,
	                                [RelationshipType] [int] NOT NULL,
	                                [SecondIntID] [int] NOT NULL,
                                     CONSTRAINT [name] PRIMARY KEY CLUSTERED 
                                    (
	                                    [FirstIntID] ASC,
	                                    [SecondIntID] ASC,
	                                    [RelationshipType] ASC
                                    )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
                                    ) ON [PRIMARY]";
                var sqlCommand = connection.CreateCommand();
                sqlCommand.CommandText = command;
                sqlCommand.ExecuteNonQuery();
            }
            if (!tableNames.Contains("OrgSource".ToLower(new CultureInfo(1033))))
            {
                string command = @"CREATE TABLE [orgsource](
	                                [sourceid] [nchar](32) NOT NULL,
	                                [intoid] [int] IDENTITY(1,1) NOT NULL,
	                                [sourcename] [nchar](255) NULL,
	                                [factoryclass] [nchar](32) NULL,
                                 CONSTRAINT [constrorgsource] PRIMARY KEY CLUSTERED 
                                (
	                                [sourceid] ASC
                                )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
                                ) ON [PRIMARY]";
                var sqlCommand = connection.CreateCommand();
                sqlCommand.CommandText = command;
                sqlCommand.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Reads the table's identity increment, then builds one ColumnData per column from
        /// sp_columns; the connection is opened if needed and left open.
        /// </summary>
        private static List<ColumnData> RetrieveTableColumns(string tableName, DbConnection connection)
        {
            var columns = new List<ColumnData>();
            try{

            if (connection.State != System.Data.ConnectionState.Open)
                connection.Open();

            var command = connection.CreateCommand();
            command.CommandText =
                @"Select IDENT_INCR from (SELECT IDENT_INCR(TABLE_NAME) AS IDENT_INCR 
									FROM INFORMATION_SCHEMA.TABLES 
									WHERE TABLE_NAME=@tableName) IdentityData
                                where IdentityData.IDENT_INCR is not NULL";
            var tableNameParameter = command.CreateParameter();
            tableNameParameter.ParameterName = "@tableName";
            tableNameParameter.Value = tableName ?? "";
            command.Parameters.Add(tableNameParameter);
            // Stays zero when the table has no identity column, because IDENT_INCR is then NULL
            // and filtered out; only the first row is read.
            var identvalue = 0;
            var reader = command.ExecuteReader();
            foreach (var r in reader)
            {
                identvalue = (int)Convert.ChangeType((r as DbDataRecord)["IDENT_INCR"], typeof(int));
                break;
            }
            reader.Close();
            command.CommandText = "exec sp_Columns @tableName";
            reader = command.ExecuteReader();
            foreach (var r in reader)
            {
                var fieldRecord = r as DbDataRecord;
                var typeName = (string)fieldRecord["TYPE_NAME"];
                var identity = false;
                // sp_columns reports an identity column with a type such as "int identity", which
                // is split here into type "int" and the identity flag.
                if (typeName.IndexOf("identity") != -1)
                {
                    identity = true;
                    typeName = typeName.Replace("identity", "").Trim();
                }
                ColumnData col;
                // For nvarchar, LENGTH counts bytes at two per character, so a reported 100
                // becomes a length of 50; every column receives the same table-wide identity
                // increment.
                if (typeName.ToLower(new CultureInfo(1033)) == "nvarchar")
                    col = new ColumnData(fieldRecord["COLUMN_NAME"].ToString(),
                       typeName,
                       (int)fieldRecord["LENGTH"] / 2,
                       (bool)Convert.ChangeType(fieldRecord["NULLABLE"], typeof(bool)),
                       identity, identvalue);
                else
                    col = new ColumnData(fieldRecord["COLUMN_NAME"].ToString(),
                        typeName,
                        (int)fieldRecord["LENGTH"],
                        (bool)Convert.ChangeType(fieldRecord["NULLABLE"], typeof(bool)),
                        identity, identvalue);
                columns.Add(col);
            }
            reader.Close();
            }
            catch(Exception e)
            {
                // Any failure, including opening the connection, is rethrown with the table name
                // and the original error as the inner exception.
                throw new Exception(string.Format("Table with name '{0}'failed to read its columns",tableName),e);
            }
            return columns;
        }


 

        /// <summary>
        /// Lists user tables through sp_tables, opening the connection if needed and leaving it
        /// open for the caller.
        /// </summary>
        public static List<string> GetTablesNames(SqlConnection connection)
        {
            var tables = new List<string>();
            if (connection.State != System.Data.ConnectionState.Open)
                connection.Open();
            var command = connection.CreateCommand();
            command.CommandText = "exec sp_tables";
            var reader = command.ExecuteReader();


            while (reader.Read())
                if ((string)reader["TABLE_TYPE"] == "TABLE")
                {
                    string tableName = reader["TABLE_NAME"].ToString();
                    tables.Add(tableName.ToLower(new CultureInfo(1033)));
                }
            reader.Close();
            return tables;
        }
    }
}
