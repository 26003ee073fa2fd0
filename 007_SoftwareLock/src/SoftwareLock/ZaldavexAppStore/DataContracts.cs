namespace SoftwareLock.ZaldavexAppStore {
    using System.Runtime.Serialization;

    [System.Runtime.Serialization.DataContractAttribute(Name="ResourceGroupEntry", Namespace="http://schemas.datacontract.org/2004/07/ZaldavexAppStore")]
    public partial class ResourceGroupEntry : object {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CloudSQLConnectionString { get; set; }
    }

    [System.Runtime.Serialization.DataContractAttribute(Name="AppOwnerEntry", Namespace="http://schemas.datacontract.org/2004/07/ZaldavexAppStore")]
    public partial class AppOwnerEntry : object {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public AppRegistrationEntry[] AppRegistrations { get; set; }
    }

    [System.Runtime.Serialization.DataContractAttribute(Name="AppRegistrationEntry", Namespace="http://schemas.datacontract.org/2004/07/ZaldavexAppStore")]
    public partial class AppRegistrationEntry : object {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SerialNumber { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ApplicationID { get; set; }
    }

    [System.Runtime.Serialization.DataContractAttribute(Name="FirewallEntry", Namespace="http://schemas.datacontract.org/2004/07/ZaldavexAppStore")]
    public partial class FirewallEntry : object {
    }

    [System.Runtime.Serialization.DataContractAttribute(Name="CloudServiceInfo", Namespace="http://schemas.datacontract.org/2004/07/ZaldavexAppStore")]
    public partial class CloudServiceInfo : object {
    }
}
