using System;
using System.Runtime.InteropServices;

namespace SECURITYSYSTEMLib
{
    [ComVisible(true), Guid("3E13BBB2-9FAD-4CCC-98FF-462AD136E256")]
    public class SecuritySystemController
    {
        public int InSetAccessRightMode { get; set; }
        public UserAccount GetLogonAcount() { throw new NotImplementedException(); }
    }

    public class UserAccount
    {
        public string Name { get; set; }
        public SecurityKey theSecurityKey { get; set; }
    }

    public class SecurityKey
    {
        public SecurityLock GetLock(Guid commandID) { throw new NotImplementedException(); }
    }

    public class SecurityLock
    {
        public int AccessType { get; set; }
    }
}
