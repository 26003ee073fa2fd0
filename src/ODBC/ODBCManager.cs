/*
 * Manages ODBC data sources and drivers by reading and writing the machine-wide ODBC registry keys
 * under HKEY_LOCAL_MACHINE. InstallODBC ties the parts together: it reads the OrderServer server
 * name from the application's connection string through GetServer. If no "Commerce" DSN exists
 * yet, it calls CreateDSN, which resolves the driver's file path from ODBCINST.INI, lists the DSN
 * under "ODBC Data Sources" and writes the DSN's own settings key. DownloadODBC runs separately:
 * it checks the installed driver list and, when the SQL Server driver is absent, downloads and
 * runs its installer. RemoveDSN undoes the two registry writes that CreateDSN makes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using Microsoft.Win32;
using CommerceSuite;

namespace ODBC
{
    public static class ODBCManager
    {
        /// <summary>
        /// Both paths end in a backslash, so a DSN or driver name can be appended directly to form
        /// a subkey path.
        /// </summary>
        private const string ODBC_INI_REG_PATH = @"SOFTWARE\ODBC\ODBC.INI\";
        private const string ODBCINST_INI_REG_PATH = @"SOFTWARE\ODBC\ODBCINST.INI\";

        /// <summary>
        /// Writes in a fixed order: the driver is looked up first, so an unknown driver throws
        /// before any registry value is written.
        /// </summary>
        public static void CreateDSN(
            String dsnName, //Name of the new data source, also it's key in the registry
            String description, //Description of the new data source
            String server, //Server
            String user, //Last user for the data source
            String driverName, //Driver Name to use for ODBC
            bool trustedConnection, //If trusted connection is set to true
            String database //Name of the database
            )
        {
            // ODBC Components
            RegistryKey driverKey = Registry.LocalMachine.OpenSubKey(ODBCINST_INI_REG_PATH + driverName);
            if (driverKey == null)
            {
                throw new Exception(String.Format("ODBC Registry key for driver '{0}' does not exist", driverName));
            }
            // The DSN stores the driver's file path taken from the driver's ODBCINST.INI key, not
            // the driver name; the name is stored only in the data-source list below.
            String driverPath = driverKey.GetValue("Driver").ToString();

            RegistryKey odbcRegSource = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\ODBC\ODBC.INI\ODBC Data Sources");
            if (odbcRegSource == null)
            {
                throw new Exception("ODBC Registry key for datasources does not exist");
            }
            // Maps the DSN name to its driver name; this list entry and the DSN key created next
            // must both exist for the DSN to be complete.
            odbcRegSource.SetValue(dsnName, driverName);

            RegistryKey odbcRegKey = Registry.LocalMachine.CreateSubKey(ODBC_INI_REG_PATH + dsnName);
            if (odbcRegKey == null)
            {
                throw new Exception("ODBC Registry key for DSN was not created");
            }
            odbcRegKey.SetValue("Database", database);
            odbcRegKey.SetValue("Description", description);
            odbcRegKey.SetValue("Driver", driverPath);
            odbcRegKey.SetValue("LastUser", user);
            odbcRegKey.SetValue("Server", server);
            // Stored as the strings "Yes" or "No" rather than as a boolean registry value.
            odbcRegKey.SetValue("Trusted_Connection", trustedConnection ? "Yes" : "No");
        }

        /// <summary>
        /// Walks Software\ODBC\ODBCINST.INI\ODBC Drivers one level at a time and returns the value
        /// names found there. Any missing level yields an empty list instead of an exception.
        /// </summary>
        public static List<String> GetSystemDriverList()
        {
            List<String> driverNames = new List<String>();
            RegistryKey pRegistry = Registry.LocalMachine.OpenSubKey("Software");
            if (pRegistry != null)
            {
                pRegistry = pRegistry.OpenSubKey("ODBC");

                if (pRegistry != null)
                {
                    pRegistry = pRegistry.OpenSubKey("ODBCINST.INI");
                    if (pRegistry != null)
                    {
                        pRegistry = pRegistry.OpenSubKey("ODBC Drivers");
                        if (pRegistry != null)
                        {
                            foreach (string sValue in pRegistry.GetValueNames())
                            {
                                driverNames.Add(sValue);
                            }
                            
                        }
                        // Close is wrapped so that any exception it throws, including when the
                        // last OpenSubKey returned null, is swallowed and the collected names are
                        // still returned.
                        try
                        {
                            pRegistry.Close();
                        }
                        catch
                        {
                        }
                    }
                }

            }
            return driverNames;
        }

        public static void InstallODBC(string AppName)
        {
            // An existing "Commerce" DSN is left untouched, so a changed server setting is not
            // written to it; none is made while OrderServer's connection string names no server.
            if (ODBCManager.DSNExists("Commerce") || ODBCManager.GetServer(AppName) == null)
            {
                return;
            }
            // These fixed settings are used for every DSN this method creates; only the server
            // comes from the application's configuration.
            string Driver = "ODBC Driver 13 for SQL Server";
            string Database = "orderserver";
            string User = "user";

            ODBCManager.CreateDSN(
                "Commerce",
                "Commerce",
                ODBCManager.GetServer(AppName),
                User,
                Driver,
                true,
                Database
                );
        }

        /// <summary>
        /// Returns -1 when a matching driver is already installed, because nothing is run.
        /// Otherwise it returns msiexec's exit code.
        /// </summary>
        public static int DownloadODBC()
        {
            int driverExitCode = -1;
            string DriverName = "ODBC Driver 13 for SQL Server";
            // A substring match, so any installed driver name that contains this text counts as
            // present.
            if (GetSystemDriverList().FirstOrDefault(name => name.Contains(DriverName)) == null)
            {
                //No driver found, we need to install it
                string msiFile = System.IO.Path.Combine(System.IO.Path.GetTempPath(),
                    "msodbcsql_" + System.IO.Path.GetRandomFileName() + ".msi");
                WebClient client = new WebClient();

                ProcessStartInfo info = new ProcessStartInfo();
                // Quiet install flags plus the license-acceptance property let the package install
                // without prompts for the license terms.
                info.Arguments = "/quiet /passive /qb /i \"" + msiFile + "\" IACCEPTMSODBCSQLLICENSETERMS=YES";
                info.FileName = "msiexec.exe";
                info.WindowStyle = ProcessWindowStyle.Normal;
                info.CreateNoWindow = false;
                info.UseShellExecute = true;
                // With UseShellExecute set, the "runas" verb asks Windows to start msiexec
                // elevated.
                info.Verb = "runas";
                byte[] msiData;
                if (Environment.Is64BitOperatingSystem)
                {
                    msiData = client.DownloadData("https://download.microsoft.com/download/1/E/7/1E7B1181-3974-4B29-9A47-CC857B271AA2/English/X64/msodbcsql.msi");
                }
                else
                {
                    msiData = client.DownloadData("https://download.microsoft.com/download/1/E/7/1E7B1181-3974-4B29-9A47-CC857B271AA2/English/X86/msodbcsql.msi");
                }

                // The random file name keeps CreateNew from failing on an existing file; the
                // stream is closed before msiexec opens the package.
                using (FileStream msiStream = new FileStream(msiFile, FileMode.CreateNew, FileAccess.Write, FileShare.None))
                {
                    msiStream.Write(msiData, 0, msiData.Length);
                }

                //Now install the driver, keeping the package read-only for others while it runs
                using (FileStream msiLock = new FileStream(msiFile, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    // Blocks the caller until the installer process exits.
                    Process p = Process.Start(info);
                    p.WaitForExit();
                    driverExitCode = p.ExitCode;
                }
            }
            return driverExitCode;
        }

        /// <summary>
        /// Returns null when the key, the ConnectionString value or a "data source" entry is
        /// missing.
        /// </summary>
        public static string GetServer(string AppName)
        {
            // The application name is set before OpenSubKey is called, so the lookup uses this
            // AppName.
            AppRegistry.ApplicationName = AppName;
            AppRegistryKey regKey = AppRegistry.OpenSubKey(
                    @"HKEY_CURRENT_USER\SOFTWARE\ZaldavexSoftware\Commerce\Database\OrderServer");
            string server = null;
            string connString = "";
            if (regKey != null)
            {
                connString = regKey.GetValue("ConnectionString") as string;
            }
            if (!string.IsNullOrEmpty(connString))
            {
                // The search uses a lowercased copy, so "Data Source", "DATA SOURCE" and similar
                // spellings all match; the position is then used on the original string.
                var dataSourcePos = connString.ToLower().IndexOf("data source");
                if (dataSourcePos >= 0)
                {
                    // The '=' is searched from the start of "data source", and the ';' from that
                    // '=', so earlier pairs in the string cannot be picked up.
                    var equalsPos = connString.IndexOf("=", dataSourcePos);
                    var endPos = connString.IndexOf(";", equalsPos);
                    if (endPos < 0)
                    {
                        endPos = connString.Length;
                    }
                    // For "Data Source=srv1;Initial Catalog=x", equalsPos is 11 and endPos is 16, giving
                    // "srv1". With no trailing ';' the value runs to the end of the string.
                    server = connString.Substring(equalsPos + 1, endPos - equalsPos - 1);
                }
            }
            return server;
        }

        /// <summary>
        /// Every failure is swallowed, so callers get no sign of whether the DSN was removed.
        /// </summary>
        public static void RemoveDSN(String dsnName)
        {
            try
            {
                String pathName = ODBC_INI_REG_PATH + dsnName;

                //Get all subkeys to check afterwards which one has to be deleted
                RegistryKey odbcIniKey = Registry.LocalMachine.OpenSubKey(ODBC_INI_REG_PATH);
                // If the ODBC.INI key cannot be opened, the method returns without touching the
                // data-source list.
                String[] dsnKeys = odbcIniKey?.GetSubKeyNames();
                if (dsnKeys == null)
                {
                    return;
                }
                //check if key is present
                if (dsnKeys.Contains(dsnName, StringComparer.OrdinalIgnoreCase))
                {
                    Registry.LocalMachine.DeleteSubKeyTree(pathName);
                }

                RegistryKey odbcRegSource = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\ODBC\ODBC.INI\ODBC Data Sources");
                if (odbcRegSource != null)
                {
                    // DeleteValue throws when the name is absent from the list; the catch below
                    // absorbs that.
                    odbcRegSource.DeleteValue(dsnName);
                }

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Compares subkey names of ODBC.INI case-insensitively by lowercasing both sides.
        /// </summary>
        public static bool DSNExists(String dsnName)
        {
            // CreateSubKey opens the key, or creates it when it is missing, so the check works
            // even on a machine with no ODBC.INI key.
            RegistryKey odbcReg = Registry.LocalMachine.CreateSubKey(ODBC_INI_REG_PATH);
            if (odbcReg == null)
            {
                throw new Exception("ODBC Registry key for drivers does not exist");
            }

            foreach (String s in odbcReg.GetSubKeyNames())
            {
                if (s.ToLower() == dsnName.ToLower())
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Unlike GetSystemDriverList, this throws when the drivers key is unavailable, and it may
        /// create that key through CreateSubKey.
        /// </summary>
        public static String[] GetInstalledDrivers()
        {
            RegistryKey driversRegKey = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\ODBC\ODBCINST.INI\ODBC Drivers");
            if (driversRegKey == null)
            {
                throw new Exception("ODBC Registry key for drivers does not exist");
            }


            String[] drivers = driversRegKey.GetValueNames();
            List<string> driverNames = new List<string>();

            foreach (String s in drivers)
            {
                // Any value named "(Default)" is left out of the returned driver names.
                if (s != "(Default)")
                {
                    driverNames.Add(s);
                }
            }

            return driverNames.ToArray();
        }
    }
}
