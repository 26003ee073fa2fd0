/*
 * Declares three lock-query contracts. Two are COM-visible interfaces with fixed GUIDs so COM
 * callers can bind to them. The internal ILocker also exposes a code string and an unlock call
 * taking a key.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using PRESISTENTCOMLib;
using WinFormUserIterface;

namespace SoftwareLock
{
    [Guid("CA5CDE6C-2BC1-48AA-879B-01F84886401C")]
    [ComVisible(true)]
    public interface IAppLocks
    {
        bool IsLocked(string nativeLockID);
    }

    [Guid("A225AC73-8F96-47CE-82CE-2CB2D476FD48")]
    interface ILocker
    {
        bool IsLocked();
        bool UnLock(string unLockKey);
        string GetLockCode();
    }

    [Guid("BD906EC8-6736-41E0-99C0-8CE5545479B8")]
    [ComVisible(true)]
    public interface IDataLock
    {
        bool IsLocked();
    }
}
