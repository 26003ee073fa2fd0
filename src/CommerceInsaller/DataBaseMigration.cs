/*
 * Copies four tables from an Access file into a SQL Server database. It first reads the Access
 * schema into DataBase, Table, Column and PrimaryKey objects. For each table it then runs the
 * generated CREATE TABLE script and bulk-copies the rows. Three tables get fresh IDs from a
 * UniqueIDGenerator, which records the old-to-new mapping. The fourth is copied last and has its
 * references rewritten through that mapping, so the copy order matters.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Linq;

using System.Data.SqlClient;
using IDGenerator;

namespace CommerceInsaller
{
public	class DataBaseMigration
	{
		/// <summary>
		/// Copies four Access tables into SQL Server with new IDs. It does nothing if
		/// invoicedialoginfo already exists there; a failure is passed on to the caller.
		/// </summary>
		public static void TransferDataBase(string accessFileName, string sqlServerconnectionString)
		{
			SqlConnection mssqlConnection = null;
			SqlCommand mssqlCommand = null;
			UniqueIDGenerator IDGenerator = new UniqueIDGenerator();
			// The generator works against the destination database, addressed with a sqlnet;
			// prefix ahead of the plain connection string.
			IDGenerator.SetDataBaseConnection("sqlnet;" + sqlServerconnectionString);
			mssqlConnection = new System.Data.SqlClient.SqlConnection(sqlServerconnectionString);
			mssqlConnection.Open();
			mssqlCommand = mssqlConnection.CreateCommand();

			// An existing invoicedialoginfo table counts as a finished migration, so a second call
			// returns at once without opening the Access file.
			mssqlCommand.CommandText = "SELECT count(*)  FROM sys.tables  where name = N'invoicedialoginfo'";
			var result = mssqlCommand.ExecuteScalar();
			if ((result is int) && ((int)result ==1))
			{
				mssqlConnection.Close();
				return;
			}

			var MSAccessConnection = new System.Data.OleDb.OleDbConnection();

			MSAccessConnection.ConnectionString = string.Format("Provider =Microsoft.Jet.OLEDB.4.0;Data Source={0}", accessFileName);

			MSAccessConnection.Open();
			var MSAccessCommand = MSAccessConnection.CreateCommand();
			MSAccessCommand.CommandText = "SELECT Max([SourceID]) AS SourceID FROM UsedIDs";
			// MAX over an empty UsedIDs table returns DBNull, which counts as 0.
			Int32 maxValue = MSAccessCommand.ExecuteScalar() as Int32? ?? 0;
			maxValue = maxValue + 1;
			string UsedidScript = String.Format(@"CREATE TABLE [dbo].[UsedIDs](
	[SourceID] [int] IDENTITY({0},1) NOT NULL,
	[Auxiliary] [int] NULL)", maxValue);

			DataTable tables = MSAccessConnection.GetSchema("Tables");
			DataTable Columns = MSAccessConnection.GetSchema("Columns");
			DataTable indexes = MSAccessConnection.GetSchema("Indexes");

			DataBase accessDataBase = new DataBase();
			foreach (var item in tables.Rows)
			{
			}
			// Builds the schema model: each Columns row finds or adds its table and column, and
			// Length is assigned before DataType because the DataType setter derives the SQL type
			// from Length.
			foreach (DataRow item in Columns.Rows)
			{
				OleDbType dataType = (OleDbType)item["DATA_TYPE"];
				Console.WriteLine("COLUMN_NAME :" + item["COLUMN_NAME"].ToString() + " ,  DATA_TYPE :" + dataType.ToString() + " ,  TABLE_NAME :" + item["TABLE_NAME"].ToString());

				Column c = accessDataBase.GetTable(item["TABLE_NAME"] as string, true).GetColumn(item["COLUMN_NAME"] as string, true);
				if (!(item["CHARACTER_OCTET_LENGTH"] is DBNull))
				{
					// The schema holds the length as a boxed long, so it is unboxed as Int64
					// before narrowing to Int32.
					c.Length = (Int32)(Int64)item["CHARACTER_OCTET_LENGTH"];
				}
				c.DataType = dataType;
			}
			// Each primary-key index row names one column: that column is marked NOT NULL and
			// appended to the key named by INDEX_NAME, so a multi-column key collects its columns
			// in row order.
			foreach (DataRow item in indexes.Rows)
			{
				if (!(item["PRIMARY_KEY"] is DBNull) && (bool)item["PRIMARY_KEY"])
				{
					accessDataBase.GetTable(item["TABLE_NAME"] as string, true).GetColumn(item["COLUMN_NAME"] as string, true).IsPromaryKey = true;
					accessDataBase.GetTable(item["TABLE_NAME"] as string, true).GetPrimaryKey(item["INDEX_NAME"] as string, true).Columns.Add(accessDataBase.GetTable(item["TABLE_NAME"] as string, true).GetColumn(item["COLUMN_NAME"] as string, true));
				}

			}
			try
			{

				// A table name that differs only in case from another throws a duplicate key
				// error; a missing table throws KeyNotFound, which the catch passes on.
				var tablesDictionary = accessDataBase.Tables.ToDictionary(x => x.Name.ToLower());

				// Lookups use lower-case names, so a table named Series or SERIES in Access
				// matches either way.
				var KeyTable = tablesDictionary["series"];

				var invoicenumberingseriestable = tablesDictionary["taxdocseries"];

				var invoicedialoginfoTable = tablesDictionary["invoicedialoginfo"];
				var salesgeninfotable= tablesDictionary["salesgeninfo"];
				//create table in mssql server
				mssqlCommand.CommandText = salesgeninfotable.CreateTableSQLScript;
				mssqlCommand.ExecuteNonQuery();
				salesgeninfotable.CopyData(MSAccessConnection, mssqlConnection,false,IDGenerator);

				mssqlCommand.CommandText = invoicedialoginfoTable.CreateTableSQLScript;
				mssqlCommand.ExecuteNonQuery();
				invoicedialoginfoTable.CopyData(MSAccessConnection, mssqlConnection, false, IDGenerator);

				mssqlCommand.CommandText = KeyTable.CreateTableSQLScript;
				mssqlCommand.ExecuteNonQuery();
				KeyTable.CopyData(MSAccessConnection, mssqlConnection,false, IDGenerator);

				mssqlCommand.CommandText = invoicenumberingseriestable.CreateTableSQLScript;
				mssqlCommand.ExecuteNonQuery();
				invoicenumberingseriestable.CopyData(MSAccessConnection, mssqlConnection,true, IDGenerator);


				mssqlConnection.Close();

			}
			catch ( Exception ex)
			{
				// Both connections are closed before the exception is rethrown unchanged to the
				// caller.
				mssqlConnection.Close();
				MSAccessConnection.Close();
				throw;
			}
			

			MSAccessConnection.Close();

		}
	}
}
