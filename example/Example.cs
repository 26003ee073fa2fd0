using System;
using System.Configuration;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using CommerceSuite;
using PRESISTENTCOMLib;
using SoftwareLock;
using WeifenLuo.WinFormsUI.Docking;
using WinFormUserIterface;

namespace Example
{
    /// <summary>
    /// Plays the native host's part and no more: a frame with a docking panel whose right click shows
    /// the stored start menu; each command opens its view through the suite's own classes. Like the start, it
    /// begins behind the trial, the licence and the log-on. "Example.exe --store-menu [connection string]" stores that menu
    /// (and registers the databases) first.
    /// </summary>
    public static class Program
    {
        const string StartMenuType = "2F47097A7E224A648F08C1834E6821BD";
        const string DatabaseKey = @"HKEY_CURRENT_USER\SOFTWARE\ZaldavexSoftware\Commerce\Database\";
        const string DefaultMenuData = "SQLNET;Data Source=localhost;Initial Catalog=MenuData;User ID=sa;Password=commerce";

        [STAThread]
        static int Main(string[] args)
        {
            // As Program.Main of the suite sets them, from the same settings.
            AppRegistry.ApplicationName = ConfigurationManager.AppSettings["ApplicationName"];
            UserInterfaceTranslator.ApplicationName = AppRegistry.ApplicationName;
            UserInterfaceTranslator.ProductGuid = new Guid(ConfigurationManager.AppSettings["ProductGuid"]);
            Locker.ProductGuid = UserInterfaceTranslator.ProductGuid;

            if (args.Length > 0 && args[0] == "--store-menu")
            {
                foreach (var view in StoreMenu(args.Length > 1 ? args[1] : DefaultMenuData))
                    Console.WriteLine("stored {0} {{{1}}}", view.FullName, view.GUID);
                return 0;
            }
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            if (!Start())
                return 1;
            // What a menu or a view throws is shown, as the suite's frame shows it.
            Application.ThreadException += (sender, e) => MessageBox.Show(e.Exception.Message);
            Application.Run(new Frame());
            return 0;
        }

        /// <summary>
        /// What the start does before the main window, in its order (SplashScreen_Shown, tmr_Tick): the product's
        /// app lockers, which the licence view reads; the trial, whose end gives the licence dialog one chance;
        /// the log-on. False where the start stops.
        /// </summary>
        public static bool Start()
        {
            DataLock.GetDataLockInfos();
            var locker = new SOFTWARELOCKERLib.TimePeriodLocker();
            locker.SetLock("{D9EFB322-22E6-4723-9A53-09F3C01B78C2}", 15);
            if (locker.IsLocked() != 0)
            {
                new AppLicense().ShowDialog();
                if (locker.IsLocked() != 0)
                    return false;
            }
            return (new SECURITYSYSTEMUILib.LoginDlg() as UIACTIVEXLib.IDialog).ViewModal(null) == 1;
        }

        /// <summary>
        /// Registers MenuData, and SecurityData (the same connection string with SecurityData as its database), where
        /// they are not yet registered; stores the start menu and one command view
        /// per view of the suite (each IDialog class with a [Guid] but the access-rights dialog, which the
        /// main window opens on a command in access-right mode); the command's id is the view's.
        /// </summary>
        public static Type[] StoreMenu(string connectionString)
        {
            var securityData = Regex.Replace(connectionString, @"(Initial Catalog|Database)=[^;]*", "$1=SecurityData", RegexOptions.IgnoreCase);
            foreach (var database in new[] { Tuple.Create("MenuData", connectionString), Tuple.Create("SecurityData", securityData) })
            {
                var key = AppRegistry.OpenSubKey(DatabaseKey + database.Item1, true);
                if (string.IsNullOrEmpty(key.GetValue("ConnectionString") as string))
                    key.SetValue("ConnectionString", database.Item2);
            }
            if (StartMenu() == null)
                new UIACTIVEXLib.PopUpMenu() { Name = "Start", MenuType = StartMenuType }.Update();

            Type[] types;
            try
            {
                types = typeof(AppRegistry).Assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                types = e.Types.Where(type => type != null).ToArray();  // the WPF classes don't load under Mono
            }
            var views = types.Where(type => type.IsClass && !type.IsAbstract && type.IsDefined(typeof(GuidAttribute), false)
                && type.GetInterfaces().Contains(typeof(UIACTIVEXLib.IDialog))
                && type != typeof(SECURITYSYSTEMUILib.AccessRightsDlg))  // a view of a menu command, not of the menu
                .OrderBy(type => type.Name).ToArray();
            for (int i = 0; i < views.Length; i++)
                RegisterMenu.AddMenuCommandView(new Guid(StartMenuType), views[i].Name, views[i].GUID, views[i].GUID, i + 1);
            return views;
        }

        /// <summary>The start menu, found as CommerceForm.LoadMenus finds it.</summary>
        public static object StartMenu()
        {
            IPersistentSet theSet = new UIACTIVEXLib.PopUpMenuFactory() as IPersistentSet;
            return theSet.StrSeek(string.Format("WHERE (MenuType = '{0}')", StartMenuType)).Item(1);
        }
    }

    /// <summary>The host's frame: the suite shows its menus on it and its tabs in its docking panel.</summary>
    public class Frame : Form
    {
        readonly DockPanel DockPanel = new DockPanel() { Dock = DockStyle.Fill };

        public Frame()
        {
            Text = AppRegistry.ApplicationName;
            Size = new System.Drawing.Size(800, 600);
            Controls.Add(DockPanel);
            WinFormUserIterface.TrackMenu.MainForm = this;
            TabController.DockPanel = DockPanel;
            DockPanel.MouseUp += DockPanel_MouseUp;
        }

        void DockPanel_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right)
                return;
            var trackMenu = new WinFormUserIterface.TrackMenu();
            trackMenu.Load(Program.StartMenu(), new UIACTIVEXLib.TrackMenu());
            var point = DockPanel.PointToScreen(e.Location);
            trackMenu.ShowMenu(point.X, point.Y);
        }
    }
}
