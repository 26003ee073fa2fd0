/*
 * Describes a unit of measure as a COM object with three int properties and a name, all readable
 * and writable. The ints and the BSTR name go by value in both directions, so each get or set is
 * one call across the boundary and nothing is cached on the managed side. The interface holds no
 * logic, so any checks on the values lie with the native object.
 */
namespace UNITMEASURELib
{
  [System.Runtime.InteropServices.Guid("9D5F1546-204B-400F-8B23-1409546FCC9E")]
  [System.Runtime.InteropServices.ComImport]
  [System.Runtime.InteropServices.TypeIdentifier]
  public interface IUnit
  {
    /// <summary>
    /// DefaultUnitType, DecPoints and ReferTo are plain 32-bit ints with no range enforced here, so
    /// any int the caller sets is sent as is.
    /// </summary>
    [System.Runtime.InteropServices.DispId(7)]
    int DefaultUnitType { [System.Runtime.InteropServices.DispId(7), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; [System.Runtime.InteropServices.DispId(7), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] [param: System.Runtime.InteropServices.In] set; }

    [System.Runtime.InteropServices.DispId(8)]
    int DecPoints { [System.Runtime.InteropServices.DispId(8), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; [System.Runtime.InteropServices.DispId(8), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] [param: System.Runtime.InteropServices.In] set; }

    [System.Runtime.InteropServices.DispId(9)]
    int ReferTo { [System.Runtime.InteropServices.DispId(9), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; [System.Runtime.InteropServices.DispId(9), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] [param: System.Runtime.InteropServices.In] set; }

    /// <summary>
    /// The setter turns the managed string into a BSTR for the call, and the getter turns the
    /// returned BSTR into a new managed string, so later changes on the native side don't show in a
    /// string already read.
    /// </summary>
    [System.Runtime.InteropServices.DispId(10)]
    string Name { [System.Runtime.InteropServices.DispId(10), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] get; [System.Runtime.InteropServices.DispId(10), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] [param: System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] set; }
  }
}
