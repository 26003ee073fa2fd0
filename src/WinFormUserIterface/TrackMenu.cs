/*
 * A COM-visible class that builds menus from persistent COM menu objects and serves them to a
 * host. Load must run first: it supplies the menu tree and the click target that ShowMenu uses to
 * mirror the tree into a WinForms context menu over MainForm. GetListMenu fills static caches once
 * per process: the menu map for each list type, every menu object by IntOID, and the
 * parent-to-children lists read from the compoundcomponents table. GetSubMenu and
 * ObjectViewMapCollection read from those caches. GetPrintMenu builds report commands from an XML
 * file for each list and remembers each command's report name for GetPrintMenuReportName.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using COMPOSITEINTRFLib;
using UIACTIVEXLib;
using PRESISTENTCOMLib;
using System.Runtime.InteropServices;
using ORDERSUILib;
using System.Xml.Linq;

namespace WinFormUserIterface
{
    [Guid("7F2AEE6B-D647-45F6-BB7F-71E2641C35AB")]
    [ComSourceInterfaces(typeof(ITrackMenu))]
    [ClassInterface(ClassInterfaceType.None)]
    public class TrackMenu : ITrackMenu
    {
        /// <summary>
        /// Must be set before ShowMenu. It owns the popup and converts screen coordinates to client
        /// coordinates.
        /// </summary>
        public static System.Windows.Forms.Form MainForm;

        COMPOSITEINTRFLib.IComponent MenuData;
        
        /// <summary>
        /// The static dictionaries are shared by all instances. Menu objects are keyed by IntOID,
        /// and a later object with the same ID overwrites an earlier one.
        /// </summary>
        static Dictionary<int, PRESISTENTCOMLib.ISharePersistObj> menuItems = new Dictionary<int, PRESISTENTCOMLib.ISharePersistObj>();
        /// <summary>
        /// Children are listed per parent IntOID in recordset order. Parent IDs are not checked
        /// against menuItems.
        /// </summary>
        static Dictionary<int, List<PRESISTENTCOMLib.ISharePersistObj>> SubMenus = new Dictionary<int, List<PRESISTENTCOMLib.ISharePersistObj>>();
        /// <summary>
        /// Null until the first GetListMenu call. The dictionary is keyed by each map's
        /// AccesorType, and ToDictionary throws if two maps share a key.
        /// </summary>
        static Dictionary<System.Guid, UIACTIVEXLib.MenuMap> ListsMenus;
        /// <summary>
        /// Holds the report name for each print command, keyed by the command object itself.
        /// </summary>
        static Dictionary<Object, string> MenuReportName = new Dictionary<object, string>();

        UIACTIVEXLib.IMenuClickIt UIActiveXTrackMenu;
        
        /// <summary>
        /// The menu maps (the menu of each list type), loaded once with the menus.
        /// </summary>
        public object ObjectViewMapCollection
        {
            get
            {
                // A fresh Guid only triggers the one-time cache load. It cannot match any map, so
                // the lookup result is discarded.
                if (ListsMenus == null)
                    GetListMenu(Guid.NewGuid());
                var maps = new PsetItemColForLoad();
                foreach (var map in ListsMenus.Values)
                    maps.AddItem(map as IPSetObject);
                return maps;
            }
        }

        public TrackMenu()
        { 
        }

        public void ShowMenu(int pointX, int pointY)
        {
            System.Windows.Forms.ContextMenu contextMenu = new System.Windows.Forms.ContextMenu();
            // The COM collections are 1-based, hence Item(i + 1). pointX and pointY are screen
            // coordinates.
            for (int i = 0; i != MenuData.GetCollection().Count(); i++)
            {
                
                    LoadSubMenu(contextMenu, MenuData.GetCollection().Item(i + 1) as COMPOSITEINTRFLib.IComponent);
               
            }
            contextMenu.Show(MainForm, MainForm.PointToClient(new System.Drawing.Point(pointX, pointY)));
        }

        private void LoadSubMenu(System.Windows.Forms.Menu menu, COMPOSITEINTRFLib.IComponent component)
        {
            // A command with CommandType 5 becomes a separator, with no click handler and no
            // children.
            if (component is UIACTIVEXLib.IMenuCommand && (component as UIACTIVEXLib.IMenuCommand).CommandType == 5)
            {
                menu.MenuItems.Add("-");
                return;
            }

          
            System.Windows.Forms.MenuItem new_menuItem = new System.Windows.Forms.MenuItem(component.Name);
            new_menuItem.Click += new EventHandler(menuItem_Click);
            // The Tag holds the COM component so that menuItem_Click can pass it back to the host.
            new_menuItem.Tag = component;

            menu.MenuItems.Add(new_menuItem);

            // In translation mode, every item with children gets an "Edit <name>" entry before its
            // real children. Its Tag is the parent MenuItem rather than a component, which is how
            // menuItem_Click recognises it.
            if (component.GetCollection().Count() > 0 && UserInterfaceTranslator.Translate)
            {
                var menuText = component.Name;
                
                var block = component as UIACTIVEXLib.IPopUpMenu;
                System.Windows.Forms.MenuItem item = new System.Windows.Forms.MenuItem("Edit " + new_menuItem.Text);
                item.Tag = new_menuItem;
                var parentItem = item.Tag as System.Windows.Forms.MenuItem;
                var accessor = parentItem.Tag as UIACTIVEXLib.IPopUpMenu;
                new_menuItem.MenuItems.Add(item);
                item.Click += new EventHandler(menuItem_Click);
            }
            // Recurses to any depth, so each nested component becomes a nested MenuItem under
            // new_menuItem.
            for (int i = 0; i != component.GetCollection().Count(); i++)
            {
               
                    LoadSubMenu(new_menuItem, component.GetCollection().Item(i + 1) as COMPOSITEINTRFLib.IComponent);
                
            }
        }

        private void MenuItem_Select(object sender, EventArgs e)
        {
            
        }
        private void MenuItem_Popup(object sender, EventArgs e)
        {

        }
        
        private void menuItem_Click(object sender, EventArgs e)
        {
            // An "Edit" entry sends the popup's MenuType, stripped of braces and dashes, together
            // with the item text to the translator's editor. Any other item is forwarded to the
            // host.
            if ((sender as System.Windows.Forms.Menu).Tag is System.Windows.Forms.MenuItem)
            {
                var menuItem = (sender as System.Windows.Forms.Menu).Tag as System.Windows.Forms.MenuItem;
                var popupMenu = menuItem.Tag as UIACTIVEXLib.IPopUpMenu;
                string menuType = popupMenu.MenuType.ToString();
                // Example: "{0A1B2C3D-0000-0000-0000-000000000001}" becomes
                // "0A1B2C3D000000000000000000000001".
                var menuTypeID = menuType.Replace("{", "").Replace("}", "").Replace("-", "");
                var userInterfaceTranslator = new UserInterfaceTranslator();
                var edit = userInterfaceTranslator.Edit(menuTypeID, menuItem.Text);
                var menuPersistObj = menuItem.Tag as ISharePersistObj;
                menuPersistObj.Refresh();
                var MenuItemText = menuPersistObj.Name;
                return;
            }
            // This item's Tag is the component stored by LoadSubMenu.
            UIActiveXTrackMenu.ClickMenuCommand((sender as System.Windows.Forms.Menu).Tag as UIACTIVEXLib.IMenuCommand);
        }

        /// <summary>
        /// Call this before ShowMenu. Arguments that lack the expected interface leave the fields
        /// null.
        /// </summary>
        public void Load(object menuData, object uiActiveXTrackMenu)
        {
            MenuData = menuData as COMPOSITEINTRFLib.IComponent;
            UIActiveXTrackMenu = uiActiveXTrackMenu as UIACTIVEXLib.IMenuClickIt;
        }

        /// <summary>
        /// Returns a new collection holding the cached children of the popup. It is empty when the
        /// popup's IntOID has no rows in compoundcomponents.
        /// </summary>
        public object GetSubMenu(object popupMenu)
        {
            if (ListsMenus == null)
                GetListMenu(Guid.NewGuid());
            ISharePersistObj popup = popupMenu as ISharePersistObj;
            PsetItemColForLoad pSet = new PRESISTENTCOMLib.PsetItemColForLoad();
            if (SubMenus.ContainsKey(popup.IntOID))
            {
                foreach (var menuItem in SubMenus[popup.IntOID])
                {
                    pSet.AddItem(menuItem as IPSetObject);
                }
            }

            return pSet;
        }

        /// <summary>
        /// Returns the menu for the list type, or null if there is none. The heavy loading happens
        /// only while ListsMenus is null.
        /// </summary>
        public object GetListMenu(Guid list)
        {
            MenuMap menu;

            if (ListsMenus == null)
            {
                IPersistentSet menuSet = (new UIACTIVEXLib.MenuMapFactory() as PRESISTENTCOMLib.IPersistentSet);
                ListsMenus = menuSet.GetPsetItemCol().ToList<UIACTIVEXLib.MenuMap>().ToDictionary(x => x.AccesorType);
                DBmanipulator db = new DBmanipulator();
                var connection = db.Open("MenuData") as IDGenerator.ConnectionData;
                // If the MenuData connection cannot be opened, only the maps are cached. Because
                // ListsMenus is then non-null, later calls do not try to load the menu objects
                // again.
                if (connection != null)
                {
                    var menuObjects = new List<ISharePersistObj>();
                    var menuCommandFactory = new UIACTIVEXLib.MenuCommandFactory() as IPersistentSet;
                    foreach (var item in menuCommandFactory.GetPsetItemCol().ToList<ISharePersistObj>())
                        menuObjects.Add(item);
                    var menuCommandEditFactory = new UIACTIVEXLib.MenuCommandEditFactory() as IPersistentSet;
                    foreach (var item in menuCommandEditFactory.GetPsetItemCol().ToList<ISharePersistObj>())
                        menuObjects.Add(item);
                    var menuCommandViewFactory = new UIACTIVEXLib.MenuCommandViewFactory() as IPersistentSet;
                    foreach (var item in menuCommandViewFactory.GetPsetItemCol().ToList<ISharePersistObj>())
                        menuObjects.Add(item);
                    var menuCommandNewFactory = new UIACTIVEXLib.MenuCommandNewFactory() as IPersistentSet;
                    foreach (var item in menuCommandNewFactory.GetPsetItemCol().ToList<ISharePersistObj>())
                        menuObjects.Add(item);
                    var popUpMenuFactory = new UIACTIVEXLib.PopUpMenuFactory() as IPersistentSet;
                    foreach (var item in popUpMenuFactory.GetPsetItemCol().ToList<ISharePersistObj>())
                        menuObjects.Add(item);
                    var newCategoryCommandFactory = new ORDERSUILib.NewCategoryCommandFactory() as IPersistentSet;
                    foreach (var item in newCategoryCommandFactory.GetPsetItemCol().ToList<ISharePersistObj>())
                        menuObjects.Add(item);
                    // Objects from all six factories share one IntOID key space.
                    foreach (var menuItem in menuObjects)
                        menuItems[menuItem.IntOID] = menuItem;
                    var uniqueIDGenerator = new IDGenerator.UniqueIDGenerator();
                    uniqueIDGenerator.SetDataBaseConnection(connection.ConnectionString);
                    // Each row links a parent ID to a child ID. Rows whose child is not a known
                    // menu object are skipped. Example: rows (10,21), (10,22) and (10,99), where
                    // 99 is unknown, give SubMenus[10] = [21, 22].
                    var recordset = uniqueIDGenerator.ExecuteReader("SELECT [firstintid],[secondintid] FROM [compoundcomponents]");
                    while (recordset.MoveNext())
                    {
                        int parentID = (int)recordset.GetValue("firstintid");
                        int childID = (int)recordset.GetValue("secondintid");
                        if (menuItems.ContainsKey(childID))

                        {
                            List<ISharePersistObj> children = null;
                            if (!SubMenus.TryGetValue(parentID, out children))
                            {
                                children = new List<ISharePersistObj>();
                                SubMenus[parentID] = children;
                            }
                            children.Add(menuItems[childID]);
                        }
                    }
                    recordset.Close();
                }
            }
            menu = null;
            if (ListsMenus.TryGetValue(list, out menu))
            {
                return menu.TheMenu;
            }
            return null;
        }

       /// <summary>
       /// Print menus are cached per list Guid. A list with no reports is not cached, so its XML
       /// file is read again on every call.
       /// </summary>
       static Dictionary<Guid, object> ListsPrintMenus = new Dictionary<Guid, object>();

        public object GetPrintMenu(Guid listGuid)
        {
            if (ListsPrintMenus.ContainsKey(listGuid))
                return ListsPrintMenus[listGuid];

            // The file SmartListsReports.xml is read from a folder under the local application
            // data folder named after UserInterfaceTranslator.ApplicationName.
            string reportsFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            reportsFolderPath += @"\arionsoftware\" + UserInterfaceTranslator.ApplicationName;
            string reportsXml = reportsFolderPath + @"\SmartListsReports.xml";
            XDocument reportsDoc = XDocument.Load(reportsXml);
            // The list's element is matched by comparing its ID attribute, ignoring case, with the
            // Guid's dashed, brace-free text.
            var specificReport = reportsDoc.Root.Elements().Where(element => element.Attribute("ID").Value.ToLower() == listGuid.ToString().ToLower()).FirstOrDefault();
            if (specificReport != null)
            {
                // One report gives a single command with CommandType 7. Several reports give a
                // popup holding one such command per report. No reports give null.
                if (specificReport.Elements("Report").Count() == 1)
                {
                    var menuCommand = new UIACTIVEXLib.MenuCommand() as UIACTIVEXLib.IMenuCommand;
                    MenuReportName[menuCommand] = specificReport.Element("Report").Attribute("ReportName").Value;
                    menuCommand.CommandType = 7;

                    // The display name is the translator's text for the report ID, falling back to
                    // the Name attribute when that text is blank.
                    var reportDisplayName = new UserInterfaceTranslator().GetControlData(specificReport.Element("Report").Attribute("ID").Value);
                    if (String.IsNullOrWhiteSpace(reportDisplayName))
                        reportDisplayName = specificReport.Element("Report").Attribute("Name").Value;
                    (menuCommand as ISharePersistObj).Name = reportDisplayName;
                    ListsPrintMenus[listGuid] = menuCommand;
                    return menuCommand;
                }
                else if (specificReport.Elements("Report").Count() > 1)//add a sub menu
                {
                    var popUpMenu = new UIACTIVEXLib.PopUpMenu() as UIACTIVEXLib.IPopUpMenu;
                    var subMenuName = new UserInterfaceTranslator().GetControlData("41b7abdc-46d3-4003-8e0a-d7deb80ae3a7");
                    (popUpMenu as ISharePersistObj).Name = subMenuName;
                    foreach (var report in specificReport.Elements("Report"))
                    {
                        var menuCommand = new UIACTIVEXLib.MenuCommand() as UIACTIVEXLib.IMenuCommand;
                        MenuReportName[menuCommand] = report.Attribute("ReportName").Value;
                        menuCommand.CommandType = 7;

                        var reportDisplayName = new UserInterfaceTranslator().GetControlData(report.Attribute("ID").Value);
                        if (String.IsNullOrWhiteSpace(reportDisplayName))
                            reportDisplayName = report.Attribute("Name").Value;
                        (menuCommand as ISharePersistObj).Name = reportDisplayName;
                        (popUpMenu as COMPOSITEINTRFLib.IComponent).Add(menuCommand as COMPOSITEINTRFLib.IComponent);
                    }
                    ListsPrintMenus[listGuid] = popUpMenu;
                    return popUpMenu;
                }


            }
            return null;
        }

        /// <summary>
        /// The lookup uses the same object reference that GetPrintMenu stored. An object it never
        /// returned makes the indexer throw KeyNotFoundException.
        /// </summary>
        public string GetPrintMenuReportName(object _object)
        {
            return MenuReportName[_object];
        }
    }
}
