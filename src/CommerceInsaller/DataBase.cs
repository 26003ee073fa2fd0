/*
 * Holds the tables read from a source schema; GetTable finds one by exact, case-sensitive name
 * and, when create is true, appends a new empty one.
 */
using System.Collections.Generic;
using System.Data.Common;
using System.Data.OleDb;
using IDGenerator;

namespace CommerceInsaller
{
	class DataBase
	{
		public Table GetTable(string name, bool create)
		{
			foreach (Table t in Tables)
			{
				if (t.Name == name)
				{
					return t;
				}
			}
			if (create)
			{
				Table table = new Table() { Name = name };
				Tables.Add(table);
				return table;
			}
			return null;
		}
		public List<Table> Tables = new List<Table>();
	}
}
