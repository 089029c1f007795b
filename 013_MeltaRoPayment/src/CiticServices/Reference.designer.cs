namespace MeltaRo.Payment.CiticServices {
    using System;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3038")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="PaymentServicesServiceSoapBinding", Namespace="http://bean.services.payment.citic.com/")]
    public partial class PaymentServicesService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <remarks/>
        public PaymentServicesService() {
            this.Url = global::MeltaRo.Payment.Properties.Settings.Default.MeltaRo_Payment_CiticServices_PaymentServicesService;
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestNamespace="http://services.payment.citic.com/", ResponseNamespace="http://services.payment.citic.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("return", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string sendRequestB2COrder(Order arg0, ReqHead arg1, string[] arg2) {
            object[] results = this.Invoke("sendRequestB2COrder", new object[] {
                        arg0,
                        arg1,
                        arg2});
            return ((string)(results[0]));
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://bean.services.payment.citic.com/")]
    public partial class Order {
        
        private string signatureField;

        private string amountField;

        private string bgPaySucUrlField;

        private string cnyAmountField;

        private string descriptionField;

        private string exchRateField;

        private string merchantIdField;

        private string merOrderIdField;

        private string orderDateField;

        private string orderTimeField;

        private string pageUrlField;

        private string payMethodField;

        private string valuationTypeField;
        
        /// <remarks/>
        public string signature {
            get {
                return this.signatureField;
            }
            set {
                this.signatureField = value;
            }
        }
        
        /// <remarks/>
        public string amount {
            get {
                return this.amountField;
            }
            set {
                this.amountField = value;
            }
        }
        
        /// <remarks/>
        public string bgPaySucUrl {
            get {
                return this.bgPaySucUrlField;
            }
            set {
                this.bgPaySucUrlField = value;
            }
        }
        
        /// <remarks/>
        public string cnyAmount {
            get {
                return this.cnyAmountField;
            }
            set {
                this.cnyAmountField = value;
            }
        }
        
        /// <remarks/>
        public string description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }
        
        /// <remarks/>
        public string exchRate {
            get {
                return this.exchRateField;
            }
            set {
                this.exchRateField = value;
            }
        }
        
        /// <remarks/>
        public string merchantId {
            get {
                return this.merchantIdField;
            }
            set {
                this.merchantIdField = value;
            }
        }
        
        /// <remarks/>
        public string merOrderId {
            get {
                return this.merOrderIdField;
            }
            set {
                this.merOrderIdField = value;
            }
        }
        
        /// <remarks/>
        public string orderDate {
            get {
                return this.orderDateField;
            }
            set {
                this.orderDateField = value;
            }
        }
        
        /// <remarks/>
        public string orderTime {
            get {
                return this.orderTimeField;
            }
            set {
                this.orderTimeField = value;
            }
        }
        
        /// <remarks/>
        public string pageUrl {
            get {
                return this.pageUrlField;
            }
            set {
                this.pageUrlField = value;
            }
        }
        
        /// <remarks/>
        public string payMethod {
            get {
                return this.payMethodField;
            }
            set {
                this.payMethodField = value;
            }
        }
        
        /// <remarks/>
        public string valuationType {
            get {
                return this.valuationTypeField;
            }
            set {
                this.valuationTypeField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://bean.services.payment.citic.com/")]
    public partial class ReqHead {
        
        private string devidField;

        private string pwdField;

        private string timestampField;

        /// <remarks/>
        public string devid {
            get {
                return this.devidField;
            }
            set {
                this.devidField = value;
            }
        }
        
        /// <remarks/>
        public string pwd {
            get {
                return this.pwdField;
            }
            set {
                this.pwdField = value;
            }
        }
        
        /// <remarks/>
        public string timestamp {
            get {
                return this.timestampField;
            }
            set {
                this.timestampField = value;
            }
        }
    }
}
