// Stand-in for the embedded Chromium browser (CefSharp, CefSharp.WinForms): a renderer that can't run here.
// It fetches nothing: the browser control only remembers the address it is asked to load and
// raises AddressChanged for it on the control's thread. Only the members the suite uses.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace CefSharp
{
    /// <summary>Start-up settings for Cef.Initialize (none are used).</summary>
    public class CefSettings
    {
    }

    /// <summary>The request context a browser may be given (the suite passes null).</summary>
    public interface IRequestContext
    {
    }

    public static class Cef
    {
        /// <summary>Starts the (absent) browser engine.</summary>
        public static bool Initialize(CefSettings settings)
        {
            return true;
        }
    }

    public class AddressChangedEventArgs : EventArgs
    {
        public AddressChangedEventArgs(string address)
        {
            Address = address;
        }

        public string Address { get; }
    }
}

namespace CefSharp.WinForms
{
    public class ChromiumWebBrowser : Control
    {
        public ChromiumWebBrowser(string address, IRequestContext requestContext = null)
        {
            Address = address;
            BackColor = Color.White;
        }

        /// <summary>The address last loaded.</summary>
        public string Address { get; private set; }

        public event EventHandler<AddressChangedEventArgs> AddressChanged;

        /// <summary>Navigates to <paramref name="url"/>: sets Address and raises AddressChanged on the control's thread.</summary>
        public void Load(string url)
        {
            Address = url;
            var args = new AddressChangedEventArgs(url);
            if (IsHandleCreated)
                BeginInvoke((Action)(() => AddressChanged?.Invoke(this, args)));
            else
                AddressChanged?.Invoke(this, args);
        }
    }
}
