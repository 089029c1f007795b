/*
 * Writes a server form's opening-tag attributes: name, method, the remaining attributes and the
 * id. It never writes an action attribute, so under HTML rules the browser posts back to the
 * current document URL.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;

namespace ActionlessForm
{
	/// <summary>
	/// Summary description for ActionlessForm.
	/// </summary>
	public class Form : HtmlForm
	{
		protected override void RenderAttributes(HtmlTextWriter writer) 
		{        
			writer.WriteAttribute("name", this.Name);
			this.Attributes.Remove("name");
			writer.WriteAttribute("method", this.Method);
			this.Attributes.Remove("method");
			this.Attributes.Remove("action");
			this.Attributes.Render(writer);
			if(ID != null)
				writer.WriteAttribute("id", ClientID);
		}
	}
}
