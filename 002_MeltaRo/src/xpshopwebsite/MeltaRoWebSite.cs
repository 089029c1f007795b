/*
 * Acts as a client for a remote news service with three operations that take no arguments and
 * return a string. Each operation has a blocking method and a Begin/End pair, all routed through
 * SoapHttpClientProtocol's Invoke, BeginInvoke and EndInvoke by operation name. The class keeps no
 * state of its own beyond the endpoint address set in the constructor.
 */
namespace MeltaRo.xpshopwebsite {
    using System.Diagnostics;
    using System.Web.Services;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using System;
    using System.Xml.Serialization;
    
    
    /// <summary>
    /// Requests are written in the binding's namespace, which must match the one the service
    /// declares or the server will not recognise the elements.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="MeltaRoWebSiteSoap", Namespace="http://tempuri.org/")]
    public class MeltaRoWebSite : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        public MeltaRoWebSite() {
            this.Url = "http://news.vendor.example/website.asmx";
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/GetNews", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetNews() {
            // The name given to Invoke must equal this method's name, because the protocol reads
            // that method's attribute to build the SOAP action and the request body.
            object[] results = this.Invoke("GetNews", new object[0]);
            return ((string)(results[0]));
        }
        
        public System.IAsyncResult BeginGetNews(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetNews", new object[0], callback, asyncState);
        }
        
        /// <summary>
        /// Only the IAsyncResult from BeginGetNews is valid here; EndInvoke waits for the reply and
        /// rethrows any fault or transport error.
        /// </summary>
        public string EndGetNews(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/GetNews2009", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetNews2009() {
            // A separate operation from GetNews with its own SOAP action, and its reply text is
            // likewise returned as is.
            object[] results = this.Invoke("GetNews2009", new object[0]);
            return ((string)(results[0]));
        }
        
        public System.IAsyncResult BeginGetNews2009(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetNews2009", new object[0], callback, asyncState);
        }
        
        public string EndGetNews2009(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/GetMeltaRoADType", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetMeltaRoADType() {
            // The string reply is returned without any parsing, so reading its content is left to
            // the caller.
            object[] results = this.Invoke("GetMeltaRoADType", new object[0]);
            return ((string)(results[0]));
        }
        
        public System.IAsyncResult BeginGetMeltaRoADType(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetMeltaRoADType", new object[0], callback, asyncState);
        }
        
        public string EndGetMeltaRoADType(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
    }
}
