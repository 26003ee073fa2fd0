namespace SoftwareLock.AppRegistrationService {
    using System.Runtime.Serialization;
    using System;

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="PartnerSignupData", Namespace="http://schemas.datacontract.org/2004/07/ZaldavexAppStore")]
    [System.SerializableAttribute()]
    public class PartnerSignupData : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string AddressField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CityField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ConfirmPasswordField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string EmailField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string OrganizationField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PasswordField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string RetypeEmailField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string VatNumberField;
        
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
        public string Address {
            get {
                return this.AddressField;
            }
            set {
                if ((object.ReferenceEquals(this.AddressField, value) != true)) {
                    this.AddressField = value;
                    this.RaisePropertyChanged("Address");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string City {
            get {
                return this.CityField;
            }
            set {
                if ((object.ReferenceEquals(this.CityField, value) != true)) {
                    this.CityField = value;
                    this.RaisePropertyChanged("City");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ConfirmPassword {
            get {
                return this.ConfirmPasswordField;
            }
            set {
                if ((object.ReferenceEquals(this.ConfirmPasswordField, value) != true)) {
                    this.ConfirmPasswordField = value;
                    this.RaisePropertyChanged("ConfirmPassword");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Email {
            get {
                return this.EmailField;
            }
            set {
                if ((object.ReferenceEquals(this.EmailField, value) != true)) {
                    this.EmailField = value;
                    this.RaisePropertyChanged("Email");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Organization {
            get {
                return this.OrganizationField;
            }
            set {
                if ((object.ReferenceEquals(this.OrganizationField, value) != true)) {
                    this.OrganizationField = value;
                    this.RaisePropertyChanged("Organization");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Password {
            get {
                return this.PasswordField;
            }
            set {
                if ((object.ReferenceEquals(this.PasswordField, value) != true)) {
                    this.PasswordField = value;
                    this.RaisePropertyChanged("Password");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string RetypeEmail {
            get {
                return this.RetypeEmailField;
            }
            set {
                if ((object.ReferenceEquals(this.RetypeEmailField, value) != true)) {
                    this.RetypeEmailField = value;
                    this.RaisePropertyChanged("RetypeEmail");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string VatNumber {
            get {
                return this.VatNumberField;
            }
            set {
                if ((object.ReferenceEquals(this.VatNumberField, value) != true)) {
                    this.VatNumberField = value;
                    this.RaisePropertyChanged("VatNumber");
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
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="PartnerData", Namespace="http://schemas.datacontract.org/2004/07/ZaldavexAppStore")]
    [System.SerializableAttribute()]
    public class PartnerData : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string AddressField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CityField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string EmailField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private SoftwareLock.AppRegistrationService.LicensesTicket[] LicensesTicketsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string OrganizationField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PasswordField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string VatNumberField;
        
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
        public string Address {
            get {
                return this.AddressField;
            }
            set {
                if ((object.ReferenceEquals(this.AddressField, value) != true)) {
                    this.AddressField = value;
                    this.RaisePropertyChanged("Address");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string City {
            get {
                return this.CityField;
            }
            set {
                if ((object.ReferenceEquals(this.CityField, value) != true)) {
                    this.CityField = value;
                    this.RaisePropertyChanged("City");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Email {
            get {
                return this.EmailField;
            }
            set {
                if ((object.ReferenceEquals(this.EmailField, value) != true)) {
                    this.EmailField = value;
                    this.RaisePropertyChanged("Email");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public SoftwareLock.AppRegistrationService.LicensesTicket[] LicensesTickets {
            get {
                return this.LicensesTicketsField;
            }
            set {
                if ((object.ReferenceEquals(this.LicensesTicketsField, value) != true)) {
                    this.LicensesTicketsField = value;
                    this.RaisePropertyChanged("LicensesTickets");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Organization {
            get {
                return this.OrganizationField;
            }
            set {
                if ((object.ReferenceEquals(this.OrganizationField, value) != true)) {
                    this.OrganizationField = value;
                    this.RaisePropertyChanged("Organization");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Password {
            get {
                return this.PasswordField;
            }
            set {
                if ((object.ReferenceEquals(this.PasswordField, value) != true)) {
                    this.PasswordField = value;
                    this.RaisePropertyChanged("Password");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string VatNumber {
            get {
                return this.VatNumberField;
            }
            set {
                if ((object.ReferenceEquals(this.VatNumberField, value) != true)) {
                    this.VatNumberField = value;
                    this.RaisePropertyChanged("VatNumber");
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
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="LicensesTicket", Namespace="http://schemas.datacontract.org/2004/07/ZaldavexAppStore")]
    [System.SerializableAttribute()]
    public class LicensesTicket : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ApplicatioNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ApplicationIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int NumberOfLicensesField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TicketIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private double WholesalePriceField;
        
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
        public string ApplicatioName {
            get {
                return this.ApplicatioNameField;
            }
            set {
                if ((object.ReferenceEquals(this.ApplicatioNameField, value) != true)) {
                    this.ApplicatioNameField = value;
                    this.RaisePropertyChanged("ApplicatioName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ApplicationID {
            get {
                return this.ApplicationIDField;
            }
            set {
                if ((object.ReferenceEquals(this.ApplicationIDField, value) != true)) {
                    this.ApplicationIDField = value;
                    this.RaisePropertyChanged("ApplicationID");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int NumberOfLicenses {
            get {
                return this.NumberOfLicensesField;
            }
            set {
                if ((this.NumberOfLicensesField.Equals(value) != true)) {
                    this.NumberOfLicensesField = value;
                    this.RaisePropertyChanged("NumberOfLicenses");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TicketID {
            get {
                return this.TicketIDField;
            }
            set {
                if ((object.ReferenceEquals(this.TicketIDField, value) != true)) {
                    this.TicketIDField = value;
                    this.RaisePropertyChanged("TicketID");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public double WholesalePrice {
            get {
                return this.WholesalePriceField;
            }
            set {
                if ((this.WholesalePriceField.Equals(value) != true)) {
                    this.WholesalePriceField = value;
                    this.RaisePropertyChanged("WholesalePrice");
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
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SubscriptionIsActive", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class SubscriptionIsActiveRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string deviceID;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string applicationID;
        
        public SubscriptionIsActiveRequest() {
        }
        
        public SubscriptionIsActiveRequest(string deviceID, string applicationID) {
            this.deviceID = deviceID;
            this.applicationID = applicationID;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SubscriptionIsActiveResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class SubscriptionIsActiveResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public int SubscriptionIsActiveResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public int remainingDays;
        
        public SubscriptionIsActiveResponse() {
        }
        
        public SubscriptionIsActiveResponse(int SubscriptionIsActiveResult, int remainingDays) {
            this.SubscriptionIsActiveResult = SubscriptionIsActiveResult;
            this.remainingDays = remainingDays;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class AppRegistrationClient : System.ServiceModel.ClientBase<IAppRegistration>, IAppRegistration {
        public AppRegistrationClient() {
        }
        
        public AppRegistrationClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public AppRegistrationClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public AppRegistrationClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public AppRegistrationClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public string GetRegistrationNumber(string serialNumber, string deviceID, string applicationID) {
            return base.Channel.GetRegistrationNumber(serialNumber, deviceID, applicationID);
        }
        
        public System.Threading.Tasks.Task<string> GetRegistrationNumberAsync(string serialNumber, string deviceID, string applicationID) {
            return base.Channel.GetRegistrationNumberAsync(serialNumber, deviceID, applicationID);
        }
        
        public string PartnerSignUp(SoftwareLock.AppRegistrationService.PartnerSignupData partnerSignupData) {
            return base.Channel.PartnerSignUp(partnerSignupData);
        }
        
        public System.Threading.Tasks.Task<string> PartnerSignUpAsync(SoftwareLock.AppRegistrationService.PartnerSignupData partnerSignupData) {
            return base.Channel.PartnerSignUpAsync(partnerSignupData);
        }
        
        public SoftwareLock.AppRegistrationService.PartnerData PartnerSignIn(string email, string password) {
            return base.Channel.PartnerSignIn(email, password);
        }
        
        public System.Threading.Tasks.Task<SoftwareLock.AppRegistrationService.PartnerData> PartnerSignInAsync(string email, string password) {
            return base.Channel.PartnerSignInAsync(email, password);
        }
        
        public string GetPaypalUrlForPartner(string email, string password, string appID, int quantity, string returnUrl, string cancelUrl) {
            return base.Channel.GetPaypalUrlForPartner(email, password, appID, quantity, returnUrl, cancelUrl);
        }
        
        public System.Threading.Tasks.Task<string> GetPaypalUrlForPartnerAsync(string email, string password, string appID, int quantity, string returnUrl, string cancelUrl) {
            return base.Channel.GetPaypalUrlForPartnerAsync(email, password, appID, quantity, returnUrl, cancelUrl);
        }
        
        public string PaypalComplete(string token, string payerID) {
            return base.Channel.PaypalComplete(token, payerID);
        }
        
        public System.Threading.Tasks.Task<string> PaypalCompleteAsync(string token, string payerID) {
            return base.Channel.PaypalCompleteAsync(token, payerID);
        }
        
        public SoftwareLock.AppRegistrationService.PartnerData GeSignIntPartner() {
            return base.Channel.GeSignIntPartner();
        }
        
        public System.Threading.Tasks.Task<SoftwareLock.AppRegistrationService.PartnerData> GeSignIntPartnerAsync() {
            return base.Channel.GeSignIntPartnerAsync();
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SoftwareLock.AppRegistrationService.SubscriptionIsActiveResponse SoftwareLock.AppRegistrationService.IAppRegistration.SubscriptionIsActive(SoftwareLock.AppRegistrationService.SubscriptionIsActiveRequest request) {
            return base.Channel.SubscriptionIsActive(request);
        }
        
        public int SubscriptionIsActive(string deviceID, string applicationID, out int remainingDays) {
            SoftwareLock.AppRegistrationService.SubscriptionIsActiveRequest inValue = new SoftwareLock.AppRegistrationService.SubscriptionIsActiveRequest();
            inValue.deviceID = deviceID;
            inValue.applicationID = applicationID;
            SoftwareLock.AppRegistrationService.SubscriptionIsActiveResponse retVal = ((SoftwareLock.AppRegistrationService.IAppRegistration)(this)).SubscriptionIsActive(inValue);
            remainingDays = retVal.remainingDays;
            return retVal.SubscriptionIsActiveResult;
        }
        
        public System.Threading.Tasks.Task<SoftwareLock.AppRegistrationService.SubscriptionIsActiveResponse> SubscriptionIsActiveAsync(SoftwareLock.AppRegistrationService.SubscriptionIsActiveRequest request) {
            return base.Channel.SubscriptionIsActiveAsync(request);
        }
    }
}
