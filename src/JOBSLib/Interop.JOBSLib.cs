#pragma warning disable 1591

namespace JOBSLib {
    
    
    /// <summary>
    /// IJob Interface
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    [System.Runtime.InteropServices.GuidAttribute("DA149967-8D56-4148-B1B5-045BC2B88435")]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(4160)))]
    public interface IJob {
        
        /// <summary>
        /// Run Method
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1)]
        void Run();
    }
    
    /// <summary>
    /// IJobActivator Interface
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    [System.Runtime.InteropServices.GuidAttribute("DA5362C4-616F-47F8-B262-FF90B5283C0A")]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(4160)))]
    public interface IJobActivator : PRESISTENTCOMLib.ISharePersistObj {
        
        /// <summary>
        /// Name Property
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(7)]
        new string Name {
            // 'new' hides the inherited ISharePersistObj.Name; both declarations use dispatch ID
            // 7, and the string crosses as a BSTR in both directions.
            [System.Runtime.InteropServices.DispIdAttribute(7)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
            [System.Runtime.InteropServices.DispIdAttribute(7)]
            [param: System.Runtime.InteropServices.InAttribute()]
            [param: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
            set;
        }
        
        /// <summary>
        /// Priority Property
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(10)]
        int Priority {
            // Priority has no marshalling attribute, so it crosses as a plain 32-bit integer under
            // dispatch ID 10.
            [System.Runtime.InteropServices.DispIdAttribute(10)]
            get;
            [System.Runtime.InteropServices.DispIdAttribute(10)]
            [param: System.Runtime.InteropServices.InAttribute()]
            set;
        }
    }
}
