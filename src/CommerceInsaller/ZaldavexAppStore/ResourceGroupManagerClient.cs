using System;
using System.ServiceModel;

namespace CommerceInsaller.ZaldavexAppStore
{
	[System.Diagnostics.DebuggerStepThrough]
	[System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "4.0.0.0")]
	public class ResourceGroupManagerClient : System.ServiceModel.ClientBase<IResourceGroupManager>, IResourceGroupManager
	{
		public ResourceGroupManagerClient()
		{
		}

		public ResourceGroupManagerClient(string endpointConfigurationName) : base(endpointConfigurationName)
		{
		}

		public ResourceGroupManagerClient(string endpointConfigurationName, string remoteAddress) : base(endpointConfigurationName, remoteAddress)
		{
		}

		public ResourceGroupManagerClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : base(endpointConfigurationName, remoteAddress)
		{
		}

		public ResourceGroupManagerClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : base(binding, remoteAddress)
		{
		}

		public SoftwareLock.ZaldavexAppStore.CloudServiceInfo[] GetSQLCloudVersions()
		{
			return Channel.GetSQLCloudVersions();
		}

		public SoftwareLock.ZaldavexAppStore.ResourceGroupEntry[] GetResourceDataGroups(string apiID, string userName, string password)
		{
			return Channel.GetResourceDataGroups(apiID, userName, password);
		}

		public SoftwareLock.ZaldavexAppStore.ResourceGroupEntry[] GetAppOwnerResourceDataGroups(string appiID, string appOwnerAccountID)
		{
			return Channel.GetAppOwnerResourceDataGroups(appiID, appOwnerAccountID);
		}

		public SoftwareLock.ZaldavexAppStore.ResourceGroupEntry[] GetLoginAppOwnerResourceDataGroups(System.Guid credentialID)
		{
			return Channel.GetLoginAppOwnerResourceDataGroups(credentialID);
		}

		public void CreateResourceDataGroup(string apiID, string userName, string password, string resourceGroupName)
		{
			Channel.CreateResourceDataGroup(apiID, userName, password, resourceGroupName);
		}

		public void SetResourceDataGroup(string appiID, string ID, string resourceGroupName, string sqlServer, string user, string password, System.DateTime expirationDate)
		{
			Channel.SetResourceDataGroup(appiID, ID, resourceGroupName, sqlServer, user, password, expirationDate);
		}

		public string AddFirewallexception(string appiID, string ID, SoftwareLock.ZaldavexAppStore.FirewallEntry firewallEntry)
		{
			return Channel.AddFirewallexception(appiID, ID, firewallEntry);
		}

		public void RemoveFirewallexception(string appiID, string ID, SoftwareLock.ZaldavexAppStore.FirewallEntry firewallEntry)
		{
			Channel.RemoveFirewallexception(appiID, ID, firewallEntry);
		}

		public string GetMyPublicIPAddress(string appiID)
		{
			return Channel.GetMyPublicIPAddress(appiID);
		}

		public System.Guid Login(string userName, string password)
		{
			return Channel.Login(userName, password);
		}

		public System.Guid RegisterUser(string ownerEmail, string password, string organization, string vat, string address)
		{
			return Channel.RegisterUser(ownerEmail, password, organization, vat, address);
		}

		public bool UserExist(string ownerEmail)
		{
			return Channel.UserExist(ownerEmail);
		}

		public string AddFirewallexceptionToAppOwner(System.Guid credentialID, SoftwareLock.ZaldavexAppStore.FirewallEntry firewallEntry, string ID)
		{
			return Channel.AddFirewallexceptionToAppOwner(credentialID, firewallEntry, ID);
		}

		public void RemoveFirewallexceptionToAppOwner(System.Guid credentialID, SoftwareLock.ZaldavexAppStore.FirewallEntry firewallEntry, string ID)
		{
			Channel.RemoveFirewallexceptionToAppOwner(credentialID, firewallEntry, ID);
		}

		public SoftwareLock.ZaldavexAppStore.AppOwnerEntry GetAppOwnerData(System.Guid credentialID)
		{
			return Channel.GetAppOwnerData(credentialID);
		}

		public SoftwareLock.ZaldavexAppStore.ResourceGroupEntry AddCloudServiceEntry(System.Guid credentialID)
		{
			return Channel.AddCloudServiceEntry(credentialID);
		}

		public SoftwareLock.ZaldavexAppStore.AppOwnerEntry GetDeviceAppOwner(string serialNumber, string deviceID)
		{
			return Channel.GetDeviceAppOwner(serialNumber, deviceID);
		}

		public SoftwareLock.ZaldavexAppStore.ResourceGroupEntry GetDemoResourceGroup(string serialNumber, string deviceID)
		{
			return Channel.GetDemoResourceGroup(serialNumber, deviceID);
		}

		public SoftwareLock.ZaldavexAppStore.ResourceGroupEntry GetAppOwnerDemoResourceGroup(System.Guid credentialID, System.Guid productIDID)
		{
			return Channel.GetAppOwnerDemoResourceGroup(credentialID, productIDID);
		}
	}
}
