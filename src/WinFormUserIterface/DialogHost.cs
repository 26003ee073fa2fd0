using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

namespace WinFormUserIterface
{
    /// <summary>
    /// A docked window that hosts a dialog or control in its DialogHostPanel.
    /// </summary>
    public class DialogHost : DockContent
    {
        public Panel DialogHostPanel = new Panel() { Dock = DockStyle.Fill };

        public DialogHost()
        {
            Controls.Add(DialogHostPanel);
        }
    }
}
