/*
 * Declares COM interop interfaces for three kinds of UI object: a dialog, an edit command and a
 * popup menu. Each member carries an explicit DispId, strings cross as BSTRs, and object arguments
 * cross as IUnknown pointers. The warning directive suppresses compiler warnings about missing XML
 * documentation on these public types. The splash screen uses IDialog for login: it casts a new
 * LoginDlg to IDialog and calls ViewModal with null, and opens the main form only when the result
 * is 1.
 */
#pragma warning disable 1591

namespace UIACTIVEXLib {
    
    
    /// <summary>
    /// IDialog Interface
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    [System.Runtime.InteropServices.GuidAttribute("8939FD72-07D4-4037-AD9E-76996ACBA163")]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(4160)))]
    public interface IDialog {
        
        /// <summary>
        /// ViewModal Method
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1)]
        int ViewModal([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IUnknown)] object Object);
        
        /// <summary>
        /// View Method
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(2)]
        int View([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IUnknown)] object Object, [System.Runtime.InteropServices.InAttribute()] int ParentWindow, [System.Runtime.InteropServices.InAttribute()] int ViewInFrame);
        
        /// <summary>
        /// Caption Property
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(3)]
        string Caption {
            // Caption is marshalled as a BSTR. Its getter and setter share DispId 3 with the
            // property.
            [System.Runtime.InteropServices.DispIdAttribute(3)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
            // Because the setter's parameter is marked In, the string is marshalled from caller to
            // the COM object only, and nothing is copied back into the caller's string after the
            // call.
            [System.Runtime.InteropServices.DispIdAttribute(3)]
            [param: System.Runtime.InteropServices.InAttribute()]
            [param: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
            set;
        }
    }
    
    /// <summary>
    /// IEditCommand Interface
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    [System.Runtime.InteropServices.GuidAttribute("BB264BC4-AF90-4E81-A195-DD3854AC6C1A")]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(4160)))]
    public interface IEditCommand {
        
        /// <summary>
        /// Edit Method
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1)]
        int Edit([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IUnknown)] object EditObj);
    }
    
    /// <summary>
    /// IPopUpMenu Interface
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    [System.Runtime.InteropServices.GuidAttribute("9EBD8C43-C1B5-4D78-9F11-69D81CFA178C")]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(4160)))]
    public interface IPopUpMenu {
        
        /// <summary>
        /// MenuType Property
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1)]
        object MenuType {
            // MenuType is marshalled as a VARIANT through UnmanagedType.Struct, so callers pass
            // and receive a boxed value whose type comes from the COM side.
            [System.Runtime.InteropServices.DispIdAttribute(1)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)]
            get;
            // The setter's In parameter sends the boxed value to the COM object in one direction
            // only. Any change the COM side makes to the VARIANT it receives is not reflected in
            // the caller's object; read MenuType again to see the stored value.
            [System.Runtime.InteropServices.DispIdAttribute(1)]
            [param: System.Runtime.InteropServices.InAttribute()]
            [param: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)]
            set;
        }
    }
}
