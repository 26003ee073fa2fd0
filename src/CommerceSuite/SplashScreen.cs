/*
 * Shows a borderless splash picture. Once it is on screen, the Shown handler builds the main
 * CommerceForm, makes sure a settings registry key exists, runs a time-period licence check,
 * initialises the main form and loads its menus. A 100 ms timer then defers the login dialog until
 * the handler has returned. A successful login shows the main form, while a failed licence check,
 * initialisation or login closes the splash. The static helpers read SQL Server settings from the
 * registry and add firewall rules for it.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Drawing;
using WindowsFirewallHelper;
using System.Linq;

namespace CommerceSuite
{
    public partial class SplashScreen : Form
    {
        private string AppName = "";
        public SplashScreen(System.Drawing.Icon appIco, string appName)
        {
            this.AppIco = appIco;
            this.AppName = appName;
            InitializeComponent();
            // splash.png must sit in the application base directory, because Image.FromFile throws
            // when it is missing. Resizing runs after InitializeComponent, so the image size
            // overrides the designer size.
            Bitmap image = (Bitmap)(System.Drawing.Image.FromFile(AppDomain.CurrentDomain.BaseDirectory + "splash.png", true));
            this.Size = new Size(image.Width, image.Height);
            this.pictureBox1.Image = image;
        } 

        private void SplashScreen_Shown(object sender, EventArgs e)
        {
            
            CommerceForm commerceForm = new CommerceForm();
            commerceForm.Icon = AppIco;
            this.CommerceForm = commerceForm;

            if (AppRegistry.OpenSubKey(@"HKEY_CURRENT_USER\SOFTWARE\ZaldavexSoftware\Commerce\Settings\") == null)
            {
                AppRegistry.CreateSubKey(@"HKEY_CURRENT_USER\SOFTWARE\ZaldavexSoftware\Commerce\Settings\");
            }

            // The app lockers are loaded first: the licence dialog below reads the current one.
            SoftwareLock.DataLock.GetDataLockInfos();
            SOFTWARELOCKERLib.TimePeriodLocker locker = new SOFTWARELOCKERLib.TimePeriodLocker();
            locker.SetLock("{D9EFB322-22E6-4723-9A53-09F3C01B78C2}", 15);
            // IsLocked is checked again after the licence dialog, so a licence entered there lets
            // start-up continue; if it is still locked, the splash closes.
            if (locker.IsLocked() != 0)
            {
                SoftwareLock.AppLicense license = new SoftwareLock.AppLicense();
                license.ShowDialog();
                if (locker.IsLocked() != 0)
                {
                    Close();
                    return;
                }
            }   

            // A false result closes the splash before the menus load or the timer starts.
            if (!CommerceForm.Initialize())
            {
                Close();
                return;
            }
            this.CommerceForm.LoadMenus();
            // Attaching the handler just after Start still catches the first tick, because ticks
            // arrive through this thread's message loop only after the handler returns.
            tmr = new Timer();
            tmr.Interval = 100;
            tmr.Start();
            tmr.Tick += new EventHandler(tmr_Tick);
            
        }
        
        private static bool IsSQLInstalled()
        {
            // Only tests that the SQL Server key exists under HKLM; no instance or version is
            // checked.
            return Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\MICROSOFT\Microsoft SQL Server") != null;
        }

        /// <summary>
        /// Returns the instance's TCP port as text. It gives '' when the key is absent, and null
        /// when TcpPort is missing or is not a string.
        /// </summary>
        private static string SQLPort(string instance)
        {
            Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\MICROSOFT\Microsoft SQL Server\" + instance + @"\MSSQLServer\SuperSocketNetLib\Tcp");
            if (key != null)
                return key.GetValue("TcpPort") as string;
            else
                return "";
        }

        /// <summary>
        /// Returns at once if any rule is already named '&lt;app&gt; SQL'. Otherwise it adds TCP
        /// rules on the registry port for the Domain and Private profiles, plus UDP 1434 'SQL
        /// Browser' rules for both. If the port text is empty, null or not a number, TryParse
        /// leaves port at 0 and that value is used.
        /// </summary>
        private static void AddFirewallException()
        {
            IRule rule = FirewallManager.Instance.Rules.FirstOrDefault(r => r.Name == AppRegistry.ApplicationName + " SQL");
            if (rule != null)
                return;

            ushort port;
            ushort.TryParse(SplashScreen.SQLPort(AppRegistry.ApplicationName), out port);
            rule = FirewallManager.Instance.CreatePortRule(FirewallProfiles.Domain, AppRegistry.ApplicationName + " SQL", FirewallAction.Allow, port, FirewallProtocol.TCP);
            FirewallManager.Instance.Rules.Add(rule);

            rule = FirewallManager.Instance.CreatePortRule(FirewallProfiles.Private, AppRegistry.ApplicationName + " SQL", FirewallAction.Allow, port, FirewallProtocol.TCP);
            FirewallManager.Instance.Rules.Add(rule);

            rule = FirewallManager.Instance.CreatePortRule(FirewallProfiles.Private, AppRegistry.ApplicationName + " SQL Browser", FirewallAction.Allow, 1434, FirewallProtocol.UDP);
            FirewallManager.Instance.Rules.Add(rule);
            rule = FirewallManager.Instance.CreatePortRule(FirewallProfiles.Domain, AppRegistry.ApplicationName + " SQL Browser", FirewallAction.Allow, 1434, FirewallProtocol.UDP);
            FirewallManager.Instance.Rules.Add(rule);
        }

        /// <summary>
        /// The timer is stopped first so the login runs only once, and the splash is hidden behind
        /// the modal dialog. Any ViewModal result other than 1 closes the splash without showing
        /// CommerceForm.
        /// </summary>
        private void tmr_Tick(object sender, EventArgs e)
        {
            this.tmr.Stop();
            this.Hide();

            var loginDlg = (new SECURITYSYSTEMUILib.LoginDlg() as UIACTIVEXLib.IDialog);
            if (loginDlg.ViewModal(null) != 1)
            {
                this.Hide();
                Close();
                return;
            }

            this.CommerceForm.Show();
        }

    }
    
}
