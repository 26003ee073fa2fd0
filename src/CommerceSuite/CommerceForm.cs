/*
 * Hosts the main docking window and drives its start-up, menus, language choice and caller-ID
 * display. The static Initialize runs before the form: it checks the browser and firewall, runs
 * background jobs by priority, and makes sure owner details exist. The constructor applies colors
 * and the saved language, OnLoad wires the caller-ID events and builds the left content menu, and
 * LoadMenus builds the main menu tree from the same persisted menu set. Menu clicks, translate
 * mode and the two timers then act on the ToolStripMenuItem tree, whose Tags hold the menu's COM
 * objects.
 */
using CalveVia;
using COMPOSITEINTRFLib;
using ISDNCOMPONENTPRJLib;
using ORDERSERVERLib;
using PRESISTENTCOMLib;
using SECURITYSYSTEMLib;
using SECURITYSYSTEMUILib;
using SoftwareLock;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using UIACTIVEXLib;
using WeifenLuo.Colors;
using WeifenLuo.WinFormsUI.Docking;
using WebBrowserUpdate;
using WinFormUserIterface;

namespace CommerceSuite
{
    public partial class CommerceForm : Form,ITabController, ISDNCOMPONENTPRJLib.ISDNEvents
    {
        private System.Windows.Forms.Integration.ElementHost ContentMenuElementHost;
        /// <summary>
        /// Index in LanguageSel of the last culture accepted as installed; a rejected selection is
        /// rolled back to this value.
        /// </summary>
        public int CurrentLangSelectionIndex;
        /// <summary>
        /// Connection point container and point used to subscribe this form to ISDNEvents on
        /// callerID; IsdnCookie holds the subscription cookie returned by Advise.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPointContainer icpc;
        private System.Runtime.InteropServices.ComTypes.IConnectionPoint icp;
        private ContentMenu ContentMenu;
        private int IsdnCookie;
        public static bool Initialized = false;
        /// <summary>
        /// Parallel to LanguageSel.Items: the same index gives the combo text and its CultureInfo.
        /// </summary>
        private List<CultureInfo> Cultures = new List<CultureInfo>();
        /// <summary>
        /// Fires once, 1.5 seconds after load, to show the reminder dialog; its Tick handler
        /// disables it.
        /// </summary>
        private System.Windows.Forms.Timer Timer = new System.Windows.Forms.Timer();
        /// <summary>
        /// Ticks every second to blink CallerIDLabel while Caller is set.
        /// </summary>
        private System.Windows.Forms.Timer CallerTimer = new System.Windows.Forms.Timer();
        private SALESAPPREGLib.SalesCallerID callerID = (SALESAPPREGLib.SalesCallerID)Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("A161A611-A34C-4E44-931D-E8869A4FC42A")));

        private IMenuClickIt MenuClickIt = new UIACTIVEXLib.TrackMenu() as UIACTIVEXLib.IMenuClickIt;
        /// <summary>
        /// Static, so it collects the jobs started by the static Initialize, keyed by the activator
        /// object itself.
        /// </summary>
        private static Hashtable Jobs = new Hashtable();
        /// <summary>
        /// Shared between the ISDNEvents sink methods, which write it, and CallerTimer_Tick and
        /// CallerIDLabel_Click, which read it; empty means no active call.
        /// </summary>
        private string Caller = "";

        public CommerceForm()
        {
            InitializeComponent();

            Text = AppRegistry.ApplicationName;
            // These AppColors are copied into the DockPanel skin below, replacing the system
            // colors that InitializeComponent set.
            AppColors.ActiveCaption = Color.FromArgb(24, 154, 211);
            AppColors.ActiveCaptionText = Color.FromArgb(255, 255, 255);
            AppColors.Control = Color.FromArgb(231, 231, 231);
            AppColors.ControlDarkDark = Color.FromArgb(251, 112, 89);
            AppColors.ControlLight = Color.FromArgb(231, 231, 231);
            AppColors.ControlLightLight = Color.FromArgb(255, 255, 255);
            AppColors.ControlText = Color.FromArgb(0, 0, 0);
            AppColors.GradientActiveCaption = Color.FromArgb(24, 154, 211);
            AppColors.GradientInactiveCaption = Color.FromArgb(24, 154, 211);

            DockPanel.Skin.AutoHideStripSkin.DockStripGradient.EndColor = AppColors.ControlLight;
            DockPanel.Skin.AutoHideStripSkin.DockStripGradient.StartColor = AppColors.ControlLight;
            this.DockPanel.Skin.AutoHideStripSkin.TabGradient.EndColor = AppColors.Control;
            this.DockPanel.Skin.AutoHideStripSkin.TabGradient.StartColor = AppColors.Control;
            this.DockPanel.Skin.AutoHideStripSkin.TabGradient.TextColor = AppColors.ControlDarkDark;
            this.DockPanel.Skin.DockPaneStripSkin.DocumentGradient.ActiveTabGradient.EndColor = AppColors.ControlLightLight;
            this.DockPanel.Skin.DockPaneStripSkin.DocumentGradient.ActiveTabGradient.StartColor = AppColors.ControlLightLight;
            this.DockPanel.Skin.DockPaneStripSkin.DocumentGradient.ActiveTabGradient.TextColor = AppColors.ControlText;
            this.DockPanel.Skin.DockPaneStripSkin.ToolWindowGradient.ActiveCaptionGradient.EndColor = AppColors.ActiveCaption;
            this.DockPanel.Skin.DockPaneStripSkin.ToolWindowGradient.ActiveCaptionGradient.StartColor = AppColors.GradientActiveCaption;
            this.DockPanel.Skin.DockPaneStripSkin.ToolWindowGradient.ActiveCaptionGradient.TextColor = AppColors.ActiveCaptionText;
            this.DockPanel.Skin.DockPaneStripSkin.ToolWindowGradient.InactiveCaptionGradient.EndColor = AppColors.GradientInactiveCaption;
            this.DockPanel.Skin.DockPaneStripSkin.ToolWindowGradient.InactiveCaptionGradient.StartColor = AppColors.GradientInactiveCaption;
            this.DockPanel.Skin.DockPaneStripSkin.ToolWindowGradient.InactiveCaptionGradient.TextColor = AppColors.ActiveCaptionText;
            this.DockPanel.Skin.DockPaneStripSkin.ToolWindowGradient.DockStripGradient.EndColor = AppColors.ControlLight;
            this.DockPanel.Skin.DockPaneStripSkin.ToolWindowGradient.DockStripGradient.StartColor = AppColors.ControlLight;
            this.DockPanel.Skin.DockPaneStripSkin.ToolWindowGradient.InactiveTabGradient.EndColor = Color.Transparent;
            this.DockPanel.Skin.DockPaneStripSkin.ToolWindowGradient.InactiveTabGradient.StartColor = Color.Transparent;
            this.DockPanel.Skin.DockPaneStripSkin.ToolWindowGradient.InactiveTabGradient.TextColor = AppColors.ControlDarkDark;
            // The active tab of tool windows gets a fixed color that AppColors does not cover.
            this.DockPanel.Skin.DockPaneStripSkin.ToolWindowGradient.ActiveTabGradient.EndColor = Color.SeaGreen;
            this.DockPanel.Skin.DockPaneStripSkin.ToolWindowGradient.ActiveTabGradient.StartColor = Color.SeaGreen;
            MainMenu.BackColor = Color.FromArgb(231, 231, 231);
            panel1.BackColor = Color.FromArgb(231, 231, 231);

            ContentMenuElementHost = new ElementHost();
            BackColor = AppColors.Control;
            LanguageSel.BackColor = Color.FromArgb(231, 231, 231);

            // Default language: the first translator culture whose three-letter language matches
            // an installed input language; it stays unselected (-1) if none matches.
            int defaultCulture = -1;
            int index = 0;
            foreach (CultureInfo cultureInfo in (new UserInterfaceTranslator()).Cultures)
            {
                LanguageSel.Items.Add(cultureInfo.Name);
                Cultures.Add(cultureInfo);
                if (IsCultureInstalled(cultureInfo) && defaultCulture == -1)
                {
                    defaultCulture = index;
                }
                index++;
            }
            if (defaultCulture != -1)
            {
                LanguageSel.SelectedIndex = defaultCulture;
            }
            CurrentLangSelectionIndex = LanguageSel.SelectedIndex;
            // A language saved by OnClosed overrides the default; it is matched by three-letter
            // ISO name, so "eng" selects the first item whose culture name maps to it.
            AppRegistryKey theKey = AppRegistry.OpenSubKey("Software\\ZaldavexSoftware\\{" + UserInterfaceTranslator.ProductGuid.ToString() + "}");
            if (theKey != null)
            {
                string isoName = theKey.GetValue("Language") as string;
                if (!string.IsNullOrWhiteSpace(isoName))
                {
                    int itemInfoIndex = 0;
                    foreach (Object itemInfo in LanguageSel.Items)
                    {
                        if (new CultureInfo(itemInfo as string).ThreeLetterISOLanguageName == isoName)
                        {
                            LanguageSel.SelectedIndex = itemInfoIndex;
                            break;
                        }
                        itemInfoIndex++;
                    }
                }
            }
            // The report folder is pushed to the print engine only when the product key exists;
            // otherwise the engine keeps its own setting.
            PRINTENGINELib.PrintManipulator PrinterManipulator =
                    Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("6E5AEE14-860C-4DF2-B2EF-0984C5BDDFAE"))) as PRINTENGINELib.PrintManipulator;
            if (theKey != null)
            {
                PrinterManipulator.ReportFolder = theKey.GetValue("ReportFolder") as string;
            }

            LanguageSel.SelectedValueChanged += LanguageSel_SelectedValueChanged;
            DockPanel.BackColor = AppColors.Control;
        }

        /// <summary>
        /// Builds the main menu bar from the first menu set whose MenuType matches the fixed key;
        /// each top-level child becomes a ToolStripMenuItem and Load fills its submenus
        /// recursively.
        /// </summary>
        public void LoadMenus()
        {
            UIACTIVEXLib.PopUpMenuFactory menuFactory = Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("85A03A9C-1B61-11D4-A489-0000E847A92C"))) as UIACTIVEXLib.PopUpMenuFactory;
            PRESISTENTCOMLib.IPersistentSet theSet = menuFactory as IPersistentSet;
            // StrSeek takes a query fragment; Item(1) is the first match because these collections
            // are indexed from 1.
            IPsetItemCol NPSetCol = theSet.StrSeek(string.Format("WHERE (MenuType = '{0}')", "2F47097A7E224A648F08C1834E6821BD"));
            COMPOSITEINTRFLib.IComponent theStartMenu = NPSetCol.Item(1) as COMPOSITEINTRFLib.IComponent;
            var children = theStartMenu.GetCollection().ToList<COMPOSITEINTRFLib.IComponent>();
            foreach (COMPOSITEINTRFLib.IComponent menuData in children)
            {
                ToolStripMenuItem tool = new ToolStripMenuItem(menuData.Name.Trim());
                this.MainMenu.Items.Add(tool);
                // Tag keeps the COM menu object so Refresh can reread its translated name and the
                // click handler can find the command.
                tool.Tag = menuData;
                Load(menuData, tool);
            }
            // Translate-mode toggles later re-run Refresh over the whole tree.
            UserInterfaceTranslator.TranslateModeTongle += UserInterfaceTranslator_TranslateModeTongle;
        }

        /// <summary>
        /// Applies a newly picked language only when a matching input language is installed;
        /// otherwise warns and restores the previous index.
        /// </summary>
        private void LanguageSel_SelectedValueChanged(object sender, EventArgs e)
        {
            // SelectedIndex is -1 while nothing is selected, which would be an invalid index into
            // Cultures.
            if (LanguageSel.SelectedIndex == -1)
            {
                return;
            }
            CultureInfo theSetCultureInfo = Cultures[LanguageSel.SelectedIndex];
            if (IsCultureInstalled(theSetCultureInfo))
            {
                CurrentLangSelectionIndex = LanguageSel.SelectedIndex;
                // The thread culture is built from the combo text, then every menu item is
                // refreshed so its name is reread in that culture.
                Thread.CurrentThread.CurrentCulture = new CultureInfo(LanguageSel.Text);
                foreach (ToolStripMenuItem toolStrip in MainMenu.Items)
                {
                    Refresh(toolStrip);
                }
            }
            else
            {
                MessageBox.Show((new UserInterfaceTranslator()).GetControlData("F5B60052-5DEF-45AF-98F9-9CD6693226D7"), "Zaldavex Software :" + Cultures[LanguageSel.SelectedIndex].ThreeLetterISOLanguageName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                // Setting the index back raises this handler again with an installed culture, so
                // the menus are refreshed for the restored language.
                LanguageSel.SelectedIndex = CurrentLangSelectionIndex;
            }
        }
        /// <summary>
        /// Matches by three-letter ISO language name only, so for example en-US and en-GB both
        /// match any installed English input language.
        /// </summary>
        public bool IsCultureInstalled(CultureInfo cultureInfo)
        {
            foreach (object installedLanguage in InputLanguage.InstalledInputLanguages)
            {
                if (((InputLanguage)installedLanguage).Culture.ThreeLetterISOLanguageName == cultureInfo.ThreeLetterISOLanguageName)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Saves the current language as its three-letter name, creating the product key if it is
        /// missing, then ends the application.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            AppRegistryKey theKey = AppRegistry.OpenSubKey("Software\\ZaldavexSoftware\\{" + UserInterfaceTranslator.ProductGuid.ToString() + "}");
            if (theKey == null)
            {
                theKey = AppRegistry.CreateSubKey("Software\\ZaldavexSoftware\\{" + UserInterfaceTranslator.ProductGuid.ToString() + "}");
            }
            if (theKey != null)
            {
                theKey.SetValue("Language", new CultureInfo(LanguageSel.Text).ThreeLetterISOLanguageName);
            }
            base.OnClosed(e);
            // Exit is called so closing the main form shuts down the whole process, including
            // other open windows.
            Application.Exit();
        }

        /// <summary>
        /// Sets up caller-ID events, the docked content menu and the one-shot reminder timer;
        /// failures in the caller-ID part are ignored, failures in the menu part are shown in a
        /// message box.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            try
            {
                icpc = callerID as System.Runtime.InteropServices.ComTypes.IConnectionPointContainer;
                // Start runs before the connection lookup; Advise registers this form as the
                // ISDNEvents sink, so IncomingCall and EndCall below are called by the component.
                callerID.Start();
                Guid isdnEventsGuid = typeof(ISDNCOMPONENTPRJLib.ISDNEvents).GUID;
                icpc.FindConnectionPoint(ref isdnEventsGuid, out icp);
                icp.Advise(this, out IsdnCookie);
                CallerTimer.Interval = 1000;
                CallerTimer.Start();
                CallerTimer.Tick += CallerTimer_Tick;
            }
            catch (Exception ex)
            {
            }

            try
            {
                // Static hooks give other modules the main form, the dock panel and this form as
                // tab controller.
                WinFormUserIterface.TrackMenu.MainForm = this;
                TabController.DockPanel = DockPanel;
                TabController.TabControllerHelper = this;

                DialogHost dialogHost = new DialogHost() { Text = "Zaldavex Software" };
                ContentMenuElementHost.Dock = DockStyle.Fill;
                dialogHost.DialogHostPanel.Controls.Add(ContentMenuElementHost);
                dialogHost.DialogHostPanel.SizeChanged += DialogHostPanel_SizeChanged;
                // The WPF ContentMenu is hosted in an ElementHost inside a dialog host docked on
                // the left of the DockPanel.
                dialogHost.Show(DockPanel, DockState.DockLeft);
                ContentMenu = new ContentMenu();
                ContentMenuElementHost.Child = ContentMenu;


                UIACTIVEXLib.PopUpMenuFactory menuFactory = Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("85A03A9C-1B61-11D4-A489-0000E847A92C"))) as UIACTIVEXLib.PopUpMenuFactory;
                PRESISTENTCOMLib.IPersistentSet theSet = menuFactory as IPersistentSet;
                IPsetItemCol NPSetCol = theSet.StrSeek(string.Format("WHERE (MenuType = '{0}')", "2F47097A7E224A648F08C1834E6821BD"));
                COMPOSITEINTRFLib.IComponent theStartMenu = NPSetCol.Item(1) as COMPOSITEINTRFLib.IComponent;

                ContentMenu.ContentColor = System.Windows.Media.Color.FromArgb(AppColors.ControlLight.A, AppColors.ControlLight.R, AppColors.ControlLight.G, AppColors.ControlLight.B);
                // Each top-level menu of the same start menu becomes one content tab with the
                // current ControlLight color and its IPopUpMenu.
                ContentMenu.Tabs = theStartMenu.GetCollection().ToList<ISharePersistObj>().Select(menuItem => new ContentTab(menuItem.Name, this.ContentMenu.ContentColor, menuItem as IPopUpMenu)).ToList();
            }
            catch (Exception ex1)
            {
                MessageBox.Show(ex1.Message);
            }
            Timer.Interval = 1500;
            Timer.Enabled = true;
            Timer.Start();
            Timer.Tick += Timer_Tick;
        }

        /// <summary>
        /// Runs once: it disables its timer first, then shows the dialog only when the first
        /// SalesGenInfo record has ShowRemainder equal to 1.
        /// </summary>
        private void Timer_Tick(object sender, EventArgs e)
        {
            Timer.Enabled = false;
            SALESAPPREGLib.SalesGenInfo salesGenInfo = (Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("7567E218-0808-42F7-88DA-1A92CAB7F126"))) as PRESISTENTCOMLib.IPersistentSet).GetPsetItemCol().Item(1) as SALESAPPREGLib.SalesGenInfo;
            if (salesGenInfo != null && salesGenInfo.ShowRemainder == 1)
            {
                IDialog dialog = (Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("CB7221E4-F0C3-444A-9145-129C02864530"))) as IDialog);
                {
                    dialog.View(null, 0, 0);
                }
            }
        }

        /// <summary>
        /// Raised on translate-mode changes; refreshing every top-level item adds or removes the
        /// Edit entries and rereads the names.
        /// </summary>
        void UserInterfaceTranslator_TranslateModeTongle()
        {
            foreach (ToolStripMenuItem toolStrip in MainMenu.Items)
            {
                Refresh(toolStrip);
            }
        }

        /// <summary>
        /// Keeps the WPF control the same size as its ElementHost, which fills the dialog host
        /// panel.
        /// </summary>
        private void DialogHostPanel_SizeChanged(object sender, EventArgs e)
        {
            if (ContentMenu != null)
            {
                ContentMenu.Width = ContentMenuElementHost.Width;
                ContentMenu.Height = ContentMenuElementHost.Height;
            }
        }

        /// <summary>
        /// Recursively syncs one menu item with translate mode and with the current name of its COM
        /// object.
        /// </summary>
        public void Refresh(ToolStripMenuItem toolStripMenu)
        {
            if (toolStripMenu == null)
            {
                return;
            }
            if (UserInterfaceTranslator.Translate)
            {
                // An Edit entry is recognised by a Tag that is a ToolStripMenuItem; checking the
                // first item keeps repeated refreshes from inserting a second Edit entry.
                if (toolStripMenu.DropDownItems.Count > 0 && !(toolStripMenu.DropDownItems[0].Tag is ToolStripMenuItem))
                {
                    // The Edit entry's Tag points back to its parent item, which is how the click
                    // handler finds the menu being translated.
                    ToolStripMenuItem editMenu = new ToolStripMenuItem("Edit " + toolStripMenu.Text)
                    {
                        Tag = toolStripMenu
                    };
                    toolStripMenu.DropDownItems.Insert(0, editMenu);
                    editMenu.Click += toolStripMenuItem_Click;
                }
            }
            else
            {
                if (toolStripMenu.DropDownItems.Count > 0 && toolStripMenu.DropDownItems[0].Tag is ToolStripMenuItem)
                {
                    // The handler is detached before removal so the removed item keeps no
                    // reference to this form.
                    toolStripMenu.DropDownItems[0].Click -= toolStripMenuItem_Click;
                    toolStripMenu.DropDownItems.RemoveAt(0);
                }
            }

            // ISharePersistObj is tried before IComponent; items whose Tag is neither, such as an
            // Edit entry, keep their text.
            ISharePersistObj dbSharePersistObj = toolStripMenu.Tag as ISharePersistObj;
            if (dbSharePersistObj != null)
            {
                toolStripMenu.Text = dbSharePersistObj.Name;
            }
            else
            {
                IComponent dbStructComponent = toolStripMenu.Tag as IComponent;
                if (dbStructComponent != null)
                {
                    toolStripMenu.Text = dbStructComponent.Name;
                }
            }
            // This loop also visits a newly inserted Edit entry, which has no children and so ends
            // the recursion there.
            foreach (ToolStripMenuItem subToolStripMenu in toolStripMenu.DropDownItems)
            {
                Refresh(subToolStripMenu);
            }
        }

        /// <summary>
        /// Builds the submenu tree below toolStripMenuItem from menuData's child collection; items
        /// with no children are leaves and get the click handler.
        /// </summary>
        public void Load(COMPOSITEINTRFLib.IComponent menuData, ToolStripMenuItem toolStripMenuItem)
        {
            IPsetItemCol menuItemCol = menuData.GetCollection();
            if (menuItemCol.Count() == 0)
            {
                toolStripMenuItem.Click += toolStripMenuItem_Click;
            }

            for (int i = 0; i < menuItemCol.Count(); i++)
            {
                // Collection items are indexed from 1, so index i maps to Item(i + 1); with 3
                // children the loop reads Item(1) to Item(3).
                COMPOSITEINTRFLib.IComponent subMenu = menuItemCol.Item(i + 1) as COMPOSITEINTRFLib.IComponent;
                ToolStripMenuItem subTool = new ToolStripMenuItem(subMenu.Name.Trim());
                toolStripMenuItem.DropDownItems.Add(subTool);
                subTool.Tag = subMenu;
                Load(subMenu, subTool);
            }
        }
        /// <summary>
        /// Handles both leaf commands (Tag is MenuCommandView) and Edit entries (Tag is the parent
        /// ToolStripMenuItem); anything else is ignored.
        /// </summary>
        private void toolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                if ((sender as ToolStripMenuItem).Tag is MenuCommandView || (sender as ToolStripMenuItem).Tag is ToolStripMenuItem)
                {
                    IDialog accessRightsDialog =
                        Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("D172A960-BA5B-4AE7-BD95-EAE7458E8F5F")))
                            as IDialog;

                    SecuritySystemController secController = (SecuritySystemController)Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("3E13BBB2-9FAD-4CCC-98FF-462AD136E256")));
                    // In access-right setting mode a click opens the access rights dialog for the
                    // item instead of running or translating it.
                    if (secController.InSetAccessRightMode != 0)
                    {
                        accessRightsDialog.ViewModal((sender as ToolStripMenuItem).Tag);
                        return;
                    }

                    UserInterfaceTranslator userInterfaceTranslator = new UserInterfaceTranslator();
                    if ((sender as ToolStripMenuItem).Tag is ToolStripMenuItem)
                    {
                        ToolStripMenuItem menuItem = (sender as ToolStripMenuItem).Tag as ToolStripMenuItem;
                        // The menu type is turned into a bare id by removing braces and hyphens
                        // before it is passed to the translator.
                        string id = ((menuItem.Tag as IPopUpMenu).MenuType).ToString().Replace("{", "").Replace("}", "").Replace("-", "");
                        userInterfaceTranslator.Edit(id, (menuItem.Tag as IComponent).Name);
                        // When translation is on, the name is reread after editing and both the
                        // menu and its Edit entry text are updated.
                        if (userInterfaceTranslator.TranslateOn)
                        {
                            (menuItem.Tag as ISharePersistObj).Refresh();
                            menuItem.Text = (menuItem.Tag as ISharePersistObj).Name;
                            (sender as ToolStripMenuItem).Text = "Edit " + menuItem.Text;
                            return;
                        }
                    }
                    else
                    {
                        // Commands are identified for translation by their CommandID with braces
                        // and hyphens removed.
                        string id = ((sender as ToolStripMenuItem).Tag as IMenuCommand).CommandID.ToString().Replace("{", "").Replace("}", "").Replace("-", "");
                        userInterfaceTranslator.Edit(id, ((sender as ToolStripMenuItem).Tag as IComponent).Name);
                        if (userInterfaceTranslator.TranslateOn)
                        {
                            ((sender as ToolStripMenuItem).Tag as ISharePersistObj).Refresh();
                            (sender as ToolStripMenuItem).Text = ((sender as ToolStripMenuItem).Tag as ISharePersistObj).Name;
                            return;
                        }
                        else
                        {
                            try
                            {
                                // Looks up the logged-on account's lock for this command;
                                // AccessType 2 blocks the command, and a failed lookup also blocks
                                // it.
                                SecurityLock theLock = secController.GetLogonAcount().theSecurityKey.GetLock(((sender as ToolStripMenuItem).Tag as IMenuCommand).CommandID);
                                if (theLock != null)
                                {
                                    if (theLock.AccessType == 2)
                                    {
                                        return;
                                    }
                                }
                            }
                            catch (Exception)
                            {
                                return;
                            }
                        }
                    }
                    ((sender as ToolStripMenuItem).Tag as MenuCommandView).View(null, 0, 0);
                }
            }
            catch (Exception ex)
            {
                // Any failure while opening a dialog or command is shown to the user instead of
                // propagating.
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Satisfies ITabController with an empty body, so dialogs passed here get no tab.
        /// </summary>
        public void CreateTabForDlg(object dialog)
        {
        }
        /// <summary>
        /// Runs once per process; the finally block sets Initialized on every exit path, so later
        /// calls return true at once whatever the first call returned.
        /// </summary>
        public static bool Initialize()
        {
            if (Initialized)
            {
                return true;
            }

            try
            {
                // Shows a translated notice when the installed browser version is below 11, then
                // calls FixBrowserVersion regardless.
                if ((WebBrowserHelper.GetBrowserVersion() < 11))
                {
                    MessageBox.Show((new UserInterfaceTranslator()).GetControlData("BDCDAAE8-E26D-4444-8744-9E36A6FD1BB9"));
                }
                WebBrowserHelper.FixBrowserVersion();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Catch on FixBrowserVersion");
            }
            try
            {
                try
                {
                    // A false result from the firewall check stops start-up; an exception from it
                    // is ignored and start-up continues.
                    if (!DataLock.EnsureFirewallException())
                    {
                        return false;
                    }
                }
                catch (Exception)
                {
                }
                PRESISTENTCOMLib.IPersistentSet theSet = (Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("7FE1B2A6-E889-4ECE-BA6E-6A0CAB785731"))) as JOBSLib.IJobActivatorFactory) as PRESISTENTCOMLib.IPersistentSet;
                IPsetItemCol theCol = null;
                try
                {
                    theCol = theSet.GetPsetItemCol();
                }
                catch (Exception connectionError)
                {
                    // Only this specific COMException code opens the backup and restore dialog and
                    // retries the read once; a second failure shows the license view and aborts.
                    if ((connectionError is System.Runtime.InteropServices.COMException) && (connectionError as System.Runtime.InteropServices.COMException).ErrorCode == -2146232060)
                    {
                        //The Connection to the database could not be established.
                        BackupRestoreFrom dlg = new BackupRestoreFrom();
                        dlg.ShowDialog();
                        try
                        {
                            theCol = theSet.GetPsetItemCol();
                        }
                        catch (Exception ex)
                        {
                            new AppLicense().View(null, 0, 0);
                            return false;
                        }
                    }
                }
                // Jobs run in ascending priority from 1 to 9, scanning the whole collection once
                // per priority; a job with priority 0 or 10 or above never runs.
                for (int priority = 1; priority < 10; priority++)
                {
                    for (int i = 0; i != theCol.Count(); i++)
                    {
                        JOBSLib.IJobActivator jobActivator = theCol.Item(i + 1) as JOBSLib.IJobActivator;
                        if (jobActivator.Priority == priority)
                        {
                            try
                            {
                                (jobActivator as JOBSLib.IJob).Run();
                                // A job is stored in Jobs only after Run returns without throwing.
                                Jobs.Add(jobActivator, jobActivator);
                            }
                            catch (Exception e)
                            {
                            }
                        }

                    }
                }
                // Owner details: with no SalesGenInfo record, a new one is created and the owner
                // dialog must be completed, and cancelling aborts start-up.
                SALESAPPREGLib.SalesGenInfo GenInfo = (Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("7567E218-0808-42F7-88DA-1A92CAB7F126"))) as PRESISTENTCOMLib.IPersistentSet).GetPsetItemCol().Item(1) as SALESAPPREGLib.SalesGenInfo;
                if (GenInfo == null)
                {
                    GenInfo = (Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("C45AC5E8-A9BA-4F71-BFC9-DFA222CE8780"))) as SALESAPPREGLib.SalesGenInfo);
                    IDialog ownerDetailsDialog = (Activator.CreateInstance(Type.GetTypeFromProgID("OrdersUI.ownerd")) as IDialog);

                    if (ownerDetailsDialog.ViewModal(GenInfo) == UserResponse.UR_CANCEL)
                    {
                        return false;
                    }
                }
                else
                {

                    // A stored region name is copied to the current-user key, which is created
                    // when missing.
                    if (!string.IsNullOrWhiteSpace(GenInfo.ThreeLetterISORegionName))
                    {
                        AppRegistryKey currentUserKey = AppRegistry.OpenSubKey("HKEY_CURRENT_USER\\Software\\\\ZaldavexSoftware");
                        if (currentUserKey == null)
                        {
                            currentUserKey = AppRegistry.CreateSubKey("HKEY_CURRENT_USER\\Software\\\\ZaldavexSoftware");
                        }
                        currentUserKey.SetValue("ThreeLetterISORegionName", GenInfo.ThreeLetterISORegionName);
                    }

                    // An existing record with a blank Title also forces the owner dialog, with the
                    // same cancel rule.
                    if(string.IsNullOrWhiteSpace(GenInfo.Title))
                    {
                        IDialog ownerDetailsDialog = (Activator.CreateInstance(Type.GetTypeFromProgID("OrdersUI.ownerd")) as IDialog);
                        if (ownerDetailsDialog.ViewModal(GenInfo) == UserResponse.UR_CANCEL)
                        {
                            return false;
                        }
                    }

                }
                return true;
            }
            finally
            {
                Initialized = true;
            }
        }

        /// <summary>
        /// Blinks the caller: each second the label switches between Caller and empty; with Caller
        /// empty both branches leave the label empty.
        /// </summary>
        private void CallerTimer_Tick(object sender, EventArgs e)
        {
            if (CallerIDLabel.Text == Caller)
            {
                CallerIDLabel.Text = "";
            }
            else
            {
                CallerIDLabel.Text = Caller;
            }
        }

        /// <summary>
        /// ISDNEvents sink: ending a call clears Caller, so the next tick blanks the label and it
        /// stays blank.
        /// </summary>
        public void EndCall(int ControlerID, string caller, int TypeID, string Type, string CalledNumber)
        {
            Caller = "";
        }

        /// <summary>
        /// ISDNEvents sink: stores the caller so the blink timer shows it and a label click can
        /// open the matching associate.
        /// </summary>
        public void IncomingCall(int ControlerID, string caller, int TypeID, string Type, string CalledNumber)
        {
            Caller = caller;
        }

        /// <summary>
        /// During a call, opens the edit command for the first associate that callerID reports;
        /// exceptions here are ignored.
        /// </summary>
        private void CallerIDLabel_Click(object sender, EventArgs e)
        {
            if (!string.IsNullOrWhiteSpace(Caller))
            {
                try
                {
                    if (callerID.pAssociates != null)
                    {
                        IFinanceParty foundParty = callerID.pAssociates.GetFirst();
                        if (foundParty != null)
                        {
                            (new UIACTIVEXLib.MenuCommandEdit() as UIACTIVEXLib.IEditCommand).Edit(foundParty);

                        }
                    }

                }
                catch (Exception ex)
                {
                }
            }
        }
    }
}
