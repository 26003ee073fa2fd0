using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace PRESISTENTCOMLib
{
    /// <summary>
    /// TypeIdentifier makes this embedded copy equivalent to the type library's interface, matched
    /// by this Guid, so the Guid must stay unchanged.
    /// </summary>
    [ComImport]
    [TypeIdentifier]
    [Guid("93355BF3-5016-4818-B651-85D3E674D934")]
    public interface IPersistentSet
    {
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(5)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IPsetItemCol GetPsetItemCol();
    }

    /// <summary>
    /// Same rule applies: this Guid ties the local declaration to the COM interface.
    /// </summary>
    [ComImport]
    [TypeIdentifier]
    [Guid("BE60F9C3-26C3-4E41-95CD-8811CDC7A9DD")]
    public interface IPsetItemCol
    {
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(1)]
        [return: MarshalAs(UnmanagedType.Interface)]
        ISharePersistObj Item([In] int index);

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(2)]
        int Count();
    }
}
