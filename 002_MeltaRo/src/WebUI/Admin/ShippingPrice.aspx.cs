/*
 * Admin page that edits the shipping-price formula for each area and shipping method. The first
 * request fills one drop-down with top-level areas and one with shipping methods, preselecting
 * them from the query string. btnSet redirects with both IDs, and the grid then loads on that GET
 * request: the chosen area and its sub-areas, each with its formula and a key "areaID,shippingID".
 * Save writes every row whose formula passes CheckExpression, while the grid's Edit command saves
 * a single row.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Text.RegularExpressions;
using MeltaRo.Utility;
using MeltaRo.Membership;

namespace MeltaRo.WebUI.Admin
{
	/// <summary>
	/// 配送方式价格设定页面
	/// </summary>
	public class ShippingPrice : AdminBase
	{

		protected System.Web.UI.WebControls.DropDownList ddlArea;
		protected System.Web.UI.WebControls.DropDownList ddlShipping;
		protected System.Web.UI.WebControls.Button btnSet;
		protected System.Web.UI.WebControls.DataGrid dgShippingPrice;
		protected System.Web.UI.WebControls.Button btnSave;
		protected System.Web.UI.WebControls.Label lblInfo;
		protected System.Web.UI.WebControls.Label lblAction;
	 
		private void Page_Load(object sender, System.EventArgs e)
		{
			if(!this.IsPostBack)
			{
				this.BindShippingInfos();
				// The grid loads only when both IDs are present. BindShippingInfos must run first,
				// because BindShippingPrice reads the selected items of both lists for its header
				// and label.
				if(Request.QueryString["ShippingID"]!=null && Request.QueryString["ShippingAreaID"]!=null)
					this.BindShippingPrice();
			}
		}

		//生成本次的配送方式
		public string GetShippingName()
		{
			// Returns the visible text of the selected shipping method, not its ID.
			return this.ddlShipping.SelectedItem.Text;
		}

		//绑定定配送地区和配送方式
		private void BindShippingPrice()
		{
			int shippingID = int.Parse(Request.QueryString["ShippingID"].Trim());
			int shippingAreaID = int.Parse(Request.QueryString["ShippingAreaID"].Trim());
			ShippingPriceDB priceDB = new ShippingPriceDB();
			ShippingAreaDB areaDB = new ShippingAreaDB();
			DataTable dtExpression = new DataTable();
			dtExpression.Columns.Add(new DataColumn("PriceID",typeof(string)));
			dtExpression.Columns.Add(new DataColumn("AreaName",typeof(string)));
			dtExpression.Columns.Add (new DataColumn("Expression",typeof(string)));
			DataRow drExpression = dtExpression.NewRow();
			// A composite key such as "12,3", meaning area 12 and method 3, split back into two
			// IDs by both save handlers.
			drExpression[0] = shippingAreaID.ToString() + "," + shippingID.ToString();
			drExpression[1] = areaDB.GetShippingAreaName(shippingAreaID);
			drExpression[2] = priceDB.GetShippingPriceExpression(shippingAreaID,shippingID);
			dtExpression.Rows.Add(drExpression);
			SqlDataReader dr = areaDB.GetSubAreasForPrice(shippingAreaID);
			while(dr.Read())
			{
				drExpression = dtExpression.NewRow();
				drExpression[0] = dr.GetInt32(0).ToString() + "," + shippingID.ToString();
				// Column 2 of the reader is looked up as the parent area's ID to build
				// "parent->child".
				drExpression[1] = areaDB.GetShippingAreaName(dr.GetInt32(2)) + "->" + dr.GetString(1);
				drExpression[2] = priceDB.GetShippingPriceExpression(dr.GetInt32(0),shippingID);
				dtExpression.Rows.Add(drExpression);
			}
			dr.Close();	
			if(dtExpression.Rows.Count>0)
			{
				this.btnSave.Visible = true;
				// The method name is HTML-encoded because the header and the label are rendered as
				// markup.
				this.dgShippingPrice.Columns[1].HeaderText = "“" + HttpUtility.HtmlEncode(this.ddlShipping.SelectedItem.Text) + "”的对应配送公式";
				this.dgShippingPrice.DataSource = dtExpression.DefaultView;
				this.dgShippingPrice.DataBind();	
				this.lblInfo.Text = "您正在设定<b>" + HttpUtility.HtmlEncode(this.ddlArea.SelectedItem.Text) + "</b>与<b>" + HttpUtility.HtmlEncode(this.ddlShipping.SelectedItem.Text) +"</b>的配送公式";
			}
			else
			{
				this.btnSave.Visible = false;
				this.lblInfo.Text = "您选择的地区没有数据";
			}
			dtExpression.Clear();
		}

		
		//绑定配送地区和配送方式到下拉列表框中
		private void BindShippingInfos()
		{
			ShippingAreaDB areaDB = new ShippingAreaDB();
			SqlDataReader drArea=areaDB.GetTopShippingAreas();
			this.ddlArea.Items.Clear();
			ListItem defaultArea = new ListItem("==请选择配送区域==","0");
			this.ddlArea.Items.Add(defaultArea);
			// With no ShippingAreaID, areaID stays 0, no area item is marked, and the list opens
			// on its first item, the "0" placeholder.
			int areaID = 0;
			if(Request.QueryString["ShippingAreaID"]!=null)
				areaID = int.Parse(Request.QueryString["ShippingAreaID"].Trim());
			while(drArea.Read())
			{
				ListItem item=new ListItem(drArea.GetString(1),drArea.GetInt32(0).ToString());
				this.ddlArea.Items.Add(item);
				if(drArea.GetInt32(0)==areaID)
					item.Selected=true;
			}
			drArea.Close();

			ShippingDB shippingDB=new ShippingDB();
			SqlDataReader drShipping=shippingDB.GetShippings();
			this.ddlShipping.Items.Clear();
			ListItem defaultShipping = new ListItem("==请选择配送方式==","0");
			this.ddlShipping.Items.Add(defaultShipping);
			int shippingID = 0;
			if(Request.QueryString["ShippingID"]!=null)
				shippingID = int.Parse(Request.QueryString["ShippingID"].Trim());
			while(drShipping.Read())
			{
				ListItem item=new ListItem(drShipping.GetString(1),drShipping.GetInt32(0).ToString());
				this.ddlShipping.Items.Add(item);
				if(drShipping.GetInt32(0)==shippingID)
					item.Selected=true;
			}
			drShipping.Close();
		}


		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
			this.btnSet.Click += new System.EventHandler(this.btnSet_Click);
			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
			this.dgShippingPrice.EditCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgShippingPrice_EditCommand);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		//转到指定的配送方式页面
		private void btnSet_Click(object sender, System.EventArgs e)
		{
			// Either list left on its "0" placeholder blocks the redirect; the non-short-circuit |
			// evaluates both tests and gives the same result as ||.
			if(this.ddlArea.SelectedValue.Trim() == "0" | this.ddlShipping.SelectedValue.Trim() == "0")
				WebUtils.ShowMsg2(this,"需要选择配送区域和配送方式！");
			else
				Response.Redirect("ShippingPrice.aspx?ShippingAreaID=" + this.ddlArea.SelectedValue + "&ShippingID=" + this.ddlShipping.SelectedValue);
		}

		//保存配送表达式
		private void btnSave_Click(object sender, System.EventArgs e)
		{
			for(int i=0;i<this.dgShippingPrice.Items.Count;i++)
			{
				// DataKeys and Items share one index, so the key gives the area and method for row
				// i.
				string strID = this.dgShippingPrice.DataKeys[i].ToString();
				string[] strIDs = strID.Split(char.Parse(","));
				int areaID = int.Parse(strIDs[0]);
				int shippingID = int.Parse(strIDs[1]);
				ShippingPriceDB priceDB = new ShippingPriceDB();
				TextBox txtExpression = (TextBox)this.dgShippingPrice.Items[i].FindControl("txtExpression");
				if(this.CheckExpression(txtExpression.Text))
				{
					// When the DbType app setting is not "SqlServer", any formula containing a "c"
					// in either case is skipped with a message and the loop moves on.
					if (ConfigurationSettings.AppSettings["DbType"].Trim() !="SqlServer")
					{
						if(txtExpression.Text.ToLower().IndexOf("c")>=0)
						{
							Response.Write("使用Access版本不能使用ceil偏大取整函数");
							continue;
						}
					 }
					priceDB.UpdateShippingPrice(areaID,shippingID,txtExpression.Text);
				}
				else
					Response.Write("公式<font color=red>" + HttpUtility.HtmlEncode(txtExpression.Text) + "</font>不符合要求，此记录没有更新<br>");
			}
			// This message is written after the loop even when some rows were rejected or skipped.
			Response.Write("成功修改配送公式");
		}

		//配送公式验证
		private bool CheckExpression(string express)
		{
			//配送公式的定义:必须由数字、W P Q C 和 + - * / () { } [] 等数学符号组成
			Regex r = new Regex(@"^(^[\]\[\}\{\)\(0-9WwPpQqCc\+-\/\*]*)+$");
			Match m = r.Match(express);
			return m.Success;
		}

		private void dgShippingPrice_EditCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			// Uses the clicked row's index to find its key and textbox, and saves only that row's
			// formula, with the same check but without the DbType test.
			string strID = this.dgShippingPrice.DataKeys[e.Item.ItemIndex].ToString();
			string[] strIDs = strID.Split(char.Parse(","));
			int areaID = int.Parse(strIDs[0]);
			int shippingID = int.Parse(strIDs[1]);
			ShippingPriceDB priceDB = new ShippingPriceDB();
			TextBox txtExpression = (TextBox)this.dgShippingPrice.Items[e.Item.ItemIndex].FindControl("txtExpression");
			if(this.CheckExpression(txtExpression.Text))
				priceDB.UpdateShippingPrice(areaID,shippingID,txtExpression.Text);
			else
				Response.Write("公式<font color=red>" + HttpUtility.HtmlEncode(txtExpression.Text) + "</font>不符合要求，此记录没有更新<br>");
		}
	}
}
