/*
 * Gives a persistent object an ordered list of child components, kept as link rows in a
 * compoundcomponents table of the object's own database. OpenDataBase makes sure, once per
 * database per process, that the link table exists before anything reads or writes it.
 * GetCollection loads the children lazily: ReadComponents fetches the linked objects from every
 * registered component table, keyed by IntOID, and a second query on the link table puts them in
 * row order. Add writes a link, either at once or queued into the active transaction, and appends
 * the child to the cached list. Refresh drops that cache so the next GetCollection reads it again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using PRESISTENTCOMLib;

namespace COMPOSITEINTRFLib
{
    /// <summary>
    /// A persistent object with child components. A child is a row (firstintid = the parent's
    /// IntOID, secondintid = the child's) of the table compoundcomponents of the same database; the
    /// children come in row order and are found in the tables that orgsource registers (its
    /// factoryclass is the class id of the objects of that table).
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public abstract class PersistentComponent : PersistentObject, IComponent
    {
        /// <summary>
        /// Lowercased connection strings whose link table has already been checked in this process;
        /// shared by all instances and guarded by a lock on the set itself.
        /// </summary>
        private static HashSet<string> CheckedDataBases = new HashSet<string>();
        /// <summary>
        /// Class id (lowercased "N" text) to its component type, shared by all instances; a null
        /// type is stored too, so a class id with no matching type is looked up only once.
        /// </summary>
        private static Dictionary<string, Type> ComponentClasses = new Dictionary<string, Type>();
        /// <summary>
        /// Null until GetCollection first runs; for an unsaved parent it holds only the children
        /// given to Add.
        /// </summary>
        private List<IComponent> Children;

        /// <summary>The object's database, with the table compoundcomponents.</summary>
        protected internal override IDGenerator.UniqueIDGenerator OpenDataBase()
        {
            var generator = base.OpenDataBase();
            var connectionString = ConnectionString;
            lock (CheckedDataBases)
            {
                // Add returns false for a key already present, so the table update below runs once
                // per database; the normalized and lowercased string makes connection strings that
                // differ only in case count as one.
                if (CheckedDataBases.Add(IDGenerator.UniqueIDGenerator.GetConnectionString(connectionString).ToLower()))
                {
                    var table = new IDGenerator.Table();
                    table.TableName = "compoundcomponents";
                    table.ConnectionData = new IDGenerator.ConnectionData() { ConnectionString = connectionString };
                    table.AddColumn("firstintid", "int", 0, false);
                    table.AddColumn("secondintid", "int", 0, false);
                    // The table is updated under the GUID of IComponent in "N" form (32 hex
                    // digits, no hyphens).
                    table.UpDate(typeof(IComponent).GUID.ToString("N"), "compoundcomponents", "");
                }
            }
            return generator;
        }

        public IPsetItemCol GetCollection()
        {
            if (Children == null)
            {
                Children = new List<IComponent>();
                // An unsaved parent (IntOID 0) has no link rows, so its list starts empty and only
                // Add fills it.
                if (IntOID != 0)
                {
                    // This gives the children keyed by IntOID but in no set order; the link query
                    // below supplies the row order.
                    var components = ReadComponents("WHERE [IntOID] IN (SELECT [secondintid] FROM [compoundcomponents] WHERE [firstintid] = @id)", IntOID);
                    var generator = OpenDataBase();
                    var command = generator.Connection.CreateCommand();
                    command.CommandText = "SELECT [secondintid] FROM [compoundcomponents] WHERE [firstintid] = @id";
                    command.Parameters.AddWithValue("@id", IntOID);
                    var ids = new List<int>();
                    // The read holds the connection's lock, as every database call in this class
                    // does.
                    lock (command.Connection)
                        using (var reader = command.ExecuteReader())
                            while (reader.Read())
                                ids.Add(Convert.ToInt32(reader.GetValue(0)));
                    // A link whose child is in no registered table is skipped; a child linked
                    // twice is listed twice.
                    foreach (var id in ids)
                        if (components.ContainsKey(id))
                            Children.Add(components[id]);
                }
            }
            // A new collection is built from the cached list on every call.
            var items = new PsetItemColForLoad();
            foreach (var child in Children)
                items.AddItem(child as IPSetObject);
            return items;
        }

        /// <summary>
        /// Adds a child: a saved parent writes its row, an unsaved one keeps the child in memory. A
        /// stored child that the parent holds already is not added again.
        /// </summary>
        public void Add(IComponent component)
        {
            // Loads Children first, so the duplicate check and the append below work on the full
            // list.
            GetCollection();
            int childID = (component as ISharePersistObj).IntOID;
            if (IntOID != 0)
            {
                // Example: parent 5 already holds child 9, so Add(child 9) returns without a
                // second row; the check only applies to stored children (IntOID not 0).
                if (childID != 0 && Children.Any(child => (child as ISharePersistObj).IntOID == childID))
                    return;
                WriteLink(component);
            }
            Children.Add(component);
        }

        public override void Refresh()
        {
            base.Refresh();
            // Only a saved parent drops its cache; an unsaved one has nothing stored to reload and
            // would lose its in-memory children.
            if (IntOID != 0)
                Children = null;
        }

        private void WriteLink(IComponent component)
        {
            var child = component as ISharePersistObj;
            var generator = OpenDataBase();
            // Inside an active transaction the insert is queued as text with both ids written in,
            // tagged AddComponent, and it runs with the transaction; otherwise it runs at once
            // with parameters.
            if (IDGenerator.TransactionManager.TransactionActive)
            {
                IDGenerator.TransactionManager.AddCommandText(IDGenerator.UniqueIDGenerator.GetConnectionString(ConnectionString),
                    string.Format("INSERT INTO [compoundcomponents] ([firstintid], [secondintid]) VALUES ({0}, {1})", IntOID, child.IntOID),
                    IntOID, IDGenerator.SQLCommandType.AddComponent);
                return;
            }
            var command = generator.Connection.CreateCommand();
            command.CommandText = "INSERT INTO [compoundcomponents] ([firstintid], [secondintid]) VALUES (@first, @second)";
            command.Parameters.AddWithValue("@first", IntOID);
            command.Parameters.AddWithValue("@second", child.IntOID);
            lock (command.Connection)
                command.ExecuteNonQuery();
        }

        /// <summary>
        /// The components of this object's database that the condition (with @id) selects, by
        /// IntOID, from every table whose class orgsource names.
        /// </summary>
        protected internal Dictionary<int, IComponent> ReadComponents(string condition, int id)
        {
            // The class ids come from orgsource first; each is trimmed and lowercased, and a null
            // becomes an empty string.
            var generator = OpenDataBase();
            var command = generator.Connection.CreateCommand();
            command.CommandText = "SELECT [factoryclass] FROM [orgsource]";
            var classIDs = new List<string>();
            lock (command.Connection)
                using (var reader = command.ExecuteReader())
                    while (reader.Read())
                        classIDs.Add(reader.IsDBNull(0) ? "" : reader.GetString(0).Trim().ToLower());
            var components = new Dictionary<int, IComponent>();
            foreach (var classID in classIDs)
            {
                Type type;
                // The lookup is cached per class id: it looks for a PersistentObject subclass that
                // implements IComponent and whose ComClass.ID in "N" form equals the id.
                lock (ComponentClasses)
                    if (!ComponentClasses.TryGetValue(classID, out type))
                        ComponentClasses[classID] = type = ComClass.Find(t => t.IsSubclassOf(typeof(PersistentObject)) &&
                            typeof(IComponent).IsAssignableFrom(t) && ComClass.ID(t).ToString("N") == classID);
                if (type == null)
                    continue;
                // Every matched type runs the same condition with the same @id; when two tables
                // return the same IntOID, the later table's object replaces the earlier one.
                foreach (var item in Select(() => (PersistentObject)Activator.CreateInstance(type), condition,
                    selectCommand => selectCommand.Parameters.AddWithValue("@id", id)))
                    components[item.IntOID] = item as IComponent;
            }
            return components;
        }
    }
}
