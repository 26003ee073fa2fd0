/*
 * Runs the example program's start under xUnit, with a WinForms timer answering its dialogs, and
 * checks what was shown and returned. The first test gives the product a fresh ID, an entry in the
 * services data file and a trial start sixteen days back. It then expects the start to fail while
 * the locker stays locked. The second test registers the test databases and expects only the
 * log-on. It then right-clicks the frame and clicks a command of the shown menu from a background
 * thread. Each test sets its own application name, so each reads and writes its own registry
 * settings.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using CommerceSuite;
using Microsoft.Win32;
using SECURITYSYSTEMUILib;
using SoftwareLock;
using WinFormUserIterface;
using Xunit;

namespace Tests
{
    public class ExampleTests
    {
        const string Trial = "{D9EFB322-22E6-4723-9A53-09F3C01B78C2}";

        /// <summary>Runs the example's start, answering what it shows: the log-on as Administrator, the licence dialog closed.</summary>
        static bool Start(List<string> shown)
        {
            // Forms already answered. A form can still be visible on a later tick, and without
            // this set it would be recorded and answered again on every tick.
            var handled = new HashSet<Form>();
            using (var timer = new System.Windows.Forms.Timer { Interval = 100 })
            {
                timer.Tick += (sender, e) =>
                {
                    // Tick runs on this thread only while Start pumps messages. The last visible
                    // form in OpenForms is taken as the dialog now waiting for an answer.
                    var form = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible);
                    if (form == null || !handled.Add(form))
                        return;
                    shown.Add(form.GetType().Name);
                    if (form is LoginDlg)
                    {
                        form.Controls.Find("UserName", true)[0].Text = "Administrator";
                        (form.Controls.Find("OK", true)[0] as Button).PerformClick();
                    }
                    else
                        form.Close();
                };
                timer.Start();
                // The timer is started first because Start only returns after its dialogs are
                // answered. Leaving the using block disposes the timer, so it stops answering
                // forms.
                return Example.Program.Start();
            }
        }

        [Fact]
        public void AtTheTrialsEndTheStartShowsTheLicenceDialogAndStopsWhileTheNumberIsRefused()
        {
            AppRegistry.ApplicationName = "ExampleTests" + Guid.NewGuid().ToString("N");
            // The port comes from SERVICES_PORT, and is 8733 when that variable is unset.
            AppRegistry.CreateSubKey(@"HKEY_CURRENT_USER\SOFTWARE\ZaldavexSoftware\Commerce\Settings").SetValue("ServiceUrl",
                "http://localhost:" + (Environment.GetEnvironmentVariable("SERVICES_PORT") ?? "8733") + "/ZaldavexAppStore/");
            Locker.ProductGuid = Guid.NewGuid();
            // The file named by COMMERCE_SERVICES_DATA gets one Perpetual, non-rented app for this
            // run's product, and no owners. If the variable is unset, WriteAllText throws.
            File.WriteAllText(Environment.GetEnvironmentVariable("COMMERCE_SERVICES_DATA"),
                "{\"owners\":[],\"apps\":[{\"ProductID\":\"" + Locker.ProductGuid + "\",\"AppID\":\"Perpetual\",\"Rent\":false}],\"resourceGroups\":[]}");
            var trial = Registry.CurrentUser.CreateSubKey(@"Software\ZaldavexSoftware\SoftwareLocker");
            // The trial value is a UTC tick count written with the invariant culture, here sixteen
            // days before now.
            trial.SetValue(Trial, DateTime.UtcNow.AddDays(-16).Ticks.ToString(CultureInfo.InvariantCulture));
            try
            {
                var shown = new List<string>();
                Assert.False(Start(shown));
                // The licence dialog asks for the owner's sign-in (LoginForm) as it loads; the log-on never comes.
                Assert.Contains("LoginForm", shown);
                Assert.DoesNotContain("LoginDlg", shown);
                Assert.True(Locker.CurrentAppLocker.IsLocked());
            }
            finally
            {
                // Removed even when an assert fails, so later starts don't see this trial start.
                trial.DeleteValue(Trial);
            }
        }

        [Fact]
        public void RightClickOnTheFrameShowsTheStoredStartMenuAndACommandOpensItsView()
        {
            AppRegistry.ApplicationName = "ExampleTests" + Guid.NewGuid().ToString("N");
            TestDatabase.Register("MenuData");
            TestDatabase.Register("SecurityData");
            var dialogs = new List<string>();
            // With both databases registered, the start shows only the log-on and returns true.
            Assert.True(Start(dialogs));
            Assert.Equal(new[] { "LoginDlg" }, dialogs);
            var views = Example.Program.StoreMenu("not used: MenuData is registered");
            Assert.Contains(typeof(BackupRestoreFrom), views);
            Assert.Contains(typeof(PropertiesSheet), views);
            // A second call with MenuData registered. Its result is not checked, only that it
            // returns.
            Example.Program.StoreMenu("stored again, not twice");

            var frame = new Example.Frame();
            frame.Show();
            string[] shown = null;
            bool opened = false;
            // The right click below runs on this thread until its menu closes. So the menu is read
            // and clicked from another thread, and the work is marshalled back with BeginInvoke
            // after half a second.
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
            // OnMouseUp is protected, so it is invoked through reflection on the frame's first
            // child, with a right-button release at (30, 30) in place of real input.
            typeof(Control).GetMethod("OnMouseUp", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(frame.Controls[0], new object[] { rightClick });
            Application.DoEvents();
            frame.Close();
            // The menu's item texts are the names of the view types StoreMenu returned, in the
            // same order.
            Assert.Equal(views.Select(view => view.Name), shown);
            Assert.True(opened);
        }
    }
}
