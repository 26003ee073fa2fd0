using System;
using System.Windows.Forms;
using SoftwareLock.ZaldavexAppStore;

namespace SoftwareLock
{
    /// <summary>
    /// Signs the app owner in to the resource group service.
    /// </summary>
    public class LoginForm : Form
    {
        public TextBox UserName = new TextBox();
        public Guid CredentialID = Guid.Empty;

        public IResourceGroupManager ResourceGroupManager
        {
            get { throw new NotImplementedException(); }
        }

        public AppOwnerEntry GetAppOwner(Guid productGuid, out Locker locker)
        {
            throw new NotImplementedException();
        }
    }
}
