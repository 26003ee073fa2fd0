#pragma warning disable 1591

namespace PRESISTENTCOMLib {
    
    
    /// <summary>
    /// IPersistentSet Interface
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    [System.Runtime.InteropServices.GuidAttribute("93355BF3-5016-4818-B651-85D3E674D934")]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(4160)))]
    public interface IPersistentSet {
        
        /// <summary>
        /// GetPsetItemCol Method
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(5)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
        IPsetItemCol GetPsetItemCol();
        
        /// <summary>
        /// StrSeek Method
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(7)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
        IPsetItemCol StrSeek([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string pQuery);
    }
    
    /// <summary>
    /// IPsetItemCol Interface
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    [System.Runtime.InteropServices.GuidAttribute("BE60F9C3-26C3-4E41-95CD-8811CDC7A9DD")]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(4160)))]
    public interface IPsetItemCol {
        
        /// <summary>
        /// Item Method
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
        ISharePersistObj Item([System.Runtime.InteropServices.InAttribute()] int index);
        
        /// <summary>
        /// Count Method
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(2)]
        int Count();
    }
    
    /// <summary>
    /// ISharePersistObj Interface
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    [System.Runtime.InteropServices.GuidAttribute("A261A19F-E81B-4915-A1AE-9DBFCC7576AB")]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(4160)))]
    public interface ISharePersistObj {
        
        /// <summary>
        /// Update Method: writes the object (a new one gets its IntOID).
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(5)]
        void Update();
        
        /// <summary>
        /// IntOID Property: the object's id, 0 until it is first written.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(8)]
        int IntOID {
            // Getter only, so IntOID cannot be set from .NET through this interface.
            [System.Runtime.InteropServices.DispIdAttribute(8)]
            get;
        }
        
        /// <summary>
        /// Refresh Method
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(6)]
        void Refresh();
        
        /// <summary>
        /// Name Property
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(7)]
        string Name {
            // Dispatch ID 7 is the same ID the Name in IJobActivator uses; the getter returns a
            // BSTR.
            [System.Runtime.InteropServices.DispIdAttribute(7)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
            // The setter takes the new name as input only, as a BSTR.
            [System.Runtime.InteropServices.DispIdAttribute(7)]
            [param: System.Runtime.InteropServices.InAttribute()]
            [param: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
            set;
        }
    }
}
