using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace UIACTIVEXLib
{
    /// <summary>
    /// COM interface identified by this GUID and embedded as a type equivalent. The GUID and
    /// DispIds must match the native type library, or calls will bind to the wrong members.
    /// </summary>
    [ComImport, Guid("8939FD72-07D4-4037-AD9E-76996ACBA163"), TypeIdentifier]
    public interface IDialog
    {
        /// <summary>
        /// The dialog object crosses as a raw IUnknown. ParentWindow is a window handle passed as a
        /// 32-bit int.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(1)]
        int ViewModal([In, MarshalAs(UnmanagedType.IUnknown)] object Object);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(2)]
        int View([In, MarshalAs(UnmanagedType.IUnknown)] object Object, [In] int ParentWindow, [In] int ViewInFrame);

        /// <summary>
        /// The getter and setter share DispId 3. Strings marshal as BSTR in both directions.
        /// </summary>
        [DispId(3)]
        string Caption
        {
            [DispId(3)]
            [return: MarshalAs(UnmanagedType.BStr)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(3)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }
    }

}
