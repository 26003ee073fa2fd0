namespace SoftwareLock.ZaldavexAppStore {
    using System;


    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class ResourceGroupManagerClient : System.ServiceModel.ClientBase<IResourceGroupManager>, IResourceGroupManager {
        
        public ResourceGroupManagerClient() {
        }
        
        public ResourceGroupManagerClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public ResourceGroupManagerClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public ResourceGroupManagerClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public ResourceGroupManagerClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public ResponseToConfirmCodeForEmail CreateConfirmCodeForEmail(string email) {
            return base.Channel.CreateConfirmCodeForEmail(email);
        }
        
        public System.Threading.Tasks.Task<ResponseToConfirmCodeForEmail> CreateConfirmCodeForEmailAsync(string email) {
            return base.Channel.CreateConfirmCodeForEmailAsync(email);
        }
        
        public CloudServiceInfo[] GetSQLCloudVersions() {
            return base.Channel.GetSQLCloudVersions();
        }
        
        public System.Threading.Tasks.Task<CloudServiceInfo[]> GetSQLCloudVersionsAsync() {
            return base.Channel.GetSQLCloudVersionsAsync();
        }
        
        public ResourceGroupEntry[] GetResourceDataGroups(string apiID, string userName, string password) {
            return base.Channel.GetResourceDataGroups(apiID, userName, password);
        }
        
        public System.Threading.Tasks.Task<ResourceGroupEntry[]> GetResourceDataGroupsAsync(string apiID, string userName, string password) {
            return base.Channel.GetResourceDataGroupsAsync(apiID, userName, password);
        }
        
        public ResourceGroupEntry[] GetAppOwnerResourceDataGroups(string appiID, string appOwnerAccountID) {
            return base.Channel.GetAppOwnerResourceDataGroups(appiID, appOwnerAccountID);
        }
        
        public System.Threading.Tasks.Task<ResourceGroupEntry[]> GetAppOwnerResourceDataGroupsAsync(string appiID, string appOwnerAccountID) {
            return base.Channel.GetAppOwnerResourceDataGroupsAsync(appiID, appOwnerAccountID);
        }
        
        public ResourceGroupEntry[] GetLoginAppOwnerResourceDataGroups(System.Guid credentialID) {
            return base.Channel.GetLoginAppOwnerResourceDataGroups(credentialID);
        }
        
        public System.Threading.Tasks.Task<ResourceGroupEntry[]> GetLoginAppOwnerResourceDataGroupsAsync(System.Guid credentialID) {
            return base.Channel.GetLoginAppOwnerResourceDataGroupsAsync(credentialID);
        }
        
        public void CreateResourceDataGroup(string apiID, string userName, string password, string resourceGroupName) {
            base.Channel.CreateResourceDataGroup(apiID, userName, password, resourceGroupName);
        }
        
        public System.Threading.Tasks.Task CreateResourceDataGroupAsync(string apiID, string userName, string password, string resourceGroupName) {
            return base.Channel.CreateResourceDataGroupAsync(apiID, userName, password, resourceGroupName);
        }
        
        public void SetResourceDataGroup(string appiID, string ID, string resourceGroupName, string sqlServer, string user, string password, System.DateTime expirationDate) {
            base.Channel.SetResourceDataGroup(appiID, ID, resourceGroupName, sqlServer, user, password, expirationDate);
        }
        
        public System.Threading.Tasks.Task SetResourceDataGroupAsync(string appiID, string ID, string resourceGroupName, string sqlServer, string user, string password, System.DateTime expirationDate) {
            return base.Channel.SetResourceDataGroupAsync(appiID, ID, resourceGroupName, sqlServer, user, password, expirationDate);
        }
        
        public string AddFirewallexception(string appiID, string ID, FirewallEntry firewallEntry) {
            return base.Channel.AddFirewallexception(appiID, ID, firewallEntry);
        }
        
        public System.Threading.Tasks.Task<string> AddFirewallexceptionAsync(string appiID, string ID, FirewallEntry firewallEntry) {
            return base.Channel.AddFirewallexceptionAsync(appiID, ID, firewallEntry);
        }
        
        public void RemoveFirewallexception(string appiID, string ID, FirewallEntry firewallEntry) {
            base.Channel.RemoveFirewallexception(appiID, ID, firewallEntry);
        }
        
        public System.Threading.Tasks.Task RemoveFirewallexceptionAsync(string appiID, string ID, FirewallEntry firewallEntry) {
            return base.Channel.RemoveFirewallexceptionAsync(appiID, ID, firewallEntry);
        }
        
        public string GetMyPublicIPAddress(string appiID) {
            return base.Channel.GetMyPublicIPAddress(appiID);
        }
        
        public System.Threading.Tasks.Task<string> GetMyPublicIPAddressAsync(string appiID) {
            return base.Channel.GetMyPublicIPAddressAsync(appiID);
        }
        
        public System.Guid Login(string userName, string password) {
            return base.Channel.Login(userName, password);
        }
        
        public System.Threading.Tasks.Task<System.Guid> LoginAsync(string userName, string password) {
            return base.Channel.LoginAsync(userName, password);
        }
        
        public System.Guid RegisterUser(string ownerEmail, string password, string organization, string vat, string address) {
            return base.Channel.RegisterUser(ownerEmail, password, organization, vat, address);
        }
        
        public System.Threading.Tasks.Task<System.Guid> RegisterUserAsync(string ownerEmail, string password, string organization, string vat, string address) {
            return base.Channel.RegisterUserAsync(ownerEmail, password, organization, vat, address);
        }
        
        public bool UserExist(string ownerEmail) {
            return base.Channel.UserExist(ownerEmail);
        }
        
        public System.Threading.Tasks.Task<bool> UserExistAsync(string ownerEmail) {
            return base.Channel.UserExistAsync(ownerEmail);
        }
        
        public string AddFirewallexceptionToAppOwner(System.Guid credentialID, FirewallEntry firewallEntry, string ID) {
            return base.Channel.AddFirewallexceptionToAppOwner(credentialID, firewallEntry, ID);
        }
        
        public System.Threading.Tasks.Task<string> AddFirewallexceptionToAppOwnerAsync(System.Guid credentialID, FirewallEntry firewallEntry, string ID) {
            return base.Channel.AddFirewallexceptionToAppOwnerAsync(credentialID, firewallEntry, ID);
        }
        
        public void RemoveFirewallexceptionToAppOwner(System.Guid credentialID, FirewallEntry firewallEntry, string ID) {
            base.Channel.RemoveFirewallexceptionToAppOwner(credentialID, firewallEntry, ID);
        }
        
        public System.Threading.Tasks.Task RemoveFirewallexceptionToAppOwnerAsync(System.Guid credentialID, FirewallEntry firewallEntry, string ID) {
            return base.Channel.RemoveFirewallexceptionToAppOwnerAsync(credentialID, firewallEntry, ID);
        }
        
        public AppOwnerEntry GetAppOwnerData(System.Guid credentialID) {
            return base.Channel.GetAppOwnerData(credentialID);
        }
        
        public System.Threading.Tasks.Task<AppOwnerEntry> GetAppOwnerDataAsync(System.Guid credentialID) {
            return base.Channel.GetAppOwnerDataAsync(credentialID);
        }
        
        public bool RemoveResourceGroup(string mobileAppRegistrationID, string authKey) {
            return base.Channel.RemoveResourceGroup(mobileAppRegistrationID, authKey);
        }
        
        public System.Threading.Tasks.Task<bool> RemoveResourceGroupAsync(string mobileAppRegistrationID, string authKey) {
            return base.Channel.RemoveResourceGroupAsync(mobileAppRegistrationID, authKey);
        }
        
        public ResourceGroupEntry AddCloudServiceEntry(System.Guid credentialID) {
            return base.Channel.AddCloudServiceEntry(credentialID);
        }
        
        public System.Threading.Tasks.Task<ResourceGroupEntry> AddCloudServiceEntryAsync(System.Guid credentialID) {
            return base.Channel.AddCloudServiceEntryAsync(credentialID);
        }
        
        public AppOwnerEntry GetDeviceAppOwner(string serialNumber, string deviceID) {
            return base.Channel.GetDeviceAppOwner(serialNumber, deviceID);
        }
        
        public System.Threading.Tasks.Task<AppOwnerEntry> GetDeviceAppOwnerAsync(string serialNumber, string deviceID) {
            return base.Channel.GetDeviceAppOwnerAsync(serialNumber, deviceID);
        }
        
        public void SetDeviceAppOwner(string serialNumber, string deviceID, string appID, System.Guid credentialID) {
            base.Channel.SetDeviceAppOwner(serialNumber, deviceID, appID, credentialID);
        }
        
        public System.Threading.Tasks.Task SetDeviceAppOwnerAsync(string serialNumber, string deviceID, string appID, System.Guid credentialID) {
            return base.Channel.SetDeviceAppOwnerAsync(serialNumber, deviceID, appID, credentialID);
        }
        
        public System.DateTime GetDeviceAppSupportExpiryDate(string serialNumber, string deviceID, System.Guid productID) {
            return base.Channel.GetDeviceAppSupportExpiryDate(serialNumber, deviceID, productID);
        }
        
        public System.Threading.Tasks.Task<System.DateTime> GetDeviceAppSupportExpiryDateAsync(string serialNumber, string deviceID, System.Guid productID) {
            return base.Channel.GetDeviceAppSupportExpiryDateAsync(serialNumber, deviceID, productID);
        }
        
        public System.DateTime GetAppOwnerExparyDate(System.Guid credentialID, System.Guid productID) {
            return base.Channel.GetAppOwnerExparyDate(credentialID, productID);
        }
        
        public System.Threading.Tasks.Task<System.DateTime> GetAppOwnerExparyDateAsync(System.Guid credentialID, System.Guid productID) {
            return base.Channel.GetAppOwnerExparyDateAsync(credentialID, productID);
        }
        
        public ResourceGroupEntry GetAppOwnerDemoResourceGroup(System.Guid credentialID, System.Guid productIDID) {
            return base.Channel.GetAppOwnerDemoResourceGroup(credentialID, productIDID);
        }
        
        public System.Threading.Tasks.Task<ResourceGroupEntry> GetAppOwnerDemoResourceGroupAsync(System.Guid credentialID, System.Guid productIDID) {
            return base.Channel.GetAppOwnerDemoResourceGroupAsync(credentialID, productIDID);
        }
        
        public ResourceGroupEntry GetDemoResourceGroup(string serialNumber, string deviceID) {
            return base.Channel.GetDemoResourceGroup(serialNumber, deviceID);
        }
        
        public System.Threading.Tasks.Task<ResourceGroupEntry> GetDemoResourceGroupAsync(string serialNumber, string deviceID) {
            return base.Channel.GetDemoResourceGroupAsync(serialNumber, deviceID);
        }
        
        public ResourceGroupEntry[] GetResourceGroups(string serialNumber, string deviceID) {
            return base.Channel.GetResourceGroups(serialNumber, deviceID);
        }
        
        public System.Threading.Tasks.Task<ResourceGroupEntry[]> GetResourceGroupsAsync(string serialNumber, string deviceID) {
            return base.Channel.GetResourceGroupsAsync(serialNumber, deviceID);
        }
        
        public ResourceGroupEntry GetAssignedResourceGroups(string serialNumber, string deviceID, string applicationID) {
            return base.Channel.GetAssignedResourceGroups(serialNumber, deviceID, applicationID);
        }
        
        public System.Threading.Tasks.Task<ResourceGroupEntry> GetAssignedResourceGroupsAsync(string serialNumber, string deviceID, string applicationID) {
            return base.Channel.GetAssignedResourceGroupsAsync(serialNumber, deviceID, applicationID);
        }
        
        public ResourceGroupAccess OpenResourceGroupAccess(string serialNumber, string deviceID, string applicationID) {
            return base.Channel.OpenResourceGroupAccess(serialNumber, deviceID, applicationID);
        }
        
        public System.Threading.Tasks.Task<ResourceGroupAccess> OpenResourceGroupAccessAsync(string serialNumber, string deviceID, string applicationID) {
            return base.Channel.OpenResourceGroupAccessAsync(serialNumber, deviceID, applicationID);
        }
        
        public ResourceGroupAccess OpenSecureResourceGroupAccess(System.Guid credentialID, string serialNumber, string deviceID, string applicationID) {
            return base.Channel.OpenSecureResourceGroupAccess(credentialID, serialNumber, deviceID, applicationID);
        }
        
        public System.Threading.Tasks.Task<ResourceGroupAccess> OpenSecureResourceGroupAccessAsync(System.Guid credentialID, string serialNumber, string deviceID, string applicationID) {
            return base.Channel.OpenSecureResourceGroupAccessAsync(credentialID, serialNumber, deviceID, applicationID);
        }
    }
}
