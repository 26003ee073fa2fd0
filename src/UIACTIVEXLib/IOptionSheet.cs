/*
 * Manages the pages of a COM option sheet: pages are added, removed and made active by passing
 * ICOMPropertyPage pointers, and the active page can be read back. All four calls take or return
 * interface pointers, so a page is named by its interface reference rather than by index or
 * caption.
 */
namespace UIACTIVEXLib
{
  [System.Runtime.InteropServices.Guid("C442CFA6-0928-47A0-A599-8F7462C60EB7")]
  [System.Runtime.InteropServices.ComImport]
  [System.Runtime.InteropServices.TypeIdentifier]
  public interface IOptionSheet
  {
    [System.Runtime.InteropServices.DispId(1)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    void AddPage([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] ICOMPropertyPage TheNewPage);

    /// <summary>
    /// RemovePage and SetActivePage take the same kind of page pointer as AddPage, so a caller
    /// needs a reference to the page it wants to act on.
    /// </summary>
    [System.Runtime.InteropServices.DispId(2)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    void RemovePage([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] ICOMPropertyPage TheNewPage);

    [System.Runtime.InteropServices.DispId(3)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    void SetActivePage([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] ICOMPropertyPage TheNewPage);

    /// <summary>
    /// The current page comes back as an interface pointer wrapped for managed use.
    /// </summary>
    [System.Runtime.InteropServices.DispId(4)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
    ICOMPropertyPage GetCurrentPage();
  }
}
