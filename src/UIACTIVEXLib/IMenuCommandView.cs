/*
 * Holds a view GUID and a resource number for a menu command, both readable and writable through
 * COM.
 */
namespace UIACTIVEXLib
{
  [System.Runtime.InteropServices.Guid("86D97107-6AF2-4934-AC79-8A048B278395")]
  [System.Runtime.InteropServices.ComImport]
  [System.Runtime.InteropServices.TypeIdentifier]
  public interface IMenuCommandView
  {
    /// <summary>
    /// TheViewGuid is a value type, so a caller that changes a copy must assign it back through the
    /// setter before the native object sees the change.
    /// </summary>
    [System.Runtime.InteropServices.DispId(3)]
    System.Guid TheViewGuid { [System.Runtime.InteropServices.DispId(3), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; [System.Runtime.InteropServices.DispId(3), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] [param: System.Runtime.InteropServices.In] set; }

    [System.Runtime.InteropServices.DispId(11)]
    int ResourceID { [System.Runtime.InteropServices.DispId(11), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; [System.Runtime.InteropServices.DispId(11), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] [param: System.Runtime.InteropServices.In] set; }
  }
}
