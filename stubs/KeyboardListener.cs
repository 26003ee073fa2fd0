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
        public RawKeyEventArgs(int vkCode, bool isSysKey)
        {
            VKCode = vkCode;
            IsSysKey = isSysKey;
            Key = KeyOf(vkCode);
        }

        /// <summary>The Windows virtual-key code.</summary>
        public int VKCode { get; }

        /// <summary>The key as WPF names it (Key.None for codes it has no name for).</summary>
        public WpfKey Key { get; }

        /// <summary>True for WM_SYSKEYDOWN (a key pressed with Alt, or F10).</summary>
        public bool IsSysKey { get; }

        public override string ToString() => Key.ToString();

        private static WpfKey KeyOf(int vkCode)
        {
            Keys key = (Keys)vkCode & Keys.KeyCode;
            switch (key)
            {
                case Keys.ControlKey: return WpfKey.LeftCtrl;
                case Keys.ShiftKey: return WpfKey.LeftShift;
                case Keys.Menu: return WpfKey.LeftAlt;
                case Keys.LMenu: return WpfKey.LeftAlt;
                case Keys.RMenu: return WpfKey.RightAlt;
                case Keys.LControlKey: return WpfKey.LeftCtrl;
                case Keys.RControlKey: return WpfKey.RightCtrl;
                case Keys.LShiftKey: return WpfKey.LeftShift;
                case Keys.RShiftKey: return WpfKey.RightShift;
                case Keys.Return: return WpfKey.Return;
                case Keys.Back: return WpfKey.Back;
                case Keys.Next: return WpfKey.Next;
                case Keys.Prior: return WpfKey.Prior;
            }
            // Letters, digits (D0-D9), F-keys, NumPad0-9, arrows, Tab, Space, Escape, ... share their names.
            WpfKey wpfKey;
            return Enum.TryParse(key.ToString(), false, out wpfKey) && Enum.IsDefined(typeof(WpfKey), wpfKey) ? wpfKey : WpfKey.None;
        }
    }

    public class KeyboardListener : IDisposable
    {
        private const int WM_KEYDOWN = 0x0100;
        private const int WM_SYSKEYDOWN = 0x0104;
        private readonly Filter filter;

        public KeyboardListener()
        {
            filter = new Filter(this);
            Application.AddMessageFilter(filter);
        }

        public event RawKeyEventHandler KeyDown;

        /// <summary>Whether Ctrl was down when the last key went down.</summary>
        public bool IsDownKey_Ctrl { get; private set; }

        /// <summary>Whether Alt was down when the last key went down.</summary>
        public bool IsDownKey_Alt { get; private set; }

        /// <summary>Whether Shift was down when the last key went down.</summary>
        public bool IsDownKey_Shift { get; private set; }

        public void Dispose()
        {
            Application.RemoveMessageFilter(filter);
        }

        private void OnKeyMessage(ref Message m)
        {
            Keys modifiers = Control.ModifierKeys;
            IsDownKey_Ctrl = (modifiers & Keys.Control) != 0;
            IsDownKey_Alt = (modifiers & Keys.Alt) != 0;
            IsDownKey_Shift = (modifiers & Keys.Shift) != 0;
            KeyDown?.Invoke(this, new RawKeyEventArgs((int)(long)m.WParam, m.Msg == WM_SYSKEYDOWN));
        }

        private sealed class Filter : IMessageFilter
        {
            private readonly KeyboardListener owner;

            public Filter(KeyboardListener owner)
            {
                this.owner = owner;
            }

            /// <summary>Never swallows the key: the window it was meant for still gets it.</summary>
            public bool PreFilterMessage(ref Message m)
            {
                if (m.Msg == WM_KEYDOWN || m.Msg == WM_SYSKEYDOWN)
                    owner.OnKeyMessage(ref m);
                return false;
            }
        }
    }
}
