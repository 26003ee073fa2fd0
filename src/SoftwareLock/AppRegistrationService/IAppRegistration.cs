namespace SoftwareLock.AppRegistrationService {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="AppRegistrationService.IAppRegistration")]
    public interface IAppRegistration {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAppRegistration/GetRegistrationNumber", ReplyAction="http://tempuri.org/IAppRegistration/GetRegistrationNumberResponse")]
        string GetRegistrationNumber(string serialNumber, string deviceID, string applicationID);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAppRegistration/GetRegistrationNumber", ReplyAction="http://tempuri.org/IAppRegistration/GetRegistrationNumberResponse")]
        System.Threading.Tasks.Task<string> GetRegistrationNumberAsync(string serialNumber, string deviceID, string applicationID);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAppRegistration/PartnerSignUp", ReplyAction="http://tempuri.org/IAppRegistration/PartnerSignUpResponse")]
        string PartnerSignUp(PartnerSignupData partnerSignupData);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAppRegistration/PartnerSignUp", ReplyAction="http://tempuri.org/IAppRegistration/PartnerSignUpResponse")]
        System.Threading.Tasks.Task<string> PartnerSignUpAsync(PartnerSignupData partnerSignupData);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAppRegistration/PartnerSignIn", ReplyAction="http://tempuri.org/IAppRegistration/PartnerSignInResponse")]
        PartnerData PartnerSignIn(string email, string password);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAppRegistration/PartnerSignIn", ReplyAction="http://tempuri.org/IAppRegistration/PartnerSignInResponse")]
        System.Threading.Tasks.Task<PartnerData> PartnerSignInAsync(string email, string password);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAppRegistration/GetPaypalUrlForPartner", ReplyAction="http://tempuri.org/IAppRegistration/GetPaypalUrlForPartnerResponse")]
        string GetPaypalUrlForPartner(string email, string password, string appID, int quantity, string returnUrl, string cancelUrl);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAppRegistration/GetPaypalUrlForPartner", ReplyAction="http://tempuri.org/IAppRegistration/GetPaypalUrlForPartnerResponse")]
        System.Threading.Tasks.Task<string> GetPaypalUrlForPartnerAsync(string email, string password, string appID, int quantity, string returnUrl, string cancelUrl);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAppRegistration/PaypalComplete", ReplyAction="http://tempuri.org/IAppRegistration/PaypalCompleteResponse")]
        string PaypalComplete(string token, string payerID);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAppRegistration/PaypalComplete", ReplyAction="http://tempuri.org/IAppRegistration/PaypalCompleteResponse")]
        System.Threading.Tasks.Task<string> PaypalCompleteAsync(string token, string payerID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAppRegistration/GeSignIntPartner", ReplyAction="http://tempuri.org/IAppRegistration/GeSignIntPartnerResponse")]
        PartnerData GeSignIntPartner();

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAppRegistration/GeSignIntPartner", ReplyAction="http://tempuri.org/IAppRegistration/GeSignIntPartnerResponse")]
        System.Threading.Tasks.Task<PartnerData> GeSignIntPartnerAsync();

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAppRegistration/SubscriptionIsActive", ReplyAction="http://tempuri.org/IAppRegistration/SubscriptionIsActiveResponse")]
        SubscriptionIsActiveResponse SubscriptionIsActive(SubscriptionIsActiveRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAppRegistration/SubscriptionIsActive", ReplyAction="http://tempuri.org/IAppRegistration/SubscriptionIsActiveResponse")]
        System.Threading.Tasks.Task<SubscriptionIsActiveResponse> SubscriptionIsActiveAsync(SubscriptionIsActiveRequest request);
    }
}
