/*
 * Serves shipping-invoice data as text to script calls instead of rendering a form. When both type
 * and Action are in the query string, Page_Load runs GetList or Delete and then ends the response,
 * so no page markup follows. Without them, only the Invoice power check runs and the page renders
 * normally.
 */
namespace MeltaRo.Manage
{
	using System;
	using System.Data;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;

	public class ShipInvoice : AdminBase
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;

		protected void Page_Load(object sender, System.EventArgs e)
		{
			CheckPower(CurrentAdmin.Powers.Invoice);
			if (Request.QueryString["type"]!=null &&Request.QueryString["Action"]!=null)
			{
				switch(Request.QueryString["Action"])
				{
					case "GetList":
						GetList();
						break;
					case "Delete":
						Delete();
						break;					
				}
				// An unknown Action still ends the response, returning an empty body.
				Response.End();
			}
		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			base.OnInit(e);
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
		}
		
		/// <summary>
		/// Designer supportfunction - not to be modified by the Code Editor
		/// </summary>
		private void InitializeComponent()
		{    

		}
		#endregion

		private void GetList()
		{
			// Each default applies only when its parameter is missing: 30 rows, page 1, search
			// type 1. A value that is present but not numeric makes int.Parse throw.
			int PageSize=30;
			int Page=1;
			int SearchType=1;
			int rowCount = 0;
			if(Request.QueryString["SearchType"] != null)
			{
				SearchType=int.Parse(Request.QueryString["SearchType"]);
			}
			if(Request.QueryString["PageSize"] != null)
			{
				PageSize=int.Parse(Request.QueryString["PageSize"]);
			}
			if(Request.QueryString["Page"] != null)
			{
				Page=int.Parse(Request.QueryString["Page"]);
			}
			MeltaRo.Utility.ShippingInvoiceDB ShippingInvoiceDB=new MeltaRo.Utility.ShippingInvoiceDB();
			DataTable ShipInvoice=ShippingInvoiceDB.GetList(Page,PageSize,SearchType,ref rowCount).Tables[0];
			System.Text.StringBuilder temp=new System.Text.StringBuilder();
			temp.Append("{");
			temp.Append("\"totalCount\":");
			temp.Append("\"" + rowCount + "\",");
			ShipInvoice.TableName = "ShippingInvoice";
			// The first and last characters of the serialized table are removed so its content is
			// spliced into the outer object right after totalCount, which is written as a quoted
			// string.
			string json = DBUtility.MeltaRoJson.DtToJSON(ShipInvoice);
			if(json.Trim()!="")
			{
				json = json.Remove(0, 1);
				json = json.Remove(json.Length - 1, 1);
			}
			temp.Append(json);
			temp.Append("}");	
			Response.Write(temp);
			Response.End();
		}

		private void Delete()
		{
			MeltaRo.Utility.ShippingInvoiceDB ShippingInvoiceDB=new MeltaRo.Utility.ShippingInvoiceDB();
			// IDs is passed on exactly as received, and the integer result becomes the response
			// body.
			int result=ShippingInvoiceDB.DeleteShippingInvoice(Request.QueryString["IDs"]);
			Response.Write(result);
		}
	}
}
