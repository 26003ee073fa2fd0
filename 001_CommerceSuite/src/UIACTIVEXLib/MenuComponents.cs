using System;
using System.Runtime.InteropServices;
using PRESISTENTCOMLib;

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

    [ComVisible(true), Guid("85A03A9C-1B61-11D4-A489-0000E847A92C"), ClassInterface(ClassInterfaceType.None)]
    public class PopUpMenuFactory : IPersistentSet
    {
        public IPsetItemCol GetPsetItemCol() { throw new NotImplementedException(); }
        public IPsetItemCol StrSeek(string pQuery) { throw new NotImplementedException(); }
    }

    public class PopUpMenu : IPopUpMenu, COMPOSITEINTRFLib.IComponent, ISharePersistObj, IPSetObject
    {
        public object MenuType { get; set; }
        public string Name { get; set; }
        public int IntOID { get; set; }
        public IPsetItemCol GetCollection() { throw new NotImplementedException(); }
        public void Add(COMPOSITEINTRFLib.IComponent component) { throw new NotImplementedException(); }
        public void Update() { throw new NotImplementedException(); }
        public void Refresh() { throw new NotImplementedException(); }
    }

    public class MenuCommand : IMenuCommand, COMPOSITEINTRFLib.IComponent, ISharePersistObj, IPSetObject
    {
        public int CommandType { get; set; }
        public int MenuPosition { get; set; }
        public Guid CommandID { get; set; }
        public string Name { get; set; }
        public int IntOID { get; set; }
        public IPsetItemCol GetCollection() { throw new NotImplementedException(); }
        public void Add(COMPOSITEINTRFLib.IComponent component) { throw new NotImplementedException(); }
        public void Update() { throw new NotImplementedException(); }
        public void Refresh() { throw new NotImplementedException(); }
    }

    public class MenuCommandView : MenuCommand, IMenuCommandView
    {
        public Guid TheViewGuid { get; set; }
        public int ResourceID { get; set; }
        public int View(object Object, int ParentWindow, int ViewInFrame) { throw new NotImplementedException(); }
    }

    public class MenuCommandEdit : MenuCommand, IEditCommand
    {
        public int Edit(object EditObj) { throw new NotImplementedException(); }
    }

    public class MenuCommandFactory : PopUpMenuFactory { }
    public class MenuCommandEditFactory : PopUpMenuFactory { }
    public class MenuCommandViewFactory : PopUpMenuFactory { }
    public class MenuCommandNewFactory : PopUpMenuFactory { }
    public class MenuMapFactory : PopUpMenuFactory { }

    public class MenuMap : ISharePersistObj
    {
        public Guid AccesorType { get; set; }
        public object TheMenu { get; set; }
        public string Name { get; set; }
        public int IntOID { get; set; }
        public void Update() { throw new NotImplementedException(); }
        public void Refresh() { throw new NotImplementedException(); }
    }

    /// <summary>The menu click handler: runs the clicked command.</summary>
    public class TrackMenu : IMenuClickIt
    {
        public void ClickMenuCommand(IMenuCommand The_Command) { throw new NotImplementedException(); }
    }
}
