/*
 * Lets an administrator assign price formulas to one shipping method for a top-level area and its
 * sub-areas. The area and method are chosen in two dropdowns, and btnSet puts both IDs into the
 * query string. A fresh load with both IDs then fills the grid with the area's row followed by its
 * sub-areas, each showing its current expression. Each row key packs "areaID,shippingID". The save
 * and edit handlers split that key, test the text with CheckExpression and store it through
 * UpdateShippingPrice.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Text.RegularExpressions;
using System.Configuration;
using MeltaRo.Utility;
using System.Data.SqlClient;
namespace MeltaRo.WebUI.Admin
{
	public class ShippingPrice : System.Web.UI.Page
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
			if(!IsPostBack)
			{
				BindShippingInfos();
				// Both IDs are required because BindShippingPrice parses both with int.Parse,
				// which throws on a non-numeric value.
				if(Request.QueryString["ShippingID"]!=null && Request.QueryString["ShippingAreaID"]!=null)
				{
					BindShippingPrice();
				}
			}
		}
		public string GetShippingName()
		{
			return ddlShipping.SelectedItem.Text;
		}
		//公用函数，显示地区的配送公式
		private void BindShippingPrice()
		{
			int ShippingID=int.Parse(Request.QueryString["ShippingID"].Trim());
			int ShippingAreaID=int.Parse(Request.QueryString["ShippingAreaID"].Trim());
			ShippingPriceDB spDB=new ShippingPriceDB();
			ShippingAreaDB saDB=new ShippingAreaDB();
			DataTable dt=new DataTable();
			dt.Columns.Add(new DataColumn("PriceID",typeof(string)));
			dt.Columns.Add(new DataColumn("AreaName",typeof(string)));
			dt.Columns.Add(new DataColumn("Expression",typeof(string)));
			//显示顶级地区,显示为“顶级地区名”
			DataRow dr=dt.NewRow(); 
			// The key joins the two IDs with a comma, for example area 5 and method 2 give "5,2".
			// btnSave_Click and the edit handler split this value back out of DataKeys.
			dr[0]=ShippingAreaID.ToString()+"," +ShippingID.ToString();
			dr[1]=saDB.GetShippingAreaName(ShippingAreaID);
			dr[2]=spDB.GetShippingPriceExpression(ShippingAreaID,ShippingID);
			dt.Rows.Add(dr);
			//显示其下属地区，地区名前显示“父级地区名->该地区名”
			SqlDataReader sReader=saDB.GetSubAreasForPrice(ShippingAreaID);
			while(sReader.Read())
			{
				DataRow dr1=dt.NewRow(); 
				dr1[0]=sReader.GetInt32(0).ToString()+"," +ShippingID.ToString();
				// The parent's name is fetched by its own call for each row, giving labels such as
				// "Parent->Child".
				dr1[1]=saDB.GetShippingAreaName(sReader.GetInt32(2))+"->"+sReader.GetString(1);
				dr1[2]=spDB.GetShippingPriceExpression(sReader.GetInt32(0),ShippingID);
				dt.Rows.Add(dr1);
			}
			sReader.Close();
			if(dt.Rows.Count>0)
			{
				btnSave.Visible=true;
				// Column 1's header is rewritten to name the shipping method currently selected in
				// the dropdown.
				dgShippingPrice.Columns[1].HeaderText="“"+ddlShipping.SelectedItem.Text+"”的对应配送公式";
				dgShippingPrice.DataSource=dt.DefaultView;
				dgShippingPrice.DataBind();
				lblInfo.Text="您正在设定<b>"+ddlArea.SelectedItem.Text+"</b>与<b>"+ddlShipping.SelectedItem.Text+"</b>的配送公式";	
			}
			else
			{
				btnSave.Visible=false;
				lblInfo.Text="您选择的地区没有数据";
			}
			dt.Clear();
							
		}
	
		//显示配送方式和配送地区
		private void BindShippingInfos()
		{
			//显示配送地区	
			ShippingAreaDB sadb=new ShippingAreaDB();
			SqlDataReader dr=sadb.GetTopShippingAreas();
			ddlArea.Items.Clear();
			// The placeholder's value "0" is what btnSet_Click tests to reject an empty choice.
			ListItem li1=new ListItem("==请选择配送区域==","0");
			ddlArea.Items.Add(li1);
			int selArea=0;
			if(Request.QueryString["ShippingAreaID"]!=null)
			{
				selArea=int.Parse(Request.QueryString["ShippingAreaID"].Trim());
			}
			while(dr.Read())
			{
				ListItem li=new ListItem(dr.GetString(1),dr.GetInt32(0).ToString());
				ddlArea.Items.Add(li);
				// The entry whose ID matches the query string is preselected, so the dropdowns
				// still show the choice after the redirect from btnSet.
				if(dr.GetInt32(0)==selArea)
				{
					li.Selected=true;
				}
			}
			dr.Close();
			//显示配送方式
			ShippingDB spdb=new ShippingDB();
			SqlDataReader sdr=spdb.GetShippings();
			ddlShipping.Items.Clear();
			ListItem li2=new ListItem("==请选择配送方式==","0");
			ddlShipping.Items.Add(li2);
			int selShipping=0;
			if(Request.QueryString["ShippingID"]!=null)
			{
				selShipping=int.Parse(Request.QueryString["ShippingID"].Trim());
			}
			while(sdr.Read())
			{
				ListItem li=new ListItem(sdr.GetString(1),sdr.GetInt32(0).ToString());
				ddlShipping.Items.Add(li);
				if(sdr.GetInt32(0)==selShipping)
				{
					li.Selected=true;
				}
			}
			sdr.Close();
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

		private void btnSet_Click(object sender, System.EventArgs e)
		{
			if(ddlArea.SelectedValue.Trim()=="0" || ddlShipping.SelectedValue.Trim()=="0")
			{
				Response.Write(WebUtils.ShowMsg("需要选择配送区域和配送方式！"));				
			}
			else
			{
				// The redirect is a plain GET, so Page_Load takes the !IsPostBack path and builds
				// the grid from these two parameters.
				Response.Redirect("ShippingPrice.aspx?ShippingAreaID="+ddlArea.SelectedValue+"&ShippingID="+ddlShipping.SelectedValue);
			}
		}

		private void btnSave_Click(object sender, System.EventArgs e)
		{
			// A row that fails CheckExpression or the non-SqlServer check is skipped and the loop
			// goes on.
			for(int i=0;i<dgShippingPrice.Items.Count;i++)
			{
				// DataKeys and Items share the same index, so key i belongs to the textbox found
				// in row i.
				string keyValue=dgShippingPrice.DataKeys[i].ToString();
				string[] ids=keyValue.Split(',');
				int ShippingAreaID=int.Parse(ids[0]);
				int ShippingID=int.Parse(ids[1]);
				ShippingPriceDB ShippingPriceDB = new ShippingPriceDB();
				TextBox txtExpression = ((TextBox)dgShippingPrice.Items[i].FindControl("txtExpression"));
				//检测公式是否符合规范
				if(CheckExpression(txtExpression.Text))
				{
					//Access版本不能使用ceil偏大取整函数
					if(ConfigurationSettings.AppSettings["DbType"].Trim()!="SqlServer" && (txtExpression.Text.ToLower()).IndexOf("c")>=0)
					{
						// When DbType is not "SqlServer", any letter c in either case rejects the
						// row. Only a message is written, and the loop moves on to the next row.
						Response.Write("使用Access版本不能使用ceil偏大取整函数");
						continue;
					}
					else
					{
						ShippingPriceDB.UpdateShippingPrice(ShippingAreaID,ShippingID,txtExpression.Text);
					}
				}
				else
				{
					Response.Write("公式<font color=red>"+HttpUtility.HtmlEncode(txtExpression.Text)+"</font>不符合要求，此记录没有更新<br>");
				}
			}
		
			Response.Write("成功修改配送公式");
		}
		//检测配送公式是否符合要求的正则表达式
		
		private bool CheckExpression(string express)
		{
			// Allowed characters are digits, the three bracket pairs, the letters W, P, Q and C in
			// either case, '*', and the class range '+' to '/', which covers + , - . and /. For
			// example "W*2+5" passes and "W^2" fails. An empty string also matches.
			Regex re= new System.Text.RegularExpressions.Regex("^(^[\\]\\[\\}\\{\\)\\(0-9WwPpQqCc\\+-\\/\\*]*)+$");
			Match ma=re.Match(express);
			return ma.Success;
		}

		/// <summary>
		/// Saves only the row whose edit command fired, using the same key split and check as
		/// btnSave_Click.
		/// </summary>
		private void dgShippingPrice_EditCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			string keyValue=dgShippingPrice.DataKeys[e.Item.ItemIndex].ToString();
			string[] ids=keyValue.Split(',');
			int ShippingAreaID=int.Parse(ids[0]);
			int ShippingID=int.Parse(ids[1]);
			ShippingPriceDB ShippingPriceDB =new ShippingPriceDB();
			TextBox txtExpression=((TextBox)dgShippingPrice.Items[e.Item.ItemIndex].FindControl("txtExpression"));			
			if(CheckExpression(txtExpression.Text))
				ShippingPriceDB.UpdateShippingPrice(ShippingAreaID,ShippingID,txtExpression.Text);
			else
				Response.Write("公式<font color=red>"+HttpUtility.HtmlEncode(txtExpression.Text)+"</font>不符合要求，此记录没有更新<br>");
		}
	}
}
