namespace midaLor.Mailer {
    using System.Diagnostics;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using System.Web.Services;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.17929")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="MailServiceSoap", Namespace="http://tempuri.org/")]
    public partial class MailService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        public MailService() {
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/SendMsgParam", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string SendMsgParam(string EventID, string AppID, string AppName, string Subject, string From, string To, string CC, string BCC, string XMLParam, string Priority) {
            object[] results = this.Invoke("SendMsgParam", new object[] {
                        EventID, AppID, AppName, Subject, From, To, CC, BCC, XMLParam, Priority});
            return ((string)(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/SendMsgParamAndSMS", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string SendMsgParamAndSMS(string EventID, string AppID, string AppName, string Subject, string From, string To, string CC, string BCC, string XMLParam, string Priority, string Mobiles, int SendSMS) {
            object[] results = this.Invoke("SendMsgParamAndSMS", new object[] {
                        EventID, AppID, AppName, Subject, From, To, CC, BCC, XMLParam, Priority, Mobiles, SendSMS});
            return ((string)(results[0]));
        }
    }
}
