/*
 * Declares one COM call, ClickMenuCommand, which hands an IMenuCommand interface pointer to the
 * implementing object so it can act on that command.
 */
namespace UIACTIVEXLib
{
  [System.Runtime.InteropServices.Guid("74A4FB3F-DEFD-449D-A5D1-61E567079048")]
  [System.Runtime.InteropServices.ComImport]
  [System.Runtime.InteropServices.TypeIdentifier]
  public interface IMenuClickIt
  {
    [System.Runtime.InteropServices.DispId(1)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
    void ClickMenuCommand([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] IMenuCommand The_Command);
  }
}
