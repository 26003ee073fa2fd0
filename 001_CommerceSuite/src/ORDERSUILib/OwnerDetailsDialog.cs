using System;
using System.Runtime.InteropServices;

namespace ORDERSUILib
{
    [ComVisible(true), ProgId("OrdersUI.ownerd"), Guid("2D1E6A7B-5C3F-4E2A-9B1D-7A6C5E4F3D21")]
    public class OwnerDetailsDialog : UIACTIVEXLib.IDialog
    {
        public string Caption { get; set; }
        public int ViewModal(object Object) { throw new NotImplementedException(); }
        public int View(object Object, int ParentWindow, int ViewInFrame) { throw new NotImplementedException(); }
    }
}
