/*
 * Tests the stored menu objects kept in the registered MenuData database: popups, commands,
 * commands that open views, and maps from a type to a menu. The first constructor stores a shared
 * tree that the tests read. In it, List holds Open and More, More holds Other, ListType maps to
 * List, and TestParty's GUID maps to Open. TestView and PlainView record in static fields what a
 * command handed them, which is how the tests see that a view opened. Lookups go through the
 * factories' StrSeek with a WHERE clause, and the results are 1-based collections.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using COMPOSITEINTRFLib;
using CommerceSuite;
using PRESISTENTCOMLib;
using UIACTIVEXLib;
using WinFormUserIterface;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Open's TheViewGuid points at this GUID. View records the object it was given, or "none" for
    /// null, so a call with no object can be told apart from no call. It returns 1.
    /// </summary>
    [Guid("5B0C44E1-7F5E-4C55-9E0B-3A8B6C1D2E01")]
    public class TestView : IDialog
    {
        /// <summary>
        /// Static, so tests reset it before a click and read it afterwards.
        /// </summary>
        public static object Viewed;
        public string Caption { get; set; }
        public int ViewModal(object Object) { return 0; }
        public int View(object Object, int ParentWindow, int ViewInFrame) { Viewed = Object ?? "none"; return 1; }
    }

    /// <summary>A view whose class has no [Guid].</summary>
    public class PlainView : IDialog
    {
        /// <summary>
        /// Set by View. Read by the test whose command names this class only through its class ID.
        /// </summary>
        public static bool Viewed;
        public string Caption { get; set; }
        public int ViewModal(object Object) { return 0; }
        public int View(object Object, int ParentWindow, int ViewInFrame) { Viewed = true; return 1; }
    }

    /// <summary>
    /// Only its GUID is used: the constructor maps it to the Open command.
    /// </summary>
    [Guid("5B0C44E1-7F5E-4C55-9E0B-3A8B6C1D2E02")]
    public class TestParty { }

    public class MenuTests
    {
        static readonly string App = "MenuTests" + Guid.NewGuid().ToString("N");
        /// <summary>
        /// New on every test run, so menus left in the database by earlier runs aren't matched.
        /// </summary>
        static Guid ListType = Guid.NewGuid(), ListMenuType = Guid.NewGuid(), MoreType = Guid.NewGuid(), OpenID = Guid.NewGuid();
        static string MenuData;
        static PopUpMenu ListMenu, More;
        static MenuCommandView Open;
        static MenuCommand Other;

        public MenuTests()
        {
            AppRegistry.ApplicationName = App;
            // The fixture is static. The first constructor builds and stores it, and later ones
            // only set the application name and reuse it.
            if (ListMenu != null)
                return;
            MenuData = TestDatabase.Register("MenuData");
            ListMenu = new PopUpMenu() { Name = "List", MenuType = ListMenuType };
            Open = new MenuCommandView() { Name = "Open", CommandID = OpenID, CommandType = 4, TheViewGuid = typeof(TestView).GUID };
            More = new PopUpMenu() { Name = "More", MenuType = MoreType };
            Other = new MenuCommand() { Name = "Other" };
            // Each object is stored first, so it has the IntOID that Add and Map link by.
            foreach (var item in new object[] { ListMenu, Open, More, Other })
                ((ISharePersistObj)item).Update();
            // List holds Open then More, and More holds Other. The seek and menu tests depend on
            // this order.
            ListMenu.Add(Component(Open));
            ListMenu.Add(More);
            More.Add(Component(Other));
            Map(ListType, ListMenu);
            Map(typeof(TestParty).GUID, Open);
        }

        /// <summary>Stores the menu map of a type: its row keeps the menu's IntOID.</summary>
        static void Map(Guid accesorType, object menu)
        {
            var map = new MenuMap() { AccesorType = accesorType };
            // The map has an IntOID only after Update, so its row is stored before it is pointed
            // at the menu.
            map.Update();
            TestDatabase.Scalar(TestDatabase.ConnectionString(MenuData), "UPDATE [menumap] SET [themenu] = @p0 WHERE [intoid] = @p1", ((ISharePersistObj)menu).IntOID, map.IntOID);
        }

        static IComponent Component(object item)
        {
            return (IComponent)item;
        }

        static PopUpMenu Stored(Guid menuType)
        {
            // MenuType is matched in its N form, 32 hex digits without hyphens. Items are counted
            // from 1, so Item(1) is the first match.
            return new PopUpMenuFactory().StrSeek(string.Format("WHERE (MenuType = '{0}')", menuType.ToString("N"))).Item(1) as PopUpMenu;
        }

        static string[] Names(object items)
        {
            return (items as IPsetItemCol).ToList<ISharePersistObj>().Select(item => item.Name).ToArray();
        }

        static int[] Ids(object items)
        {
            return (items as IPsetItemCol).ToList<ISharePersistObj>().Select(item => item.IntOID).ToArray();
        }

        [Fact]
        public void AViewWhoseClassHasNoGuidOpensByItsClassID()
        {
            // ComClass.ID is reached through reflection. It gives PlainView a class ID even though
            // the type has no [Guid].
            var classID = (Guid)typeof(MenuMap).Assembly.GetType("PRESISTENTCOMLib.ComClass").GetMethod("ID").Invoke(null, new object[] { typeof(PlainView) });
            var commandID = Guid.NewGuid();
            new MenuCommandView() { Name = "Plain", CommandID = commandID, TheViewGuid = classID }.Update();
            var stored = new MenuCommandViewFactory().StrSeek(string.Format("WHERE (CommandID = '{0}')", commandID.ToString("N"))).Item(1);
            // The stored command opens PlainView from that ID: View returns 1 and sets Viewed.
            Assert.Equal(1, (stored as MenuCommandView).View(null, 0, 0));
            Assert.True(PlainView.Viewed);
        }

        [Fact]
        public void ClickDoesNothingWithNoAccessAndOpensTheRightsDialogInAccessRightMode()
        {
            TestDatabase.Register("SecurityData");
            var controller = new SECURITYSYSTEMLib.SecuritySystemController();
            var command = new MenuCommandView() { Name = "Locked", CommandID = Guid.NewGuid(), TheViewGuid = typeof(TestView).GUID };
            // ClickMenuCommand is reached through reflection on a new UIACTIVEXLib TrackMenu. The
            // command itself is never stored.
            Action click = () => typeof(UIACTIVEXLib.TrackMenu).GetMethod("ClickMenuCommand").Invoke(new UIACTIVEXLib.TrackMenu(), new object[] { command });
            TestView.Viewed = null;
            bool rightsShown = false;
            // The timer closes any visible rights dialog and records that one appeared, while the
            // click is waiting on it.
            using (var timer = new System.Windows.Forms.Timer() { Interval = 100 })
            {
                timer.Tick += (sender, e) =>
                {
                    var dialog = Application.OpenForms.OfType<SECURITYSYSTEMUILib.AccessRightsDlg>().FirstOrDefault(form => form.Visible);
                    rightsShown |= dialog != null;
                    dialog?.Close();
                };
                timer.Start();
                // -1 turns the access-right mode on for the first click. The finally sets it back
                // to 0 even if the click throws, so later clicks take the normal path.
                controller.InSetAccessRightMode = -1;
                try
                {
                    click();
                }
                finally
                {
                    controller.InSetAccessRightMode = 0;
                }
            }
            Assert.True(rightsShown);
            // No account has logged on: its lock can't be read.
            typeof(SECURITYSYSTEMLib.SecuritySystemController).GetField("LogonAccount", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            click();
            // With no logged-on account, the click opens no view.
            Assert.Null(TestView.Viewed);
            // Even after logging on and setting a lock on the command's ID, the click opens no
            // view.
            controller.Logon("Administrator", "").theSecurityKey.SetLock(command.CommandID, 2);
            click();
            Assert.Null(TestView.Viewed);
        }

        [Fact]
        public void AddMenuCommandViewAddsTheStoredCommandToThePopupOnce()
        {
            var menuType = Guid.NewGuid();
            var commandID = Guid.NewGuid();
            new PopUpMenu() { Name = "Reports", MenuType = menuType }.Update();
            // Both calls use the same command ID. The second renames the stored command and moves
            // it to position 4 instead of adding another.
            RegisterMenu.AddMenuCommandView(menuType, "First", commandID, typeof(TestView).GUID, 3);
            RegisterMenu.AddMenuCommandView(menuType, "Second", commandID, typeof(TestView).GUID, 4);

            var commands = new MenuCommandViewFactory().StrSeek(string.Format("WHERE (CommandID = '{0}')", commandID.ToString("N")));
            Assert.Equal(1, commands.Count());
            // The popup lists the command once, under its latest name.
            Assert.Equal(new[] { "Second" }, Names(Stored(menuType).GetCollection()));
            Assert.Equal(4, (commands.Item(1) as MenuCommandView).MenuPosition);
        }

        [Fact]
        public void SetsSeekAndComponentsKeepTheirChildren()
        {
            // Seeking by More's MenuType finds exactly More. Indexes outside 1..Count give null
            // instead of throwing.
            var items = new PopUpMenuFactory().StrSeek(string.Format("WHERE (MenuType = '{0}')", MoreType.ToString("N")));
            Assert.Equal(new[] { More.IntOID }, Ids(items));
            Assert.Null(items.Item(0));
            Assert.Null(items.Item(2));

            // Children come back in the order they were added.
            Assert.Equal(new[] { "Open", "More" }, Names(Stored(ListMenuType).GetCollection()));
            var menuType = Guid.NewGuid();
            var menu = new PopUpMenu() { Name = "New", MenuType = menuType };
            menu.Update();
            menu.Add(Component(Other));
            menu.Add(Component(Open));
            // Adding Open a second time leaves one entry, so the list is Other, Open.
            menu.Add(Component(Open));
            Assert.Equal(new[] { "Other", "Open" }, Names(Stored(menuType).GetCollection()));
        }

        [Fact]
        public void NamesAreTheTranslatorsTitlesWhereThereAreSome()
        {
            var culture = Thread.CurrentThread.CurrentCulture;
            // The titles are set and read under is-IS, and the thread's culture is restored in
            // finally.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("is-IS");
            try
            {
                // Titles are keyed by the menu's MenuType and by the command's CommandID, both in
                // N form.
                new UserInterfaceTranslator().SetControlTitle(MoreType.ToString("N"), "Meira");
                new UserInterfaceTranslator().SetControlTitle(OpenID.ToString("N"), "Opna");
                var more = Stored(MoreType);
                // The stored More is read again after its title was set, so its Name becomes
                // Meira.
                more.Refresh();
                Assert.Equal(new[] { "Opna", "Meira" }, Names(Stored(ListMenuType).GetCollection()));
                Assert.Equal("Meira", more.Name);
                // List has no title, so it keeps its stored name.
                Assert.Equal("List", Stored(ListMenuType).Name);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void TrackMenuLoadsTheMapsAndSubMenusOnce()
        {
            var trackMenu = new WinFormUserIterface.TrackMenu();
            // GetListMenu finds the menu mapped to a type. An unmapped type gives null.
            var menu = trackMenu.GetListMenu(ListType) as ISharePersistObj;
            Assert.Equal(ListMenu.IntOID, menu.IntOID);
            Assert.Null(trackMenu.GetListMenu(Guid.NewGuid()));
            Assert.Contains((trackMenu.ObjectViewMapCollection as IPsetItemCol).ToList<MenuMap>(), map => map.AccesorType == ListType);
            // Sub-menus come back in their stored order, Open then More.
            Assert.Equal(new[] { Open.IntOID, More.IntOID }, Ids(trackMenu.GetSubMenu(menu)));
            var afterLoad = new MenuCommand() { Name = "After load" };
            afterLoad.Update();
            Other.Add(Component(afterLoad));
            // A child added to Other after the TrackMenu loaded isn't seen. Sub-menus are loaded
            // once, so Other still has none here.
            Assert.Empty(Ids(trackMenu.GetSubMenu(Other)));
            Assert.Equal(new[] { Other.IntOID }, Ids(trackMenu.GetSubMenu(More)));
        }

        [Fact]
        public void PrintMenuIsACommandOrAPopupOfTheListsReports()
        {
            Guid single = Guid.NewGuid(), several = Guid.NewGuid();
            // The translator's application name picks the local data folder that holds
            // SmartListsReports.xml.
            UserInterfaceTranslator.ApplicationName = App;
            var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "arionsoftware", App);
            Directory.CreateDirectory(folder);
            // The first list has one report and the second has two. Report IDs are fresh GUIDs.
            File.WriteAllText(Path.Combine(folder, "SmartListsReports.xml"), string.Format(
                "<Lists><List ID='{0}'><Report ID='{2}' Name='Invoice' ReportName='invoice.rpt'/></List>" +
                "<List ID='{1}'><Report ID='{3}' Name='A' ReportName='a.rpt'/><Report ID='{4}' Name='B' ReportName='b.rpt'/></List></Lists>",
                single, several, Guid.NewGuid(), Guid.NewGuid(), Guid.NewGuid()));
            var trackMenu = new WinFormUserIterface.TrackMenu();

            var command = trackMenu.GetPrintMenu(single) as MenuCommand;
            // A list with a single report gives a plain command of type 7, named after the report.
            Assert.Equal(7, command.CommandType);
            Assert.Equal("Invoice", command.Name);
            Assert.Equal("invoice.rpt", trackMenu.GetPrintMenuReportName(command));
            // A list with several reports gives a popup with one item per report, counted from 1,
            // so Item(2) is B.
            var popup = trackMenu.GetPrintMenu(several) as IComponent;
            Assert.Equal(new[] { "A", "B" }, Names(popup.GetCollection()));
            Assert.Equal("b.rpt", trackMenu.GetPrintMenuReportName(popup.GetCollection().Item(2)));
            // A list with no entry in the file gives null.
            Assert.Null(trackMenu.GetPrintMenu(Guid.NewGuid()));
        }

        [Fact]
        public void ShownMenuClickOpensTheCommandsViewAndEditOpensTheObjectsView()
        {
            TestDatabase.Register("SecurityData");
            new SECURITYSYSTEMLib.SecuritySystemController().Logon("Administrator", "");
            var form = new Form();
            form.Show();
            // The shown menu belongs to this form, and ShownMenu.Close finds it there.
            WinFormUserIterface.TrackMenu.MainForm = form;
            var trackMenu = new WinFormUserIterface.TrackMenu();
            trackMenu.Load(Stored(ListMenuType), new UIACTIVEXLib.TrackMenu());
            string[] shown = null;
            // ShowMenu runs on this thread until its menu closes. So another thread closes it
            // after half a second through BeginInvoke and clicks its first item, Open.
            new Thread(() =>
            {
                Thread.Sleep(500);
                form.BeginInvoke(new Action(() =>
                {
                    var menu = ShownMenu.Close(form);
                    shown = menu.MenuItems.Cast<MenuItem>().Select(item => item.Text).ToArray();
                    menu.MenuItems[0].PerformClick();
                }));
            }) { IsBackground = true }.Start();
            TestView.Viewed = null;
            trackMenu.ShowMenu(20, 20);
            form.Close();
            Assert.Equal(new[] { "Open", "More" }, shown);
            // Open was clicked with no object, so TestView recorded "none".
            Assert.Equal("none", TestView.Viewed);

            var party = new TestParty();
            // MenuCommandEdit finds the view for the party's type through the map from TestParty's
            // GUID to Open, so the party itself reaches TestView.
            Assert.Equal(1, ((IEditCommand)(object)new MenuCommandEdit()).Edit(party));
            Assert.Same(party, TestView.Viewed);
        }
    }
}
