using System;
using System.Runtime.InteropServices;

namespace SECURITYSYSTEMUILib
{
    public class LoginDlg : UIACTIVEXLib.IDialog
    {
        public string Caption { get; set; }
        public int ViewModal(object Object) { throw new NotImplementedException(); }
        public int View(object Object, int ParentWindow, int ViewInFrame) { throw new NotImplementedException(); }
    }
}
