/*
 * Loads every row of a data reader into a DataTable when constructed and closes the reader.
 * Callers then step through the rows with MoveNext and read fields by trimmed, case-insensitive
 * name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Data;

namespace IDGenerator
{
    public class Recordset : IRecordset
    {
        IEnumerator RowsEnum;
        Dictionary<string, int> ColumnsDictionary = new Dictionary<string, int>();
        DataTable DataTable = new DataTable();

        public Recordset(IDataReader dataReader)
        {            
            DataTable.Load(dataReader);
            RowsEnum = DataTable.Rows.GetEnumerator();
            dataReader.Close();
            ColumnsDictionary.Clear();
            foreach (DataColumn column in DataTable.Columns)
            {
                // Keys use the same trimming and fixed culture as GetValue, so " Id " and "ID"
                // find one column; if two columns share a key, the later index wins.
                string columnName = column.ColumnName.Trim().ToLower(new CultureInfo(1033));
                ColumnsDictionary[columnName] = DataTable.Columns.IndexOf(column);
            }
        }

        public void Close()
        {
        }

        public bool MoveNext()
        {
            return RowsEnum.MoveNext();
        }

        public object GetValue(string fieldName)
        {
            fieldName = fieldName.Trim().ToLower(new CultureInfo(1033));
            object value = null;
            // An unknown field name, or a read with no current row, is caught and yields null.
            try
            {
                value = (RowsEnum.Current as DataRow)[ColumnsDictionary[fieldName]];
                if (value is string && fieldName == "name")
                    value = (value as string).TrimEnd(new char[] {});
            }
            catch (Exception e)
            {
            }
            return value;
        }
    }
}
