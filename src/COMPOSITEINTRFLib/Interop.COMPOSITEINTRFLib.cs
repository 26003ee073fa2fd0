#pragma warning disable 1591

namespace COMPOSITEINTRFLib {
    
    
    /// <summary>
    /// IComponent Interface
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    [System.Runtime.InteropServices.GuidAttribute("0B5AEC62-C1D5-11D3-97D5-0000E847A92C")]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(4160)))]
    public interface IComponent {
        
        /// <summary>
        /// GetCollection Method
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
        PRESISTENTCOMLib.IPsetItemCol GetCollection();
        
        /// <summary>
        /// Add Method: adds a child component.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(2)]
        void Add([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)] IComponent component);
        
        /// <summary>
        /// Name Property
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(4)]
        string Name {
            // The property and both of its accessors carry dispatch ID 4, and the getter returns
            // the name marshalled as a BSTR.
            [System.Runtime.InteropServices.DispIdAttribute(4)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
            // The setter takes the new name as input only, also marshalled as a BSTR.
            [System.Runtime.InteropServices.DispIdAttribute(4)]
            [param: System.Runtime.InteropServices.InAttribute()]
            [param: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
            set;
        }
    }
}
