// Stand-in for the FreeTextBox rich-text editor control (not served by a registry): a plain textarea that keeps the HTML text across post-backs.
using System.Collections.Specialized;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace FreeTextBoxControls {
    /// <summary>
    /// Renders the HTML text in a textarea named after the control and reads it back on post-back.
    /// The toolbar and gallery settings are kept for the pages that set them; no toolbar is drawn.
    /// </summary>
    [ValidationProperty("Text")]
    public class FreeTextBox : WebControl, IPostBackDataHandler {
        public FreeTextBox() : base(HtmlTextWriterTag.Textarea) {
        }

        public string Text {
            get { return (string)(ViewState["Text"] ?? string.Empty); }
            set { ViewState["Text"] = value; }
        }

        public string ToolbarLayout {
            get { return (string)(ViewState["ToolbarLayout"] ?? string.Empty); }
            set { ViewState["ToolbarLayout"] = value; }
        }

        public string ImageGalleryPath {
            get { return (string)(ViewState["ImageGalleryPath"] ?? string.Empty); }
            set { ViewState["ImageGalleryPath"] = value; }
        }

        public string HelperFilesPath {
            get { return (string)(ViewState["HelperFilesPath"] ?? string.Empty); }
            set { ViewState["HelperFilesPath"] = value; }
        }

        public bool RemoveServerNameFromUrls {
            get { return (bool)(ViewState["RemoveServerNameFromUrls"] ?? true); }
            set { ViewState["RemoveServerNameFromUrls"] = value; }
        }

        protected override void OnPreRender(System.EventArgs e) {
            base.OnPreRender(e);
            if (Page != null)
                Page.RegisterRequiresPostBack(this);
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer) {
            writer.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID);
            writer.AddAttribute(HtmlTextWriterAttribute.Rows, "15");
            writer.AddAttribute(HtmlTextWriterAttribute.Cols, "80");
            base.AddAttributesToRender(writer);
        }

        protected override void RenderContents(HtmlTextWriter writer) {
            writer.Write(HttpUtility.HtmlEncode(Text));
        }

        public bool LoadPostData(string postDataKey, NameValueCollection postCollection) {
            string posted = postCollection[postDataKey];
            if (posted == null || posted == Text)
                return false;
            Text = posted;
            return true;
        }

        public void RaisePostDataChangedEvent() {
        }
    }
}
