/*
 * Renders a server-side HTML form tag without an action attribute, so the browser submits the form
 * to the address of the current page. The name, method, remaining attributes and client id are
 * still written.
 */
using System.Web.UI;

namespace ActionlessForm
{
    public class Form : System.Web.UI.HtmlControls.HtmlForm
    {
        protected override void RenderAttributes(HtmlTextWriter writer)
        {
            writer.WriteAttribute("name", Name);
            // Each attribute is removed once written so that Attributes.Render below does not emit
            // it a second time.
            Attributes.Remove("name");
            writer.WriteAttribute("method", Method);
            Attributes.Remove("method");
            Attributes.Remove("action");
            Attributes.Render(writer);
            if (ID != null) writer.WriteAttribute("id", ClientID);
        }
    }
}
