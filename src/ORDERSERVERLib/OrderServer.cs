/*
 * Persistent classes of the OrderServer database. Each one names its database, table and columns,
 * and its properties read and write columns by name through GetString, GetInt and SetValue. A
 * sales department's currencies are link rows of SalesDepartmentCurrency that pair the
 * department's IntOID with a unit's IntOID. GetCurrency selects the units that these rows name,
 * and AddCurrency writes one more row.
 */
using PRESISTENTCOMLib;
using UNITMEASURELib;

namespace ORDERSERVERLib
{
    public interface IFinanceParty
    {
        string Email { get; }
    }

    /// <summary>A customer or supplier (database OrderServer), found by its phone number when it calls.</summary>
    public class FinanceParty : PersistentObject, IFinanceParty
    {
        protected internal override string DataBaseName { get { return "OrderServer"; } }
        protected internal override string TableName { get { return "financeparty"; } }
        protected internal override PersistentColumn[] Columns
        {
            // Phone holds up to 50 characters and Email up to 255.
            get { return new[] { new PersistentColumn("Email", "nvarchar", 255), new PersistentColumn("Phone", "nvarchar", 50) }; }
        }

        public string Email { get { return GetString("Email"); } set { SetValue("Email", value); } }
        public string Phone { get { return GetString("Phone"); } set { SetValue("Phone", value); } }
    }

    public class SalesDepartmentFactory : PersistentSet<SalesDepartment>
    {
    }

    /// <summary>A sales department (database OrderServer) and the currencies it sells in.</summary>
    public class SalesDepartment : PersistentObject
    {
        protected internal override string DataBaseName { get { return "OrderServer"; } }
        protected internal override string TableName { get { return "salesdepartment"; } }
        /// <summary>
        /// Declares no columns of its own; rows refer to a department by its IntOID.
        /// </summary>
        protected internal override PersistentColumn[] Columns { get { return new PersistentColumn[0]; } }

        /// <summary>The department's currencies (units).</summary>
        public IPsetItemCol GetCurrency()
        {
            var items = new PsetItemColForLoad();
            // The subquery reads salesdepartmentcurrency, so the link class opens its database
            // before the query.
            new SalesDepartmentCurrency().OpenDataBase();
            // Selects the units whose IntOID appears in a link row of this department.
            foreach (var unit in PersistentObject.Select(() => new Unit(),
                "WHERE [IntOID] IN (SELECT [Currency] FROM [salesdepartmentcurrency] WHERE [SalesDepartment] = @id)",
                command => command.Parameters.AddWithValue("@id", IntOID)))
                items.AddItem(unit);
            return items;
        }

        /// <summary>Adds a stored unit to the department's currencies.</summary>
        public void AddCurrency(IUnit unit)
        {
            // Each call writes a new row; adding the same unit twice gives two rows, but
            // GetCurrency's IN still lists the unit once.
            new SalesDepartmentCurrency() { SalesDepartment = IntOID, Currency = ((ISharePersistObj)unit).IntOID }.Update();
        }
    }

    /// <summary>A currency (a stored unit) of a sales department.</summary>
    public class SalesDepartmentCurrency : PersistentObject
    {
        protected internal override string DataBaseName { get { return "OrderServer"; } }
        protected internal override string TableName { get { return "salesdepartmentcurrency"; } }
        protected internal override PersistentColumn[] Columns
        {
            get { return new[] { new PersistentColumn("SalesDepartment", "int"), new PersistentColumn("Currency", "int") }; }
        }

        public int SalesDepartment { get { return GetInt("SalesDepartment"); } set { SetValue("SalesDepartment", value); } }
        public int Currency { get { return GetInt("Currency"); } set { SetValue("Currency", value); } }
    }
}
