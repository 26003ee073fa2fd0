using System.Data.OleDb;

namespace CommerceInsaller
{
	/// <summary>
	/// A column's OLE DB type mapped to a SQL Server type name.
	/// </summary>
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
			set
			{
				_DataType = value;
				SqlDataType = GetSqlDataType(_DataType);

			}
		}
		/// <summary>
		/// Returns null for unmapped types, which produces "[]" in the CREATE script. WChar and
		/// Char longer than 0 become varchar, WChar over 50000 becomes text, and length 0 becomes
		/// text.
		/// </summary>
		string GetSqlDataType(OleDbType _DataType)
		{
			if(_DataType == OleDbType.Integer)
			{
				return "int";
			}
			else if (_DataType == OleDbType.WChar && Length > 50000)
			{
				return "text";
			}
			else if (_DataType == OleDbType.WChar && Length > 0)
			{
				return "varchar";
			}
			else if (_DataType == OleDbType.WChar && Length == 0)
			{
				return "text";
			}
			else if (_DataType == OleDbType.Char && Length > 0)
			{
				return "varchar";
			}
			else if (_DataType == OleDbType.Char && Length == 0)
			{
				return "text";
			}
			else if (_DataType == OleDbType.Date)
			{
				return "datetime2";
			}
			else if (_DataType == OleDbType.Binary)
			{
				return "image";
			}
			else if (_DataType == OleDbType.Double)
			{
				return "float";
			}
			else if (_DataType == OleDbType.DBTimeStamp)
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
