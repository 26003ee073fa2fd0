/*
 * Signs an app owner in to a resource group service over basic HTTP. OkBtn_Click obtains
 * CredentialID from the service, and GetAppOwner needs it afterwards to fetch the owner's data and
 * pick the local app locker that matches one of the owner's registrations. The service client is
 * built on the first use of ResourceGroupManager and reused after that.
 */
using System;
using System.Linq;
using System.ServiceModel;
using System.Windows.Forms;
using SoftwareLock.ZaldavexAppStore;

namespace SoftwareLock
{
    /// <summary>
    /// Signs the app owner in to the resource group service; the signed-in owner's user name is kept
    /// (encrypted) as OwnerUserName of the product's key for the next log-in.
    /// </summary>
    public class LoginForm : Form
    {
        public TextBox UserName;
        /// <summary>
        /// Stays Guid.Empty until Login returns a non-empty ID.
        /// </summary>
        public Guid CredentialID = Guid.Empty;

        private IResourceGroupManager _ResourceGroupManager;
        private Label UserNameLB;
        private Label PasswordLB;
        private TextBox Password;
        private Label Message;
        private Button OkBtn;
        private Button CancelBtn;

        public LoginForm()
        {
            InitializeComponent();
        }

        public IResourceGroupManager ResourceGroupManager
        {
            get
            {
                if (_ResourceGroupManager == null)
                {
                    var basicHttpTransport = new BasicHttpBinding();
                    // Raises the receive limit above the binding's default so larger replies are
                    // accepted.
                    basicHttpTransport.MaxReceivedMessageSize = 13107200L;
                    _ResourceGroupManager = ServiceCall<IResourceGroupManager>.Of(new ResourceGroupManagerClient(basicHttpTransport, Locker.ServiceAddress("ResourceGroupManager.svc")));
                }
                return _ResourceGroupManager;
            }
        }

        /// <summary>
        /// The signed-in owner's data; <paramref name="locker"/> is the app locker of the owner's registration
        /// of this machine's serial number, or null.
        /// </summary>
        public AppOwnerEntry GetAppOwner(Guid productGuid, out Locker locker)
        {
            locker = null;
            var appOwner = ResourceGroupManager.GetAppOwnerData(CredentialID);
            if (appOwner != null && appOwner.AppRegistrations != null)
            {
                // The first locker wins whose AppID equals some registration's ApplicationID and
                // whose lock code equals that same registration's SerialNumber. With no such pair,
                // locker stays null.
                locker = Locker.AppLockers.FirstOrDefault(appLocker => appOwner.AppRegistrations.Any(appReg =>
                    appReg.ApplicationID == appLocker.AppID && appReg.SerialNumber == appLocker.GetLockCode()));
            }
            return appOwner;
        }

        private void OkBtn_Click(object sender, EventArgs e)
        {
            try
            {
                CredentialID = ResourceGroupManager.Login(UserName.Text, Password.Text);
            }
            catch (Exception ex)
            {
                // A failing call leaves the dialog open and shows the exception's message.
                Message.Text = ex.Message;
                return;
            }
            if (CredentialID == Guid.Empty)
            {
                Message.Text = "Wrong user name or password";
                return;
            }
            // The product key is opened writable and written only after a successful Login.
            // DialogResult is set last, so the form closes only once the value is saved.
            var appRegistrySubKey = CommerceSuite.AppRegistry.OpenSubKey("Software\\ZaldavexSoftware\\{" + Locker.ProductGuid.ToString() + "}", true);
            appRegistrySubKey.SetValue("OwnerUserName", Locker.Encrypt(UserName.Text));
            DialogResult = DialogResult.OK;
        }

        private void InitializeComponent()
        {
            this.UserNameLB = new System.Windows.Forms.Label();
            this.UserName = new System.Windows.Forms.TextBox();
            this.PasswordLB = new System.Windows.Forms.Label();
            this.Password = new System.Windows.Forms.TextBox();
            this.Message = new System.Windows.Forms.Label();
            this.OkBtn = new System.Windows.Forms.Button();
            this.CancelBtn = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // UserNameLB
            // 
            this.UserNameLB.AutoSize = true;
            this.UserNameLB.Location = new System.Drawing.Point(12, 15);
            this.UserNameLB.Name = "UserNameLB";
            this.UserNameLB.Text = "User name";
            // 
            // UserName
            // 
            this.UserName.Location = new System.Drawing.Point(90, 12);
            this.UserName.Name = "UserName";
            this.UserName.Size = new System.Drawing.Size(200, 20);
            this.UserName.TabIndex = 0;
            // 
            // PasswordLB
            // 
            this.PasswordLB.AutoSize = true;
            this.PasswordLB.Location = new System.Drawing.Point(12, 41);
            this.PasswordLB.Name = "PasswordLB";
            this.PasswordLB.Text = "Password";
            // 
            // Password
            // 
            this.Password.Location = new System.Drawing.Point(90, 38);
            this.Password.Name = "Password";
            this.Password.Size = new System.Drawing.Size(200, 20);
            this.Password.TabIndex = 1;
            this.Password.UseSystemPasswordChar = true;
            // 
            // Message
            // 
            this.Message.Location = new System.Drawing.Point(12, 64);
            this.Message.Name = "Message";
            this.Message.Size = new System.Drawing.Size(278, 20);
            this.Message.ForeColor = System.Drawing.Color.Red;
            // 
            // OkBtn
            // 
            this.OkBtn.Location = new System.Drawing.Point(134, 90);
            this.OkBtn.Name = "OkBtn";
            this.OkBtn.Size = new System.Drawing.Size(75, 23);
            this.OkBtn.TabIndex = 2;
            this.OkBtn.Text = "OK";
            this.OkBtn.Click += new System.EventHandler(this.OkBtn_Click);
            // 
            // CancelBtn
            // 
            this.CancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.CancelBtn.Location = new System.Drawing.Point(215, 90);
            this.CancelBtn.Name = "CancelBtn";
            this.CancelBtn.Size = new System.Drawing.Size(75, 23);
            this.CancelBtn.TabIndex = 3;
            this.CancelBtn.Text = "Cancel";
            // 
            // LoginForm
            // 
            this.AcceptButton = this.OkBtn;
            this.CancelButton = this.CancelBtn;
            this.ClientSize = new System.Drawing.Size(302, 125);
            this.Controls.Add(this.UserNameLB);
            this.Controls.Add(this.UserName);
            this.Controls.Add(this.PasswordLB);
            this.Controls.Add(this.Password);
            this.Controls.Add(this.Message);
            this.Controls.Add(this.OkBtn);
            this.Controls.Add(this.CancelBtn);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LoginForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Sign in";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
