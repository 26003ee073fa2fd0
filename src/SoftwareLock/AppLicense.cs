/*
 * Shows a license-activation page in an embedded Chromium browser and unlocks the application once
 * the registration service reports a registration number. OnLoad first finds the region code and
 * the product's registry key, then signs the user in through LoginForm. It then loads a page whose
 * query string carries the locker's lock code, device ID, product guid, credential and region.
 * Every browser address change, and closing the form, asks the registration service for a number
 * and tries to unlock. As a COM guest view, View shows the form modally, then compares the local
 * order database connection with the cloud one assigned to this device and may rewrite the
 * registry connection strings.
 */
namespace SoftwareLock
{
    using CommerceSuite;
    using PRESISTENTCOMLib;
    using SALESAPPREGLib;
    using System;
    using System.ComponentModel;
    using System.Data.SqlClient;
    using System.Drawing;
    using System.Linq;
    using System.ServiceModel.Channels;
    using System.Windows.Forms;
    using System.Xml.Linq;
    using UIACTIVEXLib;
    using CefSharp;
    using CefSharp.WinForms;
    using WinFormUserIterface;

    using System.Collections.Generic;
    using System.Runtime.InteropServices;
    using System.ServiceModel;
    using ZaldavexAppStore;

    [ComVisible(true),Guid("C03DD510-E99C-4FB2-A597-2A73DFCCA25B")]
    public class AppLicense : Form, IDialog, IGuestView
    {
        /// <summary>
        /// Stays null when Chromium setup throws; OnLoad checks it before loading the registration
        /// URL.
        /// </summary>
        private ChromiumWebBrowser ChromeBrowser;
        /// <summary>
        /// Supplies the lock code, device ID and app ID for every URL and unlock attempt; it is set
        /// by a constructor, by OnLoad or View falling back to Locker.CurrentAppLocker, or by the
        /// application selector.
        /// </summary>
        private Locker Locker;
        /// <summary>
        /// The last locker whose UnLock succeeded; AppRegistrationBtn_Click sends its AppID as
        /// RegAppID when it differs from Locker.
        /// </summary>
        private Locker RegisterLocker;
        private CefSettings settings;
        /// <summary>
        /// Three-letter region code sent as the Region query value; OnLoad fills it from the sales
        /// info object and then from the registry only while it is blank.
        /// </summary>
        public string ISORegionName = null;

        /// <summary>
        /// While true, ApplicationSelector_SelectedValueChanged returns at once; OnLoad sets it so
        /// that refilling the selector cannot switch lockers.
        /// </summary>
        private bool Suspend;

        /// <summary>
        /// A CredentialID of Guid.Empty means nobody has signed in; OnLoad, OnClosed, View and
        /// ViewModal all test it or test this field for null.
        /// </summary>
        internal LoginForm loginForm;
        private string WebDeviceID;

        /// <summary>
        /// When set, this page file name replaces the registration page name in OnLoad instead of
        /// ActivateSoftwareLicense.aspx.
        /// </summary>
        public static string ActivateSoftwareLicensePage = null;

        private System.ComponentModel.IContainer components;
        private Label label1;
        private TextBox SerialNumber;
        private Button AppRegistrationBtn;
        private Button RegisterBackupServiceBtn;
        private Label label2;
        private TextBox SupportNumber;
        private Panel AppRegistrationInfo;
        private Panel AppRegistrationWeb;
        private RadioButton RentBtn;
        private RadioButton OwnershipBtn;
        private Label label3;
        private ComboBox ApplicationSelector;
        
        private Panel CefSharpHost;

        private string RegisterPage = "http://10.0.0.26/ZaldavexAppStore/MobileAppRegistrationPage.aspx";
        /// <summary>
        /// Guid.Empty means OnLoad takes the guid from Locker.
        /// </summary>
        internal Guid ProductGuid = Guid.Empty;
        /// <summary>
        /// Exceptions from browser setup are swallowed so that the form still builds; ChromeBrowser
        /// is then left null.
        /// </summary>
        public AppLicense()
        {
            InitializeComponent();
            try
            {
                InitializeChromium();
                }

            catch (Exception)
            {
                }
        }
         public void InitializeChromium()
        {
            try
            {
                // The check is per form instance, so each new AppLicense whose field is still null
                // calls Cef.Initialize again.
                if (settings == null)
                {
                    settings = new CefSettings();
                    Cef.Initialize(settings);                    
                }

                // The browser starts on a fixed home page; OnLoad later navigates it to the
                // registration URL.
                ChromeBrowser = new ChromiumWebBrowser("https://www.zaldavex.gr",null);
                CefSharpHost.Controls.Add(ChromeBrowser);
                ChromeBrowser.Dock = DockStyle.Fill;
                // Each navigation, including the first one, triggers an unlock attempt in
                // ChromeBrowser_AddressChanged.
                ChromeBrowser.AddressChanged += ChromeBrowser_AddressChanged;
            }
            catch (Exception ex)
            {
                MessageBox.Show("error = "+ex.Message);
            }

        }


        public AppLicense(Guid productGuid) : this ()
        {
            this.ProductGuid = productGuid;
        }


        /// <summary>
        /// Looks for an app registration of the signed-in owner whose serial number equals this
        /// lock code, then for the app locker with the same application ID, and unlocks it with the
        /// number from the registration service. The first success calls base.OnClosed and returns.
        /// No match, a failed unlock or any exception (including a null loginForm) falls through to
        /// the single call at the end, so the base handler runs exactly once.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            try
            {
                if (loginForm.CredentialID != Guid.Empty)
                {
                    Locker appOwnerlocker = null;
                    var appOwner = loginForm.GetAppOwner(Locker.ProductGuid,out appOwnerlocker);
                    if (appOwner != null)
                    {
                        var serialNumber = Locker.GetLockCode();
                        foreach (var appReg in appOwner.AppRegistrations)
                        {
                            if (appReg.SerialNumber == serialNumber)
                            {
                                foreach (var appLocker in Locker.AppLockers)
                                {
                                    if (appLocker.AppID == appReg.ApplicationID)
                                    {
                                        var registrationService =   Locker.AppRegistrationService;
                                        string registrationNumber = registrationService.GetRegistrationNumber(serialNumber, Locker.GetWebDeviceID(), appLocker.AppID);
                                        if (appLocker.UnLock(registrationNumber))
                                        {
                                            base.OnClosed(e);
                                            return;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            base.OnClosed(e);
        }


        protected override void OnLoad(EventArgs e)
        {
            // An explicit guid from the constructor takes priority over the locker's.
            if (ProductGuid == Guid.Empty)
            {
                ProductGuid = Locker.ProductGuid;
            }

            AppRegistryKey appRegistrySubKey;
            try 
            {
                // Item(1) is the first entry of the COM collection; any failure is swallowed and
                // the registry lookup below is tried next.
                if (string.IsNullOrWhiteSpace(ISORegionName))
                {
                    var appReg = new SalesGenInfoFactory() as IPersistentSet;
                    var salesGenInfo = appReg.GetPsetItemCol().Item(1) as SalesGenInfo;
                    if (salesGenInfo == null)
                    {
                        MessageBox.Show("pAppReg = null");
                    }
                    ISORegionName = salesGenInfo.ThreeLetterISORegionName;

                }
            }
            catch (Exception)
            {
            }

            // Set before any selector change can fire, so the selector never replaces Locker
            // during or after load.
            this.Suspend = true;
            if (string.IsNullOrWhiteSpace(ISORegionName))
            {
                AppRegistryKey reg = AppRegistry.OpenSubKey("HKEY_CURRENT_USER\\Software\\\\ZaldavexSoftware");
                if (reg != null)
                {
                    ISORegionName = reg.GetValue("ThreeLetterISORegionName") as string;
                }
            }

            if ( string.IsNullOrWhiteSpace(ISORegionName))
            {
                MessageBox.Show("ISORegionName = " + ISORegionName);
            }

            // Opened writable; when the product key is absent, no sign-in happens and the browser
            // stays on its home page.
            appRegistrySubKey = AppRegistry.OpenSubKey("Software\\ZaldavexSoftware\\{"+ ProductGuid.ToString()  + "}",true);
            
            if ( appRegistrySubKey != null )
            {
                if (loginForm == null)
                {
                    loginForm = new LoginForm();
                }

                // The owner name is stored encrypted and is decrypted only when present.
                string username = appRegistrySubKey.GetValue("OwnerUserName") as string;
                if (username != null)
                {
                     username = Locker.Decrypt(username);
                }

                // The login dialog is shown only when no credential exists yet; the username box
                // is editable only when no stored owner name was found.
                if (loginForm.CredentialID == Guid.Empty)
                {
                    loginForm.UserName.Text = username;
                    if (string.IsNullOrWhiteSpace(username))
                    {
                        loginForm.UserName.Enabled = true;
                    }
                    // Blocks until the login dialog closes; its CredentialID then decides between
                    // loading the page and closing this form.
                    loginForm.ShowDialog();
                }

                if (loginForm.CredentialID != Guid.Empty)
                {

                    if (Locker == null)
                    {
                        Locker = Locker.CurrentAppLocker;
                    }

                    // The locker's page replaces the default address held in the field.
                    RegisterPage = Locker.RegistraitionPage;

                    // Only the page file name is swapped: a page ending in
                    // MobileAppRegistrationPage.aspx becomes ActivateSoftwareLicense.aspx, or the
                    // configured ActivateSoftwareLicensePage.
                    if (string.IsNullOrWhiteSpace(ActivateSoftwareLicensePage))
                    {
                        RegisterPage = RegisterPage.Replace("MobileAppRegistrationPage.aspx", "ActivateSoftwareLicense.aspx");
                    }
                    else
                    {
                        RegisterPage = RegisterPage.Replace("MobileAppRegistrationPage.aspx", ActivateSoftwareLicensePage);
                    }

                    Uri registerUrl = null;

                    // For example, lock code ABC, device D1, product guid G, credential C and
                    // region GRC give
                    // ?SerialNumber=ABC&DeviceID=D1&AppGuid={G}&CredentialID=C&Region=GRC; the
                    // product guid is wrapped in braces and the values are inserted unescaped.
                    registerUrl = new Uri(string.Format(RegisterPage + "?SerialNumber={0}&DeviceID={1}&AppGuid={2}&CredentialID={3}&Region={4}",
                                                        Locker.GetLockCode(),
                                                        Locker.GetWebDeviceID(),
                                                        "{" + ProductGuid.ToString() + "}",
                                                        loginForm.CredentialID.ToString(),
                                                        this.ISORegionName
                                                        ));

                    if (ChromeBrowser != null)
                    {
                        ChromeBrowser.Load(registerUrl.ToString());
                    }
                    // Hiding the native info panel leaves the browser host as the only visible
                    // content.
                    AppRegistrationInfo.Visible = false;
                }
                else
                {
                    // Signing in was cancelled or failed, so the form closes without loading a
                    // page.
                    this.Close();
                }
            }
        }

        public AppLicense(Locker locker) : this()
        {
            this.Locker = locker;
        }

        /// <summary>
        /// The host always reads an empty caption, and assignments are ignored.
        /// </summary>
        public string Caption { get => ""; set {  } }

        /// <summary>
        /// Runs the dialog modally, then, if a login form exists, may move the local databases onto
        /// the cloud connection assigned to this device. Always returns 1.
        /// </summary>
        public int View(object Object, int ParentWindow, int ViewInFrame)
        {
            this.ShowDialog();
            if (loginForm != null)
            {
                var ConnectionStrings = new Dictionary<string,string>();
                // Each database subkey holds a connectionstring value; the case-insensitive
                // "sqlnet;" prefix is stripped and the string is keyed by its lower-cased initial
                // catalog. For example, "SQLNET;Data Source=s;Initial Catalog=OrderServer" is
                // stored under "orderserver". Strings that are empty or that the builder rejects
                // are skipped.
                var registrySubKey = CommerceSuite.AppRegistry.OpenSubKey(@"HKEY_CURRENT_USER\SOFTWARE\ZaldavexSoftware\Commerce\Database\");
                foreach (var databaseKey in registrySubKey.SubKeys)
                {
                    try
                    {
                        var registryVal = (databaseKey.GetValue("connectionstring") as string);
                        if (string.IsNullOrEmpty(registryVal)) continue;
                        if (registryVal.ToLower().IndexOf("sqlnet;") == 0)
                        {
                            registryVal = registryVal.Substring("sqlnet;".Length);
                        }
                        var csb = new System.Data.SqlClient.SqlConnectionStringBuilder(registryVal);
                        
                        ConnectionStrings[csb.InitialCatalog.ToLower()] = registryVal;
                    }
                    catch(Exception)
                    {
                    }
                }

                // View always switches to the current app locker before querying resource groups.
                Locker = Locker.CurrentAppLocker;
                var orderSuiteDBresourceGroup = loginForm.ResourceGroupManager.GetAssignedResourceGroups(Locker.GetLockCode(), Locker.GetWebDeviceID(), Locker.AppID);
                if ((orderSuiteDBresourceGroup != null) && (!string.IsNullOrWhiteSpace(orderSuiteDBresourceGroup.CloudSQLConnectionString)))
                {
                    var dsn = orderSuiteDBresourceGroup.CloudSQLConnectionString;
                    // TryGetValue overwrites dsn with the local orderserver string, so the
                    // comparison below is local against cloud, and nothing changes when no
                    // orderserver entry exists.
                    if (ConnectionStrings.TryGetValue("orderserver", out dsn))
                    {
                        var db = new SqlConnectionStringBuilder(dsn);
                        // Only when the local server name contains the Azure SQL host suffix and
                        // the strings differ ignoring case are the modules created and the five
                        // logical databases pointed at the cloud string; the main form is then
                        // closed.
                        if ((db.DataSource.IndexOf("database.windows.net") != -1) && (dsn.ToLower() != orderSuiteDBresourceGroup.CloudSQLConnectionString.ToLower()))
                        {
                            RegisterModules(orderSuiteDBresourceGroup.CloudSQLConnectionString);
                            SetDataBaseConnectionString(orderSuiteDBresourceGroup.CloudSQLConnectionString, "OrderServer");
                            SetDataBaseConnectionString(orderSuiteDBresourceGroup.CloudSQLConnectionString, "MenuData");
                            SetDataBaseConnectionString(orderSuiteDBresourceGroup.CloudSQLConnectionString, "salesappreg");
                            SetDataBaseConnectionString(orderSuiteDBresourceGroup.CloudSQLConnectionString, "BarcodeData");
                            SetDataBaseConnectionString(orderSuiteDBresourceGroup.CloudSQLConnectionString, "SecurityData");                            
                            MessageBox.Show("Close");
                            WinFormUserIterface.TrackMenu.MainForm.Close();
                        }
                    }
                }
            }
            return 1; 
        }

        /// <summary>
        /// Uses RegisterOnDB.xml in the config folder, building it once from the downloaded product
        /// catalog. The product element whose Name equals the application name supplies its
        /// DBCreation element, stamped with InstanceName "localhost\&lt;instance&gt;",
        /// ApplicationName and ProductGuid. First throws when no product matches.
        /// </summary>
        private void RegisterModules(string conString)
        {
            XDocument setupModules = null;

            var cloudXMLFileName = CommerceSuite.AppRegistry.AppConfigFolder + "\\RegisterOnDB.xml";
            if (!System.IO.File.Exists(cloudXMLFileName))
            {
                XDocument cloudModules = XDocument.Load("http://asfameazure.blob.core.windows.net/applications/2016/ZaldavexProducts.xml");
                var theAppDBSettings = cloudModules.Root.Elements("product").Where(theProductElement => theProductElement.Attribute("Name").Value == CommerceSuite.AppRegistry.ApplicationName).First();
                 setupModules =  XDocument.Parse(theAppDBSettings.Element("DBCreation").ToString());
                setupModules.Root.SetAttributeValue("InstanceName", "localhost\\" + theAppDBSettings.Attribute("instance").Value);
                setupModules.Root.SetAttributeValue("ApplicationName", theAppDBSettings.Attribute("Name").Value);
                setupModules.Root.SetAttributeValue("ProductGuid", theAppDBSettings.Attribute("guid").Value);
                setupModules.Save(cloudXMLFileName);
            }

            // CodeBase is a URI, so it is converted to a local path before taking its directory.
            var installDirName = new System.IO.FileInfo(new Uri(this.GetType().Assembly.CodeBase).LocalPath).Directory.FullName;
            UpdateDataBase(CommerceSuite.AppRegistry.AppConfigFolder + "\\RegisterOnDB.xml", installDirName);
        }

        /// <summary>
        /// For each Module element, runs ModuleDBCreator.exe from the install folder with one
        /// quoted argument: the module path, the instance twice, MSSQL and the application name,
        /// joined by commas. Each module is rerun until the exit code is 1 or seven runs have been
        /// made: the counter starts at 6, drops after each run, and the loop stops once it reaches
        /// -1.
        /// </summary>
        public static void UpdateDataBase(string appConfingFileName, string installDirName)
        {
            XDocument moduleLaunchDoc = XDocument.Load(appConfingFileName);
            var instance = moduleLaunchDoc.Root.Attribute("InstanceName").Value;
            string moduleFileName = null;
            foreach (var moduleElement in moduleLaunchDoc.Root.Elements("Module"))
            {
                moduleFileName = installDirName + @"\" + moduleElement.Attribute("ModuleFileName").Value;
                var arguments = moduleFileName + "," + instance + "," + instance + ",MSSQL," + moduleLaunchDoc.Root.Attribute("ApplicationName").Value;

                var moduleCreator = installDirName + @"\ModuleDBCreator.exe";

                var ProcStart = new System.Diagnostics.ProcessStartInfo(moduleCreator, QuoteArgument(arguments));
                var creatorExitCode = 0;
                var exitCodeTries = 6;
                do
                {
                    var DBCreatorProc = System.Diagnostics.Process.Start(ProcStart);
                    DBCreatorProc.WaitForExit();
                    creatorExitCode = DBCreatorProc.ExitCode;
                    exitCodeTries--;
                } while (exitCodeTries >= 0 && creatorExitCode != 1);
            }
        }

        /// <summary>
        /// Wraps a value in double quotes using Windows command-line rules. A run of backslashes is
        /// doubled and one more is added when a quote follows, kept as is before other characters,
        /// and doubled at the end because the closing quote follows. For example, C:\a\"b\ becomes
        /// "C:\a\\\"b\\".
        /// </summary>
        private static string QuoteArgument(string value)
        {
            var quoted = new System.Text.StringBuilder("\"");
            int backslashes = 0;
            foreach (var c in value)
            {
                if (c == '\\')
                {
                    backslashes++;
                    continue;
                }
                quoted.Append('\\', c == '"' ? backslashes * 2 + 1 : backslashes);
                backslashes = 0;
                quoted.Append(c);
            }
            quoted.Append('\\', backslashes * 2);
            quoted.Append('"');
            return quoted.ToString();
        }

        /// <summary>
        /// Creates the key when it is missing and writes the SQLNET; prefix that View strips when
        /// reading; registry key names ignore case, so "database" here matches "Database" there.
        /// </summary>
        private static void SetDataBaseConnectionString(string connectionString, string logicalDataBase)
        {
            var registrySubKey = CommerceSuite.AppRegistry.OpenSubKey(@"HKEY_CURRENT_USER\SOFTWARE\ZaldavexSoftware\Commerce\database\" + logicalDataBase);
            if ( registrySubKey == null )        
                registrySubKey = CommerceSuite.AppRegistry.CreateSubKey(@"HKEY_CURRENT_USER\SOFTWARE\ZaldavexSoftware\Commerce\database\" + logicalDataBase);
            registrySubKey.SetValue("ConnectionString", "SQLNET;" + connectionString);
        }


        /// <summary>
        /// Shows the dialog and queries the assigned resource group, but changes no registry
        /// values; always returns 1.
        /// </summary>
        public int ViewModal(object Object)
        {
            this.ShowDialog();
            
            if (loginForm != null)
            {
                Locker = Locker.CurrentAppLocker;
                var orderSuiteDBresourceGroup = loginForm.ResourceGroupManager.GetAssignedResourceGroups(Locker.GetLockCode(), Locker.GetWebDeviceID(), Locker.AppID);
                var connectionString = orderSuiteDBresourceGroup.CloudSQLConnectionString;
            }
            return 1;
        }
        /// <summary>
        /// The remaining IGuestView members do nothing or return fixed answers: zero original size,
        /// 0 for resizable and key handling, and the form's Text as the title.
        /// </summary>
        public void Activate(int Active)
        {
        }

        public void ChangeWindowSize(int cx, int cy)
        {
        }

        public void DestroyGuestWindow()
        {
        }

        public void GetOrgViewSize(out int cx, out int cy)
        {
            cx = 0;
            cy = 0;
        }

        public string GetWindowTitle()
        {
            return Text;
        }

        public int IsResizeable()
        {
            return 0;
        }

        public int KeyDown(int nChar, int nRepCnt, int nFlags)
        {
            return 0;
        }

        /// <summary>
        /// Signs in again with the stored owner name, which is locked in place when present, and
        /// builds a registration URL with AppID. RegAppID is added when a different locker has
        /// already been unlocked.
        /// </summary>
        private void AppRegistrationBtn_Click(object sender, EventArgs e)
        {
            var appRegistrySubKey = CommerceSuite.AppRegistry.OpenSubKey("Software\\ZaldavexSoftware\\{" + Locker.ProductGuid.ToString() + "}", true);
            if (appRegistrySubKey != null)
            {
                LoginForm LoginForm = new LoginForm();

                string username = appRegistrySubKey.GetValue("OwnerUserName") as string;
                username = Locker.Decrypt(username);
                LoginForm.UserName.Text = username;
                if (!string.IsNullOrWhiteSpace(username))
                {
                    LoginForm.UserName.Enabled = false;
                }
                
                LoginForm.ShowDialog();

                if (LoginForm.CredentialID != Guid.Empty)
                {
                    Uri registerUrl = null;
                    if (RegisterLocker != null && RegisterLocker != Locker)
                    {
                        registerUrl = new Uri(string.Format(RegisterPage + "?SerialNumber={0}&DeviceID={1}&AppID={2}&RegAppID={3}&CredentialID={4}",
                                                                            Locker.GetLockCode(),
                                                                            Locker.GetWebDeviceID(),
                                                                            Locker.AppID,
                                                                            RegisterLocker.AppID,
                                                                            LoginForm.CredentialID.ToString()
                                                                            ), UriKind.Absolute);
                    }
                    else
                    {
                        registerUrl = new Uri(string.Format(RegisterPage + "?SerialNumber={0}&DeviceID={1}&AppID={2}&CredentialID={3}",
                                                                            Locker.GetLockCode(),
                                                                            Locker.GetWebDeviceID(),
                                                                            Locker.AppID,
                                                                            LoginForm.CredentialID.ToString()
                                                                            ), UriKind.Absolute);
                    }

                    AppRegistrationInfo.Visible = false;
                }
            }
        }

        /// <summary>
        /// On every navigation, asks the registration service for the number matching this lock
        /// code, device and app; a successful UnLock records the locker in RegisterLocker. Errors,
        /// including a null Locker, are swallowed so that navigation continues.
        /// </summary>
        private void ChromeBrowser_AddressChanged(object sender, AddressChangedEventArgs e)
        {
            try
            {
                var serialNumber = Locker.GetLockCode();
                var deviceID = Locker.GetWebDeviceID();
                var registrationService =  Locker.AppRegistrationService;
                string registrationNumber = registrationService.GetRegistrationNumber(serialNumber, deviceID, Locker.AppID);
                if (Locker.UnLock(registrationNumber))
                {
                    RegisterLocker = Locker;
                    
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Same unlock attempt as ChromeBrowser_AddressChanged, for a WinForms WebBrowser Navigated
        /// event.
        /// </summary>
        private void Browser_Navigated(object sender, WebBrowserNavigatedEventArgs e)
        {
            try
            {
                var serialNumber = Locker.GetLockCode();
                var deviceID = Locker.GetWebDeviceID();
                var registrationService =  Locker.AppRegistrationService;
                string registrationNumber = registrationService.GetRegistrationNumber(serialNumber, deviceID, Locker.AppID);
                if (Locker.UnLock(registrationNumber))
                {
                    RegisterLocker = Locker;
                    
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Runs for both checking and unchecking; lists perpetual lockers when checked and rented
        /// ones otherwise, then selects the current locker. Clearing the items and selecting raise
        /// SelectedValueChanged, which Suspend gates.
        /// </summary>
        private void OwnershipBtn_CheckedChanged(object sender, EventArgs e)
        {
            ApplicationSelector.Items.Clear();
            foreach (var appLocker in Locker.AppLockers)
            {
                if (OwnershipBtn.Checked)
                {
                    if (!appLocker.IsRent)
                    {
                        ApplicationSelector.Items.Add(appLocker);
                    }
                }
                else
                {
                    if (appLocker.IsRent)
                    {
                        ApplicationSelector.Items.Add(appLocker);
                    }
                }
            }
            ApplicationSelector.SelectedItem = Locker.CurrentAppLocker;            
        }

        private void RentBtn_CheckedChanged(object sender, EventArgs e)
        {
                       
        }

        /// <summary>
        /// Switches Locker to the chosen item and tries to unlock it; the Register button stays
        /// enabled only while unlocking fails.
        /// </summary>
        private void ApplicationSelector_SelectedValueChanged(object sender, EventArgs e)
        {
            if (Suspend)
            {
                return;
            }
            this.Locker = this.ApplicationSelector.SelectedItem as Locker;
            if (this.Locker == null)
            {
                return;
            }

            var serialNumber = this.Locker.GetLockCode();
            var deviceID = Locker.GetWebDeviceID();
            var registrationService =  Locker.AppRegistrationService;
            string registrationNumber = registrationService.GetRegistrationNumber(serialNumber, deviceID, Locker.AppID);
            if (Locker.UnLock(registrationNumber))
            {
                RegisterLocker = Locker;
                AppRegistrationBtn.Enabled = false;
            }
            else
            {
                AppRegistrationBtn.Enabled = true;
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose( bool disposing )
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds a web panel that holds the browser host, docked to fill, and the native info
        /// panel with the selector, serial number, buttons and support number.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.SerialNumber = new System.Windows.Forms.TextBox();
            this.AppRegistrationBtn = new System.Windows.Forms.Button();
            this.RegisterBackupServiceBtn = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.SupportNumber = new System.Windows.Forms.TextBox();
            this.AppRegistrationInfo = new System.Windows.Forms.Panel();
            this.RentBtn = new System.Windows.Forms.RadioButton();
            this.OwnershipBtn = new System.Windows.Forms.RadioButton();
            this.label3 = new System.Windows.Forms.Label();
            this.ApplicationSelector = new System.Windows.Forms.ComboBox();
            this.AppRegistrationWeb = new System.Windows.Forms.Panel();
            this.CefSharpHost = new System.Windows.Forms.Panel();
            this.AppRegistrationInfo.SuspendLayout();
            this.AppRegistrationWeb.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(161)));
            this.label1.Location = new System.Drawing.Point(14, 143);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(128, 16);
            this.label1.TabIndex = 0;
            this.label1.Text = "Registration number";
            // 
            // SerialNumber
            // 
            this.SerialNumber.Location = new System.Drawing.Point(14, 164);
            this.SerialNumber.Name = "SerialNumber";
            this.SerialNumber.ReadOnly = true;
            this.SerialNumber.Size = new System.Drawing.Size(216, 20);
            this.SerialNumber.TabIndex = 1;
            this.SerialNumber.TabStop = false;
            this.SerialNumber.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // AppRegistrationBtn
            // 
            this.AppRegistrationBtn.Location = new System.Drawing.Point(44, 197);
            this.AppRegistrationBtn.Name = "AppRegistrationBtn";
            this.AppRegistrationBtn.Size = new System.Drawing.Size(145, 27);
            this.AppRegistrationBtn.TabIndex = 2;
            this.AppRegistrationBtn.Text = "Register";
            this.AppRegistrationBtn.UseVisualStyleBackColor = true;
            this.AppRegistrationBtn.Click += new System.EventHandler(this.AppRegistrationBtn_Click);
            // 
            // RegisterBackupServiceBtn
            // 
            this.RegisterBackupServiceBtn.Location = new System.Drawing.Point(44, 236);
            this.RegisterBackupServiceBtn.Name = "RegisterBackupServiceBtn";
            this.RegisterBackupServiceBtn.Size = new System.Drawing.Size(145, 27);
            this.RegisterBackupServiceBtn.TabIndex = 3;
            this.RegisterBackupServiceBtn.Text = "Activate backup service";
            this.RegisterBackupServiceBtn.UseVisualStyleBackColor = true;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F);
            this.label2.Location = new System.Drawing.Point(14, 280);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(103, 16);
            this.label2.TabIndex = 4;
            this.label2.Text = "Support number";
            // 
            // SupportNumber
            // 
            this.SupportNumber.Location = new System.Drawing.Point(14, 302);
            this.SupportNumber.Name = "SupportNumber";
            this.SupportNumber.Size = new System.Drawing.Size(216, 20);
            this.SupportNumber.TabIndex = 5;
            // 
            // AppRegistrationInfo
            // 
            this.AppRegistrationInfo.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.AppRegistrationInfo.Controls.Add(this.RentBtn);
            this.AppRegistrationInfo.Controls.Add(this.OwnershipBtn);
            this.AppRegistrationInfo.Controls.Add(this.label3);
            this.AppRegistrationInfo.Controls.Add(this.ApplicationSelector);
            this.AppRegistrationInfo.Controls.Add(this.SerialNumber);
            this.AppRegistrationInfo.Controls.Add(this.SupportNumber);
            this.AppRegistrationInfo.Controls.Add(this.label1);
            this.AppRegistrationInfo.Controls.Add(this.label2);
            this.AppRegistrationInfo.Controls.Add(this.AppRegistrationBtn);
            this.AppRegistrationInfo.Controls.Add(this.RegisterBackupServiceBtn);
            this.AppRegistrationInfo.Location = new System.Drawing.Point(24, 3);
            this.AppRegistrationInfo.Name = "AppRegistrationInfo";
            this.AppRegistrationInfo.Size = new System.Drawing.Size(253, 483);
            this.AppRegistrationInfo.TabIndex = 6;
            // 
            // RentBtn
            // 
            this.RentBtn.AutoSize = true;
            this.RentBtn.Location = new System.Drawing.Point(179, 113);
            this.RentBtn.Name = "RentBtn";
            this.RentBtn.Size = new System.Drawing.Size(51, 17);
            this.RentBtn.TabIndex = 9;
            this.RentBtn.TabStop = true;
            this.RentBtn.Text = "SaaS";
            this.RentBtn.UseVisualStyleBackColor = true;
            this.RentBtn.CheckedChanged += new System.EventHandler(this.RentBtn_CheckedChanged);
            // 
            // OwnershipBtn
            // 
            this.OwnershipBtn.AutoSize = true;
            this.OwnershipBtn.Location = new System.Drawing.Point(14, 113);
            this.OwnershipBtn.Name = "OwnershipBtn";
            this.OwnershipBtn.Size = new System.Drawing.Size(70, 17);
            this.OwnershipBtn.TabIndex = 8;
            this.OwnershipBtn.TabStop = true;
            this.OwnershipBtn.Text = "Perpetual";
            this.OwnershipBtn.CheckedChanged += new System.EventHandler(this.OwnershipBtn_CheckedChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(161)));
            this.label3.Location = new System.Drawing.Point(11, 60);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(118, 16);
            this.label3.TabIndex = 7;
            this.label3.Text = "Not used anymore";
            // 
            // ApplicationSelector
            // 
            this.ApplicationSelector.IntegralHeight = false;
            this.ApplicationSelector.Location = new System.Drawing.Point(14, 83);
            this.ApplicationSelector.Name = "ApplicationSelector";
            this.ApplicationSelector.Size = new System.Drawing.Size(216, 21);
            this.ApplicationSelector.TabIndex = 6;
            this.ApplicationSelector.SelectedValueChanged += new System.EventHandler(this.ApplicationSelector_SelectedValueChanged);
            // 
            // AppRegistrationWeb
            // 
            this.AppRegistrationWeb.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.AppRegistrationWeb.Controls.Add(this.CefSharpHost);
            this.AppRegistrationWeb.Controls.Add(this.AppRegistrationInfo);
            this.AppRegistrationWeb.Location = new System.Drawing.Point(5, 12);
            this.AppRegistrationWeb.Name = "AppRegistrationWeb";
            this.AppRegistrationWeb.Size = new System.Drawing.Size(302, 500);
            this.AppRegistrationWeb.TabIndex = 7;
            // 
            // CefSharpHost
            // 
            this.CefSharpHost.Dock = System.Windows.Forms.DockStyle.Fill;
            this.CefSharpHost.Location = new System.Drawing.Point(0, 0);
            this.CefSharpHost.Name = "CefSharpHost";
            this.CefSharpHost.Size = new System.Drawing.Size(302, 500);
            this.CefSharpHost.TabIndex = 10;
            // 
            // AppLicense
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(314, 531);
            this.Controls.Add(this.AppRegistrationWeb);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.Name = "AppLicense";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Software license";
            this.AppRegistrationInfo.ResumeLayout(false);
            this.AppRegistrationInfo.PerformLayout();
            this.AppRegistrationWeb.ResumeLayout(false);
            this.ResumeLayout(false);

        }



    }
}
