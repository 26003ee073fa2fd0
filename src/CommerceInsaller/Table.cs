/*
 * Describes one source table and moves its rows. CreateTableSQLScript and RetrieveDataScript both
 * walk Columns in the same order, so SqlBulkCopy's default by-position mapping lines up source and
 * destination columns. CopyData reads the rows, rewrites IDs through a map shared by all tables,
 * and bulk-writes them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Linq;

using System.Data.SqlClient;
using IDGenerator;

namespace CommerceInsaller
{
	class Table
	{
		public string Name { get; set; }
		public List<Column> Columns = new List<Column>();
		public List<PrimaryKey> PrimaryKeys = new List<PrimaryKey>();

		/// <summary>
		/// Example: table T with IntOID (int, key) and Name (varchar, Length 40) and key PK1 gives
		/// CREATE TABLE [T]([IntOID] [int] NOT NULL, [Name] [varchar] (40) NULL, a line break, then
		/// CONSTRAINT [PK1] PRIMARY KEY CLUSTERED ([IntOID])); only the first primary key is
		/// emitted.
		/// </summary>
		public string CreateTableSQLScript
		{
			get
			{
				string result = "CREATE TABLE [" + Name + "](";
				int i = 0;
				foreach (var item in Columns)
				{
					if (i != 0)
					{
						result += ", ";
					}
					result += "[" + item.Name + "] [" + item.SqlDataType + "] ";

					if (item.SqlDataType == "varchar" || item.SqlDataType == "nvarchar")
					{
						// A size is written only for lengths 1 to 49999.
						if (item.Length > 0 && item.Length < 50000)
						{
							result += string.Format("({0}) ", item.Length);
						}
					}
					if (item.IsPromaryKey)
					{
						result += "NOT NULL";
					}
					else
					{
						result += "NULL";
					}
					i++;
				}

				result += "\n\r";
				if (PrimaryKeys.Count > 0)
				{
					result += string.Format("CONSTRAINT [{0}] PRIMARY KEY CLUSTERED ", PrimaryKeys[0].Name);
					result += "(";
					i = 0;
					foreach (var item in PrimaryKeys[0].Columns)
					{
						if (i != 0)
						{
							result += ", ";
						}
						result += "[" + item.Name + "]";
						i++;
					}
					result += ")";
				}
				result += ")";
				return result;
			}
		}
		/// <summary>
		/// Static, so it maps old IntOID values to new IDs across every table and call; an old ID
		/// seen twice keeps only its latest new ID.
		/// </summary>
		static Dictionary<int, int> idsMap = new Dictionary<int, int>();

		public override string ToString()
		{
			return Name;
		}

		public void CopyData(System.Data.Common.DbConnection MSAccessConnection, System.Data.Common.DbConnection MSSQLConnection, bool reltable, UniqueIDGenerator IDGenerator)
		{
			if (MSAccessConnection.State != ConnectionState.Open)
			{
				MSAccessConnection.Open();
			}
			try
			{
				var MSAccessCommand = MSAccessConnection.CreateCommand();
				MSAccessCommand.CommandText = RetrieveDataScript;
				DataTable dt = new DataTable();
				DbDataReader dr = MSAccessCommand.ExecuteReader();
				// Fill the DataTable.
				dt.Load(dr);
				dr.Close();
				
				
				// Relation rows need each firstintid and secondintid already in the map; an ID
				// never seen throws KeyNotFoundException and aborts the copy.
				if (reltable)
				{
					
					foreach (DataRow item in dt.Rows)
					{
						item["firstintid"] = idsMap[(Int32)item["firstintid"]];
						item["secondintid"] = idsMap[(Int32)item["secondintid"]];
					}
					
				}
				else
				{
					foreach (DataRow item in dt.Rows)
					{
						// Each row gets the generator's next ID, recorded under its old IntOID
						// before the row is updated.
						idsMap[(Int32)item["IntOID"]] = IDGenerator.NextID;
						item["IntOID"] = idsMap[(Int32)item["IntOID"]];
					}

				}

				using (SqlBulkCopy bulkCopy =
						  new SqlBulkCopy(MSSQLConnection as SqlConnection))
				{
					bulkCopy.DestinationTableName = Name;
					try
					{
						// Write from the source to the destination.
						bulkCopy.WriteToServer(dt);
					}
					catch (Exception ex)
					{
						// Bulk copy errors are written to the console and passed on, so a failed copy
						// fails the migration.
						Console.WriteLine(ex.Message);
						throw;
					}
				}
				// The Access connection is closed after each table and reopened at the top of the
				// next call.
				MSAccessConnection.Close();
			}
			catch (Exception ex)
			{
				try
				{
					MSAccessConnection.Close();
				}
				catch (Exception _ex)
				{

				}
				throw;
			}
		}

		/// <summary>
		/// Example: columns A and B of table T give SELECT [A],[B] FROM T; the table name is not
		/// bracketed.
		/// </summary>
		public string RetrieveDataScript
		{
			get
			{
				string result = null;
				foreach (Column c in Columns)
				{
					if (result == null)
					{
						result = "SELECT ";
					}
					else
					{
						result += ",";
					}
					result = result + "[" + c.Name + "]";
				}

				result = result + " FROM " + Name;
				return result;
			}
		}

		/// <summary>
		/// Finds a column by exact, case-sensitive name, optionally appending a new one;
		/// GetPrimaryKey follows the same pattern.
		/// </summary>
		public Column GetColumn(string name, bool create)
		{
			foreach (Column c in Columns)
			{
				if (c.Name == name)
				{
					return c;
				}
			}
			if (create)
			{
				Column column = new Column { Name = name };
				Columns.Add(column);
				return column;
			}
			return null;
		}
		public PrimaryKey GetPrimaryKey(string name, bool create)
		{

			foreach (PrimaryKey c in PrimaryKeys)
			{
				if (c.Name == name)
				{
					return c;
				}
			}
			if (create)
			{
				PrimaryKey Key = new PrimaryKey { Name = name };
				PrimaryKeys.Add(Key);
				return Key;
			}
			return null;
		}

	}
}
