/*
 * Declares, for managed callers, a COM interface onto a list control that hands out a row or a
 * column by index, the current selection, and the row and column counts. ComImport with
 * TypeIdentifier makes it an embedded interop type that the runtime matches to the native
 * interface by its GUID, so that GUID must stay as it is. Each call goes straight to the COM
 * object and runs no managed code.
 */
namespace SMARTLISTPRJLib
{
  using System;
  using System.Windows.Forms;
  using PRESISTENTCOMLib;
  using UNITMEASURELib;
  using WinFormUserIterface;

  /// <summary>
  /// Declaration order, not the DispIds, fixes each member's vtable slot, so reordering or
  /// inserting members would send calls to the wrong native method.
  /// </summary>
  [System.Runtime.InteropServices.Guid("91FF3BB0-900A-4BFB-9237-14BEEF86E9A2")]
  [System.Runtime.InteropServices.ComImport]
  [System.Runtime.InteropServices.TypeIdentifier]
  public interface IObjectListCtrl
  {
    /// <summary>
    /// Index is passed in by value with no range check on the managed side, and the result arrives
    /// as a COM interface pointer wrapped for managed use.
    /// </summary>
    [System.Runtime.InteropServices.DispId(10)]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    RowHeaderCell GetRow([System.Runtime.InteropServices.In] int Index);
    [System.Runtime.InteropServices.DispId(11)]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    Column GetColumn([System.Runtime.InteropServices.In] int Index);
    [System.Runtime.InteropServices.DispId(17)]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    ObjectSet GetSelected();
    /// <summary>
    /// RowCount and ColumnCount declare only getters, so managed code can read them but never set
    /// them.
    /// </summary>
    [System.Runtime.InteropServices.DispId(19)]
    int RowCount { [System.Runtime.InteropServices.DispId(19)] [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; }
    [System.Runtime.InteropServices.DispId(21)]
    int ColumnCount { [System.Runtime.InteropServices.DispId(21)] [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; }
  }
}
