using System.Windows.Forms;

namespace WinFormUserIterface
{
    /// <summary>A button whose text is the translator's title for its ControlID.</summary>
    public class ButtonEx : Button
    {
        public string ControlID { get; set; }

        public ButtonEx()
        {
            ControlTitle.Follow(this, () => ControlID);
        }
    }
}
