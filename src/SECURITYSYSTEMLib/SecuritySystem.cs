using System;
using System.Linq;
using System.Runtime.InteropServices;
using PRESISTENTCOMLib;

namespace SECURITYSYSTEMLib
{
    /// <summary>
    /// The security system of the process: the logged-on account and the access-right setup mode,
    /// the same for every instance.
    /// </summary>
    [ComVisible(true), Guid("3E13BBB2-9FAD-4CCC-98FF-462AD136E256"), ClassInterface(ClassInterfaceType.None)]
    public class SecuritySystemController
    {
        private static int AccessRightMode;
        private static UserAccount LogonAccount;

        public int InSetAccessRightMode { get { return AccessRightMode; } set { AccessRightMode = value; } }

        /// <summary>The account that logged on, or null before a logon.</summary>
        public UserAccount GetLogonAcount()
        {
            return LogonAccount;
        }

        /// <summary>
        /// The stored account of that name (in any case) when the password is its own; it becomes the logged-on
        /// account. While SecurityData holds no account (a fresh install), the account "Administrator" with an
        /// empty password and a security key of its own is stored first.
        /// </summary>
        public UserAccount Logon(string name, string password)
        {
            var accounts = PersistentObject.Select(() => new UserAccount(), "", null).Cast<UserAccount>().ToList();
            if (accounts.Count == 0)
            {
                var key = new SecurityKey() { Name = "Administrator" };
                key.Update();
                var administrator = new UserAccount() { Name = "Administrator", theSecurityKey = key };
                administrator.Update();
                accounts.Add(administrator);
            }
            var account = accounts.FirstOrDefault(item => string.Equals(item.Name, name, StringComparison.OrdinalIgnoreCase) && item.IsPassword(password));
            if (account != null)
                LogonAccount = account;
            return account;
        }
    }

    /// <summary>A user (database SecurityData): the password and the security key.</summary>
    public class UserAccount : PersistentObject
    {
        protected internal override string DataBaseName { get { return "SecurityData"; } }
        protected internal override string TableName { get { return "useraccount"; } }
        protected internal override PersistentColumn[] Columns
        {
            get { return new[] { new PersistentColumn("Password", "nvarchar", 100), new PersistentColumn("SecurityKey", "int") }; }
        }

        public SecurityKey theSecurityKey
        {
            get
            {
                return PersistentObject.Select(() => new SecurityKey(), "WHERE [IntOID] = @id",
                    command => command.Parameters.AddWithValue("@id", GetInt("SecurityKey"))).FirstOrDefault() as SecurityKey;
            }
            set { SetValue("SecurityKey", value == null ? 0 : value.IntOID); }
        }

        public bool IsPassword(string password)
        {
            return (GetString("Password") ?? "") == (password ?? "");
        }
    }

    /// <summary>A security key (database SecurityData): the locks of the commands for the accounts that hold it.</summary>
    public class SecurityKey : PersistentObject
    {
        protected internal override string DataBaseName { get { return "SecurityData"; } }
        protected internal override string TableName { get { return "securitykey"; } }
        protected internal override PersistentColumn[] Columns { get { return new PersistentColumn[0]; } }

        /// <summary>The key's lock of the command, or null when it has none.</summary>
        public SecurityLock GetLock(Guid commandID)
        {
            return PersistentObject.Select(() => new SecurityLock(), "WHERE [SecurityKey] = @key AND [CommandID] = @command",
                command =>
                {
                    command.Parameters.AddWithValue("@key", IntOID);
                    command.Parameters.AddWithValue("@command", commandID.ToString("N"));
                }).FirstOrDefault() as SecurityLock;
        }

        /// <summary>Gives the command the access type for this key (2: no access).</summary>
        public void SetLock(Guid commandID, int accessType)
        {
            var theLock = GetLock(commandID) ?? new SecurityLock() { SecurityKey = IntOID, CommandID = commandID };
            theLock.AccessType = accessType;
            theLock.Update();
        }
    }

    /// <summary>The access type (2: no access) of a command for a security key (database SecurityData).</summary>
    public class SecurityLock : PersistentObject
    {
        protected internal override string DataBaseName { get { return "SecurityData"; } }
        protected internal override string TableName { get { return "securitylock"; } }
        protected internal override PersistentColumn[] Columns
        {
            get
            {
                return new[] { new PersistentColumn("SecurityKey", "int"), new PersistentColumn("CommandID", "nvarchar", 32),
                    new PersistentColumn("AccessType", "int") };
            }
        }

        public int SecurityKey { get { return GetInt("SecurityKey"); } set { SetValue("SecurityKey", value); } }
        public Guid CommandID { get { return GetGuid("CommandID"); } set { SetValue("CommandID", value); } }
        public int AccessType { get { return GetInt("AccessType"); } set { SetValue("AccessType", value); } }
    }
}
