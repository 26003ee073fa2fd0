// Stand-in for the WebBrowserUpdate.WebBrowserHelper helper that reads the installed Internet Explorer version
// and sets this program's browser emulation (the registry keys the WebBrowser control reads). Works on any
// Microsoft.Win32.Registry, Mono's included. Only the members the suite uses.
using System;
using System.IO;
using System.Reflection;
using Microsoft.Win32;

namespace WebBrowserUpdate
{
    public static class WebBrowserHelper
    {
        private const string InternetExplorerKey = @"SOFTWARE\Microsoft\Internet Explorer";
        private const string EmulationKey = @"Software\Microsoft\Internet Explorer\Main\FeatureControl\FEATURE_BROWSER_EMULATION";

        /// <summary>
        /// The installed Internet Explorer's major version (HKLM "svcVersion", else "Version"), 0 when there is none.
        /// </summary>
        public static int GetBrowserVersion()
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(InternetExplorerKey))
            {
                if (key == null)
                    return 0;
                foreach (string name in new[] { "svcVersion", "Version" })
                {
                    string text = key.GetValue(name) as string;
                    int major;
                    if (!string.IsNullOrEmpty(text) && int.TryParse(text.Split('.')[0], out major) && major > 0)
                        return major;
                }
                return 0;
            }
        }

        /// <summary>
        /// Makes the WebBrowser control of this program render as IE 11 (11001): HKCU FEATURE_BROWSER_EMULATION,
        /// a DWORD named after the program's file.
        /// </summary>
        public static void FixBrowserVersion()
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(EmulationKey))
                key.SetValue(ProgramFileName(), 11001, RegistryValueKind.DWord);
        }

        /// <summary>The program's file name, e.g. "CommerceSuite.exe" (not the runtime's, under Mono).</summary>
        private static string ProgramFileName()
        {
            Assembly entry = Assembly.GetEntryAssembly();
            if (entry != null && !string.IsNullOrEmpty(entry.Location))
                return Path.GetFileName(entry.Location);
            return AppDomain.CurrentDomain.FriendlyName;
        }
    }
}
