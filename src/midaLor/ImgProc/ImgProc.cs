namespace midaLor.ImgProc {
    using System.Diagnostics;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using System.Web.Services;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.17929")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="ImgProcSoap", Namespace="http://tempuri.org/")]
    public partial class ImgProc : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        public ImgProc() {
        }
    }
}
