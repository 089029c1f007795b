// Stand-in for PayPal.Web.Controls (UploadCompleteCartButton, CartItem; a billing service): the button raises Click on the page and pays nothing.
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace PayPal.Web.Controls
{
    /// <summary>One line of the cart handed to the payment page.</summary>
    public class CartItem
    {
        public string ItemName { get; set; }
        public string Option1FieldName { get; set; }
        public int Quantity { get; set; }
        public float Amount { get; set; }
    }

    /// <summary>
    /// A submit button that raises Click on its page. The stand-in does not hand the cart to PayPal:
    /// nothing is paid, and the return/cancel addresses are only kept.
    /// </summary>
    public class UploadCompleteCartButton : WebControl, IPostBackEventHandler
    {
        private readonly List<CartItem> _cartItems = new List<CartItem>();

        public UploadCompleteCartButton() : base(HtmlTextWriterTag.Input)
        {
        }

        public event EventHandler Click;

        public string BusinessEmail
        {
            get { return (string)ViewState["BusinessEmail"] ?? ""; }
            set { ViewState["BusinessEmail"] = value; }
        }

        public string Custom
        {
            get { return (string)ViewState["Custom"] ?? ""; }
            set { ViewState["Custom"] = value; }
        }

        public string ReturnUrl
        {
            get { return (string)ViewState["ReturnUrl"] ?? ""; }
            set { ViewState["ReturnUrl"] = value; }
        }

        public string CancelPurchaseUrl
        {
            get { return (string)ViewState["CancelPurchaseUrl"] ?? ""; }
            set { ViewState["CancelPurchaseUrl"] = value; }
        }

        public List<CartItem> CartItems
        {
            get { return _cartItems; }
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            writer.AddAttribute(HtmlTextWriterAttribute.Type, "submit");
            writer.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID);
            writer.AddAttribute(HtmlTextWriterAttribute.Value, "PayPal");
            base.AddAttributesToRender(writer);
        }

        public void RaisePostBackEvent(string eventArgument)
        {
            if (Click != null)
                Click(this, EventArgs.Empty);
        }
    }
}
