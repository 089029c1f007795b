/*
 * Serves a page that fills a parent drop-down with top-level shipping areas on every load and
 * answers two query-string requests by writing plain text straight into the response. With
 * `parent_id` it writes that area's sub-areas as a delimited string, and with `num` it writes the
 * number doubled.
 */
namespace MeltaRo.WebUI
{
	using System;
	using System.Data;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using MeltaRo.Utility;

	public class WebForm1 : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.DropDownList DropDownList1;
		protected System.Web.UI.WebControls.LinkButton LinkButton1;
		protected System.Web.UI.WebControls.LinkButton LinkButton2;
		protected System.Web.UI.WebControls.DropDownList dListParent;
		protected System.Web.UI.WebControls.DropDownList dListChild;
		protected System.Web.UI.WebControls.TextBox TextBox1;
		protected System.Web.UI.WebControls.TextBox TextBox2;
		protected System.Web.UI.WebControls.Button Button1;
	
		private void Page_Load(object sender, System.EventArgs e)
		{
			this.BindDrop();
			if (Request.QueryString["num"] != null)
			{
				// `int.Parse` throws on a non-numeric value, so `num=21` writes "42" but `num=x`
				// fails the request.
				Response.Write((2*int.Parse(Request.QueryString["num"])).ToString());
			}
		}
		private void BindDrop()
		{
			BindParent();
			if (Request.QueryString["parent_id"] != null)
			{
				BindChild(int.Parse(Request.QueryString["parent_id"]));
			}
		}
		private void BindParent()
		{
			ShippingAreaDB objShip = new ShippingAreaDB();
			IDataReader reader = objShip.GetTopShippingAreas();

			dListParent.Items.Clear();
			while (reader.Read())
			{
				// Column 1 becomes the visible text and column 0, the integer ID, the item value.
				ListItem li = new ListItem(reader.GetString (1), reader.GetInt32 (0).ToString());
				dListParent.Items.Add (li);
			}
			reader.Close ();
		}
		private void BindChild(int parentID)
		{
			string areas="";
			ShippingAreaDB objShip = new ShippingAreaDB();
			int tid=parentID;
			IDataReader reader = objShip.GetSubAreas(tid);

			dListChild.Items.Clear();
			while (reader.Read())
			{
				// Each row adds a leading comma and an "id|name" pair, so rows (5,A) and (6,B)
				// give ",5|A,6|B".
				areas=areas+","+reader[0].ToString()+"|"+reader[1].ToString();
			}
			reader.Close ();
			Response.Write(areas);
		}

		#region Web 窗体设计器生成的代码
		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
			// `InitializeComponent` runs first so the `Load` handler is attached before the base
			// class raises page events.
			base.OnInit(e);
		}
		
		/// <summary>
		///		设计器支持所需的方法 - 不要使用代码编辑器修改
		///		此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
