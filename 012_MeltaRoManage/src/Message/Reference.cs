// Web reference "Message" of the back office (SOAP client of the SMS message service), as in 002_MeltaRo/src/Message/Message.cs; SystemConfig only constructs it.
namespace MeltaRo.Manage.Message {
    using System.Web.Services;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="MessageSoap", Namespace="http://tempuri.org/")]
    public class Message : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        public Message() {
            this.Url = "http://sms.service.example/message.asmx";
        }
    }
}
