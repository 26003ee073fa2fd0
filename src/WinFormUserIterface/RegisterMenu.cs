/*
 * Registers a command that opens a view and attaches it to an existing popup menu found by its
 * MenuType GUID.
 */
using System;
using System.Windows.Forms;
using PRESISTENTCOMLib;
using UIACTIVEXLib;
using COMPOSITEINTRFLib;

namespace WinFormUserIterface
{
    public class RegisterMenu
    {
        /// <summary>
        /// The command record is looked up by CommandID and created only if absent, so repeated
        /// calls with the same commandID update one record. The record is saved with Update before
        /// it is added to the menu.
        /// </summary>
        public static void AddMenuCommandView(Guid popupMenuID, string name, Guid commandID, Guid viewClass, int pos)
        {
            // Search for the MenuType GUID
            string psql = string.Format("WHERE(MenuType = '{0}')", popupMenuID.ToString("N"));
            // GUIDs are written into the queries in "N" format, 32 hex digits with no hyphens;
            // Item(1) picks the match that is used.
            IPersistentSet psetMenuType = new UIACTIVEXLib.PopUpMenuFactory() as IPersistentSet;
             IPopUpMenu menu = psetMenuType.StrSeek(psql).Item(1) as IPopUpMenu;

             // Search for the Menu
             psql = string.Format("WHERE (CommandID = '{0}')", commandID.ToString("N"));
             IPersistentSet psetCmd = new UIACTIVEXLib.MenuCommandViewFactory() as IPersistentSet;
             IMenuCommandView item = psetCmd.StrSeek(psql).Item(1) as IMenuCommandView;

             if (item == null)
             {
                 item = new MenuCommandView();
             }
             
             // Add SharePersistObj data
            (item as ISharePersistObj).Name = name;

            // Add MenuCommand data
            (item as IMenuCommand).CommandID = commandID;
            (item as IMenuCommand).CommandType = 4;
            (item as IMenuCommand).MenuPosition = pos;

            // Add MenuCommandview data
            item.ResourceID = 0;
            // The view class GUID is what the command refers to when it runs.
            item.TheViewGuid = viewClass;
            
            (item as ISharePersistObj).Update();
            
            (menu as IComponent).Add(item as IComponent);
        }   
    }
}
