/*
 * Exposes a COM-callable entry point that migrates the SalesAppReg Access database into SQL
 * Server. It gets the destination connection from a COM object. It looks for the Access file's
 * folder first through AppRegistry and then directly in the current user's registry. It then hands
 * the file to DataBaseMigration.TransferDataBase. Any exception is shown in a message box and not
 * rethrown.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.Win32;
namespace CommerceInsaller
{
	/// <summary>
	/// Fixed GUIDs give COM clients a stable interface and class identity.
	/// </summary>
	[Guid("01220C84-29BB-4022-BC98-36E4E1BC8421")]
	[ComVisible(true)]
	public interface IMigrateSalesAppRegData
	{
		void MigrateData();
		 
	}
	[Guid("06FE10DF-00BE-4E7B-A5BA-9C9F9C2EF722")]
	[ComVisible(true)]
	public class MigrateSalesAppRegData : IMigrateSalesAppRegData
	{
		public void MigrateData()
		{
			try
			{
				
				PRESISTENTCOMLib.DBmanipulator PDBMan = (PRESISTENTCOMLib.DBmanipulator)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("4F7095C6-C534-482D-A8CE-B62FE9B96814")));

				IDGenerator.IConnectionData salesAppRegConnection = PDBMan.Open("SalesAppReg") as IDGenerator.IConnectionData;
				// The first seven characters, the length of sqlnet;, are cut off to leave a plain
				// SqlClient connection string.
				var destinationDatabaseConnection = salesAppRegConnection.ConnectionString.Substring(("sqlnet;").Length);
				IDGenerator.UniqueIDGenerator IDGenerator = new IDGenerator.UniqueIDGenerator();


				CommerceSuite.AppRegistryKey Commerceregistry = CommerceSuite.AppRegistry.OpenSubKey(@"HKEY_CURRENT_USER\SOFTWARE\ZaldavexSoftware\Commerce\MachineDatabase\");
				
				if (Commerceregistry != null)
				{
					var dir = Commerceregistry.GetValue("COMMERCE") as string;
					if (!string.IsNullOrWhiteSpace(dir))
					{
						dir = dir.Trim();
						// A trailing backslash is added only when missing, so C:\data and C:\data\
						// both give C:\data\salesappreg.mdb.
						if (dir[dir.Length - 1] != '\\')
						{
							dir = dir + "\\";
						}
						DataBaseMigration.TransferDataBase(dir + @"salesappreg.mdb", destinationDatabaseConnection);
						// Clearing the value and returning skips the fallback below, and later
						// calls no longer migrate from this folder.
						Commerceregistry.SetValue("COMMERCE", "");
						return;
					}
				}

				var CommerceUserRegistry = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\ZaldavexSoftware\Commerce\MachineDatabase");
				if (CommerceUserRegistry != null)
				{
					var dir = CommerceUserRegistry.GetValue("COMMERCE") as string;
					if (!string.IsNullOrWhiteSpace(dir))
					{
						dir = dir.Trim();
						if (dir[dir.Length - 1] != '\\')
						{
							dir = dir + "\\";
						}
						DataBaseMigration.TransferDataBase(dir + @"salesappreg.mdb", destinationDatabaseConnection);
					}
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message + Environment.NewLine + ex.StackTrace);
			}
		}
	}
}
