using System;
using System.Configuration;
using System.Windows.Forms;
using SoftwareLock;
using WinFormUserIterface;

namespace CommerceSuite
{
    static class Program
    {
        /// <summary>
        /// The start: the application name and the product GUID come from the exe's settings, then the
        /// splash screen runs the start-up (trial lock, initialisation, menus, login, main window).
        /// </summary>
        [STAThread]
        static void Main()
        {
            AppRegistry.ApplicationName = ConfigurationManager.AppSettings["ApplicationName"];
            UserInterfaceTranslator.ApplicationName = AppRegistry.ApplicationName;
            UserInterfaceTranslator.ProductGuid = new Guid(ConfigurationManager.AppSettings["ProductGuid"]);
            Locker.ProductGuid = UserInterfaceTranslator.ProductGuid;

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new SplashScreen(System.Drawing.Icon.ExtractAssociatedIcon(Application.ExecutablePath), AppRegistry.ApplicationName));
        }
    }
}
