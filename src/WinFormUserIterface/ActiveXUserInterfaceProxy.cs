/*
 * Declares managed interfaces for clipboard, report, picture, tab, menu, translation and
 * object-creation services, plus P/Invoke entry points for loading native libraries, procedures
 * and icons. Every interface but IMenuCommadImage carries a fixed Guid, so COM sees a stable
 * interface ID, and IClipboard is also marked ComVisible. No implementations appear here; callers
 * reach these services through objects that implement the interfaces.
 */
namespace WinFormUserIterface
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Design;
    using System.Runtime.InteropServices;
    using System.Security;
    using System.Windows.Forms;
    using System.Windows.Forms.Design;

    /// <summary>
    /// ComVisible(true) on the type makes IClipboard visible to COM under this Guid whatever the
    /// assembly-level default is.
    /// </summary>
    [Guid("128A2C93-2824-4B7A-8614-50DF1302E6BF"), ComVisible(true)]
    public interface IClipboard
    {
        void SetDataObject(object data, string description);
        object GetDataObject(string description);
    }

    [Guid("FBC325F3-70BC-481A-BD71-F08C5673D620")]
    public interface ICrystalReportTranslator { object LoadReport(string reportFileName); }
    [Guid("069A39D3-1BC5-400F-973B-89EAAA7A3F07")]
    public interface IPictureControl { void SetPictureUri(string uri); }
    [Guid("BD460E5F-8FC7-4404-AECA-4E47C496951B")]
    public interface IReportExport { void Export(object report, object printEngineReport); void Email(object client, object printEngineReport); }
    [Guid("298E8E4A-B81E-4DAE-892B-417D797822ED")]
    public interface ITabController { void CreateTabForDlg(object dialog); }
    [Guid("B4B7C2CD-4269-47A4-9548-39E561487AC3")]
    public interface ITrackMenu
    {
        object ObjectViewMapCollection { get; }
        object GetSubMenu(object popupMenu);
        /// <summary>
        /// GetPrintMenu and GetListMenu take a Guid by value and return object, so callers must
        /// cast the result to the menu type they expect.
        /// </summary>
        object GetPrintMenu(Guid listGuid);
        string GetPrintMenuReportName(object _object);
        void ShowMenu(int pointX, int pointY);
        void Load(object menuData, object uiActiveXTrackMenu);
        object GetListMenu(Guid list);
    }

    [Guid("22650399-FE34-4FD7-85C3-A79449DB5506")]
    public interface IUserInterfaceTranslator
    {
        List<System.Globalization.CultureInfo> Cultures { get; }
        string CurrentLanguage { get; }
        void SetProcessLanguage(int lcid);
        string Edit(string controlID, string text);
        int RegionsCount { get; }
        string GetRegionName(int index);
        int GetGeoId(int index);
        int GetSystemRegionGeoId();
        string GetControlData(string controlID);
        string GetStringTableEntryValue(string stringID);
        void SetStringTableEntryValue(string stringID, string value);
        void SetControlTitle(string controlID, string title);
        void SetCountryCurrencyAsDefault(int countryCode);
        bool TranslateOn { get; }
        /// <summary>
        /// FormatNumber and FormatDouble take a value and a count of decimals, and StringToDouble
        /// goes the other way; which culture they use is left to the implementation.
        /// </summary>
        string FormatNumber(double num, int dec);
        string FormatDouble(double num, int dec);
        double StringToDouble(string num);
        string GetThreeLetterISORegionNameFromCountry(string countryName);
        string GetThreeLetterISORegionName(int index);
        string GetSystemRegionThreeIsoLetter();
        void SetRegionCurrencyAsDefault(string threeIsoLetter);
        string GetRegionNameFromTwoLetter(string twoLetterISO);
    }

    /// <summary>
    /// Unlike the interfaces around it, IMenuCommadImage has no Guid attribute, so this code does
    /// not fix its COM interface ID.
    /// </summary>
    public interface IMenuCommadImage
    {
        System.Drawing.Icon MenuIcon { get; }
    }

    [Guid("9CF36F67-6B07-4663-A2E1-E000B3875E78")]
    public interface IObjectActivator
    {
        object CreateInstance(string classActivationInfo);
    }

    /// <summary>
    /// These imports set no CharSet, so default ANSI marshalling applies and LoadLibrary binds to
    /// its ANSI entry point, which matches GetProcAddress, whose procedure name is always ANSI.
    /// </summary>
    internal static class NativeMethods
    {

        /// <summary>
        /// LoadLibrary returns IntPtr.Zero on failure, and each successful load raises the module's
        /// reference count, so it must be paired with one FreeLibrary once its procedures and
        /// resources are no longer used.
        /// </summary>
        [DllImport("kernel32.dll")]
        public static extern IntPtr LoadLibrary(string dllToLoad);

        [DllImport("kernel32.dll")]
        public static extern IntPtr GetProcAddress(IntPtr hModule, string procedureName);

        [DllImport("kernel32.dll")]
        public static extern bool FreeLibrary(IntPtr hModule);

        /// <summary>
        /// iconName is an IntPtr so it can carry either a pointer to a name string or a numeric
        /// resource ID, and hInstance picks the module, such as a handle from LoadLibrary.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern IntPtr LoadIcon(IntPtr hInstance, IntPtr iconName);

    }

}
