using System.Collections.Generic;
using System.Windows.Forms;
using SoftwareLock.ZaldavexAppStore;

namespace CommerceSuite
{
    /// <summary>
    /// The Cloud tab: copies a local database's tables to a chosen cloud database.
    /// </summary>
    public class MasterDataMigrateForm : UserControl
    {
        public Dictionary<string, string> ConnectionStrings { get; set; }
        public Dictionary<string, ResourceGroupEntry> CloudConnectionStrings { get; set; }
    }
}
