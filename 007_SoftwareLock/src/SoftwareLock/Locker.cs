using System;
using System.Collections.Generic;
using SoftwareLock.AppPolicyInfoService;

namespace SoftwareLock
{
    /// <summary>
    /// The licence lock of one application of the product.
    /// </summary>
    public class Locker : ILocker
    {
        public static Locker CurrentAppLocker;
        public static List<Locker> AppLockers = new List<Locker>();
        public static Guid ProductGuid;
        public static string RegistraitionPage;

        public string AppID { get; set; }
        public bool IsRent { get; set; }
        public NativeLock[] NativeLocks = new NativeLock[0];

        public static AppRegistrationService.IAppRegistration AppRegistrationService
        {
            get { throw new NotImplementedException(); }
        }

        public static string GetWebDeviceID()
        {
            throw new NotImplementedException();
        }

        public static string Decrypt(string text)
        {
            throw new NotImplementedException();
        }

        public string GetLockCode()
        {
            throw new NotImplementedException();
        }

        public bool IsLocked()
        {
            throw new NotImplementedException();
        }

        public bool UnLock(string unLockKey)
        {
            throw new NotImplementedException();
        }
    }
}
