namespace UIACTIVEXLib
{
  using System;
  using System.Runtime.InteropServices;

  /// <summary>
  /// MenuType is marshalled as a VARIANT (UnmanagedType.Struct), so the setter accepts any value
  /// the marshaller can convert.
  /// </summary>
  [System.Runtime.InteropServices.Guid("9EBD8C43-C1B5-4D78-9F11-69D81CFA178C")]
  [System.Runtime.InteropServices.ComImport]
  [System.Runtime.InteropServices.TypeIdentifier]
  public interface IPopUpMenu
  {
    [System.Runtime.InteropServices.DispId(1)]
    object MenuType { [System.Runtime.InteropServices.DispId(1), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] get; [System.Runtime.InteropServices.DispId(1), System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)] [param: System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] set; }
  }
}
