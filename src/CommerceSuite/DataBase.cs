/*
 * Holds an in-memory description of database tables, their columns and primary keys. It builds SQL
 * Server CREATE TABLE and SELECT text from that description, and copies rows from any DbConnection
 * into a SQL Server table by bulk copy. Tables, columns and keys are reached through get-or-create
 * lookups that match names exactly and case-sensitively, so repeated calls with one name share one
 * object. CopyData reads with RetrieveDataScript and writes to a destination table of the same
 * bracketed name, which is the name CreateTableSQLScript uses.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data.Common;
using System.Data.OleDb;

namespace CommerceSuite
{
    /// <summary>
    /// Root of the model; tables stay in the order they were first requested.
    /// </summary>
    class DataBase
    {
        public List<Table> Tables = new List<Table>();
        /// <summary>
        /// Searches linearly with string ==, so 'Orders' and 'orders' become two tables. On a miss
        /// it appends and returns a new table only when create is true; otherwise it returns null.
        /// </summary>
        public Table GetTable(string name, bool create)
        {
            foreach (Table table in Tables)
            {
                if (table.Name == name)
                    return table;
            }
            if (create)
            {
                Table newTable = new Table();
                newTable.Name = name;
                this.Tables.Add(newTable);
                return newTable;
            }
            return null;
        }
    }

    class Table
    {
        public List<Column> Columns = new List<Column>();
        public List<PrimaryKey> PrimaryKeys = new List<PrimaryKey>();

        /// <summary>
        /// Builds the DDL column by column. For example, Id (int, IsPromaryKey) and Title
        /// (nvarchar, Length 40) in table T give 'CREATE TABLE [T]([Id] [int] NOT NULL, [Title]
        /// [nvarchar] (40) NULL', followed by the line break, any constraint and the closing
        /// parenthesis.
        /// </summary>
        public string CreateTableSQLScript
        {
            get
            {
                string result = "CREATE TABLE [" + this.Name + "](";
                int i = 0;
                foreach (Column column in this.Columns)
                {
                    // i counts the columns already written, so the separator goes before every
                    // column except the first.
                    if (i != 0)
                        result = result + ", ";
                    result = result + "[" + column.Name + "] [" + column.SqlDataType + "] ";
                    // A length is written only for varchar and nvarchar, and only when it is 1 to
                    // 49999; a length of 0, a negative length, or 50000 and above leaves the type
                    // without one.
                    if (column.SqlDataType == "varchar" || column.SqlDataType == "nvarchar")
                    {
                        if ((column.Length > 0) && (column.Length < 50000))
                            result = result + string.Format("({0})", column.Length) + " ";
                    }
                    // Nullability follows the column's own IsPromaryKey flag, not whether the
                    // column appears in PrimaryKeys.
                    if (column.IsPromaryKey)
                        result = result + "NOT NULL";
                    else
                        result = result + "NULL";
                    i++;
                }
                result = result + "\n\r";
                // Only the first entry of PrimaryKeys becomes the clustered constraint, with its
                // columns listed in PrimaryKey.Columns order; later keys are not written.
                if (this.PrimaryKeys.Count > 0)
                {
                    result = result + string.Format("CONSTRAINT [{0}] PRIMARY KEY CLUSTERED ", PrimaryKeys[0].Name);
                    result = result + "(";
                    i = 0;
                    foreach (Column column in this.PrimaryKeys[0].Columns)
                    {
                        if (i != 0)
                            result = result + ", ";
                        result = result + "[" + column.Name + "]";
                        i++;
                    }
                    result = result + ")";
                }
                // Closes the parenthesis opened right after the table name.
                result = result + ")";
                return result;
            }
        }

        public override string ToString()
        {
            return this.Name;
        }
        public string Name { get; set; }

        /// <summary>
        /// Opens sourceConnection if it is not open, loads every row of RetrieveDataScript, then
        /// bulk-copies the rows to the table of the same name. MSSQLConnection is cast with 'as',
        /// so anything other than a SqlConnection becomes null; it is not opened here.
        /// </summary>
        public void CopyData(DbConnection sourceConnection, DbConnection MSSQLConnection)
        {
            if (sourceConnection.State != System.Data.ConnectionState.Open)
                sourceConnection.Open();

            try
            {
                DbCommand cmd = sourceConnection.CreateCommand();
                cmd.CommandText = this.RetrieveDataScript;
                System.Data.DataTable dataTable = new System.Data.DataTable();
                // The whole result is loaded into memory before any write, so memory use grows
                // with the size of the source table.
                DbDataReader dataReader = cmd.ExecuteReader();
                dataTable.Load(dataReader);
                // The reader is closed before the bulk copy, while the source connection itself
                // stays open until after the write.
                dataReader.Close();

                using (SqlBulkCopy bulkCopy = new SqlBulkCopy(MSSQLConnection as SqlConnection))
                {
                    // No column mappings are set, so SqlBulkCopy matches columns by position, in
                    // the order of Columns.
                    bulkCopy.DestinationTableName = "[" + this.Name + "]";
                    try
                    {
                        // A failed bulk write is printed to the console and rethrown; like a failure
                        // while reading, it closes the source connection on its way to the caller.
                        bulkCopy.WriteToServer(dataTable);
                    }
                    catch (System.Exception exp)
                    {
                        Console.WriteLine(exp.Message);
                        throw;
                    }
                }
                // Closed here on success; on any failure the outer catch closes it instead.
                sourceConnection.Close();
            }
            catch (System.Exception)
            {
                // An error while closing is swallowed, so the original exception is the one
                // rethrown below.
                try
                {
                    sourceConnection.Close();
                }
                catch (System.Exception)
                {
                }
                throw;
            }
        }

        /// <summary>
        /// Joins the columns in list order, e.g. 'SELECT [Id],[Title] FROM [T]'. With no columns,
        /// result stays null and concatenation treats null as empty, so the text is just ' FROM
        /// [T]'.
        /// </summary>
        public string RetrieveDataScript
        {
            get
            {
                string result = null;
                foreach (Column column in this.Columns)
                {
                    if (result == null)
                        result = "SELECT ";
                    else
                        result = result + ",";
                    result = result + "[" + column.Name + "]";
                }

                // The table name is bracketed like the column names.
                result = result + " FROM [" + this.Name + "]";

                return result;
            }
        }

        /// <summary>
        /// Builds the same column list as RetrieveDataScript but appends name unbracketed and
        /// unchanged, so any quoting or schema prefix must already be in it; for example, 'dbo.T'
        /// gives 'SELECT [Id] FROM dbo.T'.
        /// </summary>
        public string GetRetrieveDataScriptFor(string name)
        {
            string result = null;
            foreach (Column column in this.Columns)
            {
                if (result == null)
                    result = "SELECT ";
                else
                    result = result + ",";
                result = result + "[" + column.Name + "]";
            }

            result = result + " FROM " + name;

            return result;
        }

        /// <summary>
        /// Uses the same get-or-create rule as GetTable; a created column has only Name set, with
        /// Length 0, no type and IsPromaryKey false.
        /// </summary>
        public Column GetColumn(string name, bool create)
        {
            foreach (Column column in this.Columns)
            {
                if (column.Name == name)
                    return column;
            }

            if (create)
            {
                Column newColumn = new Column();
                newColumn.Name = name;
                this.Columns.Add(newColumn);
                return newColumn;
            }
            return null;
        }

        /// <summary>
        /// Uses the same get-or-create rule; the order of PrimaryKeys matters because only the
        /// first key reaches the DDL.
        /// </summary>
        public PrimaryKey GetPrimaryKey(string name, bool create)
        {
            foreach (PrimaryKey primaryKey in this.PrimaryKeys)
            {
                if (primaryKey.Name == name)
                    return primaryKey;
            }

            if (create)
            {
                PrimaryKey newPrimaryKey = new PrimaryKey();
                newPrimaryKey.Name = name;
                this.PrimaryKeys.Add(newPrimaryKey);
                return newPrimaryKey;
            }
            return null;
        }
    }

    class Column
    {
        /// <summary>
        /// This is the type text written into the DDL. The DataType setter overwrites it with its
        /// own value, so setting DataType after SqlDataType discards the earlier text.
        /// </summary>
        public string SqlDataType;
        private string _DataType;

        public override string ToString()
        {
            return this.Name;
        }

        public string Name { get; set; }
        public string DataType
        {
            get { return this._DataType; }
            set 
            {
                this._DataType = value;
                this.SqlDataType = _DataType;
            }
        }

        /// <summary>
        /// Maps an OLE DB type to a SQL Server type name, checking the cases in order. For WChar, a
        /// length over 50000 gives text, 1 to 50000 gives varchar and 0 gives text, so 60000
        /// becomes text and 255 becomes varchar. A negative length, or any type not listed, falls
        /// through to null.
        /// </summary>
        private string GetSqlDataType(OleDbType dataType)
        {
            if (dataType == OleDbType.Integer)
                return "int";

            if ((dataType == OleDbType.WChar) && (this.Length > 50000))
                return "text";

            if ((dataType == OleDbType.WChar) && (this.Length > 0))
                return "varchar";

            if ((dataType == OleDbType.WChar) && (this.Length == 0))
                return "text";

            if ((dataType == OleDbType.Char) && (this.Length > 0))
                return "varchar";

            if ((dataType == OleDbType.Char) && (this.Length == 0))
                return "text";

            if (dataType == OleDbType.Date)
                return "date";

            if (dataType == OleDbType.Binary)
                return "bit";

            if (dataType == OleDbType.Double)
                return "float";

            if (dataType == OleDbType.DBTimeStamp)
                return "date";

            return null;
        }

        public bool IsPromaryKey { get; set; }
        /// <summary>
        /// Read by the DDL for varchar and nvarchar and by GetSqlDataType; in the DDL a length of 0
        /// means no length is written.
        /// </summary>
        public int Length { get; set; }
    }

    /// <summary>
    /// A named key; its Columns list sets the order of the columns in the CONSTRAINT clause.
    /// </summary>
    class PrimaryKey
    {
        public List<Column> Columns = new List<Column>();

        public override string ToString()
        {
            return this.Name;
        }

        public string Name { get; set; }

    }
}
