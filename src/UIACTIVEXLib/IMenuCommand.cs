/*
 * Describes a menu command as three read-write COM properties: a type number, a menu position and
 * a command GUID, each get or set being one call to the native object.
 */
namespace UIACTIVEXLib
{
  [System.Runtime.InteropServices.Guid("092A3F66-A3D1-4E18-A285-E54CDE861BCA")]
  [System.Runtime.InteropServices.ComImport]
  [System.Runtime.InteropServices.TypeIdentifier]
  public interface IMenuCommand
  {
    /// <summary>
    /// Each setter's value is marked In, so the new value is only sent to the native object and
    /// nothing is copied back.
    /// </summary>
    [System.Runtime.InteropServices.DispId(9)]
    int CommandType { [System.Runtime.InteropServices.DispId(9), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; [System.Runtime.InteropServices.DispId(9), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] [param: System.Runtime.InteropServices.In] set; }

    [System.Runtime.InteropServices.DispId(10)]
    int MenuPosition { [System.Runtime.InteropServices.DispId(10), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; [System.Runtime.InteropServices.DispId(10), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] [param: System.Runtime.InteropServices.In] set; }

    /// <summary>
    /// System.Guid crosses the boundary as a 16-byte GUID structure, so values are compared by
    /// content, not by reference.
    /// </summary>
    [System.Runtime.InteropServices.DispId(12)]
    System.Guid CommandID { [System.Runtime.InteropServices.DispId(12), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] get; [System.Runtime.InteropServices.DispId(12), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] [param: System.Runtime.InteropServices.In] set; }
  }
}
