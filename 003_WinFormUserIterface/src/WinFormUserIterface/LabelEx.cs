using System;
using System.Windows.Forms;

namespace WinFormUserIterface
{
    /// <summary>
    /// A label whose text is the translator's title for its ControlID. The text is read when the
    /// handle is created (after the designer code has set ControlID and Text) and again whenever
    /// translate mode is toggled; without a title the designer's text stays.
    /// </summary>
    public class LabelEx : Label
    {
        public string ControlID { get; set; }

        public LabelEx()
        {
            UserInterfaceTranslator.TranslateModeTongle += RefreshTitle;
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            RefreshTitle();
        }

        private void RefreshTitle()
        {
            string title = new UserInterfaceTranslator().GetControlData(ControlID);
            if (!string.IsNullOrEmpty(title))
            {
                Text = title;
            }
        }

        protected override void Dispose(bool disposing)
        {
            UserInterfaceTranslator.TranslateModeTongle -= RefreshTitle;
            base.Dispose(disposing);
        }
    }
}
