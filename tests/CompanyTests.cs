/*
 * Runs the components end to end against test databases, under one application name shared by all
 * tests in the class. A timer runs scripted steps inside each dialog's modal loop. The class is
 * itself an ISDNEvents sink and records every call in Calls. Some tests register a database again
 * first, so that counts and indexes see only their own rows.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Windows.Forms;
using CommerceSuite;
using ISDNCOMPONENTPRJLib;
using JOBSLib;
using ORDERSERVERLib;
using ORDERSUILib;
using PRESISTENTCOMLib;
using SALESAPPREGLib;
using SECURITYSYSTEMLib;
using SECURITYSYSTEMUILib;
using SOFTWARELOCKERLib;
using UIACTIVEXLib;
using UNITMEASURELib;
using WinFormUserIterface;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The Guid is the class ID a JobActivator receives through JobClass. Runs counts calls to Run
    /// across the whole process.
    /// </summary>
    [Guid("5B0C44E1-7F5E-4C55-9E0B-3A8B6C1D2E10")]
    public class TestJob : IJob
    {
        public static int Runs;
        public void Run() { Runs++; }
    }

    public class CompanyTests : ISDNEvents
    {
        /// <summary>
        /// Static, so every test instance uses the same application name and can still reach the
        /// databases registered once.
        /// </summary>
        static readonly string App = "CompanyTests" + Guid.NewGuid().ToString("N");
        static bool Registered;
        List<string> Calls = new List<string>();

        public CompanyTests()
        {
            AppRegistry.ApplicationName = App;
            if (Registered)
                return;
            foreach (var name in new[] { "OrderServer", "SalesAppReg", "SecurityData" })
                TestDatabase.Register(name);
            Registered = true;
        }

        /// <summary>
        /// Called by the caller ID on ring and hang-up; the ring test compares the recorded text,
        /// in order.
        /// </summary>
        public void IncomingCall(int ControlerID, string caller, int TypeID, string Type, string CalledNumber) { Calls.Add("in " + caller + " " + CalledNumber); }
        public void EndCall(int ControlerID, string caller, int TypeID, string Type, string CalledNumber) { Calls.Add("end " + caller); }

        /// <summary>Shows the dialog through show and, once it is up, runs the steps on it one after another.</summary>
        static int Drive(Form dialog, Func<int> show, params Action<Form>[] steps)
        {
            // ShowDialog blocks, so the steps can only run from a timer. A Windows Forms timer
            // ticks on the UI thread inside the dialog's own message loop.
            var queue = new Queue<Action<Form>>(steps);
            var timer = new Timer() { Interval = 100 };
            timer.Tick += (sender, e) =>
            {
                // Ticks before the dialog is shown, or after a step has closed it, do nothing.
                // Otherwise one step runs per tick, and once the steps are used up Close ends show
                // with a cancel result.
                if (!dialog.Visible)
                    return;
                if (queue.Count == 0)
                    dialog.Close();
                else
                    queue.Dequeue()(dialog);
            };
            timer.Start();
            try
            {
                return show();
            }
            finally
            {
                // Disposed even when show throws, so no timer keeps firing into later tests.
                timer.Dispose();
            }
        }

        static T Field<T>(Form form, string name) where T : Control
        {
            // Also searches nested controls. Single fails the test if no control, or more than
            // one, has that Name.
            return (T)form.Controls.Find(name, true).Single();
        }

        static void Click(Form form, string button)
        {
            Field<Button>(form, button).PerformClick();
        }

        [Fact]
        public void RegionCurrencyGoesToTheFirstSalesDepartmentOnlyWhenItHasNone()
        {
            // Registered again so the department index used below sees only the two departments
            // made here.
            TestDatabase.Register("OrderServer");
            var department = new SalesDepartment() { Name = "Shop" };
            department.Update();
            new SalesDepartment() { Name = "Other" }.Update();
            var translator = new UserInterfaceTranslator();

            // The region currency goes to the first department, Shop, which has none yet. The
            // country currency then finds Shop already set and adds nothing, and Other gets
            // neither.
            translator.SetRegionCurrencyAsDefault("JPN");
            translator.SetCountryCurrencyAsDefault(new RegionInfo("US").GeoId);

            var currencies = department.GetCurrency().ToList<Unit>();
            Assert.Equal(new RegionInfo("JP").CurrencyEnglishName, currencies.Single().Name);
            Assert.Equal(new CultureInfo("ja-JP").NumberFormat.CurrencyDecimalDigits, currencies.Single().DecPoints);
            Assert.Equal(0, new SalesDepartmentFactory().GetPsetItemCol().ToList<SalesDepartment>()[1].GetCurrency().Count());
        }

        [Fact]
        public void AFreshInstallLogsOnAsAdministratorWithAnEmptyPasswordOnly()
        {
            var login = new LoginDlg();
            string message = null;
            // A wrong password leaves the dialog open with a message, which the second step reads
            // before cancelling.
            var wrong = Drive(login, () => ((IDialog)login).ViewModal(null),
                form => { Field<TextBox>(form, "UserName").Text = "Administrator"; Field<TextBox>(form, "Password").Text = "secret"; Click(form, "OK"); },
                form => { message = Field<Label>(form, "Message").Text; Click(form, "Cancel"); });
            Assert.NotEmpty(message);
            Assert.NotEqual(1, wrong);

            var dialog = new LoginDlg();
            // A lower-case name with the empty password succeeds, and the logged-on account then
            // reports the stored spelling of the name.
            Assert.Equal(1, Drive(dialog, () => ((IDialog)dialog).ViewModal(null),
                form => { Field<TextBox>(form, "UserName").Text = "administrator"; Click(form, "OK"); }));
            var account = new SecuritySystemController().GetLogonAcount();
            Assert.Equal("Administrator", account.Name);
            Assert.NotNull(account.theSecurityKey);
        }

        [Fact]
        public void TrialLocksOnceTheDaysSinceTheFirstSetLockHavePassed()
        {
            var id = Guid.NewGuid().ToString("B");
            var locker = new TimePeriodLocker();
            locker.SetLock(id, 15);
            Assert.Equal(0, locker.IsLocked());
            // Rewrites the stored start of the trial as invariant-culture ticks from 15 days and
            // one minute ago, in the current user's real registry.
            using (var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"Software\ZaldavexSoftware\SoftwareLocker", true))
                key.SetValue(id, DateTime.UtcNow.AddDays(-15).AddMinutes(-1).Ticks.ToString(CultureInfo.InvariantCulture));
            // A new locker with 15 days now finds the period passed. SetLock with 16 days on the
            // same start lifts the lock again, since 15 days and a minute is under 16.
            locker = new TimePeriodLocker();
            locker.SetLock(id, 15);
            Assert.NotEqual(0, locker.IsLocked());
            locker.SetLock(id, 16);
            Assert.Equal(0, locker.IsLocked());
        }

        [Fact]
        public void OwnerDialogSavesTheCompanyDetailsAndCancelChangesNothing()
        {
            TestDatabase.Register("SalesAppReg");
            var info = new SalesGenInfo();
            var dialog = new OwnerDetailsDialog();
            Assert.Equal(UserResponse.UR_CANCEL, Drive(dialog, () => ((IDialog)dialog).ViewModal(info),
                form => { Field<TextBox>(form, "Title").Text = "Dropped"; Click(form, "Cancel"); }));
            Assert.Equal(0, new SalesGenInfoFactory().GetPsetItemCol().Count());

            dialog = new OwnerDetailsDialog();
            Assert.Equal(UserResponse.UR_OK, Drive(dialog, () => ((IDialog)dialog).ViewModal(info), form =>
            {
                Field<TextBox>(form, "Title").Text = "Acme";
                var regions = Field<ComboBox>(form, "Regions");
                regions.SelectedIndex = regions.Items.IndexOf(new RegionInfo("GR").EnglishName);
                Field<CheckBox>(form, "ShowRemainder").Checked = true;
                Click(form, "OK");
            }));
            var stored = new SalesGenInfoFactory().GetPsetItemCol().Item(1) as SalesGenInfo;
            // Greece is stored by its three-letter ISO code, and the ticked box as 1.
            Assert.Equal(new[] { "Acme", "GRC", "1" }, new[] { stored.Title, stored.ThreeLetterISORegionName, stored.ShowRemainder.ToString() });
        }

        [Fact]
        public void AccessRightsDialogSetsTheCommandsAccessTypeForTheKey()
        {
            // The test assumes the administrator's key is the one the dialog selects first.
            var key = new SecuritySystemController().Logon("Administrator", "").theSecurityKey;
            var command = new MenuCommandView() { Name = "Invoices", CommandID = Guid.NewGuid() };
            var dialog = new AccessRightsDlg();
            // Not a menu command, so ViewModal returns at once without showing, and Drive is not
            // needed.
            Assert.Equal(UserResponse.UR_CANCEL, ((IDialog)dialog).ViewModal(new ToolStripMenuItem()));
            dialog = new AccessRightsDlg();
            Assert.Equal(UserResponse.UR_OK, Drive(dialog, () => ((IDialog)dialog).ViewModal(command),
                form => { Field<ComboBox>(form, "Access").SelectedIndex = 1; Click(form, "OK"); }));
            // Access index 1 maps to type 2, and a command never set has no lock at all.
            Assert.Equal(2, key.GetLock(command.CommandID).AccessType);
            Assert.Null(key.GetLock(Guid.NewGuid()));
        }

        [Fact]
        public void RingRaisesTheCallOnAnAdvisedSinkAndFindsTheCallersParty()
        {
            new FinanceParty() { Name = "Client", Email = "client@example.com", Phone = "2101234567" }.Update();
            var callerID = new SalesCallerID();
            var icpc = callerID as IConnectionPointContainer;
            callerID.Start();
            var events = typeof(ISDNEvents).GUID;
            IConnectionPoint icp;
            icpc.FindConnectionPoint(ref events, out icp);
            int cookie;
            icp.Advise(this, out cookie);

            Isdn.IsdnLine.Ring("2101234567", "100");
            Assert.Equal("client@example.com", callerID.pAssociates.GetFirst().Email);
            Isdn.IsdnLine.HangUp();
            Isdn.IsdnLine.Ring("999", "100");
            Assert.Null(callerID.pAssociates.GetFirst());
            // Unadvised before the last hang-up, so no end entry for 999 is recorded.
            icp.Unadvise(cookie);
            Isdn.IsdnLine.HangUp();
            Assert.Equal(new[] { "in 2101234567 100", "end 2101234567", "in 999 100" }, Calls);
        }

        [Fact]
        public void JobActivatorRunsItsJobAndAnUnreachableDatabaseGivesTheErrorTheStartChecks()
        {
            new JobActivator() { Name = "Test", Priority = 3, JobClass = typeof(TestJob).GUID }.Update();
            var activator = new JobActivatorFactory().GetPsetItemCol().Item(1) as IJobActivator;
            (activator as IJob).Run();
            // Priority is read back from the stored activator. Runs is 1 because running the
            // activator ran TestJob once.
            Assert.Equal(new[] { 3, 1 }, new[] { activator.Priority, TestJob.Runs });

            // Points the SalesAppReg connection at a port where nothing is expected to answer,
            // with a short timeout, so loading the set fails with the asserted error code.
            AppRegistry.OpenSubKey(@"HKEY_CURRENT_USER\SOFTWARE\ZaldavexSoftware\Commerce\Database\SalesAppReg", true)
                .SetValue("ConnectionString", "SQLNET;Data Source=127.0.0.1,1;Initial Catalog=None;User ID=sa;Password=commerce;Connect Timeout=2");
            var error = Assert.Throws<COMException>(() => ((IPersistentSet)new JobActivatorFactory()).GetPsetItemCol());
            Assert.Equal(-2146232060, error.ErrorCode);
            // Registered again so later tests get a working SalesAppReg connection.
            TestDatabase.Register("SalesAppReg");
        }
    }
}
