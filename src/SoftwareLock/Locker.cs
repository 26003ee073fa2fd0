using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Security.Cryptography;
using System.ServiceModel;
using System.Text;
using System.Threading;
using SoftwareLock.AppPolicyInfoService;

namespace SoftwareLock
{
    /// <summary>
    /// The licence lock of one application of the product. It stays locked until it is given the number
    /// that the registration service gives for its lock code, this device and its application.
    /// </summary>
    public class Locker : ILocker
    {
        public static Locker CurrentAppLocker;
        public static List<Locker> AppLockers = new List<Locker>();
        public static Guid ProductGuid;

        public string AppID { get; set; }
        public bool IsRent { get; set; }
        public NativeLock[] NativeLocks = new NativeLock[0];

        private string RegistrationNumber;

        /// <summary>
        /// The address of the maker's services (ending with a slash): the value ServiceUrl of the app
        /// registry's Settings key.
        /// </summary>
        internal static string ServiceUrl
        {
            get
            {
                var settings = CommerceSuite.AppRegistry.OpenSubKey(@"HKEY_CURRENT_USER\SOFTWARE\ZaldavexSoftware\Commerce\Settings");
                return settings == null ? null : settings.GetValue("ServiceUrl") as string;
            }
        }

        internal static EndpointAddress ServiceAddress(string service)
        {
            return new EndpointAddress(ServiceUrl + service);
        }

        public static string RegistraitionPage
        {
            get { return ServiceUrl + "MobileAppRegistrationPage.aspx"; }
        }

        public static AppRegistrationService.IAppRegistration AppRegistrationService
        {
            get { return ServiceCall<AppRegistrationService.IAppRegistration>.Of(new AppRegistrationService.AppRegistrationClient(new BasicHttpBinding(), ServiceAddress("AppRegistration.svc"))); }
        }

        /// <summary>This machine's id: a hash of its name and the first physical address of its network cards.</summary>
        public static string GetWebDeviceID()
        {
            var physicalAddress = NetworkInterface.GetAllNetworkInterfaces()
                .Where(card => card.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                .Select(card => card.GetPhysicalAddress().ToString())
                .Where(address => address.Length > 0)
                .OrderBy(address => address, StringComparer.Ordinal)
                .FirstOrDefault();
            return Hash(Environment.MachineName + "/" + physicalAddress).Substring(0, 32);
        }

        private static string Hash(string text)
        {
            using (var sha = SHA256.Create())
            {
                return string.Concat(sha.ComputeHash(Encoding.UTF8.GetBytes(text)).Select(b => b.ToString("X2")));
            }
        }

        /// <summary>Encrypts for the current user (the app owner's user name kept in the app registry).</summary>
        internal static string Encrypt(string text)
        {
            return Convert.ToBase64String(ProtectedData.Protect(Encoding.UTF8.GetBytes(text), null, DataProtectionScope.CurrentUser));
        }

        public static string Decrypt(string text)
        {
            if (text == null)
            {
                return null;
            }
            return Encoding.UTF8.GetString(ProtectedData.Unprotect(Convert.FromBase64String(text), null, DataProtectionScope.CurrentUser));
        }

        /// <summary>The product's serial number on this machine (the same for each application of the product).</summary>
        public string GetLockCode()
        {
            var code = Hash(GetWebDeviceID() + ProductGuid.ToString("B").ToUpper());
            return string.Join("-", code.Substring(0, 4), code.Substring(4, 4), code.Substring(8, 4), code.Substring(12, 4));
        }

        public bool IsLocked()
        {
            return RegistrationNumber == null;
        }

        public bool UnLock(string unLockKey)
        {
            if (string.IsNullOrEmpty(unLockKey))
            {
                return false;
            }
            if (unLockKey != AppRegistrationService.GetRegistrationNumber(GetLockCode(), GetWebDeviceID(), AppID))
            {
                return false;
            }
            RegistrationNumber = unLockKey;
            return true;
        }
    }

    /// <summary>
    /// Calls a service client with no synchronization context: Mono's HTTP client posts its completions to the
    /// caller's context, so a call made on the WinForms thread, which waits for the answer, could hang until it
    /// times out.
    /// </summary>
    internal class ServiceCall<T> : RealProxy
    {
        private readonly T client;

        private ServiceCall(T client) : base(typeof(T))
        {
            this.client = client;
        }

        internal static T Of(T client)
        {
            return (T)new ServiceCall<T>(client).GetTransparentProxy();
        }

        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            var context = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(null);
            try
            {
                return new ReturnMessage(call.MethodBase.Invoke(client, call.Args), null, 0, call.LogicalCallContext, call);
            }
            catch (TargetInvocationException ex)
            {
                return new ReturnMessage(ex.InnerException, call);
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(context);
            }
        }
    }
}
