// Stand-in for the global keyboard hook Ownskit.Utils.KeyboardListener: it hears the keys pressed in this
// program's own windows (an application message filter catching WM_KEYDOWN / WM_SYSKEYDOWN), not the whole
// desktop's. Only the members the suite uses.
using System;
using System.Windows.Forms;
using WpfKey = System.Windows.Input.Key;

namespace Ownskit.Utils
{
    public delegate void RawKeyEventHandler(object sender, RawKeyEventArgs args);

    public class RawKeyEventArgs : EventArgs
    {
        public RawKeyEventArgs(int vkCode)
        {
            // Letters, digits (D0-D9), F-keys, arrows, ... have the same names in both enums; others are Key.None.
            string name = ((Keys)vkCode & Keys.KeyCode).ToString();
            WpfKey key;
            Key = Enum.TryParse(name, out key) && Enum.IsDefined(typeof(WpfKey), key) ? key : WpfKey.None;
        }

        /// <summary>The key as WPF names it.</summary>
        public WpfKey Key { get; }
    }

    public class KeyboardListener : IMessageFilter
    {
        private const int WM_KEYDOWN = 0x0100;
        private const int WM_SYSKEYDOWN = 0x0104;

        public KeyboardListener()
        {
            Application.AddMessageFilter(this);
        }

        public event RawKeyEventHandler KeyDown;

        /// <summary>Whether Ctrl was down when the last key went down.</summary>
        public bool IsDownKey_Ctrl { get; private set; }

        /// <summary>Whether Alt was down when the last key went down.</summary>
        public bool IsDownKey_Alt { get; private set; }

        /// <summary>Never swallows the key: the window it was meant for still gets it.</summary>
        bool IMessageFilter.PreFilterMessage(ref Message m)
        {
            if (m.Msg == WM_KEYDOWN || m.Msg == WM_SYSKEYDOWN)
            {
                IsDownKey_Ctrl = (Control.ModifierKeys & Keys.Control) != 0;
                IsDownKey_Alt = (Control.ModifierKeys & Keys.Alt) != 0;
                KeyDown?.Invoke(this, new RawKeyEventArgs((int)(long)m.WParam));
            }
            return false;
        }
    }
}
