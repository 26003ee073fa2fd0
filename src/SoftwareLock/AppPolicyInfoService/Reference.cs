namespace SoftwareLock.AppPolicyInfoService {

    /// <remarks/>
    [System.Runtime.Serialization.DataContractAttribute(Name = "AppInfo", Namespace = "http://schemas.datacontract.org/2004/07/ZaldavexAppStore")]
    [System.Serializable()]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public class AppInfo : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string AppGuidField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string AppIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string AppNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private NativeLock[] NativeLocksField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool RentField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool VisibleDemoField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string AppGuid {
            get {
                return this.AppGuidField;
            }
            set {
                if ((object.ReferenceEquals(this.AppGuidField, value) != true)) {
                    this.AppGuidField = value;
                    this.RaisePropertyChanged("AppGuid");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string AppID {
            get {
                return this.AppIDField;
            }
            set {
                if ((object.ReferenceEquals(this.AppIDField, value) != true)) {
                    this.AppIDField = value;
                    this.RaisePropertyChanged("AppID");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string AppName {
            get {
                return this.AppNameField;
            }
            set {
                if ((object.ReferenceEquals(this.AppNameField, value) != true)) {
                    this.AppNameField = value;
                    this.RaisePropertyChanged("AppName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public NativeLock[] NativeLocks {
            get {
                return this.NativeLocksField;
            }
            set {
                if ((object.ReferenceEquals(this.NativeLocksField, value) != true)) {
                    this.NativeLocksField = value;
                    this.RaisePropertyChanged("NativeLocks");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Rent {
            get {
                return this.RentField;
            }
            set {
                if ((this.RentField.Equals(value) != true)) {
                    this.RentField = value;
                    this.RaisePropertyChanged("Rent");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool VisibleDemo {
            get {
                return this.VisibleDemoField;
            }
            set {
                if ((this.VisibleDemoField.Equals(value) != true)) {
                    this.VisibleDemoField = value;
                    this.RaisePropertyChanged("VisibleDemo");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }

    /// <remarks/>
    [System.Runtime.Serialization.DataContractAttribute(Name = "NativeLock", Namespace = "http://schemas.datacontract.org/2004/07/ZaldavexAppStore")]
    [System.Serializable()]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public class NativeLock : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string LockIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string LockNameField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LockID {
            get {
                return this.LockIDField;
            }
            set {
                if ((object.ReferenceEquals(this.LockIDField, value) != true)) {
                    this.LockIDField = value;
                    this.RaisePropertyChanged("LockID");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LockName {
            get {
                return this.LockNameField;
            }
            set {
                if ((object.ReferenceEquals(this.LockNameField, value) != true)) {
                    this.LockNameField = value;
                    this.RaisePropertyChanged("LockName");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
namespace SoftwareLock.AppPolicyInfoService {
    using System.Runtime.Serialization;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="AppPolicyInfoService.IAppPolicyInfo")]
    public interface IAppPolicyInfo {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAppPolicyInfo/GetAppVersions", ReplyAction="http://tempuri.org/IAppPolicyInfo/GetAppVersionsResponse")]
        AppInfo[] GetAppVersions(System.Guid productID);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAppPolicyInfo/GetAppVersions", ReplyAction="http://tempuri.org/IAppPolicyInfo/GetAppVersionsResponse")]
        System.Threading.Tasks.Task<AppInfo[]> GetAppVersionsAsync(System.Guid productID);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAppPolicyInfo/GetUpgrateAppVersions", ReplyAction="http://tempuri.org/IAppPolicyInfo/GetUpgrateAppVersionsResponse")]
        AppInfo[] GetUpgrateAppVersions(System.Guid productID, string deviceID, string applicationID);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAppPolicyInfo/GetUpgrateAppVersions", ReplyAction="http://tempuri.org/IAppPolicyInfo/GetUpgrateAppVersionsResponse")]
        System.Threading.Tasks.Task<AppInfo[]> GetUpgrateAppVersionsAsync(System.Guid productID, string deviceID, string applicationID);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAppPolicyInfo/GetUpgrateServiceVersions", ReplyAction="http://tempuri.org/IAppPolicyInfo/GetUpgrateServiceVersionsResponse")]
        AppInfo[] GetUpgrateServiceVersions(System.Guid productID, string serviceID);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAppPolicyInfo/GetUpgrateServiceVersions", ReplyAction="http://tempuri.org/IAppPolicyInfo/GetUpgrateServiceVersionsResponse")]
        System.Threading.Tasks.Task<AppInfo[]> GetUpgrateServiceVersionsAsync(System.Guid productID, string serviceID);
    }

    /// <remarks/>
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class AppPolicyInfoClient : System.ServiceModel.ClientBase<IAppPolicyInfo>, IAppPolicyInfo {
        public AppPolicyInfoClient() {
        }

        public AppPolicyInfoClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }

        public AppPolicyInfoClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }

        public AppPolicyInfoClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }

        public AppPolicyInfoClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }

        public AppInfo[] GetAppVersions(System.Guid productID) {
            return base.Channel.GetAppVersions(productID);
        }

        public System.Threading.Tasks.Task<AppInfo[]> GetAppVersionsAsync(System.Guid productID) {
            return base.Channel.GetAppVersionsAsync(productID);
        }

        public AppInfo[] GetUpgrateAppVersions(System.Guid productID, string deviceID, string applicationID) {
            return base.Channel.GetUpgrateAppVersions(productID, deviceID, applicationID);
        }

        public System.Threading.Tasks.Task<AppInfo[]> GetUpgrateAppVersionsAsync(System.Guid productID, string deviceID, string applicationID) {
            return base.Channel.GetUpgrateAppVersionsAsync(productID, deviceID, applicationID);
        }

        public AppInfo[] GetUpgrateServiceVersions(System.Guid productID, string serviceID) {
            return base.Channel.GetUpgrateServiceVersions(productID, serviceID);
        }

        public System.Threading.Tasks.Task<AppInfo[]> GetUpgrateServiceVersionsAsync(System.Guid productID, string serviceID) {
            return base.Channel.GetUpgrateServiceVersionsAsync(productID, serviceID);
        }
    }
}
