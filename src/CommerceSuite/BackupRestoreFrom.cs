/*
 * Windows Forms dialog that backs up and restores the SQL Server databases registered for the
 * application on this machine, and can show a cloud migration tab. The constructor reads the
 * per-user registry list of connection strings and keeps only those whose server resolves to the
 * local host, keyed by lowercased database name. The backup and restore handlers loop over that
 * same dictionary, so it decides which databases either operation touches. When the only local
 * database is orderserver, a background lookup fills the migration control's cloud list, and a
 * callback on the UI thread shows the migration tab if anything was found.
 */
using System;
using System.Data;
using System.Drawing;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Windows.Forms;
using System.IO;
using System.Runtime.InteropServices;
using System.ServiceProcess;
using UIACTIVEXLib;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using WinFormUserIterface;
using CommerceInsaller;
using CommerceSuite;
using SoftwareLock;
using SoftwareLock.ZaldavexAppStore;

namespace CommerceSuite
{
	/// <summary>
	/// COM-exposed form implementing IDialog, so a COM host can open it through ViewModal or View.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces(typeof(UIACTIVEXLib.IDialog))]
    [ComVisible(true)]
    [Guid("6EF2B135-AE1E-4EAA-B886-EDA840D1E5D3")] 
    public class BackupRestoreFrom : System.Windows.Forms.Form, UIACTIVEXLib.IDialog
	{
        private System.Windows.Forms.TextBox BackupFolderED;
        private System.Windows.Forms.Button SetFolderBtn;
        private LabelEx FolderLB;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.TabPage tabPage2;
		private WinFormUserIterface.ButtonEx BackupBtn;
		private LabelEx label1;
		private System.Windows.Forms.TextBox RestoreFolderText;
		private System.Windows.Forms.Button SetRestoreFolderBtn;
		private WinFormUserIterface.ButtonEx RestoreBtn;
        private TabPage MigrationTab;
		private MasterDataMigrateForm MigrateForm;
         /// <summary>
         /// Local databases keyed by lowercased initial catalog; the value is the connection string
         /// with any "sqlnet;" prefix already removed. Filled only in the constructor and also
         /// handed to the migration control.
         /// </summary>
         Dictionary<string, string> ConnectionStrings = new Dictionary<string,string>();
        
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
		public BackupRestoreFrom()
		{
			InitializeComponent();
			this.BackColor=WeifenLuo.Colors.AppColors.Control;
			tabPage1.BackColor = WeifenLuo.Colors.AppColors.Control;
			tabPage2.BackColor = WeifenLuo.Colors.AppColors.Control;

			BackupBtn.BackColor = WeifenLuo.Colors.AppColors.GradientActiveCaption;
			BackupBtn.FlatStyle = FlatStyle.Flat;
			BackupBtn.FlatAppearance.BorderColor = Color.Black;
			BackupBtn.FlatAppearance.BorderSize = 1;
			
			RestoreBtn.BackColor = WeifenLuo.Colors.AppColors.GradientActiveCaption;
			RestoreBtn.FlatStyle = FlatStyle.Flat;
			RestoreBtn.FlatAppearance.BorderColor = Color.Black;
			RestoreBtn.FlatAppearance.BorderSize = 1;
			CommerceSuite.AppRegistryKey connectionsRegistryKey = CommerceSuite.AppRegistry.OpenSubKey(@"HKEY_CURRENT_USER\SOFTWARE\" +
											"ZaldavexSoftware\\" +
											"Commerce\\" +
											"Database\\", true);
			
			// A subkey whose value is missing, unparsable or unresolvable throws inside the try
			// and is skipped, so one bad entry does not stop the others from loading.
			foreach (var con in connectionsRegistryKey.SubKeys)
			{
				try
				{
					string ConnectionString = con.GetValue("connectionstring") as string;
					if (string.IsNullOrEmpty(ConnectionString))
						continue;
					// The prefix is matched case-insensitively and only at position 0, e.g.
					// "SQLNET;Data Source=.;..." becomes "Data Source=.;...".
					if (ConnectionString.ToLower().IndexOf("sqlnet;") == 0)
						ConnectionString = ConnectionString.Substring("sqlnet;".Length);	
				
					SqlConnectionStringBuilder csb = new SqlConnectionStringBuilder(ConnectionString);
					// The instance part is cut off before the local check, so ".\INST" is tested
					// as "." and "host\INST" as "host".
					var instanceNameIndex = csb.DataSource.IndexOf("\\");
				var sqlDataSource = csb.DataSource;
				if (instanceNameIndex != -1)
					sqlDataSource = csb.DataSource.Substring(0, instanceNameIndex);
				if (IsLocalHost(sqlDataSource)) //Check whether this datasource is on local hos service)
				{
						// Two entries with the same catalog name keep the one read last.
						ConnectionStrings[csb.InitialCatalog.ToLower()] = ConnectionString;
					}
			}
				catch (Exception ex)
				{
				}
			}

			// The restore folder starts out equal to the saved backup folder.
			BackupFolderED.Text =connectionsRegistryKey.GetValue("backupfolder") as string;
			RestoreFolderText.Text = BackupFolderED.Text ;
            // The migration tab starts hidden; CheckForCloudSQLServiceCallback adds it back only
            // when cloud connections were found.
            tabControl1.Controls.Remove(MigrationTab);
            if (ConnectionStrings.Count == 1 && ConnectionStrings.ContainsKey("OrderServer".ToLower()))
            {
                // BeginInvoke on the delegate runs the cloud lookup on a thread-pool thread, so
                // the constructor returns without waiting for it.
                new CheckForCloudSQLServiceHandle(CheckForCloudSQLService).BeginInvoke(new AsyncCallback(CheckForCloudSQLServiceCallback), null); 

            }
		}

        private delegate void CallBackHandle(IAsyncResult ar);
        /// <summary>
        /// Called on the pool thread when the lookup ends; it re-posts itself through the form's
        /// BeginInvoke because tabs may only be changed on the UI thread.
        /// </summary>
        void CheckForCloudSQLServiceCallback(IAsyncResult ar)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new CallBackHandle(this.CheckForCloudSQLServiceCallback), new object[] { ar });
                return;
            }
            // CloudConnectionStrings is set to null in InitializeComponent and stays null if the
            // lookup threw, so the tab stays hidden then.
            if (MigrateForm.CloudConnectionStrings != null && MigrateForm.CloudConnectionStrings.Count > 0)
            {
                tabControl1.Controls.Add(MigrationTab);
            }
        }

        private delegate void CheckForCloudSQLServiceHandle();
        void CheckForCloudSQLService()
        {
            // The migration control gets the same dictionary instance, not a copy.
            MigrateForm.ConnectionStrings = ConnectionStrings;
            Dictionary<string, ResourceGroupEntry> CloudConnectionStrings = new Dictionary<string, ResourceGroupEntry>();
            try
            {
                SoftwareLock.LoginForm f = new SoftwareLock.LoginForm();

                var lockCode = Locker.CurrentAppLocker.GetLockCode();
                var deviceId = Locker.GetWebDeviceID();
                foreach (var rg in f.ResourceGroupManager.GetResourceGroups(lockCode, deviceId))
                {
                    if (!string.IsNullOrWhiteSpace(rg.CloudSQLConnectionString))
                    {
                        SqlConnectionStringBuilder cloudConnectionBuilder = new SqlConnectionStringBuilder(rg.CloudSQLConnectionString);
                        // Entries are keyed by the cloud connection string's user ID; a later
                        // resource group with the same user ID replaces the earlier one.
                        CloudConnectionStrings[cloudConnectionBuilder.UserID] = rg;
                    
                    }
                }
                // Assigned only once the whole loop succeeds; any exception leaves the previous
                // value in place.
                MigrateForm.CloudConnectionStrings = CloudConnectionStrings;
            }
            catch (Exception ex)
            {
            }
        }
		/// <summary>
		/// Returns true for the aliases "." and "(local)" and when any resolved address is loopback
		/// or belongs to this machine. Returns false when the name cannot be resolved.
		/// </summary>
		private bool IsLocalHost(string input)
		{
			// "." and "(local)" are local aliases that DNS would not resolve as such.
			if (input == "." || input.ToLower() == "(local)")
				return true;
			IPAddress[] host;
			try
			{
				host= Dns.GetHostAddresses(input);
			}
			catch (Exception ex)
			{
				return false;
			}
			// A name is local if any of its addresses is loopback or is one of the addresses this
			// machine's own host name resolves to.
			var locals = Dns.GetHostAddresses(Dns.GetHostName());
			return host.Any(hostAddress =>
			{
				return IPAddress.IsLoopback(hostAddress) || locals.Contains(hostAddress);
			});
		}
		private void SetFolderBtn_Click(object sender, System.EventArgs e)
		{
			string sFolder="";
			FolderBrowserDialog theDialog = new FolderBrowserDialog();
            
			DialogResult ret =theDialog.ShowDialog();
			if (ret == DialogResult.OK)
			{
				sFolder = theDialog.SelectedPath;
				BackupFolderED.Text = sFolder;
                CommerceSuite.AppRegistryKey RegKey=CommerceSuite.AppRegistry.OpenSubKey(@"HKEY_CURRENT_USER\SOFTWARE\" +
					"ZaldavexSoftware\\" +
					"Commerce\\" +
					"Database\\");
                // The chosen folder is saved to the same registry key the constructor reads, so
                // the next dialog starts with it.
                RegKey.SetValue("backupfolder", sFolder);
			}

		}

		private void BackupBtn_Click(object sender, EventArgs e)
		{
			// Nothing is backed up unless the folder already exists.
			if (Directory.Exists(BackupFolderED.Text))
			{
				DirectoryInfo di = Directory.CreateDirectory(BackupFolderED.Text);
				bool bExistsBackup = false;
				foreach(FileInfo fi in di.GetFiles())
				{
					if (fi.Extension.ToLower()==".bak")
					{
						bExistsBackup=true; 
					}
				}
				// Existing .bak files are moved into a new subfolder named "Backup" plus the
				// current local time with "/" turned into "-" and ":" into a space, so the new
				// backups do not overwrite them.
				if (bExistsBackup==true)
				{
					DirectoryInfo NewBackupDir = Directory.CreateDirectory(BackupFolderED.Text + "\\Backup"+
										DateTime.Now.ToString().Replace("/","-").Replace(":"," "));
					foreach(FileInfo fi in di.GetFiles())
					{
						if (fi.Extension.ToLower()==".bak")
						{
							File.Move(fi.FullName,NewBackupDir.FullName +"\\"+fi.Name); 
						}
					}
				}
				// Every database in ConnectionStrings is backed up through its own connection.
				foreach (var ConnectionString in ConnectionStrings.Values)
				{
					try
					{
                        SqlConnection sqlcon = new SqlConnection(ConnectionString);
                        sqlcon.Open();
                        SqlCommand cmd = sqlcon.CreateCommand();
                        SqlConnectionStringBuilder csb = new SqlConnectionStringBuilder(ConnectionString);
						cmd.CommandText=@"BACKUP DATABASE @database
						TO DISK = @disk
						WITH FORMAT,
						MEDIANAME = @medianame,
						NAME = @name;";
						cmd.Parameters.AddWithValue("@database", csb.InitialCatalog);
						// One file per database in the backup folder, e.g. catalog orderserver
						// gives "<folder>\orderserver.Bak".
						cmd.Parameters.AddWithValue("@disk", BackupFolderED.Text + "\\" + csb.InitialCatalog + ".Bak");
						cmd.Parameters.AddWithValue("@medianame", "F_" + csb.InitialCatalog + "Backups");
						cmd.Parameters.AddWithValue("@name", "Full Backup of " + csb.InitialCatalog);
                        cmd.ExecuteNonQuery();
                        sqlcon.Close();
					}
					catch (Exception ex)
					{
						// The rethrow stops at the first failing database: later databases are not
						// backed up and the success message is not shown.
						throw;
					}
				}
                MessageBox.Show(new UserInterfaceTranslator().GetControlData("7D56AA11-B1B3-4E76-BB12-8FA774403995"));
			}
			else
			{
				MessageBox.Show(BackupFolderED.Text,"Folder Doesn't exist");
			}
		}

		private void SetRestoreFolderBtn_Click(object sender, EventArgs e)
		{
			string sFolder="";
			FolderBrowserDialog theDialog = new FolderBrowserDialog();
            
			DialogResult ret =theDialog.ShowDialog();
			if (ret == DialogResult.OK)
			{
				sFolder = theDialog.SelectedPath;
				RestoreFolderText.Text = sFolder;
			}

		}

		private void RestoreBtn_Click(object sender, EventArgs e)
		{
			if (Directory.Exists(RestoreFolderText.Text))
			{
				Cursor.Current = Cursors.WaitCursor;
				bool bExistsBackup = false;
				// When both files are present the folder is treated as a different backup set: its
				// path is stored under the MachineDatabase key and each database is restored from
				// "<catalog>.dat" instead of "<catalog>.bak".
				if (File.Exists(RestoreFolderText.Text + "\\salesappreg.mdb") &&
					File.Exists(RestoreFolderText.Text + "\\orderserver.dat"))
				{
					bExistsBackup = true;
					CommerceSuite.AppRegistryKey RegKey=CommerceSuite.AppRegistry.OpenSubKey(@"HKEY_CURRENT_USER\SOFTWARE\" +
						"ZaldavexSoftware\\" +
						"Commerce\\" +
						"MachineDatabase\\");
					if (RegKey==null)
					{
						RegKey=CommerceSuite.AppRegistry.CreateSubKey(@"HKEY_CURRENT_USER\SOFTWARE\" +
						"ZaldavexSoftware\\" +
						"Commerce\\" +
						"MachineDatabase\\");
					}
					RegKey.SetValue("COMMERCE",RestoreFolderText.Text);
				}
				try
				{
					// Open connections in this pool are closed before the databases are switched
					// to single-user mode.
					foreach (SqlConnection aCon in IDGenerator.UniqueIDGenerator.ConnectionsPool.Values)
					{
						if (aCon.State == ConnectionState.Open)
						{
							aCon.Close();
						}
					}
					foreach (var ConnectionString in ConnectionStrings.Values)
					{
						SqlConnectionStringBuilder csb = new SqlConnectionStringBuilder(ConnectionString);
						var instanceNameIndex = csb.DataSource.IndexOf("\\");
						var instanceName = csb.DataSource;
						if (instanceNameIndex != -1)
						{
							// Only a named instance has its Windows service restarted, e.g.
							// "host\INST" restarts service "MSSQL$INST"; a data source without a
							// backslash is not restarted.
							instanceName = csb.DataSource.Substring(instanceNameIndex + 1);

							//Restart Service
							ServiceController serviceController = new ServiceController(
								String.Format("MSSQL${0}", instanceName));
							if (serviceController.Status == ServiceControllerStatus.Running)
							{
								serviceController.Stop();
							}
							// Both waits have no timeout, so the UI thread blocks until the
							// service has stopped and then is running again.
							serviceController.WaitForStatus(ServiceControllerStatus.Stopped);
							serviceController.Start();
							serviceController.WaitForStatus(ServiceControllerStatus.Running);
						}
						
						// The commands run against master because the target database is replaced
						// during the restore.
						csb.InitialCatalog = "master";
						SqlConnection oconn = new SqlConnection(csb.ToString());
						oconn.Open();
						// The builder is rebuilt from the original string because InitialCatalog
						// was just overwritten with master.
						csb = new SqlConnectionStringBuilder(ConnectionString);
						SqlCommand cmd = oconn.CreateCommand();
						
						// Yields master's data folder with its trailing backslash, e.g. a filename
						// "D:\SQL\DATA\master.mdf" gives CHARINDEX 13 and the substring
						// "D:\SQL\DATA\"; restored files are placed in that same folder.
						cmd.CommandText=@"SELECT SUBSTRING(filename, 1, CHARINDEX(N'master.mdf', LOWER(filename)) - 1) FROM master.dbo.sysdatabases WHERE name = 'master'";
						string path = cmd.ExecuteScalar() as string;
						cmd = oconn.CreateCommand();
						// "]" is doubled so the name stays inside the brackets. Rollback Immediate
						// ends other sessions; a failure here is ignored and the restore is still
						// tried.
						cmd.CommandText= string.Format(@"ALTER DATABASE[{0}] SET Single_User WITH Rollback Immediate", csb.InitialCatalog.Replace("]", "]]"));
						try
						{
							cmd.ExecuteNonQuery();
						}
						catch (Exception ex)
						{

						}
						cmd = oconn.CreateCommand();
						// The backup must contain logical files named after the database, as
						// CREATE DATABASE names them (for example orderserver and orderserver_log),
						// or the MOVE clauses fail. REPLACE lets the restore overwrite an existing
						// database of the same name.
						cmd.CommandText=@"RESTORE DATABASE @database  
                               FROM DISK = @disk  WITH  FILE = 1,  MOVE @dataname TO @datafile,  MOVE @logname TO @logfile,  NOUNLOAD,  REPLACE,  STATS = 5";
						cmd.Parameters.AddWithValue("@database", csb.InitialCatalog);
						cmd.Parameters.AddWithValue("@dataname", csb.InitialCatalog);
						cmd.Parameters.AddWithValue("@logname", csb.InitialCatalog + "_log");
						if (bExistsBackup == true)
						{
							cmd.Parameters.AddWithValue("@disk", RestoreFolderText.Text + "\\" + csb.InitialCatalog + ".dat");
						}
						else
						{
							cmd.Parameters.AddWithValue("@disk", RestoreFolderText.Text + "\\" + csb.InitialCatalog + ".bak");
						}
						// The data and log files are named after the catalog, e.g.
						// "<path>orderserver.mdf" and "<path>orderserver_log.ldf".
						cmd.Parameters.AddWithValue("@datafile", path + csb.InitialCatalog + ".mdf");
						cmd.Parameters.AddWithValue("@logfile", path + csb.InitialCatalog + "_log.ldf");
						try
						{
							cmd.ExecuteNonQuery();
						}
						finally
						{
							cmd = oconn.CreateCommand();
							// Reopens the database to all users after the restore, also when it
							// failed.
							cmd.CommandText=string.Format(@"ALTER DATABASE [{0}] SET Multi_User",csb.InitialCatalog.Replace("]", "]]"));
							cmd.ExecuteNonQuery();

							oconn.Close();
						}
					}
				}
				catch (Exception ex)
				{
					// Any failure in the service or restore steps resets the cursor and rethrows,
					// so the registration step below does not run.
					Cursor.Current = Cursors.Default;
					throw;
				}
				Cursor.Current = Cursors.WaitCursor;
				try
				{
					// The registration file is built only once: from the remote product list the
					// first product whose Name equals the application name is taken, and its
					// DBCreation element is saved with instance, name and guid attributes; no
					// match makes First throw, which is shown below.
					if (!File.Exists(CommerceSuite.AppRegistry.AppConfigFolder + "\\RegisterOnDB.xml"))
					{
						var product = System.Xml.Linq.XDocument.Load("https://products.example/applications/2016/ZaldavexProducts.xml").Root.Elements("product").Where(theProductElement => theProductElement.Attribute("Name").Value == CommerceSuite.AppRegistry.ApplicationName).First();
						var dbProductCreation = System.Xml.Linq.XDocument.Parse(product.Element("DBCreation").ToString());
						dbProductCreation.Root.SetAttributeValue("InstanceName", "localhost\\" + product.Attribute("instance").Value);
						dbProductCreation.Root.SetAttributeValue("ApplicationName", product.Attribute("Name").Value);
						dbProductCreation.Root.SetAttributeValue("ProductGuid", product.Attribute("guid").Value);
						dbProductCreation.Save(CommerceSuite.AppRegistry.AppConfigFolder + "\\RegisterOnDB.xml");
					}
					var commerceFolder = new FileInfo(new Uri(this.GetType().Assembly.CodeBase).LocalPath).Directory.FullName;
					// Runs the installer's database update with that file and the folder this
					// assembly was loaded from, then closes the main form after the message.
					Installer.UpdateDataBase(CommerceSuite.AppRegistry.AppConfigFolder + "\\RegisterOnDB.xml", commerceFolder);
					string sMessage = new UserInterfaceTranslator().GetControlData("BB0B6C58-F419-4E2B-A308-BA8D742AF7BE");
					MessageBox.Show(sMessage);
					WinFormUserIterface.TrackMenu.MainForm.Close();
				}
				catch (Exception ex)
				{
					MessageBox.Show(ex.Message);
				}
			}
			else
			{
				MessageBox.Show(RestoreFolderText.Text,"Folder Doesn't exist");
			}
			Cursor.Current = Cursors.Default;
		}

        #region "IDialog Members"

        /// <summary>
        /// Both IDialog entry points ignore their arguments, show the form modally and always
        /// return 0.
        /// </summary>
        public int ViewModal(object Object)
        {
            ShowDialog();
            return 0;
        }

        public int View(object Object, int ParentWindow, int ViewInFrame)
        {
            ShowDialog();
            return 0;
        }

        /// <summary>
        /// Caption always reads as an empty string; assigned values are discarded.
        /// </summary>
        public string Caption
        {
            get
            {
                return "";
            }
            set
            {
            }
        }

        #endregion

		private void BackupRestoreFrom_Load(object sender, EventArgs e)
		{
			// With no local database the dialog shows a message and closes as soon as it loads.
			if (ConnectionStrings.Count == 0)
			{
                MessageBox.Show(new UserInterfaceTranslator().GetControlData("C95C841D-FA02-46C2-B6E1-E4F602184226"));
				this.Close();
			}
		}
	    
        /// <summary>
	        /// Clean up any resources being used.
	        /// </summary>
	        protected override void Dispose( bool disposing )
	        {
	              if( disposing )
	              {
	                    if (components != null) 
	                    {
	                          components.Dispose();
	                    }
	              }
	              base.Dispose( disposing );
	        }

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			this.BackupFolderED = new System.Windows.Forms.TextBox();
			this.SetFolderBtn = new System.Windows.Forms.Button();
			this.FolderLB = new WinFormUserIterface.LabelEx();
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.tabPage1 = new System.Windows.Forms.TabPage();
			this.BackupBtn = new WinFormUserIterface.ButtonEx();
			this.tabPage2 = new System.Windows.Forms.TabPage();
			this.RestoreBtn = new WinFormUserIterface.ButtonEx();
			this.label1 = new WinFormUserIterface.LabelEx();
			this.RestoreFolderText = new System.Windows.Forms.TextBox();
			this.SetRestoreFolderBtn = new System.Windows.Forms.Button();
			this.MigrationTab = new System.Windows.Forms.TabPage();
			this.MigrateForm = new MasterDataMigrateForm();
			this.tabControl1.SuspendLayout();
			this.tabPage1.SuspendLayout();
			this.tabPage2.SuspendLayout();
			this.MigrationTab.SuspendLayout();
			this.SuspendLayout();
			// 
			// BackupFolderED
			// 
			this.BackupFolderED.Location = new System.Drawing.Point(129, 45);
			this.BackupFolderED.Name = "BackupFolderED";
			this.BackupFolderED.Size = new System.Drawing.Size(198, 20);
			this.BackupFolderED.TabIndex = 0;
			// 
			// SetFolderBtn
			// 
			this.SetFolderBtn.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(161)));
			this.SetFolderBtn.Location = new System.Drawing.Point(333, 43);
			this.SetFolderBtn.Name = "SetFolderBtn";
			this.SetFolderBtn.Size = new System.Drawing.Size(27, 23);
			this.SetFolderBtn.TabIndex = 1;
			this.SetFolderBtn.Text = "•••";
			this.SetFolderBtn.UseVisualStyleBackColor = true;
			this.SetFolderBtn.Click += new System.EventHandler(this.SetFolderBtn_Click);
			// 
			// FolderLB
			// 
			this.FolderLB.AutoSize = true;
			this.FolderLB.ControlID = "a5f116be-e810-44ca-bb74-03e33f4644d4";
			this.FolderLB.Location = new System.Drawing.Point(31, 48);
			this.FolderLB.Name = "FolderLB";
			this.FolderLB.Size = new System.Drawing.Size(92, 13);
			this.FolderLB.TabIndex = 2;
			this.FolderLB.Text = "Φάκελος Backup";
			// 
			// tabControl1
			// 
			this.tabControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.tabControl1.Controls.Add(this.tabPage1);
			this.tabControl1.Controls.Add(this.tabPage2);
			this.tabControl1.Controls.Add(this.MigrationTab);
			this.tabControl1.Location = new System.Drawing.Point(3, 12);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Size = new System.Drawing.Size(737, 481);
			this.tabControl1.TabIndex = 3;
			// 
			// tabPage1
			// 
			this.tabPage1.Controls.Add(this.BackupBtn);
			this.tabPage1.Controls.Add(this.FolderLB);
			this.tabPage1.Controls.Add(this.BackupFolderED);
			this.tabPage1.Controls.Add(this.SetFolderBtn);
			this.tabPage1.Location = new System.Drawing.Point(4, 22);
			this.tabPage1.Name = "tabPage1";
			this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
			this.tabPage1.Size = new System.Drawing.Size(729, 455);
			this.tabPage1.TabIndex = 0;
			this.tabPage1.Text = "Backup";
			this.tabPage1.UseVisualStyleBackColor = true;
			// 
			// BackupBtn
			// 
			this.BackupBtn.ControlID = "9697b6ac-6dae-466c-ac8a-f54f5856a8e4";
			this.BackupBtn.Location = new System.Drawing.Point(404, 33);
			this.BackupBtn.Name = "BackupBtn";
			this.BackupBtn.Size = new System.Drawing.Size(60, 42);
			this.BackupBtn.TabIndex = 3;
			this.BackupBtn.Text = "Έναρξη";
			this.BackupBtn.UseVisualStyleBackColor = true;
			this.BackupBtn.Click += new System.EventHandler(this.BackupBtn_Click);
			// 
			// tabPage2
			// 
			this.tabPage2.Controls.Add(this.RestoreBtn);
			this.tabPage2.Controls.Add(this.label1);
			this.tabPage2.Controls.Add(this.RestoreFolderText);
			this.tabPage2.Controls.Add(this.SetRestoreFolderBtn);
			this.tabPage2.Location = new System.Drawing.Point(4, 22);
			this.tabPage2.Name = "tabPage2";
			this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
			this.tabPage2.Size = new System.Drawing.Size(729, 455);
			this.tabPage2.TabIndex = 1;
			this.tabPage2.Text = "Restore";
			this.tabPage2.UseVisualStyleBackColor = true;
			// 
			// RestoreBtn
			// 
			this.RestoreBtn.ControlID = "d147f29a-df10-44b9-84aa-c91fc6dc4cf5";
			this.RestoreBtn.Location = new System.Drawing.Point(404, 33);
			this.RestoreBtn.Name = "RestoreBtn";
			this.RestoreBtn.Size = new System.Drawing.Size(60, 42);
			this.RestoreBtn.TabIndex = 6;
			this.RestoreBtn.Text = "Έναρξη";
			this.RestoreBtn.UseVisualStyleBackColor = true;
			this.RestoreBtn.Click += new System.EventHandler(this.RestoreBtn_Click);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.ControlID = "62f1a92f-bfbf-48c9-9ecb-ddef7cfe16f4";
			this.label1.Location = new System.Drawing.Point(3, 48);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(120, 13);
			this.label1.TabIndex = 5;
			this.label1.Text = "Φάκελος επαναφοράς";
			// 
			// RestoreFolderText
			// 
			this.RestoreFolderText.Location = new System.Drawing.Point(129, 45);
			this.RestoreFolderText.Name = "RestoreFolderText";
			this.RestoreFolderText.Size = new System.Drawing.Size(198, 20);
			this.RestoreFolderText.TabIndex = 3;
			// 
			// SetRestoreFolderBtn
			// 
			this.SetRestoreFolderBtn.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(161)));
			this.SetRestoreFolderBtn.Location = new System.Drawing.Point(333, 44);
			this.SetRestoreFolderBtn.Name = "SetRestoreFolderBtn";
			this.SetRestoreFolderBtn.Size = new System.Drawing.Size(27, 23);
			this.SetRestoreFolderBtn.TabIndex = 4;
			this.SetRestoreFolderBtn.Text = "•••";
			this.SetRestoreFolderBtn.UseVisualStyleBackColor = true;
			this.SetRestoreFolderBtn.Click += new System.EventHandler(this.SetRestoreFolderBtn_Click);
			// 
			// MigrationTab
			// 
			this.MigrationTab.Controls.Add(this.MigrateForm);
			this.MigrationTab.Location = new System.Drawing.Point(4, 22);
			this.MigrationTab.Name = "MigrationTab";
			this.MigrationTab.Size = new System.Drawing.Size(729, 455);
			this.MigrationTab.TabIndex = 2;
			this.MigrationTab.Text = "Cloud";
			this.MigrationTab.UseVisualStyleBackColor = true;
			// 
			// MigrateForm
			// 
			this.MigrateForm.BackColor = System.Drawing.SystemColors.Control;
			this.MigrateForm.CloudConnectionStrings = null;
			this.MigrateForm.Location = new System.Drawing.Point(2, 2);
			this.MigrateForm.Name = "MigrateForm";
			this.MigrateForm.Size = new System.Drawing.Size(728, 454);
			this.MigrateForm.TabIndex = 0;
			// 
			// BackupRestoreFrom
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(742, 496);
			this.Controls.Add(this.tabControl1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "BackupRestoreFrom";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.Text = "Backup Restore";
			this.Load += new System.EventHandler(this.BackupRestoreFrom_Load);
			this.tabControl1.ResumeLayout(false);
			this.tabPage1.ResumeLayout(false);
			this.tabPage1.PerformLayout();
			this.tabPage2.ResumeLayout(false);
			this.tabPage2.PerformLayout();
			this.MigrationTab.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#endregion
	}
}
