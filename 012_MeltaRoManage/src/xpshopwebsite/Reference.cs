// Web reference "xpshopwebsite" of the back office (SOAP client of the maker's site service), as in 002_MeltaRo/src/xpshopwebsite/MeltaRoWebSite.cs; AD calls GetMeltaRoADType inside a try.
namespace MeltaRo.Manage.xpshopwebsite {
    using System.Web.Services;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="MeltaRoWebSiteSoap", Namespace="http://tempuri.org/")]
    public class MeltaRoWebSite : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        public MeltaRoWebSite() {
            this.Url = "http://news.vendor.example/website.asmx";
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/GetMeltaRoADType", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetMeltaRoADType() {
            object[] results = this.Invoke("GetMeltaRoADType", new object[0]);
            return ((string)(results[0]));
        }
    }
}
