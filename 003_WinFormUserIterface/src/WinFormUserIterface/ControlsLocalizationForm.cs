using System.Globalization;
using System.Windows.Forms;

namespace WinFormUserIterface
{
    /// <summary>
    /// Edits the title of a control in the selected culture.
    /// </summary>
    public class ControlsLocalizationForm : Form
    {
        public static CultureInfo SelectedCulture;
        public string ControlID;
        public TextBox OrgTitle = new TextBox();
    }
}
