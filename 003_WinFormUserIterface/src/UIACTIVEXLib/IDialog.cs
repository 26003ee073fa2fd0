namespace UIACTIVEXLib
{
  /// <summary>
  /// Members are bound by vtable slot, so their order must follow the native interface definition.
  /// </summary>
  [System.Runtime.InteropServices.Guid("8939FD72-07D4-4037-AD9E-76996ACBA163")]
  [System.Runtime.InteropServices.ComImport]
  [System.Runtime.InteropServices.TypeIdentifier]
  public interface IDialog
  {
    /// <summary>
    /// The argument is marshalled as a bare IUnknown, so any COM object or runtime-callable wrapper
    /// can be passed.
    /// </summary>
    [System.Runtime.InteropServices.DispId(1)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    int ViewModal([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IUnknown)] object Object);

    /// <summary>
    /// ParentWindow is a window handle narrowed to int, and ViewInFrame is an int flag rather than
    /// a bool, matching the native signature.
    /// </summary>
    [System.Runtime.InteropServices.DispId(2)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    int View(
      [System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IUnknown)] object Object,
      [System.Runtime.InteropServices.In] int ParentWindow,
      [System.Runtime.InteropServices.In] int ViewInFrame);

    /// <summary>
    /// Strings cross as BSTR; the marshaller allocates and frees them on each call.
    /// </summary>
    [System.Runtime.InteropServices.DispId(3)]
    string Caption { [System.Runtime.InteropServices.DispId(3), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] get; [System.Runtime.InteropServices.DispId(3), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] [param: System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] set; }
  }
}
