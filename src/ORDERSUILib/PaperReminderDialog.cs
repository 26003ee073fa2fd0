/*
 * A fixed dialog with a single message and an OK button. ViewModal shows it modally and returns
 * UR_OK however it closes and whatever object it is given, and View forwards to ViewModal.
 */
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using UIACTIVEXLib;

namespace ORDERSUILib
{
    /// <summary>The reminder that the start shows when the company's details ask for it (SalesGenInfo.ShowRemainder is 1).</summary>
    [ComVisible(true), Guid("CB7221E4-F0C3-444A-9145-129C02864530")]
    public class PaperReminderDialog : Form, IDialog
    {
        public PaperReminderDialog()
        {
            Text = "Reminder";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MaximizeBox = MinimizeBox = false;
            ClientSize = new Size(300, 90);
            var ok = new Button() { Name = "OK", Text = "OK", Location = new Point(213, 55), DialogResult = DialogResult.OK };
            Controls.AddRange(new Control[] { new Label() { Text = "Check that the printer has paper for the invoices.", Location = new Point(12, 15), Size = new Size(276, 35) }, ok });
            // OK is both the accept and the cancel button, so Enter, Esc and the close box all end
            // the dialog the same way.
            AcceptButton = CancelButton = ok;
        }

        public string Caption { get { return Text; } set { Text = value; } }

        public int ViewModal(object Object)
        {
            ShowDialog();
            // The result of ShowDialog is ignored.
            return UserResponse.UR_OK;
        }

        public int View(object Object, int ParentWindow, int ViewInFrame)
        {
            return ViewModal(Object);
        }
    }
}
