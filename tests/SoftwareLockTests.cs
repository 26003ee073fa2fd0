/*
 * Drives the licence code against a local web service whose data each test writes as JSON: one
 * owner with a registration for this machine's lock code, plus whatever apps and resource groups
 * the test supplies. The constructor gives each test a fresh application name, the service URL in
 * its settings, a new product id and empty locker state. Locker's AppLockers and CurrentAppLocker
 * are static, so without that reset one test's lockers would leak into the next. Modal dialogs are
 * driven by a Windows Forms timer that answers the log-in form and then closes the licence dialog.
 * Private fields and click handlers are reached through reflection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using CommerceSuite;
using SoftwareLock;
using SoftwareLock.AppPolicyInfoService;
using UIACTIVEXLib;
using WindowsFirewallHelper;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The licence code through the services stand-in (started by tests/run.sh: port from SERVICES_PORT, else 8733;
    /// its data file is COMMERCE_SERVICES_DATA).
    /// </summary>
    public class SoftwareLockTests
    {
        /// <summary>
        /// Flags for reading private instance fields and invoking private click handlers.
        /// </summary>
        const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;
        /// <summary>
        /// One credential id for the whole run: Services writes it into the owner record, and a
        /// successful sign-in is expected to return it.
        /// </summary>
        static readonly Guid Credential = Guid.NewGuid();
        readonly Guid product = Guid.NewGuid();
        /// <summary>
        /// SERVICES_PORT overrides 8733; the trailing slash lets page names be appended, as the
        /// licence page address check does.
        /// </summary>
        readonly string serviceUrl = "http://localhost:" + (Environment.GetEnvironmentVariable("SERVICES_PORT") ?? "8733") + "/ZaldavexAppStore/";

        public SoftwareLockTests()
        {
            AppRegistry.ApplicationName = "SoftwareLockTest" + Guid.NewGuid().ToString("N");
            AppRegistry.CreateSubKey(@"HKEY_CURRENT_USER\SOFTWARE\ZaldavexSoftware\Commerce\Settings").SetValue("ServiceUrl", serviceUrl);
            AppRegistry.CreateSubKey(@"HKEY_CURRENT_USER\SOFTWARE\ZaldavexSoftware\Commerce\Database");
            Locker.ProductGuid = product;
            // Both members are static, so they are emptied before every test.
            Locker.AppLockers.Clear();
            Locker.CurrentAppLocker = null;
        }

        /// <summary>
        /// A fresh Locker each time; the tests expect the same code on every call, since it is
        /// written into the data and compared later.
        /// </summary>
        string LockCode => new Locker().GetLockCode();

        /// <summary>Writes the stand-in's data (JSON written with ' for ").</summary>
        void Services(string apps = "", string groups = "")
        {
            // The owner's only registration pairs this machine's lock code with the Perpetual app,
            // which is how GetAppOwner and the licence page find it.
            var owner = "{'UserName':'owner','Password':'secret','CredentialID':'" + Credential +
                "','AppRegistrations':[{'SerialNumber':'" + LockCode + "','ApplicationID':'Perpetual'}]}";
            // Every ' becomes ", so values must hold no quotes of their own; Services() with no
            // arguments writes {"owners":[…],"apps":[],"resourceGroups":[]}.
            File.WriteAllText(Environment.GetEnvironmentVariable("COMMERCE_SERVICES_DATA"),
                ("{'owners':[" + owner + "],'apps':[" + apps + "],'resourceGroups':[" + groups + "]}").Replace('\'', '"'));
        }

        /// <summary>
        /// Two apps of the test product, Perpetual with an Orders native lock and Rent marked as
        /// rented, plus one app of another product that the data lock must leave out.
        /// </summary>
        string ProductApps => "{'ProductID':'" + product + "','AppID':'Perpetual','Rent':false,'NativeLocks':[{'LockID':'Orders','LockName':'Orders'}]}," +
            "{'ProductID':'" + product + "','AppID':'Rent','Rent':true},{'ProductID':'" + Guid.NewGuid() + "','AppID':'Other'}";

        /// <summary>
        /// Reads a private instance field by exact name and casts it to T.
        /// </summary>
        static T Field<T>(object owner, string name) => (T)owner.GetType().GetField(name, Private).GetValue(owner);

        static void SignIn(LoginForm login, string password)
        {
            Field<TextBox>(login, "Password").Text = password;
            // Calls the OK handler directly with a null sender, as a click would.
            typeof(LoginForm).GetMethod("OkBtn_Click", Private).Invoke(login, new object[] { null, EventArgs.Empty });
        }

        /// <summary>Runs a modal licence dialog: <paramref name="atLogIn"/> acts on its log-in form; then the dialog is closed.</summary>
        static void WhileModal(Action show, Action<LoginForm> atLogIn)
        {
            // Holds the log-in forms already answered, so each one reaches atLogIn only once.
            var handled = new HashSet<Form>();
            using (var timer = new Timer { Interval = 50 })
            {
                // On each tick a newly visible log-in form is handed to atLogIn; once one has been
                // handled and none is visible, every licence dialog is closed, which ends the
                // modal call in show.
                timer.Tick += (s, e) =>
                {
                    var login = Application.OpenForms.OfType<LoginForm>().FirstOrDefault(f => f.Visible);
                    if (login != null && handled.Add(login))
                        atLogIn(login);
                    else if (login == null && handled.Count > 0)
                        foreach (var license in Application.OpenForms.OfType<AppLicense>().ToList())
                            license.Close();
                };
                timer.Start();
                // show blocks in a modal loop that still dispatches timer ticks, which is what
                // lets the handler act; leaving the using disposes the timer.
                show();
            }
        }

        [Fact]
        public void AppLocksStayLockedWithNoCurrentAppOrALockedOne()
        {
            var appLocks = new AppLocks();
            // With no current app locker at all, the lock stays on.
            Assert.True(appLocks.IsLocked("Orders"));
            // A current locker that has never been unlocked keeps Orders locked too.
            Locker.CurrentAppLocker = new Locker { AppID = "Perpetual", NativeLocks = new[] { new NativeLock { LockID = "Orders" } } };
            Assert.True(appLocks.IsLocked("Orders"));
        }

        [Fact]
        public void DataLockLoadsTheProductsAppLockersThatStayLocked()
        {
            Services(apps: ProductApps);
            DataLock.GetDataLockInfos();
            // The order follows the service data, and the app of the other product is not loaded.
            Assert.Equal(new[] { "Perpetual", "Rent" }, Locker.AppLockers.Select(l => l.AppID));
            Assert.Equal(new[] { false, true }, Locker.AppLockers.Select(l => l.IsRent));
            Assert.Equal("Orders", Locker.AppLockers[0].NativeLocks.Single().LockID);
            // The first app loaded becomes the current one.
            Assert.Same(Locker.AppLockers[0], Locker.CurrentAppLocker);
            Assert.True(Locker.AppLockers.All(l => l.IsLocked()));
            Assert.True(new DataLock().IsLocked());
        }

        [Fact]
        public void EnsureFirewallExceptionMakesTheSqlRulesOnce()
        {
            var app = AppRegistry.ApplicationName;
            Assert.True(DataLock.EnsureFirewallException());
            // The second call must find the existing rules and add none, so each name still
            // appears just twice, once per profile.
            Assert.True(DataLock.EnsureFirewallException());
            Assert.Equal(new[] { app + " SQL", app + " SQL", app + " SQL Browser", app + " SQL Browser" },
                FirewallManager.Instance.Rules.Select(r => r.Name).Where(name => name.StartsWith(app)));
            // The SQL Server Browser's port, on each profile.
            Assert.All(FirewallManager.Instance.Rules.Where(r => r.Name == app + " SQL Browser"), r => Assert.Equal(new ushort[] { 1434 }, r.LocalPorts));
        }

        [Fact]
        public void LogInFormSignsInTheOwnerAndRefusesAWrongPassword()
        {
            Services();
            using (var login = new LoginForm())
            {
                login.UserName.Text = "owner";
                SignIn(login, "wrong");
                // A wrong password leaves CredentialID empty and does not set OK.
                Assert.Equal(Guid.Empty, login.CredentialID);
                Assert.NotEqual(DialogResult.OK, login.DialogResult);
                SignIn(login, "secret");
                Assert.Equal(Credential, login.CredentialID);
                Assert.Equal(DialogResult.OK, login.DialogResult);
                var perpetual = new Locker { AppID = "Perpetual" };
                // Rent is listed first, so the match has to come from the registration's
                // ApplicationID, Perpetual, and not from position.
                Locker.AppLockers.AddRange(new[] { new Locker { AppID = "Rent" }, perpetual });
                Assert.Equal(LockCode, login.GetAppOwner(product, out var locker).AppRegistrations.Single().SerialNumber);
                Assert.Same(perpetual, locker);
            }
        }

        [Fact]
        public void LicenceDialogLoadsTheRegistrationPageAndTheRefusalKeepsTheLock()
        {
            Services(apps: ProductApps);
            DataLock.GetDataLockInfos();
            // ISORegionName is expected to appear as the Region parameter of the page address.
            var license = new AppLicense { ISORegionName = "GRC" };
            // View is called through the IDialog interface, the way a host would open the dialog.
            WhileModal(() => ((IDialog)(object)license).View(null, 0, 0), login =>
            {
                login.UserName.Text = "owner";
                SignIn(login, "secret");
            });
            var address = Field<CefSharp.WinForms.ChromiumWebBrowser>(license, "ChromeBrowser").Address;
            // The page address carries the serial number, then the device id; the credential and
            // the region close it.
            Assert.StartsWith(serviceUrl + "ActivateSoftwareLicense.aspx?SerialNumber=" + LockCode + "&DeviceID=" + Locker.GetWebDeviceID(), address);
            Assert.EndsWith("&CredentialID=" + Credential + "&Region=GRC", address);
            // Showing the registration page does not unlock anything.
            Assert.True(Locker.CurrentAppLocker.IsLocked());

            string userNameShown = null;
            // A second dialog's log-in form is expected to show the owner's name from the earlier
            // sign-in; the handler closes it without signing in.
            WhileModal(() => new AppLicense { ISORegionName = "GRC" }.ShowDialog(), login =>
            {
                userNameShown = login.UserName.Text;
                login.Close();
            });
            Assert.Equal("owner", userNameShown);
        }

        [Fact]
        public void CloudTabAppearsWithTheResourceGroupsThatHaveACloudConnectionString()
        {
            Locker.CurrentAppLocker = new Locker { AppID = "Perpetual" };
            var device = Locker.GetWebDeviceID();
            // Of three groups, only the first matches this lock code and has a connection string;
            // the empty one and the one for another serial must be dropped.
            Services(groups: "{'SerialNumber':'" + LockCode + "','DeviceID':'" + device + "','CloudSQLConnectionString':'Data Source=shop.database.windows.net;User ID=shop'}," +
                "{'SerialNumber':'" + LockCode + "','DeviceID':'" + device + "','CloudSQLConnectionString':''}," +
                "{'SerialNumber':'other','DeviceID':'" + device + "','CloudSQLConnectionString':'Data Source=elsewhere;User ID=stranger'}");
            // The lookup starts when the sole local database is OrderServer; its answer adds the Cloud tab.
            AppRegistry.CreateSubKey(@"HKEY_CURRENT_USER\SOFTWARE\ZaldavexSoftware\Commerce\Database\OrderServer")
                .SetValue("ConnectionString", "SQLNET;Data Source=localhost;Initial Catalog=OrderServer;User ID=sa;Password=commerce");
            // The lookup makes a LoginForm on a pool thread; under Mono that thread would keep the form's
            // synchronization context, and later web calls continued there would never finish.
            WindowsFormsSynchronizationContext.AutoInstall = false;
            using (var form = new BackupRestoreFrom())
            {
                var tabs = Field<TabControl>(form, "tabControl1");
                // Waits up to 10 s in 50 ms steps, pumping messages so the lookup's continuation
                // can add the tab.
                for (var waited = 0; waited < 10000 && !tabs.TabPages.Contains(Field<TabPage>(form, "MigrationTab")); waited += 50)
                {
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(50);
                }
                // Turned back on right after the wait, before any assertion can throw.
                WindowsFormsSynchronizationContext.AutoInstall = true;
                Assert.Contains(Field<TabPage>(form, "MigrationTab"), tabs.TabPages.Cast<TabPage>());
                // The one key is "shop", the User ID of the single matching group.
                Assert.Equal(new[] { "shop" }, Field<MasterDataMigrateForm>(form, "MigrateForm").CloudConnectionStrings.Keys);
            }
        }

        [Fact]
        public void OnlyTheRegistrationServicesNumberUnlocks()
        {
            var locker = new Locker { AppID = "Perpetual" };
            // Neither null nor an arbitrary number unlocks the locker.
            Assert.False(locker.UnLock(null));
            Assert.False(locker.UnLock("1234-5678-9ABC"));
            Assert.True(locker.IsLocked());
        }

        [Fact]
        public void ApplicationSelectorListsPerpetualOrRentAppsAndARefusalLeavesRegisterOn()
        {
            var perpetual = new Locker { AppID = "Perpetual" };
            var rent = new Locker { AppID = "Rent", IsRent = true };
            Locker.AppLockers.AddRange(new[] { perpetual, rent });
            Locker.CurrentAppLocker = perpetual;
            var license = new AppLicense();
            var selector = Field<ComboBox>(license, "ApplicationSelector");
            var register = Field<Button>(license, "AppRegistrationBtn");
            // Disabled first, so the assertion below can only pass if checking the radio button
            // enables it.
            register.Enabled = false;
            // With ownership checked, the selector lists only the non-rent apps and selects the
            // current one.
            Field<RadioButton>(license, "OwnershipBtn").Checked = true;
            Assert.Equal(new[] { perpetual }, selector.Items.Cast<Locker>());
            Assert.Same(perpetual, selector.SelectedItem);
            Assert.True(register.Enabled);
            Assert.True(perpetual.IsLocked());
            // Unchecking switches the list to the rent apps.
            Field<RadioButton>(license, "OwnershipBtn").Checked = false;
            Assert.Equal(new[] { rent }, selector.Items.Cast<Locker>());
        }
    }
}
