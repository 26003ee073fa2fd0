/*
 * COM-visible persistent classes for the company's details, with a persistent set that loads them.
 * Each property reads or writes its column by name through GetString, GetInt or SetValue, so every
 * name string must match a column declared in Columns. Strings hold up to 255 characters, except
 * the region code, which holds up to 3.
 */
using System.Runtime.InteropServices;
using PRESISTENTCOMLib;

namespace SALESAPPREGLib
{
    /// <summary>
    /// The set the details dialog reads when it is opened without an object.
    /// </summary>
    [ComVisible(true), Guid("7567E218-0808-42F7-88DA-1A92CAB7F126"), ClassInterface(ClassInterfaceType.None)]
    public class SalesGenInfoFactory : PersistentSet<SalesGenInfo>
    {
    }

    /// <summary>The company's details and mail settings (database SalesAppReg, table salesgeninfo).</summary>
    [ComVisible(true), Guid("C45AC5E8-A9BA-4F71-BFC9-DFA222CE8780"), ClassInterface(ClassInterfaceType.None)]
    public class SalesGenInfo : PersistentObject
    {
        protected internal override string DataBaseName { get { return "SalesAppReg"; } }
        protected internal override string TableName { get { return "salesgeninfo"; } }
        protected internal override PersistentColumn[] Columns
        {
            get
            {
                // The list is built anew on every read; SmptServer and ShowRemainder are column
                // names as they stand and must match their properties.
                return new[] { new PersistentColumn("ShowRemainder", "int"), new PersistentColumn("ThreeLetterISORegionName", "nvarchar", 3),
                    new PersistentColumn("Title", "nvarchar", 255), new PersistentColumn("Email", "nvarchar", 255),
                    new PersistentColumn("ProductUser", "nvarchar", 255), new PersistentColumn("SmptServer", "nvarchar", 255),
                    new PersistentColumn("SmtpPortNumber", "int"), new PersistentColumn("EmailUserName", "nvarchar", 255),
                    new PersistentColumn("EmailPassword", "nvarchar", 255) };
            }
        }

        /// <summary>
        /// The details dialog writes 1 when its check box is checked and 0 otherwise.
        /// </summary>
        public int ShowRemainder { get { return GetInt("ShowRemainder"); } set { SetValue("ShowRemainder", value); } }
        /// <summary>
        /// Holds a three-letter ISO region code; the dialog falls back to the system's region when
        /// this is empty.
        /// </summary>
        public string ThreeLetterISORegionName { get { return GetString("ThreeLetterISORegionName"); } set { SetValue("ThreeLetterISORegionName", value); } }
        public string Title { get { return GetString("Title"); } set { SetValue("Title", value); } }
        public string Email { get { return GetString("Email"); } set { SetValue("Email", value); } }
        public string ProductUser { get { return GetString("ProductUser"); } set { SetValue("ProductUser", value); } }
        public string SmptServer { get { return GetString("SmptServer"); } set { SetValue("SmptServer", value); } }
        public int SmtpPortNumber { get { return GetInt("SmtpPortNumber"); } set { SetValue("SmtpPortNumber", value); } }
        public string EmailUserName { get { return GetString("EmailUserName"); } set { SetValue("EmailUserName", value); } }
        public string EmailPassword { get { return GetString("EmailPassword"); } set { SetValue("EmailPassword", value); } }
    }
}
