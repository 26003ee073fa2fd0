/*
 * Models one source column (its name, OLE DB type, length and primary-key flag) and derives the
 * SQL Server type name that the table's CREATE TABLE script uses.
 */
using System.Data.OleDb;

namespace CommerceInsaller
{
	class Column
	{
		public string SqlDataType;
		public override string ToString()
		{
			return Name;
		}
		public string Name { get; set; }
		OleDbType _DataType;
		public OleDbType DataType
		{
			get { return _DataType; }
			// SqlDataType is computed only here, from the current Length, so Length must be set
			// before DataType; setting Length later leaves the type unchanged.
			set
			{
				_DataType = value;
				SqlDataType = GetSqlDataType(_DataType);

			}
		}
		/// <summary>
		/// Checks run in order: a WChar of length 60000 gives text, of 40 gives varchar, of 0 gives
		/// text; a type not listed gives null.
		/// </summary>
		string GetSqlDataType(OleDbType dataType)
		{
			if(dataType == OleDbType.Integer)
			{
				return "int";
			}
			else if (dataType == OleDbType.WChar && Length > 50000)
			{
				return "text";
			}
			else if (dataType == OleDbType.WChar && Length > 0)
			{
				return "varchar";
			}
			else if (dataType == OleDbType.WChar && Length == 0)
			{
				return "text";
			}
			else if (dataType == OleDbType.Char && Length > 0)
			{
				return "varchar";
			}
			else if (dataType == OleDbType.Char && Length == 0)
			{
				return "text";
			}
			else if (dataType == OleDbType.Date)
			{
				return "datetime2";
			}
			else if (dataType == OleDbType.Binary)
			{
				return "image";
			}
			else if (dataType == OleDbType.Double)
			{
				return "float";
			}
			else if (dataType == OleDbType.DBTimeStamp)
			{
				return "datetime2";
			}
			else
				return null;
		}

		public bool IsPromaryKey { get; set; }
		public int Length { get; set; }
	}
}
