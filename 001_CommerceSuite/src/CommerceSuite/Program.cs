using System;
using System.Windows.Forms;

namespace CommerceSuite
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new SplashScreen(System.Drawing.Icon.ExtractAssociatedIcon(Application.ExecutablePath), Application.ProductName));
        }
    }
}
