/*
 * A named primary key and its columns in key order.
 */
using System.Collections.Generic;

namespace CommerceInsaller
{
	class PrimaryKey
	{
		public override string ToString()
		{
			return Name;
		}
		public string Name { get; set; }
		public List<Column> Columns = new List<Column>();
		 
	}
}
