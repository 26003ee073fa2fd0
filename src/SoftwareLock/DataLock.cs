using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.ServiceModel;
using SoftwareLock.AppPolicyInfoService;

namespace SoftwareLock
{
    [ClassInterface(ClassInterfaceType.None), Guid("6F0C1E34-7A55-4C43-9B0B-2E0D5A1C7B10"), ComVisible(true)]
    public class DataLock : IDataLock
    {
        /// <summary>
        /// Loads the app lockers of the product from the policy service; each is unlocked when the registration
        /// service gives its number. The current app locker is the first unlocked one, else the first one; when the
        /// services can't be reached there are none and everything stays locked.
        /// </summary>
        public static void GetDataLockInfos()
        {
            Locker.AppLockers.Clear();
            Locker.CurrentAppLocker = null;
            try
            {
                var policyService = ServiceCall<IAppPolicyInfo>.Of(new AppPolicyInfoClient(new BasicHttpBinding(), Locker.ServiceAddress("AppPolicyInfo.svc")));
                foreach (var appInfo in policyService.GetAppVersions(Locker.ProductGuid))
                {
                    var appLocker = new Locker { AppID = appInfo.AppID, IsRent = appInfo.Rent, NativeLocks = appInfo.NativeLocks ?? new NativeLock[0] };
                    Locker.AppLockers.Add(appLocker);
                    var registrationNumber = Locker.AppRegistrationService.GetRegistrationNumber(appLocker.GetLockCode(), Locker.GetWebDeviceID(), appLocker.AppID);
                    if (appLocker.UnLock(registrationNumber) && Locker.CurrentAppLocker == null)
                    {
                        Locker.CurrentAppLocker = appLocker;
                    }
                }
            }
            catch (Exception)
            {
            }
            if (Locker.CurrentAppLocker == null)
            {
                Locker.CurrentAppLocker = Locker.AppLockers.FirstOrDefault();
            }
        }

        /// <summary>
        /// Makes the suite's SQL firewall rules, as the installer does, unless they are there; gives whether the
        /// "&lt;app&gt; SQL" rule is in force afterwards.
        /// </summary>
        public static bool EnsureFirewallException()
        {
            CommerceInsaller.Installer.AddFirewallException(CommerceSuite.AppRegistry.ApplicationName);
            return WindowsFirewallHelper.FirewallManager.Instance.Rules.Any(r => r.Name == CommerceSuite.AppRegistry.ApplicationName + " SQL");
        }

        public bool IsLocked()
        {
            return Locker.CurrentAppLocker == null || Locker.CurrentAppLocker.IsLocked();
        }
    }
}
