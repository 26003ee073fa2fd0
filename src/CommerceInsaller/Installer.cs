/*
 * Runs as an installer class during setup and uninstall. Before install, it moves per-application
 * files from the common application data folder into the current user's local one. After install,
 * it reads a configuration file named by the AppConfigParameter argument and records registry
 * settings. It also installs an ODBC entry, builds each listed module database with
 * ModuleDBCreator.exe, and adds firewall rules when SQL Server is present. Uninstall removes an
 * ODBC data source.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;
using System.IO;
using System.Linq;
using System.ServiceModel;

namespace CommerceInsaller
{
	[RunInstaller(true)]
	public  class Installer : System.Configuration.Install.Installer
	{
		private const string PROGID_OPEN_PORT = "HNetCfg.FWOpenPort";
		private const string CLSID_FIREWALL_MANAGER = "{304CE942-6E39-40D8-943A-B913C40C9CD4}";
		private const string PROGID_AUTHORIZED_APPLICATION = "HNetCfg.FwAuthorizedApplication";

		private IContainer components;

		ZaldavexAppStore.IResourceGroupManager _ResourceGroupManager;
		public Installer()
		{
			InitializeComponent();
		}

		public override void Commit(IDictionary savedState)
		{
			base.Commit(savedState);
		}

		protected override void OnBeforeInstall(IDictionary savedState)
		{
			// Both paths end in the same application-named subfolder, using whatever
			// AppRegistry.ApplicationName holds at this point.
			var UserAppDataFolder = Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData);
			var AllUserAppDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);

			UserAppDataFolder += @"\arionsoftware\" + CommerceSuite.AppRegistry.ApplicationName;
			AllUserAppDataFolder += @"\arionsoftware\" + CommerceSuite.AppRegistry.ApplicationName;
			if (!Directory.Exists(UserAppDataFolder))
			{
				Directory.CreateDirectory(UserAppDataFolder);
			}
			if (Directory.Exists(AllUserAppDataFolder))
			{
				// Each file keeps its relative path: the common prefix is swapped for the user
				// prefix, missing folders are created, an existing target is overwritten and the
				// source is deleted.
				foreach (var file in Directory.GetFiles(AllUserAppDataFolder, "*.*", System.IO.SearchOption.AllDirectories))
				{

					var NewDirectory = Path.GetDirectoryName(file.Replace(AllUserAppDataFolder, UserAppDataFolder));
					if (!Directory.Exists(NewDirectory))
					{
						Directory.CreateDirectory(NewDirectory);
					}
					System.IO.File.Copy(file, file.Replace(AllUserAppDataFolder, UserAppDataFolder), true);
					System.IO.File.Delete(file);
				}
				// Removing the emptied common folder is best effort; any error is ignored and
				// installation goes on.
				try
				{
					Directory.Delete(AllUserAppDataFolder, true);
				}
				catch (Exception ex)
				{
				}
			}
			
			

			base.OnBeforeInstall(savedState);
		}
		protected override void OnAfterInstall(IDictionary savedState)
		{
			var ConnectionDataBaseConfiguration = Context.Parameters["AppConfigParameter"];

			// The install directory is the folder of this assembly, taken from its CodeBase URI as
			// a local path.
			var DirectoryName = new System.IO.FileInfo(new Uri(this.GetType().Assembly.CodeBase).LocalPath).Directory.FullName;
			UpdateDataBase(ConnectionDataBaseConfiguration, DirectoryName);
			// UpdateDataBase runs first, so ApplicationName is already set from the configuration
			// file when the firewall rules are named.
			if (IsSQLInstalled())
			{
				AddFirewallException(CommerceSuite.AppRegistry.ApplicationName);
			}
			base.OnAfterInstall(savedState);
			
		}
		
		private static void ConfigureRegistryToStartZaldavexUpdater(string installDirName)
		{
			var registry = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"Software\microsoft\windows\currentversion\run", true);
			var value = installDirName + @"\arionupdate.exe";
			value = value.Replace("file:///", "");
			value = value.Replace("/", @"\");
			registry.SetValue("ZaldavexUpdater", value);

            
		}

		/// <summary>
		/// Created on first use and then reused: the service address is the ServiceUrl attribute of
		/// the MobileRegistration element in a remote XML document, with ResourceGroupManager.svc
		/// appended.
		/// </summary>
		public ZaldavexAppStore.IResourceGroupManager ResourceGroupManager
		{
			get
			{
				if (_ResourceGroupManager == null)
				{
					var serviceUrl = System.Xml.Linq.XDocument.Load("https://registration.example/applications/AppRegistrationServer.xml").Root.Element("MobileRegistration").Attribute("ServiceUrl").Value;

                    var customBinding = new System.ServiceModel.Channels.CustomBinding();
					customBinding.SendTimeout = TimeSpan.FromSeconds(120);
					customBinding.ReceiveTimeout = TimeSpan.FromSeconds(120);
					customBinding.Elements.Add(new System.ServiceModel.Channels.BinaryMessageEncodingBindingElement());
					var basicHttpTransport = new BasicHttpBinding();
					// 13107200 bytes is 12.5 MiB.
					basicHttpTransport.MaxReceivedMessageSize = 13107200L;
					var ep = new EndpointAddress(serviceUrl + "ResourceGroupManager.svc");
					_ResourceGroupManager = new ZaldavexAppStore.ResourceGroupManagerClient(basicHttpTransport, ep);

				}
				return _ResourceGroupManager;
			}
		}
		/// <summary>
		/// Opens or creates the current user's key for the logical database and stores the
		/// connection string with an SQLNET; prefix.
		/// </summary>
		private static void SetDataBaseConnectionString(string connectionString, string logicalDataBase)
		{
			CommerceSuite.AppRegistryKey clientRegistry =
				CommerceSuite.AppRegistry.OpenSubKey($@"HKEY_CURRENT_USER\SOFTWARE\ZaldavexSoftware\Commerce\database\{logicalDataBase}");
			if (clientRegistry == null)
			{
				clientRegistry =
					CommerceSuite.AppRegistry.CreateSubKey($@"HKEY_CURRENT_USER\SOFTWARE\ZaldavexSoftware\Commerce\database\{logicalDataBase}");
			}

			clientRegistry.SetValue("ConnectionString", "SQLNET;" + connectionString);
		}
		/// <summary>
		/// Checks only that the SQL Server key exists under HKLM, not which instances are
		/// installed.
		/// </summary>
		private static bool IsSQLInstalled()
		{

			if (Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\MICROSOFT\Microsoft SQL Server") != null)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Reads the TCP port string for the named instance; a missing key gives an empty string,
		/// and a missing or non-string value gives null.
		/// </summary>
		private static string SQLPort(string instance)
		{

			var key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\MICROSOFT\Microsoft SQL Server\" + instance + @"\MSSQLServer\SuperSocketNetLib\Tcp");
			if (key != null)
			{
				return key.GetValue("TcpPort") as string;
			}
			return "";
		}
		/// <summary>
		/// The appName doubles as the SQL Server instance name, and if a rule named appName plus "
		/// SQL" already exists nothing is added, so repeated installs do not duplicate rules.
		/// </summary>
		internal static void AddFirewallException(string appName)
		{
			var rule = WindowsFirewallHelper.FirewallManager.Instance.Rules.FirstOrDefault(r => r.Name == appName + " SQL");

			if (rule != null)
				return;
			ushort sqlPortNumber;
			// An empty, null or non-numeric port fails to parse and leaves the port at 0.
			ushort.TryParse(SQLPort(appName), out sqlPortNumber);
			WindowsFirewallHelper.IRule SQLFirewallRule;
			SQLFirewallRule = WindowsFirewallHelper.FirewallManager.Instance.CreatePortRule(WindowsFirewallHelper.FirewallProfiles.Domain, appName + " SQL", WindowsFirewallHelper.FirewallAction.Allow, sqlPortNumber, WindowsFirewallHelper.FirewallProtocol.TCP);
			WindowsFirewallHelper.FirewallManager.Instance.Rules.Add(SQLFirewallRule);
			SQLFirewallRule = WindowsFirewallHelper.FirewallManager.Instance.CreatePortRule(WindowsFirewallHelper.FirewallProfiles.Private, appName + " SQL", WindowsFirewallHelper.FirewallAction.Allow, sqlPortNumber, WindowsFirewallHelper.FirewallProtocol.TCP);
			WindowsFirewallHelper.FirewallManager.Instance.Rules.Add(SQLFirewallRule);
			// UDP 1434 is the SQL Server Browser port, opened here for the Private and Domain profiles.
			SQLFirewallRule = WindowsFirewallHelper.FirewallManager.Instance.CreatePortRule(WindowsFirewallHelper.FirewallProfiles.Private, appName + " SQL Browser", WindowsFirewallHelper.FirewallAction.Allow, 1434, WindowsFirewallHelper.FirewallProtocol.UDP);
			WindowsFirewallHelper.FirewallManager.Instance.Rules.Add(SQLFirewallRule);
			SQLFirewallRule = WindowsFirewallHelper.FirewallManager.Instance.CreatePortRule(WindowsFirewallHelper.FirewallProfiles.Domain, appName + " SQL Browser", WindowsFirewallHelper.FirewallAction.Allow, 1434, WindowsFirewallHelper.FirewallProtocol.UDP);
			WindowsFirewallHelper.FirewallManager.Instance.Rules.Add(SQLFirewallRule);

		}

		/// <summary>
		/// Reads InstanceName, ProductGuid and ApplicationName from the root element; a missing
		/// attribute or malformed GUID throws before any setting is changed.
		/// </summary>
		public static void UpdateDataBase(string appConfingFileName, string installDirName)
		{
			var doc = System.Xml.Linq.XDocument.Load(appConfingFileName);
			var instanceName = doc.Root.Attribute("InstanceName").Value;
			var productGuid = Guid.Parse(doc.Root.Attribute("ProductGuid").Value);
			var appName = doc.Root.Attribute("ApplicationName").Value;

			CommerceSuite.AppRegistry.ApplicationName = appName;
			ODBC.ODBCManager.InstallODBC(appName);

			var client = CommerceSuite.AppRegistry.OpenSubKey(@"Software\ZaldavexSoftware\{" + productGuid + "}");
			if (client == null)
			{
				client = CommerceSuite.AppRegistry.CreateSubKey(@"Software\ZaldavexSoftware\{" + productGuid + "}");
			}
			// ReportFolder is written only when empty, keeping a value set earlier, while
			// installDirName is rewritten every time with a trailing backslash.
			if (client != null && string.IsNullOrEmpty(client.GetValue("ReportFolder") as string))
			{
				client.SetValue("ReportFolder", System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData) + @"\arionsoftware\report\");
			}
			if (client != null)
			{
				client.SetValue("installDirName", installDirName + @"\");
			}
			string modulePath = null;
			foreach (var module in doc.Root.Elements("Module"))
			{
				modulePath = installDirName + @"\" + module.Attribute("ModuleFileName").Value;

			
                // Arguments are comma-separated: module path, the instance name twice, MSSQL and
                // the application name.
                string arguments = $@"{modulePath},{instanceName},{instanceName},MSSQL,{doc.Root.Attribute("ApplicationName").Value}";
				System.Diagnostics.ProcessStartInfo psi = new System.Diagnostics.ProcessStartInfo(installDirName + @"\ModuleDBCreator.exe", arguments);
				int ExitCode;
				int counter;
				// Exit code 1 stops the loop; otherwise the counter, starting at 6, must still be
				// 0 or more after decrementing, so a module gets at most seven runs.
				counter = 6;
				do
				{
					var proc = System.Diagnostics.Process.Start(psi);
					proc.WaitForExit();
					ExitCode = proc.ExitCode;
					proc.Dispose();
					counter--;
				} while ((counter >= 0) && (ExitCode != 1));
			}
		}

		protected override void OnAfterUninstall(IDictionary savedState)
		{
			// Removes a fixed-name data source rather than one built from the application name.
			ODBC.ODBCManager.RemoveDSN("Commerce");
			base.OnAfterUninstall(savedState);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			components = new Container();
		}
    }
}
