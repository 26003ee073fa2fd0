using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace UIACTIVEXLib
{
    /// <summary>
    /// Members dispatch by DispId, not by name. Renumbering or reordering any of them breaks
    /// binding with the native host.
    /// </summary>
    [ComImport, Guid("E42EDE83-8EE1-41C1-8D2D-4F78CC104731"), TypeIdentifier]
    public interface IGuestView
    {
        /// <summary>
        /// The three ints follow the native key-down message layout: character code, repeat count
        /// and flag bits.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(1)]
        int KeyDown([In] int nChar, [In] int nRepCnt, [In] int nFlags);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(2)]
        void ChangeWindowSize([In] int cx, [In] int cy);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(3)]
        int IsResizeable();
        /// <summary>
        /// Both sizes come back through out parameters, so callers must supply two ints.
        /// </summary>
        [DispId(4)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void GetOrgViewSize(out int cx, out int cy);

        /// <summary>
        /// The title comes back as a BSTR and is converted to a managed string.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(5)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetWindowTitle();
        [DispId(6), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void DestroyGuestWindow();
        /// <summary>
        /// Active is an int flag, not a bool, so that it matches the native signature.
        /// </summary>
        [DispId(7), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void Activate([In] int Active);
    }

}
