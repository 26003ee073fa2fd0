using System;
using System.Runtime.InteropServices;

namespace SoftwareLock
{
    [ClassInterface(ClassInterfaceType.None), Guid("6F0C1E34-7A55-4C43-9B0B-2E0D5A1C7B10"), ComVisible(true)]
    public class DataLock : IDataLock
    {
        public static void GetDataLockInfos()
        {
            throw new NotImplementedException();
        }

        public static bool EnsureFirewallException()
        {
            throw new NotImplementedException();
        }

        public bool IsLocked()
        {
            throw new NotImplementedException();
        }
    }
}
