using System;
using System.Windows.Forms;

namespace WinFormUserIterface
{
    /// <summary>A label whose text is the translator's title for its ControlID.</summary>
    public class LabelEx : Label
    {
        public string ControlID { get; set; }

        public LabelEx()
        {
            ControlTitle.Follow(this, () => ControlID);
        }
    }

    internal static class ControlTitle
    {
        /// <summary>
        /// Sets the control's text to the translator's title for its id when its handle is created (after the
        /// designer code has set ControlID and Text) and whenever translate mode is toggled; without a title the
        /// designer's text stays.
        /// </summary>
        internal static void Follow(Control control, Func<string> controlID)
        {
            UserInterfaceTranslator.TongleEventHandler refresh = () =>
            {
                string title = new UserInterfaceTranslator().GetControlData(controlID());
                if (!string.IsNullOrEmpty(title))
                {
                    control.Text = title;
                }
            };
            control.HandleCreated += (sender, e) => refresh();
            UserInterfaceTranslator.TranslateModeTongle += refresh;
            control.Disposed += (sender, e) => UserInterfaceTranslator.TranslateModeTongle -= refresh;
        }
    }
}
