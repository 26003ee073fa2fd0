/*
 * Two modal dialogs behind the IDialog interface. LoginDlg logs an account on through
 * SecuritySystemController, and AccessRightsDlg sets the access type a security key holds for a
 * menu command. Both build their controls in code and give each one a Name, so callers can find
 * them by name. View ignores its window arguments and shows the same modal dialog as ViewModal.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using PRESISTENTCOMLib;
using SECURITYSYSTEMLib;
using UIACTIVEXLib;
using WinFormUserIterface;

namespace SECURITYSYSTEMUILib
{
    /// <summary>
    /// The logon: a stored account's name and its password make it the logged-on account
    /// (SecuritySystemController.GetLogonAcount) and ViewModal gives 1; a wrong pair keeps the
    /// dialog open with a message; Cancel gives UR_CANCEL.
    /// </summary>
    public class LoginDlg : Form, IDialog
    {
        private TextBox UserName = new TextBox() { Name = "UserName", Location = new Point(100, 12), Width = 180 };
        private TextBox Password = new TextBox() { Name = "Password", Location = new Point(100, 40), Width = 180, UseSystemPasswordChar = true };
        private Label Message = new Label() { Name = "Message", Location = new Point(12, 70), Size = new Size(270, 20), ForeColor = Color.Red };

        public LoginDlg()
        {
            Text = "Log on";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MaximizeBox = MinimizeBox = false;
            ClientSize = new Size(295, 130);
            // OK has no DialogResult, so a click alone never closes the dialog; OK_Click sets the
            // result only after a successful logon. Cancel carries DialogResult.Cancel and is also
            // the CancelButton, so Escape closes the dialog with the same result.
            var ok = new Button() { Name = "OK", Text = "OK", Location = new Point(124, 95) };
            var cancel = new Button() { Name = "Cancel", Text = "Cancel", Location = new Point(205, 95), DialogResult = DialogResult.Cancel };
            ok.Click += OK_Click;
            Controls.AddRange(new Control[] { new Label() { Text = "User name", Location = new Point(12, 15), AutoSize = true }, UserName,
                new Label() { Text = "Password", Location = new Point(12, 43), AutoSize = true }, Password, Message, ok, cancel });
            AcceptButton = ok;
            CancelButton = cancel;
        }

        private void OK_Click(object sender, EventArgs e)
        {
            // Only a null result from Logon counts as a failure.
            if (new SecuritySystemController().Logon(UserName.Text, Password.Text) != null)
            {
                DialogResult = DialogResult.OK;
                return;
            }
            Message.Text = "Wrong user name or password";
            // The wrong password is cleared and focus goes back to it, while the user name is kept
            // for the next try.
            Password.Text = "";
            Password.Focus();
        }

        public string Caption { get { return Text; } set { Text = value; } }

        /// <summary>
        /// Object is not used. Any result other than OK, including closing the window, gives
        /// UR_CANCEL.
        /// </summary>
        public int ViewModal(object Object)
        {
            return ShowDialog() == DialogResult.OK ? UserResponse.UR_OK : UserResponse.UR_CANCEL;
        }

        public int View(object Object, int ParentWindow, int ViewInFrame)
        {
            return ViewModal(Object);
        }
    }

    /// <summary>
    /// The access rights of a menu command: the access type (2: no access) that a security key
    /// gets for it. Anything but a command gives UR_CANCEL unseen.
    /// </summary>
    [ComVisible(true), Guid("D172A960-BA5B-4AE7-BD95-EAE7458E8F5F")]
    public class AccessRightsDlg : Form, IDialog
    {
        /// <summary>
        /// Index i of the Access combo box maps to AccessTypes[i]: "Access" is type 0 and "No
        /// access" is type 2.
        /// </summary>
        private static readonly int[] AccessTypes = { 0, 2 };
        private ComboBox Keys = new ComboBox() { Name = "Keys", Location = new Point(100, 12), Width = 180, DropDownStyle = ComboBoxStyle.DropDownList, DisplayMember = "Name" };
        private ComboBox Access = new ComboBox() { Name = "Access", Location = new Point(100, 40), Width = 180, DropDownStyle = ComboBoxStyle.DropDownList };
        private IMenuCommand Command;

        public AccessRightsDlg()
        {
            Text = "Access rights";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MaximizeBox = MinimizeBox = false;
            ClientSize = new Size(295, 105);
            Access.Items.AddRange(new object[] { "Access", "No access" });
            var ok = new Button() { Name = "OK", Text = "OK", Location = new Point(124, 72), DialogResult = DialogResult.OK };
            var cancel = new Button() { Name = "Cancel", Text = "Cancel", Location = new Point(205, 72), DialogResult = DialogResult.Cancel };
            Keys.SelectedIndexChanged += Keys_SelectedIndexChanged;
            Controls.AddRange(new Control[] { new Label() { Text = "Security key", Location = new Point(12, 15), AutoSize = true }, Keys,
                new Label() { Text = "Access", Location = new Point(12, 43), AutoSize = true }, Access, ok, cancel });
            AcceptButton = ok;
            CancelButton = cancel;
        }

        private void Keys_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Reads the selected key's lock on the current command, and no lock counts as type 0.
            // A type not in AccessTypes gives IndexOf -1, which Math.Max turns into 0. So a stored
            // 1 shows as "Access", while a stored 2 gives index 1, "No access".
            var theLock = (Keys.SelectedItem as SecurityKey).GetLock(Command.CommandID);
            Access.SelectedIndex = Math.Max(0, Array.IndexOf(AccessTypes, theLock == null ? 0 : theLock.AccessType));
        }

        public string Caption { get { return Text; } set { Text = value; } }

        public int ViewModal(object Object)
        {
            // Command must be set before any key is selected, because selecting a key fires
            // Keys_SelectedIndexChanged, which reads Command.CommandID.
            Command = Object as IMenuCommand;
            if (Command == null)
                return UserResponse.UR_CANCEL;
            Text = "Access rights: " + (Command as ISharePersistObj).Name;
            // Lists every stored security key, shown by its Name through DisplayMember. Setting
            // SelectedIndex to 0 fires the handler and loads that key's current access type.
            Keys.Items.AddRange(new PersistentSet<SecurityKey>().GetPsetItemCol().ToList<SecurityKey>().ToArray());
            if (Keys.Items.Count > 0)
                Keys.SelectedIndex = 0;
            // Nothing is saved on Cancel, or when there was no key to choose.
            if (ShowDialog() != DialogResult.OK || Keys.SelectedItem == null)
                return UserResponse.UR_CANCEL;
            (Keys.SelectedItem as SecurityKey).SetLock(Command.CommandID, AccessTypes[Access.SelectedIndex]);
            return UserResponse.UR_OK;
        }

        public int View(object Object, int ParentWindow, int ViewInFrame)
        {
            return ViewModal(Object);
        }
    }
}
