namespace MeltaRo.Payment.CiticServices {
    using System.Xml.Serialization;
    using System;
    using System.Web.Services.Protocols;
    using System.Web.Services;
    using System.ComponentModel;
    
    
    public class changePasswordCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        internal changePasswordCompletedEventArgs(System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
        }
    }
    
    public class checkAccountCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        internal checkAccountCompletedEventArgs(System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
        }
    }
    
    public class checkCardInfoCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        internal checkCardInfoCompletedEventArgs(System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
        }
    }
    
    public class confirmInfoCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        internal confirmInfoCompletedEventArgs(System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
        }
    }
    
    public class dividedPaymentCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        internal dividedPaymentCompletedEventArgs(System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
        }
    }
    
    public class dividedPaymentReversalCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        internal dividedPaymentReversalCompletedEventArgs(System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
        }
    }
    
    public class downloadCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        internal downloadCompletedEventArgs(System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
        }
    }
    
    public class dynamicValidateCodeCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        internal dynamicValidateCodeCompletedEventArgs(System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
        }
    }
    
    public class getDynamicPwdCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        internal getDynamicPwdCompletedEventArgs(System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
        }
    }
    
    public class getOrderResultCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        internal getOrderResultCompletedEventArgs(System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
        }
    }
    
    public class getQuestResultCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        internal getQuestResultCompletedEventArgs(System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
        }
    }
    
    public class hirePurchaseReturnCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        internal hirePurchaseReturnCompletedEventArgs(System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
        }
    }
    
    public class logoutCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        internal logoutCompletedEventArgs(System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
        }
    }
    
    public class maintainSessionCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        internal maintainSessionCompletedEventArgs(System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
        }
    }
    
    public class querySignCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        internal querySignCompletedEventArgs(System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
        }
    }
    
    public class settltmentCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        internal settltmentCompletedEventArgs(System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
        }
    }
    
    public class signCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        internal signCompletedEventArgs(System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
        }
    }
    
    public class signCancelCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        internal signCancelCompletedEventArgs(System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.1433")]
    public delegate void changePasswordCompletedEventHandler(object sender, changePasswordCompletedEventArgs e);
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.1433")]
    public delegate void checkAccountCompletedEventHandler(object sender, checkAccountCompletedEventArgs e);
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.1433")]
    public delegate void checkCardInfoCompletedEventHandler(object sender, checkCardInfoCompletedEventArgs e);
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.1433")]
    public delegate void confirmInfoCompletedEventHandler(object sender, confirmInfoCompletedEventArgs e);
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.1433")]
    public delegate void dividedPaymentCompletedEventHandler(object sender, dividedPaymentCompletedEventArgs e);
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.1433")]
    public delegate void dividedPaymentReversalCompletedEventHandler(object sender, dividedPaymentReversalCompletedEventArgs e);
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.1433")]
    public delegate void downloadCompletedEventHandler(object sender, downloadCompletedEventArgs e);
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.1433")]
    public delegate void dynamicValidateCodeCompletedEventHandler(object sender, dynamicValidateCodeCompletedEventArgs e);
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.1433")]
    public delegate void getDynamicPwdCompletedEventHandler(object sender, getDynamicPwdCompletedEventArgs e);
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.1433")]
    public delegate void getOrderResultCompletedEventHandler(object sender, getOrderResultCompletedEventArgs e);
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.1433")]
    public delegate void getQuestResultCompletedEventHandler(object sender, getQuestResultCompletedEventArgs e);
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.1433")]
    public delegate void hirePurchaseReturnCompletedEventHandler(object sender, hirePurchaseReturnCompletedEventArgs e);
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.1433")]
    public delegate void logoutCompletedEventHandler(object sender, logoutCompletedEventArgs e);
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.1433")]
    public delegate void maintainSessionCompletedEventHandler(object sender, maintainSessionCompletedEventArgs e);
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.1433")]
    public delegate void querySignCompletedEventHandler(object sender, querySignCompletedEventArgs e);
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.1433")]
    public delegate void settltmentCompletedEventHandler(object sender, settltmentCompletedEventArgs e);
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.1433")]
    public delegate void signCancelCompletedEventHandler(object sender, signCancelCompletedEventArgs e);
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.1433")]
    public delegate void signCompletedEventHandler(object sender, signCompletedEventArgs e);
}
