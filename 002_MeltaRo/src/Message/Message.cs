/*
 * Acts as a client for a remote SOAP message service. Each service operation has a blocking method
 * plus a Begin/End pair, and every one of them hands the operation name and an ordered argument
 * array to SoapHttpClientProtocol. The protocol turns these into a document-literal wrapped
 * request, posts it to Url and reads the reply back into an object array. Begin methods return at
 * once, and the matching End method, given the same IAsyncResult, yields the result or rethrows
 * the failure. The class holds no state beyond the inherited connection settings such as Url.
 */
namespace MeltaRo.Message {
    using System.Diagnostics;
    using System.Web.Services;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using System;
    using System.Xml.Serialization;
    using System.Data;
    
    
    /// <summary>
    /// The binding namespace is used for every request and response element, so it must match the
    /// one the service declares or the server will not recognise the calls.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="MessageSoap", Namespace="http://tempuri.org/")]
    public class Message : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <summary>
        /// Only the endpoint address is set; timeout, credentials and proxy keep the
        /// SoapHttpClientProtocol defaults unless a caller changes them before the first call.
        /// </summary>
        public Message() {
            this.Url = "http://sms.service.example/message.asmx";
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/HelloWorld", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string HelloWorld() {
            // Invoke finds the SoapDocumentMethod attribute on the method with this exact name, so
            // the string must equal the C# method name; the return value comes back at index 0.
            object[] results = this.Invoke("HelloWorld", new object[0]);
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Starts the same call without blocking; callback runs when the reply arrives, and
        /// asyncState is handed back through IAsyncResult.AsyncState.
        /// </summary>
        public System.IAsyncResult BeginHelloWorld(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("HelloWorld", new object[0], callback, asyncState);
        }
        
        /// <summary>
        /// Must receive the IAsyncResult from BeginHelloWorld; EndInvoke waits if the call is still
        /// running and rethrows any SOAP fault or transport error.
        /// </summary>
        public string EndHelloWorld(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/GetMessageCount", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int GetMessageCount(string memberName, string memberPW) {
            // Values sit in parameter order, and each is sent under the element name of the
            // parameter at its position, so swapping memberName and memberPW here would send each
            // under the other's name.
            object[] results = this.Invoke("GetMessageCount", new object[] {
                        memberName,
                        memberPW});
            // The int is unboxed straight from the reply, and its meaning is whatever the service
            // returns.
            return ((int)(results[0]));
        }
        
        public System.IAsyncResult BeginGetMessageCount(string memberName, string memberPW, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetMessageCount", new object[] {
                        memberName,
                        memberPW}, callback, asyncState);
        }
        
        public int EndGetMessageCount(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((int)(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/AddMessageOrders", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int AddMessageOrders(string messageContent, string phone, string webUrl, string memberName, string memberPW) {
            // Five strings go out in the order of the method's parameters, and the int reply is
            // passed to the caller unchanged.
            object[] results = this.Invoke("AddMessageOrders", new object[] {
                        messageContent,
                        phone,
                        webUrl,
                        memberName,
                        memberPW});
            return ((int)(results[0]));
        }
        
        public System.IAsyncResult BeginAddMessageOrders(string messageContent, string phone, string webUrl, string memberName, string memberPW, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("AddMessageOrders", new object[] {
                        messageContent,
                        phone,
                        webUrl,
                        memberName,
                        memberPW}, callback, asyncState);
        }
        
        public int EndAddMessageOrders(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((int)(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/UpdateMessageOrders", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void UpdateMessageOrders(int orderID) {
            // The reply carries no value, so the result array is dropped; a failed call still
            // surfaces as an exception from Invoke.
            this.Invoke("UpdateMessageOrders", new object[] {
                        orderID});
        }
        
        public System.IAsyncResult BeginUpdateMessageOrders(int orderID, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("UpdateMessageOrders", new object[] {
                        orderID}, callback, asyncState);
        }
        
        public void EndUpdateMessageOrders(System.IAsyncResult asyncResult) {
            // EndInvoke is still needed here to finish the call and raise any error, even though
            // there is nothing to return.
            this.EndInvoke(asyncResult);
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/UpdateMessageNum", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void UpdateMessageNum(int memberID, int num) {
            // memberID and num are sent as two int elements in that order.
            this.Invoke("UpdateMessageNum", new object[] {
                        memberID,
                        num});
        }
        
        public System.IAsyncResult BeginUpdateMessageNum(int memberID, int num, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("UpdateMessageNum", new object[] {
                        memberID,
                        num}, callback, asyncState);
        }
        
        public void EndUpdateMessageNum(System.IAsyncResult asyncResult) {
            this.EndInvoke(asyncResult);
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/GetSendMessage", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public System.Data.DataSet GetSendMessage() {
            // The DataSet is built locally from the XML reply, so changes made to it stay on the
            // client.
            object[] results = this.Invoke("GetSendMessage", new object[0]);
            return ((System.Data.DataSet)(results[0]));
        }
        
        public System.IAsyncResult BeginGetSendMessage(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetSendMessage", new object[0], callback, asyncState);
        }
        
        public System.Data.DataSet EndGetSendMessage(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((System.Data.DataSet)(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/GetNews", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetNews() {
            object[] results = this.Invoke("GetNews", new object[0]);
            return ((string)(results[0]));
        }
        
        public System.IAsyncResult BeginGetNews(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetNews", new object[0], callback, asyncState);
        }
        
        public string EndGetNews(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/GetPinganbaby", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool GetPinganbaby() {
            // No arguments are sent, so the bool answer depends only on the service.
            object[] results = this.Invoke("GetPinganbaby", new object[0]);
            return ((bool)(results[0]));
        }
        
        public System.IAsyncResult BeginGetPinganbaby(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetPinganbaby", new object[0], callback, asyncState);
        }
        
        public bool EndGetPinganbaby(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((bool)(results[0]));
        }
    }
}
