using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace PRESISTENTCOMLib
{
    /// <summary>
    /// Finds classes by their COM class id, since Mono has no COM activation.
    /// </summary>
    internal static class ComClass
    {
        /// <summary>
        /// The class id: the type's [Guid], else (Mono gives an empty GUID for a type without one)
        /// a GUID made from the full type name.
        /// </summary>
        public static Guid ID(Type type)
        {
            if (type.GUID != Guid.Empty)
                return type.GUID;
            using (var md5 = MD5.Create())
                return new Guid(md5.ComputeHash(Encoding.UTF8.GetBytes(type.FullName)));
        }

        /// <summary>The first class of the loaded assemblies that matches.</summary>
        public static Type Find(Predicate<Type> match)
        {
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types;
                }
                catch (Exception)
                {
                    continue;
                }
                foreach (var type in types)
                {
                    try
                    {
                        if (type != null && type.IsClass && !type.IsAbstract && match(type))
                            return type;
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            return null;
        }

        /// <summary>The class of the loaded assemblies whose class id (ID) is the given one.</summary>
        public static Type Find(Guid clsid)
        {
            return Find(type => ID(type) == clsid);
        }
    }

    /// <summary>
    /// An object that a set collection (PsetItemColForLoad) can hold.
    /// </summary>
    [ComVisible(true)]
    [Guid("6C1B0C11-3E0F-4A51-8E0A-5E4E2F6D9A01")]
    public interface IPSetObject
    {
    }

    /// <summary>
    /// Gives the statement that writes the object's properties; [TABLENAME] stands for its table.
    /// commandType 1 inserts, 2 updates (the caller adds the WHERE clause).
    /// </summary>
    [ComVisible(true)]
    [Guid("6C1B0C11-3E0F-4A51-8E0A-5E4E2F6D9A02")]
    public interface IPersistPropSet
    {
        string GetSqlCommand(int commandType, string dataBaseType);
    }

    /// <summary>
    /// A collection of loaded objects; Item is 1-based and gives null out of range.
    /// </summary>
    [ComVisible(true)]
    [Guid("6C1B0C11-3E0F-4A51-8E0A-5E4E2F6D9A03")]
    [ClassInterface(ClassInterfaceType.None)]
    public class PsetItemColForLoad : IPsetItemCol
    {
        private List<ISharePersistObj> Items = new List<ISharePersistObj>();

        public void AddItem(IPSetObject item)
        {
            Items.Add(item as ISharePersistObj);
        }

        public ISharePersistObj Item(int index)
        {
            return index >= 1 && index <= Items.Count ? Items[index - 1] : null;
        }

        public int Count()
        {
            return Items.Count;
        }
    }

    /// <summary>
    /// Opens a logical database: its connection string is the value ConnectionString of
    /// HKEY_CURRENT_USER\SOFTWARE\ZaldavexSoftware\Commerce\Database\name in the application registry.
    /// </summary>
    [ComVisible(true)]
    [Guid("4F7095C6-C534-482D-A8CE-B62FE9B96814")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public class DBmanipulator
    {
        public object Open(string name)
        {
            var key = CommerceSuite.AppRegistry.OpenSubKey(@"HKEY_CURRENT_USER\SOFTWARE\ZaldavexSoftware\Commerce\Database\" + name);
            var connectionString = key == null ? null : key.GetValue("ConnectionString") as string;
            if (string.IsNullOrWhiteSpace(connectionString))
                return null;
            return new IDGenerator.ConnectionData() { ConnectionString = connectionString };
        }
    }

    /// <summary>
    /// A column of a persistent object's table besides IntOID and Name.
    /// </summary>
    public class PersistentColumn
    {
        public string Name;
        public string SqlType;
        public int Size;

        public PersistentColumn(string name, string sqlType, int size = 0)
        {
            Name = name;
            SqlType = sqlType;
            Size = size;
        }
    }

    /// <summary>
    /// The common part of the product's persistent objects: one row of a table in a logical
    /// database, keyed by IntOID (an id from UniqueIDGenerator.NextID).
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public abstract class PersistentObject : ISharePersistObj, IPSetObject, IPersistPropSet
    {
        private static HashSet<string> CheckedTables = new HashSet<string>();
        protected Dictionary<string, object> Values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        /// <summary>The logical database (a key under ...\Commerce\Database).</summary>
        protected internal abstract string DataBaseName { get; }
        protected internal abstract string TableName { get; }
        protected internal abstract PersistentColumn[] Columns { get; }

        public int IntOID { get; protected set; }

        public virtual string Name
        {
            get { return GetString("Name"); }
            set { Values["Name"] = value; }
        }

        protected string GetString(string column)
        {
            object value;
            return Values.TryGetValue(column, out value) && value != null && value != DBNull.Value ? value.ToString().TrimEnd() : null;
        }

        protected int GetInt(string column)
        {
            object value;
            return Values.TryGetValue(column, out value) && value != null && value != DBNull.Value ? Convert.ToInt32(value) : 0;
        }

        protected Guid GetGuid(string column)
        {
            var value = GetString(column);
            return string.IsNullOrEmpty(value) ? Guid.Empty : new Guid(value);
        }

        protected void SetValue(string column, object value)
        {
            Values[column] = value;
        }

        /// <summary>The connection string of the object's logical database, as it is stored.</summary>
        public string ConnectionString
        {
            get
            {
                var connectionData = new DBmanipulator().Open(DataBaseName) as IDGenerator.IConnectionData;
                if (connectionData == null)
                    throw new Exception(string.Format("The database '{0}' is not registered", DataBaseName));
                return connectionData.ConnectionString;
            }
        }

        /// <summary>A generator on the object's database whose table exists with all its columns.</summary>
        protected internal virtual IDGenerator.UniqueIDGenerator OpenDataBase()
        {
            var connectionString = ConnectionString;
            var generator = new IDGenerator.UniqueIDGenerator();
            generator.SetDataBaseConnection(connectionString);
            // Opened first: a database that can't be reached gives its SqlException (not the closed
            // connection of the table check) and leaves its tables to be checked again.
            var connection = generator.Connection;
            lock (CheckedTables)
            {
                if (CheckedTables.Add(IDGenerator.UniqueIDGenerator.GetConnectionString(connectionString).ToLower() + "|" + TableName.ToLower()))
                {
                    var table = new IDGenerator.Table();
                    table.TableName = TableName;
                    table.ConnectionData = new IDGenerator.ConnectionData() { ConnectionString = connectionString };
                    table.AddColumn("IntOID", "int", 0, true);
                    table.AddColumn("Name", "nvarchar", 255, false);
                    foreach (var column in Columns)
                        table.AddColumn(column.Name, column.SqlType, column.Size, false);
                    var classID = ComClass.ID(GetType()).ToString("N");
                    table.UpDate(classID, TableName, classID);
                }
            }
            return generator;
        }

        private IEnumerable<string> ColumnNames
        {
            get { return new[] { "Name" }.Concat(Columns.Select(column => column.Name)); }
        }

        private object ParameterValue(string column)
        {
            object value;
            if (!Values.TryGetValue(column, out value) || value == null)
                return DBNull.Value;
            return value is Guid ? ((Guid)value).ToString("N") : value;
        }

        /// <summary>
        /// Writes the object: a new one gets an id and its row, a stored one its values. While a
        /// TransactionManager transaction is active the row of a new object is queued and a stored
        /// object is enlisted, both written at Commit.
        /// </summary>
        public virtual void Update()
        {
            var generator = OpenDataBase();
            bool isNew = IntOID == 0;
            if (isNew)
                IntOID = generator.NextID;
            if (IDGenerator.TransactionManager.TransactionActive)
            {
                var connectionString = IDGenerator.UniqueIDGenerator.GetConnectionString(ConnectionString);
                if (isNew)
                {
                    IDGenerator.TransactionManager.AddCommandText(connectionString,
                        GetSqlCommand(1, "MSSQL").Replace("[TABLENAME]", "[" + TableName + "]"), IntOID, IDGenerator.SQLCommandType.InsertObject);
                    return;
                }
                lock (IDGenerator.TransactionManager.EnlistedObjects)
                {
                    Dictionary<string, Dictionary<int, IPersistPropSet>> tables;
                    if (!IDGenerator.TransactionManager.EnlistedObjects.TryGetValue(connectionString, out tables))
                        IDGenerator.TransactionManager.EnlistedObjects[connectionString] = tables = new Dictionary<string, Dictionary<int, IPersistPropSet>>();
                    Dictionary<int, IPersistPropSet> objects;
                    if (!tables.TryGetValue(TableName, out objects))
                        tables[TableName] = objects = new Dictionary<int, IPersistPropSet>();
                    objects[IntOID] = this;
                }
                return;
            }
            var command = generator.Connection.CreateCommand();
            var names = ColumnNames.ToList();
            if (isNew)
                command.CommandText = string.Format("INSERT INTO [{0}] ([IntOID], {1}) VALUES (@IntOID, {2})", TableName,
                    string.Join(", ", names.Select(name => "[" + name + "]")), string.Join(", ", names.Select(name => "@" + name)));
            else
                command.CommandText = string.Format("UPDATE [{0}] SET {1} WHERE [IntOID] = @IntOID", TableName,
                    string.Join(", ", names.Select(name => "[" + name + "] = @" + name)));
            command.Parameters.AddWithValue("@IntOID", IntOID);
            foreach (var name in names)
                command.Parameters.AddWithValue("@" + name, ParameterValue(name));
            lock (command.Connection)
                command.ExecuteNonQuery();
        }

        /// <summary>Reads the stored values again.</summary>
        public virtual void Refresh()
        {
            if (IntOID != 0)
                Select(() => this, "WHERE [IntOID] = @IntOID", command => command.Parameters.AddWithValue("@IntOID", IntOID));
        }

        /// <summary>The objects of the rows of the prototype's table that the condition selects, in id order.</summary>
        internal static List<PersistentObject> Select(Func<PersistentObject> create, string condition, Action<SqlCommand> addParameters)
        {
            var objects = new List<PersistentObject>();
            var prototype = create();
            var generator = prototype.OpenDataBase();
            var command = generator.Connection.CreateCommand();
            command.CommandText = string.Format("SELECT * FROM [{0}] {1} ORDER BY [IntOID]", prototype.TableName, condition);
            if (addParameters != null)
                addParameters(command);
            lock (command.Connection)
                using (var reader = command.ExecuteReader())
                    while (reader.Read())
                    {
                        var item = create();
                        item.Load(reader);
                        objects.Add(item);
                    }
            return objects;
        }

        internal void Load(System.Data.IDataRecord record)
        {
            for (int i = 0; i < record.FieldCount; i++)
            {
                if (string.Equals(record.GetName(i), "IntOID", StringComparison.OrdinalIgnoreCase))
                    IntOID = Convert.ToInt32(record.GetValue(i));
                else
                    Values[record.GetName(i)] = record.IsDBNull(i) ? null : record.GetValue(i);
            }
        }

        private static string Literal(object value)
        {
            if (value == DBNull.Value)
                return "NULL";
            if (value is string)
                return "N'" + ((string)value).Replace("'", "''") + "'";
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        public string GetSqlCommand(int commandType, string dataBaseType)
        {
            var names = ColumnNames.ToList();
            if (commandType == 1)
                return string.Format("INSERT INTO [TABLENAME] ([IntOID], {0}) VALUES ({1}, {2})",
                    string.Join(", ", names.Select(name => "[" + name + "]")), IntOID,
                    string.Join(", ", names.Select(name => Literal(ParameterValue(name)))));
            return "UPDATE [TABLENAME] SET " + string.Join(", ", names.Select(name => "[" + name + "] = " + Literal(ParameterValue(name))));
        }
    }

    /// <summary>
    /// The factory of a persistent class: an IPersistentSet over its table.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public class PersistentSet<T> : IPersistentSet where T : PersistentObject, new()
    {
        public IPsetItemCol GetPsetItemCol()
        {
            return StrSeek("");
        }

        /// <summary>The objects whose rows match the given text (a WHERE clause), in id order.</summary>
        public IPsetItemCol StrSeek(string pQuery)
        {
            var items = new PsetItemColForLoad();
            foreach (var item in PersistentObject.Select(() => new T(), pQuery, null))
                items.AddItem(item);
            return items;
        }
    }
}
