/*
 * Answers over COM whether a named native lock is still locked. It is locked when there is no
 * current app locker or that locker is locked, and open only when the locker lists a native lock
 * with that ID.
 */
namespace SoftwareLock
{
    using System;
    using System.Runtime.InteropServices;
    using System.ServiceModel;
    using System.ServiceModel.Channels;

    [ClassInterface(ClassInterfaceType.None), ComSourceInterfaces(typeof(IAppLocks)), Guid("3210B9D7-C890-445D-9857-0E7C551912F4"), ComVisible(true)]
    public class AppLocks : IAppLocks
    {
        public bool IsLocked(string nativeLockID)
        {
            if (Locker.CurrentAppLocker == null)
            {
                return true;
            }
            if (Locker.CurrentAppLocker.IsLocked())
            {
                return true;
            }

            foreach (var nativeLock in Locker.CurrentAppLocker.NativeLocks)
            {
                // IDs are compared ignoring case by lower-casing both, so a null nativeLockID
                // throws.
                if (nativeLock.LockID.ToLower() == nativeLockID.ToLower()) 
                {
                    return false;   
                }
            }
            return true;
        }
    }
}
