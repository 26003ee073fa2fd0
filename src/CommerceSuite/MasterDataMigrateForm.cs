/*
 * A WinForms control that copies a local SQL Server database to a cloud database. Its two lists
 * are filled from the connection-string dictionaries given to it, and each list preselects its
 * first entry. Migrate reads the local schema with ReadDataBase, opens the cloud connection,
 * creates only the tables the cloud lacks, then copies the rows of every table. The status label
 * shows either a summary or the message of the first exception.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Windows.Forms;
using SoftwareLock.ZaldavexAppStore;

namespace CommerceSuite
{
    /// <summary>
    /// The Cloud tab: copies a local database's tables to a chosen cloud database. The tables, their
    /// columns and primary keys are read into a DataBase; each table missing in the cloud database
    /// is created there from it, then its rows are copied.
    /// </summary>
    public class MasterDataMigrateForm : UserControl
    {
        private Label LocalDataBaseLB;
        private ComboBox LocalDataBaseCB;
        private Label CloudLB;
        private ComboBox CloudCB;
        private Button MigrateBtn;
        private Label StatusLB;
        private Dictionary<string, string> _ConnectionStrings;
        private Dictionary<string, ResourceGroupEntry> _CloudConnectionStrings;

        public MasterDataMigrateForm()
        {
            InitializeComponent();
        }

        /// <summary>The local databases: catalog name -> connection string.</summary>
        public Dictionary<string, string> ConnectionStrings
        {
            get { return _ConnectionStrings; }
            set
            {
                _ConnectionStrings = value;
                // A null dictionary clears the list.
                FillList(LocalDataBaseCB, value == null ? null : value.Keys);
            }
        }

        /// <summary>The cloud databases: the cloud login's user id -> its resource group.</summary>
        public Dictionary<string, ResourceGroupEntry> CloudConnectionStrings
        {
            get { return _CloudConnectionStrings; }
            set
            {
                _CloudConnectionStrings = value;
                FillList(CloudCB, value == null ? null : value.Keys);
            }
        }

        private static void FillList(ComboBox list, IEnumerable<string> names)
        {
            list.Items.Clear();
            if (names != null)
            {
                list.Items.AddRange(names.ToArray());
            }
            if (list.Items.Count > 0)
            {
                // The first entry is preselected, so Migrate can run without the user choosing
                // anything.
                list.SelectedIndex = 0;
            }
        }

        private void MigrateBtn_Click(object sender, EventArgs e)
        {
            // Both lists are empty only when no dictionary entries were given; then Migrate does
            // nothing.
            if (LocalDataBaseCB.SelectedItem == null || CloudCB.SelectedItem == null)
            {
                return;
            }
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                // ReadDataBase closes this connection when it has read the schema.
                SqlConnection localConnection = new SqlConnection(ConnectionStrings[LocalDataBaseCB.SelectedItem as string]);
                DataBase dataBase = ReadDataBase(localConnection);
                using (SqlConnection cloudConnection = new SqlConnection(CloudConnectionStrings[CloudCB.SelectedItem as string].CloudSQLConnectionString))
                {
                    cloudConnection.Open();
                    // Local table names are lowercased before they are looked up in this list.
                    List<string> cloudTables = IDGenerator.Table.GetTablesNames(cloudConnection);
                    foreach (Table table in dataBase.Tables)
                    {
                        // An existing cloud table is not altered; rows are copied into it as it
                        // stands.
                        if (!cloudTables.Contains(table.Name.ToLower()))
                        {
                            SqlCommand cmd = cloudConnection.CreateCommand();
                            cmd.CommandText = table.CreateTableSQLScript;
                            cmd.ExecuteNonQuery();
                        }
                        // Every table, whether it was just created or already existed, has its
                        // rows copied.
                        table.CopyData(localConnection, cloudConnection);
                    }
                }
                // The count covers every table read, including those that already existed in the
                // cloud.
                StatusLB.Text = string.Format("{0}: {1} tables copied to {2}.", LocalDataBaseCB.SelectedItem, dataBase.Tables.Count, CloudCB.SelectedItem);
            }
            catch (Exception ex)
            {
                // An exception stops the loop at the table where it happened; tables copied before
                // it stay copied.
                StatusLB.Text = ex.Message;
            }
            // Runs after the catch too, so the cursor is restored on failure.
            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// The tables of the database (as sp_tables names them), their columns (sp_columns) and their
        /// primary keys (sp_pkeys). The model writes a size only for varchar and nvarchar, so a
        /// fixed-length string keeps its size as varchar or nvarchar, a string of no size (max)
        /// becomes text or ntext, and a decimal or numeric (a bare one has no fraction) becomes float.
        /// </summary>
        private static DataBase ReadDataBase(SqlConnection connection)
        {
            DataBase dataBase = new DataBase();
            foreach (string tableName in IDGenerator.Table.GetTablesNames(connection))
            {
                Table table = dataBase.GetTable(tableName, true);
                SqlCommand cmd = connection.CreateCommand();
                cmd.CommandText = "exec sp_columns @tableName";
                cmd.Parameters.AddWithValue("@tableName", tableName);
                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        Column column = table.GetColumn(reader["COLUMN_NAME"].ToString(), true);
                        // Removes the identity marker, so "int identity" is read as "int".
                        string typeName = reader["TYPE_NAME"].ToString().Replace("identity", "").Trim().ToLower();
                        bool unicode = typeName.StartsWith("n");
                        if (typeName == "char" || typeName == "varchar" || typeName == "nchar" || typeName == "nvarchar")
                        {
                            // sp_columns gives the size in bytes, two for each unicode character.
                            column.Length = Convert.ToInt32(reader["LENGTH"]) / (unicode ? 2 : 1);
                            // Example: nvarchar(100) reports 200 bytes, giving 100 and nvarchar;
                            // nchar(10) gives 10 and nvarchar; a length of 0, or one of 50000 or
                            // more, gives ntext or text.
                            typeName = (column.Length > 0 && column.Length < 50000) ? (unicode ? "nvarchar" : "varchar") : (unicode ? "ntext" : "text");
                        }
                        else if (typeName == "decimal" || typeName == "numeric")
                            typeName = "float";
                        column.DataType = typeName;
                    }
                }
                cmd = connection.CreateCommand();
                cmd.CommandText = "exec sp_pkeys @tableName";
                cmd.Parameters.AddWithValue("@tableName", tableName);
                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        Column column = table.GetColumn(reader["COLUMN_NAME"].ToString(), true);
                        // sp_pkeys returns one row per key column, so a composite key collects all
                        // its columns under the same PK_NAME.
                        column.IsPromaryKey = true;
                        table.GetPrimaryKey(reader["PK_NAME"].ToString(), true).Columns.Add(column);
                    }
                }
            }
            // The connection is closed here whether or not it was open before the call.
            connection.Close();
            return dataBase;
        }

        /// <summary>
        /// Lays out the labels and lists in two rows, the Migrate button to their right and the
        /// status label beneath them.
        /// </summary>
        private void InitializeComponent()
        {
            this.LocalDataBaseLB = new System.Windows.Forms.Label();
            this.LocalDataBaseCB = new System.Windows.Forms.ComboBox();
            this.CloudLB = new System.Windows.Forms.Label();
            this.CloudCB = new System.Windows.Forms.ComboBox();
            this.MigrateBtn = new System.Windows.Forms.Button();
            this.StatusLB = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // LocalDataBaseLB
            // 
            this.LocalDataBaseLB.AutoSize = true;
            this.LocalDataBaseLB.Location = new System.Drawing.Point(28, 36);
            this.LocalDataBaseLB.Name = "LocalDataBaseLB";
            this.LocalDataBaseLB.Text = "Local database";
            // 
            // LocalDataBaseCB
            // 
            this.LocalDataBaseCB.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.LocalDataBaseCB.Location = new System.Drawing.Point(129, 33);
            this.LocalDataBaseCB.Name = "LocalDataBaseCB";
            this.LocalDataBaseCB.Size = new System.Drawing.Size(198, 21);
            this.LocalDataBaseCB.TabIndex = 0;
            // 
            // CloudLB
            // 
            this.CloudLB.AutoSize = true;
            this.CloudLB.Location = new System.Drawing.Point(28, 66);
            this.CloudLB.Name = "CloudLB";
            this.CloudLB.Text = "Cloud";
            // 
            // CloudCB
            // 
            this.CloudCB.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.CloudCB.Location = new System.Drawing.Point(129, 63);
            this.CloudCB.Name = "CloudCB";
            this.CloudCB.Size = new System.Drawing.Size(198, 21);
            this.CloudCB.TabIndex = 1;
            // 
            // MigrateBtn
            // 
            this.MigrateBtn.BackColor = WeifenLuo.Colors.AppColors.GradientActiveCaption;
            this.MigrateBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.MigrateBtn.FlatAppearance.BorderColor = System.Drawing.Color.Black;
            this.MigrateBtn.FlatAppearance.BorderSize = 1;
            this.MigrateBtn.Location = new System.Drawing.Point(404, 33);
            this.MigrateBtn.Name = "MigrateBtn";
            this.MigrateBtn.Size = new System.Drawing.Size(60, 42);
            this.MigrateBtn.TabIndex = 2;
            this.MigrateBtn.Text = "Migrate";
            this.MigrateBtn.Click += new System.EventHandler(this.MigrateBtn_Click);
            // 
            // StatusLB
            // 
            this.StatusLB.Location = new System.Drawing.Point(28, 100);
            this.StatusLB.Name = "StatusLB";
            this.StatusLB.Size = new System.Drawing.Size(660, 60);
            // 
            // MasterDataMigrateForm
            // 
            this.Controls.Add(this.LocalDataBaseLB);
            this.Controls.Add(this.LocalDataBaseCB);
            this.Controls.Add(this.CloudLB);
            this.Controls.Add(this.CloudCB);
            this.Controls.Add(this.MigrateBtn);
            this.Controls.Add(this.StatusLB);
            this.Name = "MasterDataMigrateForm";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
