/*
 * Data contracts for the resource group service's replies. DataContractSerializer binds them by
 * contract name and namespace, so the Namespace must stay as the service declares it. Only
 * DataMember members are read, so FirewallEntry and CloudServiceInfo carry no data.
 */
namespace SoftwareLock.ZaldavexAppStore {
    using System.Runtime.Serialization;
    
    
    [DataContract(Namespace="http://schemas.datacontract.org/2004/07/ZaldavexAppStore")]
    public class ResourceGroupEntry {
        
        [DataMember]
        public string CloudSQLConnectionString { get; set; }
    }
    
    [DataContract(Namespace="http://schemas.datacontract.org/2004/07/ZaldavexAppStore")]
    public class AppOwnerEntry {
        
        [DataMember]
        public AppRegistrationEntry[] AppRegistrations { get; set; }
    }
    
    [DataContract(Namespace="http://schemas.datacontract.org/2004/07/ZaldavexAppStore")]
    public class AppRegistrationEntry {
        
        /// <summary>
        /// LoginForm.GetAppOwner compares this with a locker's AppID, and SerialNumber with that
        /// locker's lock code.
        /// </summary>
        [DataMember]
        public string ApplicationID { get; set; }
        
        [DataMember]
        public string SerialNumber { get; set; }
    }
    
    [DataContract(Namespace="http://schemas.datacontract.org/2004/07/ZaldavexAppStore")]
    public class FirewallEntry {
    }
    
    [DataContract(Namespace="http://schemas.datacontract.org/2004/07/ZaldavexAppStore")]
    public class CloudServiceInfo {
    }
}
