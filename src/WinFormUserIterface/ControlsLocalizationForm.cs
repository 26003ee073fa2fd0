using System;
using System.Globalization;
using System.Windows.Forms;

namespace WinFormUserIterface
{
    /// <summary>
    /// Edits the title of a control in the selected culture: OrgTitle shows the text the control
    /// has now, Title takes the new one, and OK stores it through UserInterfaceTranslator.SetTitle.
    /// </summary>
    public class ControlsLocalizationForm : Form
    {
        /// <summary>
        /// The culture whose titles are read and edited: the thread's culture, which the language
        /// selector sets.
        /// </summary>
        public static CultureInfo SelectedCulture
        {
            get { return CultureInfo.CurrentCulture; }
        }

        public string ControlID;
        public TextBox OrgTitle = new TextBox();
        private TextBox Title = new TextBox();
        private Button OKBtn = new Button();
        private Button CancelBtn = new Button();

        public ControlsLocalizationForm()
        {
            OrgTitle.ReadOnly = true;
            OrgTitle.SetBounds(12, 12, 300, 20);
            Title.SetBounds(12, 40, 300, 20);
            OKBtn.Text = "OK";
            OKBtn.SetBounds(156, 72, 75, 25);
            OKBtn.Click += new EventHandler(OKBtn_Click);
            CancelBtn.Text = "Cancel";
            CancelBtn.SetBounds(237, 72, 75, 25);
            CancelBtn.DialogResult = DialogResult.Cancel;
            Controls.AddRange(new Control[] { OrgTitle, Title, OKBtn, CancelBtn });
            AcceptButton = OKBtn;
            CancelButton = CancelBtn;
            ClientSize = new System.Drawing.Size(324, 109);
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
        }

        protected override void OnLoad(EventArgs e)
        {
            Text = SelectedCulture.NativeName;
            Title.Text = OrgTitle.Text;
            base.OnLoad(e);
        }

        private void OKBtn_Click(object sender, EventArgs e)
        {
            UserInterfaceTranslator.SetTitle(SelectedCulture, ControlID, Title.Text);
            DialogResult = DialogResult.OK;
        }
    }
}
