namespace SoftwareLock.ZaldavexAppStore {
    using System.Runtime.Serialization;
    using System.ServiceModel;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ResourceGroupAccess", Namespace="http://schemas.datacontract.org/2004/07/ZaldavexAppStore")]
    public enum ResourceGroupAccess : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Succeeded = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ResourceGroupEmpty = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SecureResourceGroup = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UnPaid = 3,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ResponseToConfirmCodeForEmail", Namespace="http://schemas.datacontract.org/2004/07/ZaldavexAppStore")]
    public enum ResponseToConfirmCodeForEmail : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ConfirmCodeSended = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        EmailAlreadyExist = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WrongEmail = 2,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="ZaldavexAppStore.IResourceGroupManager")]
    public interface IResourceGroupManager {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IResourceGroupManager/CreateConfirmCodeForEmail", ReplyAction="http://tempuri.org/IResourceGroupManager/CreateConfirmCodeForEmailResponse")]
        SoftwareLock.ZaldavexAppStore.ResponseToConfirmCodeForEmail CreateConfirmCodeForEmail(string email);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IResourceGroupManager/CreateConfirmCodeForEmail", ReplyAction="http://tempuri.org/IResourceGroupManager/CreateConfirmCodeForEmailResponse")]
        System.Threading.Tasks.Task<SoftwareLock.ZaldavexAppStore.ResponseToConfirmCodeForEmail> CreateConfirmCodeForEmailAsync(string email);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IResourceGroupManager/GetSQLCloudVersions", ReplyAction="http://tempuri.org/IResourceGroupManager/GetSQLCloudVersionsResponse")]
        SoftwareLock.ZaldavexAppStore.CloudServiceInfo[] GetSQLCloudVersions();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IResourceGroupManager/GetSQLCloudVersions", ReplyAction="http://tempuri.org/IResourceGroupManager/GetSQLCloudVersionsResponse")]
        System.Threading.Tasks.Task<SoftwareLock.ZaldavexAppStore.CloudServiceInfo[]> GetSQLCloudVersionsAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IResourceGroupManager/GetResourceDataGroups", ReplyAction="http://tempuri.org/IResourceGroupManager/GetResourceDataGroupsResponse")]
        SoftwareLock.ZaldavexAppStore.ResourceGroupEntry[] GetResourceDataGroups(string apiID, string userName, string password);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IResourceGroupManager/GetResourceDataGroups", ReplyAction="http://tempuri.org/IResourceGroupManager/GetResourceDataGroupsResponse")]
        System.Threading.Tasks.Task<SoftwareLock.ZaldavexAppStore.ResourceGroupEntry[]> GetResourceDataGroupsAsync(string apiID, string userName, string password);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IResourceGroupManager/GetAppOwnerResourceDataGroups", ReplyAction="http://tempuri.org/IResourceGroupManager/GetAppOwnerResourceDataGroupsResponse")]
        SoftwareLock.ZaldavexAppStore.ResourceGroupEntry[] GetAppOwnerResourceDataGroups(string appiID, string appOwnerAccountID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IResourceGroupManager/GetAppOwnerResourceDataGroups", ReplyAction="http://tempuri.org/IResourceGroupManager/GetAppOwnerResourceDataGroupsResponse")]
        System.Threading.Tasks.Task<SoftwareLock.ZaldavexAppStore.ResourceGroupEntry[]> GetAppOwnerResourceDataGroupsAsync(string appiID, string appOwnerAccountID);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IResourceGroupManager/GetLoginAppOwnerResourceDataGroups", ReplyAction="http://tempuri.org/IResourceGroupManager/GetLoginAppOwnerResourceDataGroupsResponse")]
        SoftwareLock.ZaldavexAppStore.ResourceGroupEntry[] GetLoginAppOwnerResourceDataGroups(System.Guid credentialID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IResourceGroupManager/GetLoginAppOwnerResourceDataGroups", ReplyAction="http://tempuri.org/IResourceGroupManager/GetLoginAppOwnerResourceDataGroupsResponse")]
        System.Threading.Tasks.Task<SoftwareLock.ZaldavexAppStore.ResourceGroupEntry[]> GetLoginAppOwnerResourceDataGroupsAsync(System.Guid credentialID);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IResourceGroupManager/CreateResourceDataGroup", ReplyAction="http://tempuri.org/IResourceGroupManager/CreateResourceDataGroupResponse")]
        void CreateResourceDataGroup(string apiID, string userName, string password, string resourceGroupName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IResourceGroupManager/CreateResourceDataGroup", ReplyAction="http://tempuri.org/IResourceGroupManager/CreateResourceDataGroupResponse")]
        System.Threading.Tasks.Task CreateResourceDataGroupAsync(string apiID, string userName, string password, string resourceGroupName);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IResourceGroupManager/SetResourceDataGroup", ReplyAction="http://tempuri.org/IResourceGroupManager/SetResourceDataGroupResponse")]
        void SetResourceDataGroup(string appiID, string ID, string resourceGroupName, string sqlServer, string user, string password, System.DateTime expirationDate);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IResourceGroupManager/SetResourceDataGroup", ReplyAction="http://tempuri.org/IResourceGroupManager/SetResourceDataGroupResponse")]
        System.Threading.Tasks.Task SetResourceDataGroupAsync(string appiID, string ID, string resourceGroupName, string sqlServer, string user, string password, System.DateTime expirationDate);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IResourceGroupManager/AddFirewallexception", ReplyAction="http://tempuri.org/IResourceGroupManager/AddFirewallexceptionResponse")]
        string AddFirewallexception(string appiID, string ID, SoftwareLock.ZaldavexAppStore.FirewallEntry firewallEntry);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IResourceGroupManager/AddFirewallexception", ReplyAction="http://tempuri.org/IResourceGroupManager/AddFirewallexceptionResponse")]
        System.Threading.Tasks.Task<string> AddFirewallexceptionAsync(string appiID, string ID, SoftwareLock.ZaldavexAppStore.FirewallEntry firewallEntry);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IResourceGroupManager/RemoveFirewallexception", ReplyAction="http://tempuri.org/IResourceGroupManager/RemoveFirewallexceptionResponse")]
        void RemoveFirewallexception(string appiID, string ID, SoftwareLock.ZaldavexAppStore.FirewallEntry firewallEntry);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IResourceGroupManager/RemoveFirewallexception", ReplyAction="http://tempuri.org/IResourceGroupManager/RemoveFirewallexceptionResponse")]
        System.Threading.Tasks.Task RemoveFirewallexceptionAsync(string appiID, string ID, SoftwareLock.ZaldavexAppStore.FirewallEntry firewallEntry);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IResourceGroupManager/GetMyPublicIPAddress", ReplyAction="http://tempuri.org/IResourceGroupManager/GetMyPublicIPAddressResponse")]
        string GetMyPublicIPAddress(string appiID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IResourceGroupManager/GetMyPublicIPAddress", ReplyAction="http://tempuri.org/IResourceGroupManager/GetMyPublicIPAddressResponse")]
        System.Threading.Tasks.Task<string> GetMyPublicIPAddressAsync(string appiID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IResourceGroupManager/Login", ReplyAction="http://tempuri.org/IResourceGroupManager/LoginResponse")]
        System.Guid Login(string userName, string password);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IResourceGroupManager/Login", ReplyAction="http://tempuri.org/IResourceGroupManager/LoginResponse")]
        System.Threading.Tasks.Task<System.Guid> LoginAsync(string userName, string password);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IResourceGroupManager/RegisterUser", ReplyAction="http://tempuri.org/IResourceGroupManager/RegisterUserResponse")]
        System.Guid RegisterUser(string ownerEmail, string password, string organization, string vat, string address);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IResourceGroupManager/RegisterUser", ReplyAction="http://tempuri.org/IResourceGroupManager/RegisterUserResponse")]
        System.Threading.Tasks.Task<System.Guid> RegisterUserAsync(string ownerEmail, string password, string organization, string vat, string address);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IResourceGroupManager/UserExist", ReplyAction="http://tempuri.org/IResourceGroupManager/UserExistResponse")]
        bool UserExist(string ownerEmail);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IResourceGroupManager/UserExist", ReplyAction="http://tempuri.org/IResourceGroupManager/UserExistResponse")]
        System.Threading.Tasks.Task<bool> UserExistAsync(string ownerEmail);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IResourceGroupManager/AddFirewallexceptionToAppOwner", ReplyAction="http://tempuri.org/IResourceGroupManager/AddFirewallexceptionToAppOwnerResponse")]
        string AddFirewallexceptionToAppOwner(System.Guid credentialID, SoftwareLock.ZaldavexAppStore.FirewallEntry firewallEntry, string ID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IResourceGroupManager/AddFirewallexceptionToAppOwner", ReplyAction="http://tempuri.org/IResourceGroupManager/AddFirewallexceptionToAppOwnerResponse")]
        System.Threading.Tasks.Task<string> AddFirewallexceptionToAppOwnerAsync(System.Guid credentialID, SoftwareLock.ZaldavexAppStore.FirewallEntry firewallEntry, string ID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IResourceGroupManager/RemoveFirewallexceptionToAppOwner", ReplyAction="http://tempuri.org/IResourceGroupManager/RemoveFirewallexceptionToAppOwnerResponse")]
        void RemoveFirewallexceptionToAppOwner(System.Guid credentialID, SoftwareLock.ZaldavexAppStore.FirewallEntry firewallEntry, string ID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IResourceGroupManager/RemoveFirewallexceptionToAppOwner", ReplyAction="http://tempuri.org/IResourceGroupManager/RemoveFirewallexceptionToAppOwnerResponse")]
        System.Threading.Tasks.Task RemoveFirewallexceptionToAppOwnerAsync(System.Guid credentialID, SoftwareLock.ZaldavexAppStore.FirewallEntry firewallEntry, string ID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IResourceGroupManager/GetAppOwnerData", ReplyAction="http://tempuri.org/IResourceGroupManager/GetAppOwnerDataResponse")]
        SoftwareLock.ZaldavexAppStore.AppOwnerEntry GetAppOwnerData(System.Guid credentialID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IResourceGroupManager/GetAppOwnerData", ReplyAction="http://tempuri.org/IResourceGroupManager/GetAppOwnerDataResponse")]
        System.Threading.Tasks.Task<SoftwareLock.ZaldavexAppStore.AppOwnerEntry> GetAppOwnerDataAsync(System.Guid credentialID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IResourceGroupManager/RemoveResourceGroup", ReplyAction="http://tempuri.org/IResourceGroupManager/RemoveResourceGroupResponse")]
        bool RemoveResourceGroup(string mobileAppRegistrationID, string authKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IResourceGroupManager/RemoveResourceGroup", ReplyAction="http://tempuri.org/IResourceGroupManager/RemoveResourceGroupResponse")]
        System.Threading.Tasks.Task<bool> RemoveResourceGroupAsync(string mobileAppRegistrationID, string authKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IResourceGroupManager/AddCloudServiceEntry", ReplyAction="http://tempuri.org/IResourceGroupManager/AddCloudServiceEntryResponse")]
        SoftwareLock.ZaldavexAppStore.ResourceGroupEntry AddCloudServiceEntry(System.Guid credentialID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IResourceGroupManager/AddCloudServiceEntry", ReplyAction="http://tempuri.org/IResourceGroupManager/AddCloudServiceEntryResponse")]
        System.Threading.Tasks.Task<SoftwareLock.ZaldavexAppStore.ResourceGroupEntry> AddCloudServiceEntryAsync(System.Guid credentialID);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IResourceGroupManager/GetDeviceAppOwner", ReplyAction="http://tempuri.org/IResourceGroupManager/GetDeviceAppOwnerResponse")]
        SoftwareLock.ZaldavexAppStore.AppOwnerEntry GetDeviceAppOwner(string serialNumber, string deviceID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IResourceGroupManager/GetDeviceAppOwner", ReplyAction="http://tempuri.org/IResourceGroupManager/GetDeviceAppOwnerResponse")]
        System.Threading.Tasks.Task<SoftwareLock.ZaldavexAppStore.AppOwnerEntry> GetDeviceAppOwnerAsync(string serialNumber, string deviceID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IResourceGroupManager/SetDeviceAppOwner", ReplyAction="http://tempuri.org/IResourceGroupManager/SetDeviceAppOwnerResponse")]
        void SetDeviceAppOwner(string serialNumber, string deviceID, string appID, System.Guid credentialID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IResourceGroupManager/SetDeviceAppOwner", ReplyAction="http://tempuri.org/IResourceGroupManager/SetDeviceAppOwnerResponse")]
        System.Threading.Tasks.Task SetDeviceAppOwnerAsync(string serialNumber, string deviceID, string appID, System.Guid credentialID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IResourceGroupManager/GetDeviceAppSupportExpiryDate", ReplyAction="http://tempuri.org/IResourceGroupManager/GetDeviceAppSupportExpiryDateResponse")]
        System.DateTime GetDeviceAppSupportExpiryDate(string serialNumber, string deviceID, System.Guid productID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IResourceGroupManager/GetDeviceAppSupportExpiryDate", ReplyAction="http://tempuri.org/IResourceGroupManager/GetDeviceAppSupportExpiryDateResponse")]
        System.Threading.Tasks.Task<System.DateTime> GetDeviceAppSupportExpiryDateAsync(string serialNumber, string deviceID, System.Guid productID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IResourceGroupManager/GetAppOwnerExparyDate", ReplyAction="http://tempuri.org/IResourceGroupManager/GetAppOwnerExparyDateResponse")]
        System.DateTime GetAppOwnerExparyDate(System.Guid credentialID, System.Guid productID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IResourceGroupManager/GetAppOwnerExparyDate", ReplyAction="http://tempuri.org/IResourceGroupManager/GetAppOwnerExparyDateResponse")]
        System.Threading.Tasks.Task<System.DateTime> GetAppOwnerExparyDateAsync(System.Guid credentialID, System.Guid productID);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IResourceGroupManager/GetAppOwnerDemoResourceGroup", ReplyAction="http://tempuri.org/IResourceGroupManager/GetAppOwnerDemoResourceGroupResponse")]
        SoftwareLock.ZaldavexAppStore.ResourceGroupEntry GetAppOwnerDemoResourceGroup(System.Guid credentialID, System.Guid productIDID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IResourceGroupManager/GetAppOwnerDemoResourceGroup", ReplyAction="http://tempuri.org/IResourceGroupManager/GetAppOwnerDemoResourceGroupResponse")]
        System.Threading.Tasks.Task<SoftwareLock.ZaldavexAppStore.ResourceGroupEntry> GetAppOwnerDemoResourceGroupAsync(System.Guid credentialID, System.Guid productIDID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IResourceGroupManager/GetDemoResourceGroup", ReplyAction="http://tempuri.org/IResourceGroupManager/GetDemoResourceGroupResponse")]
        SoftwareLock.ZaldavexAppStore.ResourceGroupEntry GetDemoResourceGroup(string serialNumber, string deviceID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IResourceGroupManager/GetDemoResourceGroup", ReplyAction="http://tempuri.org/IResourceGroupManager/GetDemoResourceGroupResponse")]
        System.Threading.Tasks.Task<SoftwareLock.ZaldavexAppStore.ResourceGroupEntry> GetDemoResourceGroupAsync(string serialNumber, string deviceID);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IResourceGroupManager/GetResourceGroups", ReplyAction="http://tempuri.org/IResourceGroupManager/GetResourceGroupsResponse")]
        SoftwareLock.ZaldavexAppStore.ResourceGroupEntry[] GetResourceGroups(string serialNumber, string deviceID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IResourceGroupManager/GetResourceGroups", ReplyAction="http://tempuri.org/IResourceGroupManager/GetResourceGroupsResponse")]
        System.Threading.Tasks.Task<SoftwareLock.ZaldavexAppStore.ResourceGroupEntry[]> GetResourceGroupsAsync(string serialNumber, string deviceID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IResourceGroupManager/GetAssignedResourceGroups", ReplyAction="http://tempuri.org/IResourceGroupManager/GetAssignedResourceGroupsResponse")]
        SoftwareLock.ZaldavexAppStore.ResourceGroupEntry GetAssignedResourceGroups(string serialNumber, string deviceID, string applicationID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IResourceGroupManager/GetAssignedResourceGroups", ReplyAction="http://tempuri.org/IResourceGroupManager/GetAssignedResourceGroupsResponse")]
        System.Threading.Tasks.Task<SoftwareLock.ZaldavexAppStore.ResourceGroupEntry> GetAssignedResourceGroupsAsync(string serialNumber, string deviceID, string applicationID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IResourceGroupManager/OpenResourceGroupAccess", ReplyAction="http://tempuri.org/IResourceGroupManager/OpenResourceGroupAccessResponse")]
        SoftwareLock.ZaldavexAppStore.ResourceGroupAccess OpenResourceGroupAccess(string serialNumber, string deviceID, string applicationID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IResourceGroupManager/OpenResourceGroupAccess", ReplyAction="http://tempuri.org/IResourceGroupManager/OpenResourceGroupAccessResponse")]
        System.Threading.Tasks.Task<SoftwareLock.ZaldavexAppStore.ResourceGroupAccess> OpenResourceGroupAccessAsync(string serialNumber, string deviceID, string applicationID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IResourceGroupManager/OpenSecureResourceGroupAccess", ReplyAction="http://tempuri.org/IResourceGroupManager/OpenSecureResourceGroupAccessResponse")]
        SoftwareLock.ZaldavexAppStore.ResourceGroupAccess OpenSecureResourceGroupAccess(System.Guid credentialID, string serialNumber, string deviceID, string applicationID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IResourceGroupManager/OpenSecureResourceGroupAccess", ReplyAction="http://tempuri.org/IResourceGroupManager/OpenSecureResourceGroupAccessResponse")]
        System.Threading.Tasks.Task<SoftwareLock.ZaldavexAppStore.ResourceGroupAccess> OpenSecureResourceGroupAccessAsync(System.Guid credentialID, string serialNumber, string deviceID, string applicationID);
    }
}
