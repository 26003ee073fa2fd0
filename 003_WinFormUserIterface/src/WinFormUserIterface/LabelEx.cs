using System.Windows.Forms;

namespace WinFormUserIterface
{
    /// <summary>
    /// A label whose text is the translator's title for its ControlID.
    /// </summary>
    public class LabelEx : Label
    {
        public string ControlID { get; set; }
    }
}
