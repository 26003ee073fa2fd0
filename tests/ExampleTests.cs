using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using CommerceSuite;
using WinFormUserIterface;
using Xunit;

namespace Tests
{
    public class ExampleTests
    {
        [Fact]
        public void RightClickOnTheFrameShowsTheStoredStartMenuAndACommandOpensItsView()
        {
            AppRegistry.ApplicationName = "ExampleTests" + Guid.NewGuid().ToString("N");
            TestDatabase.Register("MenuData");
            var views = Example.Program.StoreMenu("not used: MenuData is registered");
            Assert.Contains(typeof(BackupRestoreFrom), views);
            Assert.Contains(typeof(PropertiesSheet), views);
            Example.Program.StoreMenu("stored again, not twice");

            var frame = new Example.Frame();
            frame.Show();
            string[] shown = null;
            bool opened = false;
            new Thread(() =>
            {
                Thread.Sleep(500);
                frame.BeginInvoke(new Action(() =>
                {
                    var menu = ShownMenu.Close(frame);
                    shown = menu.MenuItems.Cast<MenuItem>().Select(item => item.Text).ToArray();
                    menu.MenuItems.Cast<MenuItem>().First(item => item.Text == "PropertiesSheet").PerformClick();
                }));
                Thread.Sleep(1000);
                frame.BeginInvoke(new Action(() =>
                {
                    var sheet = Application.OpenForms.OfType<PropertiesSheet>().FirstOrDefault();
                    opened = sheet != null && sheet.Visible;
                    sheet?.Close();
                }));
            }) { IsBackground = true }.Start();
            var rightClick = new MouseEventArgs(MouseButtons.Right, 1, 30, 30, 0);
            typeof(Control).GetMethod("OnMouseUp", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(frame.Controls[0], new object[] { rightClick });
            Application.DoEvents();
            frame.Close();
            Assert.Equal(views.Select(view => view.Name), shown);
            Assert.True(opened);
        }
    }
}
