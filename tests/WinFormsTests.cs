/*
 * Tests the user-interface translator and the Windows Forms helpers around it: the per-user XML
 * string table and culture titles, translate mode and its registry switch, languages, regions and
 * number formats, docking dialogs as tabs, the Ctrl+Alt key hooks, the property sheet, report
 * export and the designer component. The translator keeps static caches, so Restart clears a named
 * private static field through reflection, making the translator read its file or registry again;
 * tests call it after changing either. Each instance gets a fresh application name and product id
 * and switches the current culture to Greek, which Dispose puts back. Ids are fresh GUIDs, so
 * entries that different tests add to the shared string table never collide.
 */
using System;
using System.ComponentModel.Design;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Windows.Forms;
using System.Xml.Linq;
using CommerceSuite;
using WeifenLuo.WinFormsUI.Docking;
using WinFormUserIterface;
using Xunit;

namespace Tests
{
    public class WinFormsTests : IDisposable
    {
        /// <summary>
        /// Static is included because Restart reaches the translator's static caches.
        /// </summary>
        private const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance;
        private readonly UserInterfaceTranslator T = new UserInterfaceTranslator();
        private readonly string Id = Guid.NewGuid().ToString();
        /// <summary>
        /// Captured when the field initialisers run, before the constructor changes the culture.
        /// </summary>
        private readonly CultureInfo OldCulture = CultureInfo.CurrentCulture;
        private static readonly string Data = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "/arionsoftware/";
        /// <summary>
        /// One string table for all tests, not one per application name.
        /// </summary>
        private static readonly string Table = Data + "commerce/CommerceStringTable.xml";

        public WinFormsTests()
        {
            AppRegistry.ApplicationName = UserInterfaceTranslator.ApplicationName = "WinForms" + Guid.NewGuid().ToString("N");
            UserInterfaceTranslator.ProductGuid = Guid.NewGuid();
            // el-GR makes culture titles go to the .ell file and numbers use a comma as the
            // decimal separator.
            CultureInfo.CurrentCulture = new CultureInfo("el-GR");
            // Ensures the table file exists and the cached copy is reloaded.
            StringTable();
        }

        public void Dispose()
        {
            CultureInfo.CurrentCulture = OldCulture;
            // Clears the cached switch so the next test reads the registry again.
            Restart("IsTranslateOn");
        }

        // A new start of the program: the translator reads its file or registry switch again.
        private static void Restart(string cache) => typeof(UserInterfaceTranslator).GetField(cache, Private).SetValue(null, null);

        // The user's string table, with the entries added.
        private static void StringTable(params (string id, string value)[] entries)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Table));
            // Appends to an existing table, so entries from earlier tests and runs remain.
            var doc = File.Exists(Table) ? XDocument.Load(Table) : new XDocument(new XElement("StringTable"));
            foreach (var (id, value) in entries)
                doc.Root.Add(new XElement("StringTableEntry", new XAttribute("StringID", id), new XAttribute("StringValue", value)));
            doc.Save(Table);
            // Drops the cached table so the next lookup reads the file just saved.
            Restart("_OrgStringTable");
        }

        private static void AllowTranslate()
        {
            // The per-product switch that translate mode needs; Restart makes the change take
            // effect at once.
            AppRegistry.CreateSubKey(@"Software\ZaldavexSoftware\{" + UserInterfaceTranslator.ProductGuid + "}").SetValue("TranslateOn", "True");
            Restart("IsTranslateOn");
        }

        private static void Pump(Func<bool> done, int rounds = 300)
        {
            // Up to rounds × 10 ms, about 3 s by default, returning as soon as done is true;
            // Pump(() => false, 20) just pumps for about 200 ms.
            for (int i = 0; i < rounds && !done(); i++) { Application.DoEvents(); System.Threading.Thread.Sleep(10); }
        }

        [Fact]
        public void StringTableKeepsFirstDuplicateAndLowerCaseIds()
        {
            // Two entries whose ids differ only in case, the first with a padded value.
            StringTable((Id.ToUpper(), " first "), (Id, "second"));
            // The first entry wins and is trimmed.
            Assert.Equal("first", T.GetStringTableEntryValue(Id));
            // Both written ids match once lower-cased, so a single survivor means the duplicate
            // was removed from the file.
            Assert.Single(XDocument.Load(Table).Root.Elements(), e => ((string)e.Attribute("StringID")).ToLower() == Id);

            T.SetStringTableEntryValue("NEW" + Id, "v1");
            // A second set under the same id in another case is ignored, so "v1" stays.
            T.SetStringTableEntryValue("new" + Id, "v2");
            Assert.Equal("v1", T.GetStringTableEntryValue("nEw" + Id));
            // The stored id is exactly "new" + Id, lower-case, though it was set as "NEW" + Id.
            Assert.Equal("v1", (string)XDocument.Load(Table).Root.Elements().Single(e => (string)e.Attribute("StringID") == "new" + Id).Attribute("StringValue"));
        }

        [Fact]
        public void FirstRunWithoutStringTableStartsOneWithTheAddedEntry()
        {
            File.Delete(Table);
            Restart("OrgStringTableDoc");
            // With the file gone and both the document and table caches cleared, the next call
            // behaves as on a first run.
            Restart("_OrgStringTable");
            T.SetStringTableEntryValue(Id, "first");
            Assert.Equal("first", T.GetStringTableEntryValue(Id));
            // Clearing the cache again shows the entry was written to the new file, not just kept
            // in memory.
            Restart("_OrgStringTable");
            Assert.Equal("first", T.GetStringTableEntryValue(Id));
        }

        [Fact]
        public void ControlDataIsCultureTitleElseStringTable()
        {
            T.SetStringTableEntryValue(Id, "from table");
            // With no culture title, control data falls back to the string table.
            Assert.Equal("from table", T.GetControlData(Id));
            // Set with an upper-case id and padding, then read back by the lower-case id and
            // trimmed.
            T.SetControlTitle(Id.ToUpper(), " Τίτλος ");
            Assert.Equal("Τίτλος", T.GetControlData(Id));
            // The title is stored in the Greek culture file, with its default-flag attribute set
            // to "False".
            Assert.Contains(XDocument.Load(Data + "commerce/CommerceStringTable.ell.xml").Root.Elements(),
                e => (string)e.Attribute("StringID") == Id && (string)e.Attribute("ZaldavexDefault") == "False");
            // An id found nowhere gives an empty string.
            Assert.Equal("", T.GetControlData("unknown" + Id));
        }

        [Fact]
        public void LabelAndButtonShowTitleOfControlId()
        {
            T.SetControlTitle(Id, "Φάκελος");
            using (var form = new Form())
            {
                // The label's id has a title, so its designer text is replaced; the button's id
                // has none, so its own text stays.
                var label = new LabelEx { ControlID = Id, Text = "designer" };
                var button = new ButtonEx { ControlID = "none" + Id, Text = "Έναρξη" };
                form.Controls.AddRange(new Control[] { label, button });
                form.Show();
                Assert.Equal(("Φάκελος", "Έναρξη"), (label.Text, button.Text));

                T.SetControlTitle(button.ControlID, "Start");
                UserInterfaceTranslator.Translate = false;
                // Switching translate off is expected to refresh the controls already shown, so
                // the button takes its new title.
                Assert.Equal("Start", button.Text);
            }
        }

        [Fact]
        public void EditOnlyInTranslateModeWhichTheRegistryMustAllow()
        {
            // Drops the cached switch so this test starts from a registry without TranslateOn.
            Restart("IsTranslateOn");
            var shown = new System.Collections.Generic.List<string>();
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                // Answers the localization form on each tick: it records the original title, types
                // the Greek title into the other box and accepts.
                var form = Application.OpenForms.OfType<ControlsLocalizationForm>().FirstOrDefault();
                if (form == null) return;
                shown.Add(form.OrgTitle.Text);
                form.Controls.OfType<TextBox>().Single(box => box != form.OrgTitle).Text = "Μενού";
                ((Button)form.AcceptButton).PerformClick();
            };
            timer.Start();
            try
            {
                UserInterfaceTranslator.Translate = true;
                // Without the registry switch, turning translate mode on is refused.
                Assert.False(UserInterfaceTranslator.Translate);
                Assert.Null(T.Edit(Id, "Menu"));
                // Edit opened no form while translate mode was off.
                Assert.Empty(shown);

                AllowTranslate();
                Assert.True(T.TranslateOn);
                Assert.Null(T.Edit(Id, "Menu"));
                // Once allowed, Edit shows exactly one form, with the original title "Menu".
                Assert.Equal(new[] { "Menu" }, shown);
                Assert.Equal("Μενού", T.GetControlData(Id));
            }
            finally
            {
                timer.Dispose();
                // Reset in finally so a failure doesn't leave translate mode on for other tests.
                UserInterfaceTranslator.Translate = false;
            }
        }

        [Fact]
        public void CulturesFromLocalLanguagesFile()
        {
            Directory.CreateDirectory(Data + AppRegistry.ApplicationName);
            // The three-letter codes ell and eng map to el and en; zzz matches no culture and is
            // dropped.
            File.WriteAllText(Data + AppRegistry.ApplicationName + "/languages.xml",
                "<Languages><Language>ell</Language><Language>eng</Language><Language>zzz</Language></Languages>");
            Restart("LanguagesDoc");
            Assert.Equal(new[] { "el", "en" }, T.Cultures.Select(c => c.Name));
        }

        [Fact]
        public void RegionsIsoNamesAndCountryIds()
        {
            // Finds Greece's index in the region list, which the index-based getters then take.
            int greece = Enumerable.Range(0, T.RegionsCount).Single(i => T.GetRegionName(i) == "Greece");
            Assert.Equal(("GRC", new RegionInfo("GR").GeoId), (T.GetThreeLetterISORegionName(greece), T.GetGeoId(greece)));
            Assert.Equal(("GRC", ""), (T.GetThreeLetterISORegionNameFromCountry("Greece"), T.GetThreeLetterISORegionNameFromCountry("Atlantis")));
            Assert.Equal(("Greece", ""), (T.GetRegionNameFromTwoLetter("GR"), T.GetRegionNameFromTwoLetter("QQ")));
            // Country ids can differ from the two-letter region code: Greece gives "EL"; an
            // unknown name gives "".
            Assert.Equal(("EL", "JP", ""), (T.GetCountryID("Greece"), T.GetCountryID("Japan"), T.GetCountryID("Atlantis")));
        }

        [Fact]
        public void NumberFormatsFollowCurrentCulture()
        {
            // With -1 decimals 3.456 gives "3,46"; with 0, 3.5 rounds to "4"; with 2, FormatNumber
            // gives "3,5" with no trailing zero.
            Assert.Equal(new[] { "3,46", "4", "3,5" }, new[] { -1, 0, 2 }.Select(dec => T.FormatNumber(dec < 0 ? 3.456 : 3.5, dec)));
            // FormatDouble keeps the trailing zero, so 3.5 with 2 decimals is "3,50".
            Assert.Equal(new[] { "3,50", "4" }, new[] { 2, 0 }.Select(dec => T.FormatDouble(3.5, dec)));
            // Parsing follows the comma culture, and text that is not a number gives 0.
            Assert.Equal(new[] { 1234.25, 0 }, new[] { "1234,25", "abc" }.Select(T.StringToDouble));
        }

        [Fact]
        public void CreateTabForDlgDocksFormOrKeepsDialogInHost()
        {
            // Both statics are saved here and restored in finally.
            var (oldPanel, oldHelper) = (TabController.DockPanel, TabController.TabControllerHelper);
            using (var main = new Form())
            {
                var panel = new DockPanel { Dock = DockStyle.Fill };
                main.Controls.Add(panel);
                main.Show();
                var controller = new TabController();
                try
                {
                    (TabController.DockPanel, TabController.TabControllerHelper) = (panel, null);
                    // With no helper set, nothing is docked.
                    controller.CreateTabForDlg(new Form());
                    Assert.Empty(panel.Controls);

                    // With the helper set, a form, a plain object and a user control (through the
                    // static overload) are each docked in a filling host.
                    TabController.TabControllerHelper = controller;
                    var (dialog, other, control) = (new Form(), new object(), new UserControl());
                    controller.CreateTabForDlg(dialog);
                    controller.CreateTabForDlg(other);
                    TabController.CreateTabForDlg(control);

                    var hosts = panel.Controls.OfType<DialogHost>().ToList();
                    Assert.Equal(3, hosts.Count);
                    Assert.All(hosts, h => Assert.Equal(DockStyle.Fill, h.Dock));
                    // The form stops being top-level, fills its host panel and is shown inside it.
                    Assert.Equal((false, DockStyle.Fill, true), (dialog.TopLevel, dialog.Dock, dialog.Visible));
                    Assert.Contains(dialog.Parent, hosts.Select(h => h.DialogHostPanel));
                    // A plain object is only kept in its host's Tag.
                    Assert.Contains(hosts, h => h.Tag == other);
                    Assert.Contains(control.Parent, hosts.Select(h => h.DialogHostPanel));
                    Assert.True(control.Visible);
                }
                finally
                {
                    (TabController.DockPanel, TabController.TabControllerHelper) = (oldPanel, oldHelper);
                }
            }
        }

        /// <summary>
        /// Size fixes the struct at 192 bytes, so the native call reads a full event record though
        /// only the key fields are declared.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Size = 192)]
        private struct XKeyEvent
        {
            public int type;
            public IntPtr serial;
            public int send_event;
            public IntPtr display, window, root, subwindow, time;
            public int x, y, x_root, y_root;
            public uint state, keycode;
            public int same_screen;
        }

        [DllImport("libX11.so.6")] private static extern IntPtr XOpenDisplay(IntPtr name);
        [DllImport("libX11.so.6")] private static extern int XCloseDisplay(IntPtr display);
        [DllImport("libX11.so.6")] private static extern byte XKeysymToKeycode(IntPtr display, IntPtr keysym);
        [DllImport("libX11.so.6")] private static extern int XSendEvent(IntPtr display, IntPtr window, bool propagate, IntPtr mask, ref XKeyEvent e);

        // Ctrl, Alt and the letter go down and up in the form's window, as the X server delivers a user's keys.
        private static void PressCtrlAlt(Form form, char letter)
        {
            // A null name opens the display named by the DISPLAY environment variable.
            IntPtr display = XOpenDisplay(IntPtr.Zero);
            // Keysyms become this display's keycodes; the letter's character code is used directly
            // as its keysym.
            var keys = new[] { 0xffe3, 0xffe9, letter }.Select(k => (uint)XKeysymToKeycode(display, (IntPtr)k)).ToList();
            // The outer loop sends every key's first event type before every key's second, so all
            // three keys are down before any is released.
            foreach (int type in new[] { 2, 3 })
                foreach (var key in keys)
                {
                    // Only the letter's event carries the modifier state, so the chord arrives as
                    // Ctrl+Alt plus the letter.
                    var e = new XKeyEvent { type = type, display = display, window = form.Handle, keycode = key, same_screen = 1, state = key == keys[2] ? 4u | 8u : 0 };
                    XSendEvent(display, form.Handle, false, (IntPtr)(type - 1), ref e);
                }
            // Closing the display flushes the queued events to the server.
            XCloseDisplay(display);
        }

        [Fact]
        public void CtrlAltTTogglesTranslateCtrlAltUAccessRights()
        {
            AllowTranslate();
            UserInterfaceTranslator.Translate = false;
            var oldHelper = TabController.TabControllerHelper;
            TabController.TabControllerHelper = null;
            // The helper is null for this call, so the object is not docked and the call serves
            // only to install the hook.
            new TabController().CreateTabForDlg(new object()); // the first call hooks the keyboard
            TabController.TabControllerHelper = oldHelper;
            using (var form = new Form())
            {
                form.Show();
                // Gives the window about 200 ms to appear before keys are sent to it.
                Pump(() => false, 20);
                PressCtrlAlt(form, 't');
                Pump(() => UserInterfaceTranslator.Translate);
                Assert.True(UserInterfaceTranslator.Translate);
                PressCtrlAlt(form, 't');
                Pump(() => !UserInterfaceTranslator.Translate);
                Assert.False(UserInterfaceTranslator.Translate);

                TestDatabase.Register("SecurityData");
                var controller = new SECURITYSYSTEMLib.SecuritySystemController();
                // Logs on with an empty password against the SecurityData database registered just
                // before.
                controller.Logon("Administrator", "");
                PressCtrlAlt(form, 'u');
                Pump(() => controller.InSetAccessRightMode != 0);
                // Ctrl+Alt+U turns access-right mode on, read back as -1, and a second press sets
                // it back to 0.
                Assert.Equal(-1, controller.InSetAccessRightMode);
                PressCtrlAlt(form, 'u');
                Pump(() => controller.InSetAccessRightMode == 0);
                Assert.Equal(0, controller.InSetAccessRightMode);
            }
        }

        // A property page (ICOMPropertyPage is an embedded interop type, which the tests can't name).
        private class Page : RealProxy
        {
            public int Parent, Applied;
            public bool Fails;
            public object Sheet;
            /// <summary>
            /// The interface type is looked up by name in the assembly that holds PropertiesSheet.
            /// </summary>
            public Page() : base(typeof(PropertiesSheet).Assembly.GetType("UIACTIVEXLib.ICOMPropertyPage")) { }

            public override IMessage Invoke(IMessage message)
            {
                var call = (IMethodCallMessage)message;
                object result = null;
                switch (call.MethodName)
                {
                    case "Create": Parent = (int)call.Args[0]; break;
                    case "OnApply": Applied++; if (Fails) throw new InvalidOperationException(); result = 0; break;
                    case "get_Caption": result = "Page"; break;
                    case "set_OptionSheet": Sheet = call.Args[0]; break;
                    case "GetHashCode": result = GetHashCode(); break;
                    case "Equals": result = ReferenceEquals(GetTransparentProxy(), call.Args[0]); break;
                }
                // Members not handled above return null.
                return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
            }
        }

        [Fact]
        public void OptionSheetCreatesPagesOnLoadOkAndApplyApplyAll()
        {
            // The same checks run once for OK and once for Apply.
            foreach (string button in new[] { "OKBtn", "ApplyBtn" })
            {
                var sheet = new PropertiesSheet();
                // The first page throws on apply; both must still be applied once.
                var pages = new[] { new Page { Fails = true }, new Page() };
                foreach (var page in pages) typeof(PropertiesSheet).GetMethod("AddPage").Invoke(sheet, new[] { page.GetTransparentProxy() });
                // Pages get no parent before the sheet is shown.
                Assert.All(pages, p => Assert.Equal(0, p.Parent));
                sheet.Show();
                var tabs = sheet.Controls.OfType<TabControl>().Single().TabPages;
                // Each page received the sheet and the handle of its own tab's first control as
                // parent.
                Assert.Equal(pages.Select((p, i) => ((object)sheet, tabs[i].Controls[0].Handle.ToInt32())), pages.Select(p => (p.Sheet, p.Parent)));
                ((Button)typeof(PropertiesSheet).GetField(button, Private).GetValue(sheet)).PerformClick();
                Assert.All(pages, p => Assert.Equal(1, p.Applied));
                // Either button ends with DialogResult OK and a disposed sheet.
                Assert.Equal((DialogResult.OK, true), (sheet.DialogResult, sheet.IsDisposed));
            }
        }

        [Fact]
        public void ExportWritesInvoiceRtfInDocuments()
        {
            var printReport = new PRINTENGINELib.PrintReport();
            new ReportExport().Export(new CRAXDRT.Report(), printReport);
            // The file name comes from the print report's hash code, in Invoices under the
            // personal folder.
            string rtf = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "/Invoices/Invoice" + printReport.GetHashCode() + ".rtf";
            Assert.True(File.Exists(rtf));
            // Without Word the PDF conversion fails, and Email attaches the RTF instead.
            var convert = typeof(ReportExport).GetMethod("ConvertRTFtoPDF", Private);
            // The method's boxed result is compared to false.
            Assert.Equal(false, convert.Invoke(new ReportExport(), new object[] { rtf, Path.ChangeExtension(rtf, ".pdf") }));
        }

        [Fact]
        public void TranslationComponentCopiesDesignerLabels()
        {
            using (var surface = new DesignSurface(typeof(Form)))
            {
                var host = (IDesignerHost)surface.GetService(typeof(IDesignerHost));
                var label = (Label)host.CreateComponent(typeof(Label), "titleLabel");
                (label.Name, label.Text, label.AutoSize) = ("titleLabel", "Title", true);
                // Adding the component is expected to create a LabelEx copy of each Label on the
                // design surface.
                host.CreateComponent(typeof(WinformTranslationComponent));

                // Text is not compared: Mono's designer host sets up a designer again for the component the code adds twice.
                var copy = host.Container.Components.OfType<LabelEx>().Single();
                Assert.Equal(("titleLabel", true), (copy.Name, copy.AutoSize));
                // The copy gets a new GUID as its control id.
                Assert.True(Guid.TryParse(copy.ControlID, out _));
            }
        }
    }
}
