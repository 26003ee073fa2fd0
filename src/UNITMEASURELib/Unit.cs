/*
 * Declares the int columns a persistent Unit stores and exposes them as properties that read and
 * write by column name through PersistentObject. UNIT_TYPE holds the two type codes.
 */
using PRESISTENTCOMLib;

namespace UNITMEASURELib
{
    public static class UNIT_TYPE
    {
        public const int UT_DEFAULT = 0;
        public const int UT_MONEY = 1;
    }

    /// <summary>A unit of measure or a currency (database OrderServer).</summary>
    public class Unit : PersistentObject, IUnit
    {
        protected internal override string DataBaseName { get { return "OrderServer"; } }
        protected internal override string TableName { get { return "unit"; } }
        /// <summary>
        /// Builds a new array on each call. These names are the ones the properties below pass to
        /// GetInt and SetValue, so they must match exactly.
        /// </summary>
        protected internal override PersistentColumn[] Columns
        {
            get { return new[] { new PersistentColumn("DefaultUnitType", "int"), new PersistentColumn("DecPoints", "int"), new PersistentColumn("ReferTo", "int") }; }
        }

        public int DefaultUnitType { get { return GetInt("DefaultUnitType"); } set { SetValue("DefaultUnitType", value); } }
        public int DecPoints { get { return GetInt("DecPoints"); } set { SetValue("DecPoints", value); } }
        public int ReferTo { get { return GetInt("ReferTo"); } set { SetValue("ReferTo", value); } }
    }
}
