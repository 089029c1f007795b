/*
 * Admin page that sets the free-shipping rule. It keeps a mode and an amount in the ShippingFree
 * record with ID 1: FreeType 0 for no free shipping, 1 for one threshold everywhere, and any other
 * value for per-area thresholds. Every request first checks the admin's permission string. The
 * radio buttons pick the mode; the drop-down picks a top-level area whose own threshold, and those
 * of its sub-areas, are edited in the grid. btnSave_Click writes the mode, plus either the single
 * amount or each grid row's amount.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using MeltaRo.Utility;
using MeltaRo.Membership;

namespace MeltaRo.WebUI.Admin
{
	/// <summary>
	/// ShippingFree 的摘要说明。
	/// </summary>
	public class ShippingFree : AdminBase
	{
		protected System.Web.UI.WebControls.DropDownList ddlArea;
		protected System.Web.UI.WebControls.RadioButton rbtnNotFree;
		protected System.Web.UI.WebControls.RadioButton rbtnUnity;
		protected System.Web.UI.WebControls.RadioButton rbtnDivision;
		protected System.Web.UI.WebControls.TextBox txtUnity;
		protected System.Web.UI.WebControls.DataGrid dgShippingFree;
		protected System.Web.UI.WebControls.Button btnSave;
		private ShippingAreaDB shippingAreaDB = new ShippingAreaDB();
		private ShippingFreeDB shippingFreeDB = new ShippingFreeDB();
	 
		private void Page_Load(object sender, System.EventArgs e)
		{
			AdminDB db=new AdminDB();
			// The permission check runs on every request, postbacks included; Response.End stops
			// processing when the check fails.
			AdminDetails adminDetails=db.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID);

			// IndexOf is a substring test, so any power string that contains "ShippingFree"
			// passes.
			if(adminDetails.Power.IndexOf("ShippingFree")<0){
				Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
				Response.Write(WebUtils.Redirect("Main.aspx"));
				Response.End();
			 }
			if(!this.Page.IsPostBack)
			{
				BindArea();

				// GetShippingFreeDetails(1) is called again for each comparison and for the
				// amount, so it is a separate lookup each time.
				if(this.shippingFreeDB.GetShippingFreeDetails(1).FreeType == 0)
					this.rbtnNotFree.Checked = true;
				else if(this.shippingFreeDB.GetShippingFreeDetails(1).FreeType == 1)
				{
					this.rbtnUnity.Checked = true;
					this.txtUnity.Text = this.shippingFreeDB.GetShippingFreeDetails(1).LeastMoney.ToString();
				}
				else
				{
					this.rbtnDivision.Checked = true;
					this.txtUnity.Text = "";
					// BindShippingFree reads ddlArea.SelectedValue, so BindArea must run first;
					// with no top-level areas the value is empty and int.Parse throws.
					BindShippingFree(); 
				}
			}
		}

		//绑定配送地区的免费时起始消费额的DataGrid
		private void BindShippingFree()
		{
			// The first row is always the selected top-level area itself; sub-area rows from
			// GetSubAreasForPrice follow it.
			DataTable dtArea = new DataTable();
			dtArea.Columns.Add(new DataColumn("ShippingAreaID",typeof(int)));
			dtArea.Columns.Add(new DataColumn("Name",typeof(string)));
			dtArea.Columns.Add(new DataColumn("Least",typeof(decimal)));

			DataRow drArea = dtArea.NewRow();
			drArea[0] = int.Parse(this.ddlArea.SelectedValue);
			drArea[1] = this.shippingAreaDB.GetShippingAreaName(int.Parse(this.ddlArea.SelectedValue));
			drArea[2] = this.shippingAreaDB.GetShippingAreaLeast(int.Parse(this.ddlArea.SelectedValue));
			dtArea.Rows.Add(drArea);
			
			SqlDataReader dr = this.shippingAreaDB.GetSubAreasForPrice(int.Parse(this.ddlArea.SelectedValue));
			while(dr.Read())
			{
				drArea = dtArea.NewRow();
				drArea[0] = dr.GetInt32(0);
				// Column 2 of the reader is looked up as an area ID to build "parent->child", for
				// example "Area A->Area B".
				drArea[1] = this.shippingAreaDB.GetShippingAreaName(dr.GetInt32(2)) + "->" + dr.GetString(1);
				drArea[2] = this.shippingAreaDB.GetShippingAreaLeast(dr.GetInt32(0));
				dtArea.Rows.Add(drArea);
			}
			dr.Close();	
			if(dtArea.Rows.Count>0)
			{
				this.btnSave.Visible = true;
				this.dgShippingFree.Columns[1].HeaderText = "免运费的最低消费额";
				this.dgShippingFree.DataSource = dtArea.DefaultView;
				this.dgShippingFree.DataBind();	
			}
			else
			{
				this.btnSave.Visible = false;
			}
			dtArea.Clear();
		}

		private void BindArea()
		{
			SqlDataReader dr=this.shippingAreaDB.GetTopShippingAreas();
			this.ddlArea.Items.Clear();
			while(dr.Read())
			{
				ListItem item=new ListItem(dr.GetString(1),dr.GetInt32(0).ToString());
				this.ddlArea.Items.Add(item);
			}
			dr.Close();
		}

		//保存配送免运费设置
		private void btnSave_Click(object sender, System.EventArgs e)
		{
			int ipublish = 0;
			if(this.rbtnNotFree.Checked)
			{
				// The "not free" mode keeps the stored LeastMoney, so switching back to one
				// threshold can restore it.
				ipublish = this.shippingFreeDB.UpdateShippingFree(1,0,this.shippingFreeDB.GetShippingFreeDetails(1).LeastMoney); 
			}
			else if(this.rbtnDivision.Checked)
			{
				for(int i=0;i<dgShippingFree.Items.Count;i++)
				{
					// DataKeys and Items share the same index, so i ties each textbox to its area
					// ID.
					int areaID = int.Parse(dgShippingFree.DataKeys[i].ToString());
					try
					{
						TextBox leastPrice = (TextBox)dgShippingFree.Items[i].FindControl("txtDivision");
						// The mode is written as 2 again for every row, before that row's own
						// amount is parsed and saved.
						ipublish = this.shippingFreeDB.UpdateShippingFree(1,2,this.shippingFreeDB.GetShippingFreeDetails(1).LeastMoney);
						ipublish = this.shippingAreaDB.UpdateShippingAreaLeast(areaID,decimal.Parse(leastPrice.Text));
					}
					catch
					{
						// A bad amount stops the loop, and rows already saved stay saved. Sub-area
						// rows, i > 0, are named after the first row's area, followed by "->".
						string areaName = this.shippingAreaDB.GetShippingAreaName(areaID);
						if(i>0)
							areaName = this.shippingAreaDB.GetShippingAreaName(int.Parse(dgShippingFree.DataKeys[0].ToString()))+"->"+areaName;
						WebUtils.ShowMsg2(this,areaName + " 最低消费金额填写错误！");
						return;
					}
				}               
			}
			else
			{
				try
				{
					// The amount is parsed only to test it here; the save parses the same text
					// again.
					decimal.Parse(txtUnity.Text.Trim());
				}
				catch
				{
					WebUtils.ShowMsg2(this,"最低消费金额输入错误1！");
					return;
				}
				ipublish = this.shippingFreeDB.UpdateShippingFree(1,1,decimal.Parse(this.txtUnity.Text.Trim()));
			}
			// ipublish holds only the result of the last update, so in per-area mode it reflects
			// the final row alone.
			if(ipublish>0)
				WebUtils.ShowMsg2(this,"修改成功");
		}

		protected void rbtnNotFree_CheckedChanged(object sender, System.EventArgs e)
		{
			// Choosing no free shipping clears the amount box and hides the per-area grid.
			this.txtUnity.Text = "";
			this.dgShippingFree.Visible = false;
		}

		protected void rbtnUnity_CheckedChanged(object sender, System.EventArgs e)
		{
			// Choosing one threshold shows the stored amount of record 1.
			this.txtUnity.Text = this.shippingFreeDB.GetShippingFreeDetails(1).LeastMoney.ToString();
			this.dgShippingFree.Visible = false;
		}

		protected void rbtnDivision_CheckedChanged(object sender, System.EventArgs e)
		{
			this.txtUnity.Text = "";
			// Per-area mode rebinds the grid for the current area before showing it.
			this.BindShippingFree();
			this.dgShippingFree.Visible = true;
		}

		protected void ddlArea_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// A change of area matters only in per-area mode; in the other modes the grid stays
			// hidden and is not rebound.
			if(this.rbtnDivision.Checked)
			{
				this.BindShippingFree();
			}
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
			this.Load += new System.EventHandler(this.Page_Load);
			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
			this.rbtnNotFree.CheckedChanged += new System.EventHandler(this.rbtnNotFree_CheckedChanged);
			this.rbtnUnity.CheckedChanged += new System.EventHandler(this.rbtnUnity_CheckedChanged);
			this.rbtnDivision.CheckedChanged += new System.EventHandler(this.rbtnDivision_CheckedChanged);
			this.ddlArea.SelectedIndexChanged += new System.EventHandler(this.ddlArea_SelectedIndexChanged);

		}
		#endregion
	}
}
