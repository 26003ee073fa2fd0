/*
 * A COM-visible WinForms dialog that edits the company's SalesGenInfo. The constructor stacks the
 * fields in one column beside their labels and fills the region list together with a parallel list
 * of ISO codes. ViewModal chooses which info to edit, fills the controls from it and shows the
 * dialog modally. On OK it writes every field back and stores the info; any other result returns
 * without changing anything. View forwards to ViewModal.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using SALESAPPREGLib;
using UIACTIVEXLib;
using WinFormUserIterface;

namespace ORDERSUILib
{
    /// <summary>
    /// The company's details (a SalesGenInfo): OK stores them and gives UR_OK, Cancel gives
    /// UR_CANCEL and changes nothing.
    /// </summary>
    [ComVisible(true), ProgId("OrdersUI.ownerd"), Guid("2D1E6A7B-5C3F-4E2A-9B1D-7A6C5E4F3D21")]
    public class OwnerDetailsDialog : Form, UIACTIVEXLib.IDialog
    {
        /// <summary>
        /// Each box is named after the SalesGenInfo property it edits.
        /// </summary>
        private TextBox Title = Box("Title"), ProductUser = Box("ProductUser"), Email = Box("Email"), SmptServer = Box("SmptServer"),
            EmailUserName = Box("EmailUserName"), EmailPassword = Box("EmailPassword");
        /// <summary>
        /// Minimum stays at its default of 0, so a stored port outside 0 to 65535 makes the Value
        /// assignment in ViewModal throw ArgumentOutOfRangeException.
        /// </summary>
        private NumericUpDown SmtpPortNumber = new NumericUpDown() { Name = "SmtpPortNumber", Maximum = 65535, Width = 200 };
        private ComboBox Regions = new ComboBox() { Name = "Regions", Width = 200, DropDownStyle = ComboBoxStyle.DropDownList };
        private CheckBox ShowRemainder = new CheckBox() { Name = "ShowRemainder", Text = "Paper reminder at start", AutoSize = true };
        /// <summary>The regions' three-letter ISO names, in the order of Regions' items.</summary>
        private List<string> RegionNames = new List<string>();

        private static TextBox Box(string name)
        {
            return new TextBox() { Name = name, Width = 200 };
        }

        public OwnerDetailsDialog()
        {
            Text = "Company details";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MaximizeBox = MinimizeBox = false;
            EmailPassword.UseSystemPasswordChar = true;
            var translator = new UserInterfaceTranslator();
            // Both lists are filled in the same step, so index i of Regions matches index i of
            // RegionNames.
            for (int i = 0; i != translator.RegionsCount; i++)
            {
                Regions.Items.Add(translator.GetRegionName(i));
                RegionNames.Add(translator.GetThreeLetterISORegionName(i));
            }
            var fields = new Control[] { Title, ProductUser, Regions, Email, SmptServer, SmtpPortNumber, EmailUserName, EmailPassword, ShowRemainder };
            var labels = new[] { "Company", "User", "Region", "E-mail", "SMTP server", "SMTP port", "E-mail user", "E-mail password", "" };
            // Row i sits at y = 12 + 28 * i, with its label 3 pixels lower so the text lines up;
            // the ninth field (i = 8), the check box, is at y = 236 and has an empty label.
            for (int i = 0; i != fields.Length; i++)
            {
                Controls.Add(new Label() { Text = labels[i], Location = new Point(12, 15 + 28 * i), AutoSize = true });
                fields[i].Location = new Point(120, 12 + 28 * i);
                Controls.Add(fields[i]);
            }
            // With nine fields the buttons sit at y = 20 + 252 = 272, and the client height is 55
            // + 252 = 307.
            var ok = new Button() { Name = "OK", Text = "OK", Location = new Point(164, 20 + 28 * fields.Length), DialogResult = DialogResult.OK };
            var cancel = new Button() { Name = "Cancel", Text = "Cancel", Location = new Point(245, 20 + 28 * fields.Length), DialogResult = DialogResult.Cancel };
            Controls.AddRange(new Control[] { ok, cancel });
            // Enter presses OK and Esc presses Cancel.
            AcceptButton = ok;
            CancelButton = cancel;
            ClientSize = new Size(335, 55 + 28 * fields.Length);
        }

        public string Caption { get { return Text; } set { Text = value; } }

        public int ViewModal(object Object)
        {
            // Opened from a menu with no object, it edits the company's stored info (or new info).
            var info = Object as SalesGenInfo ?? ((new SalesGenInfoFactory() as PRESISTENTCOMLib.IPersistentSet).GetPsetItemCol().Item(1) as SalesGenInfo ?? new SalesGenInfo());
            Title.Text = info.Title;
            ProductUser.Text = info.ProductUser;
            Email.Text = info.Email;
            SmptServer.Text = info.SmptServer;
            SmtpPortNumber.Value = info.SmtpPortNumber;
            EmailUserName.Text = info.EmailUserName;
            EmailPassword.Text = info.EmailPassword;
            ShowRemainder.Checked = info.ShowRemainder == 1;
            // An empty stored region falls back to the system's region; a code missing from the
            // list gives -1, which leaves no region selected.
            Regions.SelectedIndex = RegionNames.IndexOf(string.IsNullOrWhiteSpace(info.ThreeLetterISORegionName)
                ? new UserInterfaceTranslator().GetSystemRegionThreeIsoLetter() : info.ThreeLetterISORegionName);
            // Any result other than OK returns before a field is written back.
            if (ShowDialog() != DialogResult.OK)
                return UserResponse.UR_CANCEL;
            info.Title = Title.Text;
            info.ProductUser = ProductUser.Text;
            info.Email = Email.Text;
            info.SmptServer = SmptServer.Text;
            info.SmtpPortNumber = (int)SmtpPortNumber.Value;
            info.EmailUserName = EmailUserName.Text;
            info.EmailPassword = EmailPassword.Text;
            info.ShowRemainder = ShowRemainder.Checked ? 1 : 0;
            // With no region selected, the stored code is kept.
            info.ThreeLetterISORegionName = Regions.SelectedIndex == -1 ? info.ThreeLetterISORegionName : RegionNames[Regions.SelectedIndex];
            info.Update();
            return UserResponse.UR_OK;
        }

        public int View(object Object, int ParentWindow, int ViewInFrame)
        {
            // ParentWindow and ViewInFrame are ignored; the dialog is always modal.
            return ViewModal(Object);
        }
    }
}
