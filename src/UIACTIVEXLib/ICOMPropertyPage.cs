/*
 * Describes a COM property page that managed code can create at a position, apply, read the
 * caption of, and attach to an option sheet. Create takes Parrent, OrgX and OrgY as plain 32-bit
 * ints, and the other members read or write page state through the dual interface's DispIds.
 * OptionSheet is the only member with both a getter and a setter.
 */
namespace UIACTIVEXLib
{
  [System.Runtime.InteropServices.Guid("BDC63C80-3472-4592-8B02-17CD9872CAFA")]
  [System.Runtime.InteropServices.ComImport]
  [System.Runtime.InteropServices.TypeIdentifier]
  public interface ICOMPropertyPage
  {
    [System.Runtime.InteropServices.DispId(1)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    void Create([System.Runtime.InteropServices.In] int Parrent, [System.Runtime.InteropServices.In] int OrgX, [System.Runtime.InteropServices.In] int OrgY);

    /// <summary>
    /// OnApply returns a plain int whose meaning is set by the native implementation, not by any
    /// managed type.
    /// </summary>
    [System.Runtime.InteropServices.DispId(4)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    int OnApply();

    /// <summary>
    /// Caption arrives as a BSTR that the interop layer turns into a managed string, and with no
    /// setter declared it can't be changed from here.
    /// </summary>
    [System.Runtime.InteropServices.DispId(9)]
    string Caption { [System.Runtime.InteropServices.DispId(9), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] get; }

    /// <summary>
    /// Both accessors marshal the value as a COM interface pointer, so any object assigned must
    /// expose the interface the native page expects.
    /// </summary>
    [System.Runtime.InteropServices.DispId(13)]
    OptionSheet OptionSheet { [System.Runtime.InteropServices.DispId(13), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] get; [System.Runtime.InteropServices.DispId(13), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] [param: System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] set; }
  }
}
