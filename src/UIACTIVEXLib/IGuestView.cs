/*
 * Exposes a guest view in a native window: key presses and size changes go in, and it reports
 * whether it can be resized, its original size and its title, and can be activated or destroyed.
 * Every member is a direct COM call that uses ints for flags and sizes instead of bool or a size
 * struct. Sizes travel as separate cx and cy ints in both directions.
 */
namespace UIACTIVEXLib
{
  [System.Runtime.InteropServices.Guid("E42EDE83-8EE1-41C1-8D2D-4F78CC104731")]
  [System.Runtime.InteropServices.ComImport]
  [System.Runtime.InteropServices.TypeIdentifier]
  public interface IGuestView
  {
    /// <summary>
    /// nChar, nRepCnt and nFlags pass through unchanged, and the int result comes from the native
    /// view.
    /// </summary>
    [System.Runtime.InteropServices.DispId(1)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    int KeyDown([System.Runtime.InteropServices.In] int nChar, [System.Runtime.InteropServices.In] int nRepCnt, [System.Runtime.InteropServices.In] int nFlags);

    [System.Runtime.InteropServices.DispId(2)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    void ChangeWindowSize([System.Runtime.InteropServices.In] int cx, [System.Runtime.InteropServices.In] int cy);

    [System.Runtime.InteropServices.DispId(3)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    int IsResizeable();

    /// <summary>
    /// cx and cy are out parameters, so the caller's initial values are not sent and whatever the
    /// native view writes is copied back.
    /// </summary>
    [System.Runtime.InteropServices.DispId(4)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    void GetOrgViewSize(out int cx, out int cy);

    [System.Runtime.InteropServices.DispId(5)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
    string GetWindowTitle();

    [System.Runtime.InteropServices.DispId(6)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    void DestroyGuestWindow();

    /// <summary>
    /// Activate and IsResizeable use int rather than bool, so no VARIANT_BOOL conversion takes
    /// place and the native side sees the raw number.
    /// </summary>
    [System.Runtime.InteropServices.DispId(7)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    void Activate([System.Runtime.InteropServices.In] int Active);
  }
}
