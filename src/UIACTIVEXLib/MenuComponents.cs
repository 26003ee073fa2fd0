using System;
using System.Linq;
using System.Runtime.InteropServices;
using COMPOSITEINTRFLib;
using PRESISTENTCOMLib;
using WinFormUserIterface;

namespace UIACTIVEXLib
{
    /// <summary>The answers of a dialog's ViewModal.</summary>
    public static class UserResponse
    {
        public const int UR_OK = 1;
        public const int UR_CANCEL = 2;
    }

    /// <summary>The option sheet coclass: a sheet of property pages.</summary>
    [ComImport, Guid("C442CFA6-0928-47A0-A599-8F7462C60EB8"), CoClass(typeof(WinFormUserIterface.PropertiesSheet))]
    public interface OptionSheet : IOptionSheet
    {
    }

    /// <summary>
    /// A menu of the database MenuData; its name is the translator's title for its id (32 hex
    /// digits) where there is one, else the stored name.
    /// </summary>
    public abstract class MenuComponent : PersistentComponent
    {
        protected internal override string DataBaseName { get { return "MenuData"; } }

        protected abstract string TitleID { get; }

        public override string Name
        {
            get
            {
                var title = TitleID == null ? null : new WinFormUserIterface.UserInterfaceTranslator().GetControlData(TitleID);
                return string.IsNullOrEmpty(title) ? base.Name : title;
            }
            set { base.Name = value; }
        }
    }

    [ComVisible(true), Guid("85A03A9C-1B61-11D4-A489-0000E847A92C"), ClassInterface(ClassInterfaceType.None)]
    public class PopUpMenuFactory : PersistentSet<PopUpMenu>
    {
    }

    public class PopUpMenu : MenuComponent, IPopUpMenu
    {
        protected internal override string TableName { get { return "popupmenu"; } }
        protected internal override PersistentColumn[] Columns { get { return new[] { new PersistentColumn("MenuType", "nvarchar", 32) }; } }
        protected override string TitleID { get { return GetString("MenuType"); } }

        /// <summary>The menu's type as 32 hex digits.</summary>
        public object MenuType
        {
            get { return GetString("MenuType"); }
            set { SetValue("MenuType", value == null ? null : new Guid(value.ToString()).ToString("N")); }
        }
    }

    public class MenuCommand : MenuComponent, IMenuCommand
    {
        protected internal override string TableName { get { return "menucommand"; } }
        protected internal override PersistentColumn[] Columns
        {
            get
            {
                return new[] { new PersistentColumn("CommandType", "int"), new PersistentColumn("MenuPosition", "int"),
                    new PersistentColumn("CommandID", "nvarchar", 32) };
            }
        }
        protected override string TitleID { get { return CommandID.ToString("N"); } }

        public int CommandType { get { return GetInt("CommandType"); } set { SetValue("CommandType", value); } }
        public int MenuPosition { get { return GetInt("MenuPosition"); } set { SetValue("MenuPosition", value); } }
        public Guid CommandID { get { return GetGuid("CommandID"); } set { SetValue("CommandID", value); } }
    }

    public class MenuCommandView : MenuCommand, IMenuCommandView
    {
        protected internal override string TableName { get { return "menucommandview"; } }
        protected internal override PersistentColumn[] Columns
        {
            get { return base.Columns.Concat(new[] { new PersistentColumn("TheViewGuid", "nvarchar", 32), new PersistentColumn("ResourceID", "int") }).ToArray(); }
        }

        public Guid TheViewGuid { get { return GetGuid("TheViewGuid"); } set { SetValue("TheViewGuid", value); } }
        public int ResourceID { get { return GetInt("ResourceID"); } set { SetValue("ResourceID", value); } }

        /// <summary>Opens the view: the IDialog of the class whose class id is TheViewGuid.</summary>
        public int View(object Object, int ParentWindow, int ViewInFrame)
        {
            var viewClass = ComClass.Find(TheViewGuid);
            if (viewClass == null)
                throw new COMException("Class not registered", unchecked((int)0x80040154));
            return (Activator.CreateInstance(viewClass) as IDialog).View(Object, ParentWindow, ViewInFrame);
        }
    }

    public class MenuCommandEdit : MenuCommand, IEditCommand
    {
        protected internal override string TableName { get { return "menucommandedit"; } }

        /// <summary>
        /// Opens the edit view of the object: the first view command of the menu that the menu map
        /// of the object's class (AccesorType) gives.
        /// </summary>
        public int Edit(object EditObj)
        {
            var classID = ComClass.ID(EditObj.GetType());
            var map = new MenuMapFactory().GetPsetItemCol().ToList<MenuMap>().FirstOrDefault(item => item.AccesorType == classID);
            var view = map == null ? null : map.TheMenu as MenuCommandView;
            if (view == null && map != null && map.TheMenu is IComponent)
                view = (map.TheMenu as IComponent).GetCollection().ToList<MenuCommandView>().FirstOrDefault();
            if (view == null)
                return UserResponse.UR_CANCEL;
            return view.View(EditObj, 0, 0);
        }
    }

    public class MenuCommandNew : MenuCommand
    {
        protected internal override string TableName { get { return "menucommandnew"; } }
    }

    public class MenuCommandFactory : PersistentSet<MenuCommand> { }
    public class MenuCommandEditFactory : PersistentSet<MenuCommandEdit> { }
    public class MenuCommandViewFactory : PersistentSet<MenuCommandView> { }
    public class MenuCommandNewFactory : PersistentSet<MenuCommandNew> { }
    public class MenuMapFactory : PersistentSet<MenuMap> { }

    /// <summary>The menu of a type of list or object (AccesorType).</summary>
    public class MenuMap : PersistentObject
    {
        protected internal override string DataBaseName { get { return "MenuData"; } }
        protected internal override string TableName { get { return "menumap"; } }
        protected internal override PersistentColumn[] Columns
        {
            get { return new[] { new PersistentColumn("AccesorType", "nvarchar", 32), new PersistentColumn("TheMenu", "int") }; }
        }

        public Guid AccesorType { get { return GetGuid("AccesorType"); } set { SetValue("AccesorType", value); } }

        /// <summary>The stored menu (a component of MenuData) whose IntOID the map keeps.</summary>
        public object TheMenu
        {
            get
            {
                IComponent menu = null;
                if (GetInt("TheMenu") != 0)
                    new PopUpMenu().ReadComponents("WHERE [IntOID] = @id", GetInt("TheMenu")).TryGetValue(GetInt("TheMenu"), out menu);
                return menu;
            }
        }
    }

    /// <summary>
    /// The menu click handler: runs the clicked command as the main window's menu does. In access-right mode
    /// the rights dialog opens for it instead, and a command whose lock for the logged-on account's key is
    /// 2 (no access), or can't be read (no account has logged on), does nothing.
    /// </summary>
    public class TrackMenu : IMenuClickIt
    {
        public void ClickMenuCommand(IMenuCommand The_Command)
        {
            var view = The_Command as MenuCommandView;
            if (view == null)
                return;
            var secController = new SECURITYSYSTEMLib.SecuritySystemController();
            if (secController.InSetAccessRightMode != 0)
            {
                (new SECURITYSYSTEMUILib.AccessRightsDlg() as IDialog).ViewModal(view);
                return;
            }
            try
            {
                var theLock = secController.GetLogonAcount().theSecurityKey.GetLock(view.CommandID);
                if (theLock != null && theLock.AccessType == 2)
                    return;
            }
            catch (Exception)
            {
                return;
            }
            view.View(null, 0, 0);
        }
    }
}
