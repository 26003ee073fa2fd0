namespace CommerceInsaller.ZaldavexAppStore {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="ZaldavexAppStore.IResourceGroupManager")]
    public interface IResourceGroupManager {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IResourceGroupManager/GetSQLCloudVersions", ReplyAction="http://tempuri.org/IResourceGroupManager/GetSQLCloudVersionsResponse")]
        SoftwareLock.ZaldavexAppStore.CloudServiceInfo[] GetSQLCloudVersions();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IResourceGroupManager/GetResourceDataGroups", ReplyAction="http://tempuri.org/IResourceGroupManager/GetResourceDataGroupsResponse")]
        SoftwareLock.ZaldavexAppStore.ResourceGroupEntry[] GetResourceDataGroups(string apiID, string userName, string password);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IResourceGroupManager/GetAppOwnerResourceDataGroups", ReplyAction="http://tempuri.org/IResourceGroupManager/GetAppOwnerResourceDataGroupsResponse")]
        SoftwareLock.ZaldavexAppStore.ResourceGroupEntry[] GetAppOwnerResourceDataGroups(string appiID, string appOwnerAccountID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IResourceGroupManager/GetLoginAppOwnerResourceDataGroups", ReplyAction="http://tempuri.org/IResourceGroupManager/GetLoginAppOwnerResourceDataGroupsRespon" +
            "se")]
        SoftwareLock.ZaldavexAppStore.ResourceGroupEntry[] GetLoginAppOwnerResourceDataGroups(System.Guid credentialID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IResourceGroupManager/CreateResourceDataGroup", ReplyAction="http://tempuri.org/IResourceGroupManager/CreateResourceDataGroupResponse")]
        void CreateResourceDataGroup(string apiID, string userName, string password, string resourceGroupName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IResourceGroupManager/SetResourceDataGroup", ReplyAction="http://tempuri.org/IResourceGroupManager/SetResourceDataGroupResponse")]
        void SetResourceDataGroup(string appiID, string ID, string resourceGroupName, string sqlServer, string user, string password, System.DateTime expirationDate);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IResourceGroupManager/AddFirewallexception", ReplyAction="http://tempuri.org/IResourceGroupManager/AddFirewallexceptionResponse")]
        string AddFirewallexception(string appiID, string ID, SoftwareLock.ZaldavexAppStore.FirewallEntry firewallEntry);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IResourceGroupManager/RemoveFirewallexception", ReplyAction="http://tempuri.org/IResourceGroupManager/RemoveFirewallexceptionResponse")]
        void RemoveFirewallexception(string appiID, string ID, SoftwareLock.ZaldavexAppStore.FirewallEntry firewallEntry);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IResourceGroupManager/GetMyPublicIPAddress", ReplyAction="http://tempuri.org/IResourceGroupManager/GetMyPublicIPAddressResponse")]
        string GetMyPublicIPAddress(string appiID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IResourceGroupManager/Login", ReplyAction="http://tempuri.org/IResourceGroupManager/LoginResponse")]
        System.Guid Login(string userName, string password);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IResourceGroupManager/RegisterUser", ReplyAction="http://tempuri.org/IResourceGroupManager/RegisterUserResponse")]
        System.Guid RegisterUser(string ownerEmail, string password, string organization, string vat, string address);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IResourceGroupManager/UserExist", ReplyAction="http://tempuri.org/IResourceGroupManager/UserExistResponse")]
        bool UserExist(string ownerEmail);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IResourceGroupManager/AddFirewallexceptionToAppOwner", ReplyAction="http://tempuri.org/IResourceGroupManager/AddFirewallexceptionToAppOwnerResponse")]
        string AddFirewallexceptionToAppOwner(System.Guid credentialID, SoftwareLock.ZaldavexAppStore.FirewallEntry firewallEntry, string ID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IResourceGroupManager/RemoveFirewallexceptionToAppOwner", ReplyAction="http://tempuri.org/IResourceGroupManager/RemoveFirewallexceptionToAppOwnerResponse")]
        void RemoveFirewallexceptionToAppOwner(System.Guid credentialID, SoftwareLock.ZaldavexAppStore.FirewallEntry firewallEntry, string ID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IResourceGroupManager/GetAppOwnerData", ReplyAction="http://tempuri.org/IResourceGroupManager/GetAppOwnerDataResponse")]
        SoftwareLock.ZaldavexAppStore.AppOwnerEntry GetAppOwnerData(System.Guid credentialID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IResourceGroupManager/AddCloudServiceEntry", ReplyAction="http://tempuri.org/IResourceGroupManager/AddCloudServiceEntryResponse")]
        SoftwareLock.ZaldavexAppStore.ResourceGroupEntry AddCloudServiceEntry(System.Guid credentialID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IResourceGroupManager/GetDeviceAppOwner", ReplyAction="http://tempuri.org/IResourceGroupManager/GetDeviceAppOwnerResponse")]
        SoftwareLock.ZaldavexAppStore.AppOwnerEntry GetDeviceAppOwner(string serialNumber, string deviceID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IResourceGroupManager/GetDemoResourceGroup", ReplyAction="http://tempuri.org/IResourceGroupManager/GetDemoResourceGroupResponse")]
        SoftwareLock.ZaldavexAppStore.ResourceGroupEntry GetDemoResourceGroup(string serialNumber, string deviceID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IResourceGroupManager/GetAppOwnerDemoResourceGroup", ReplyAction="http://tempuri.org/IResourceGroupManager/GetAppOwnerDemoResourceGroupResponse")]
        SoftwareLock.ZaldavexAppStore.ResourceGroupEntry GetAppOwnerDemoResourceGroup(System.Guid credentialID, System.Guid productIDID);
    }
}
