/*
 * Admin Web Forms page that edits the shop's free-shipping rule, kept in the ShippingFreeDB record
 * with ID 1. The rule has three modes: not free, one uniform minimum spend, or a separate minimum
 * for each area. Page_Load checks the admin's power, fills the top-level area dropdown and ticks
 * the radio button that matches the stored mode. In per-area mode, BindShippingFree fills the grid
 * with the chosen top area and its sub-areas, and their minimums. The radio and dropdown change
 * handlers show, hide or rebuild that grid, and btnSave_Click writes the chosen mode and amounts
 * back.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Text;

using MeltaRo.Common;
using MeltaRo.Entity;
using MeltaRo.Utility;

namespace MeltaRo.Manage
{
	/// <summary>
	/// 配送区域免运费的管理
	/// </summary>
	public class ShippingFree : AdminBase
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;

		ShippingAreaDB shippingAreaDB = new ShippingAreaDB();
		ShippingFreeDB shippingFreeDB = new ShippingFreeDB();
		protected System.Web.UI.WebControls.Label lblAction;

		protected System.Web.UI.WebControls.RadioButton rbtnNotFree;
		protected System.Web.UI.WebControls.RadioButton rbtnUnity;
		protected System.Web.UI.WebControls.TextBox txtUnity;
		protected System.Web.UI.WebControls.RadioButton rbtnDivision;
		protected System.Web.UI.WebControls.DropDownList ddlArea;
		protected System.Web.UI.WebControls.Label lblInfo;
		protected System.Web.UI.WebControls.DataGrid dgShippingFree;
		protected System.Web.UI.WebControls.Button btnSave;



		protected void Page_Load(object sender, System.EventArgs e)
		{
			// This runs before the IsPostBack test, so postbacks are checked as well as first
			// loads.
			CheckPower(CurrentAdmin.Powers.ShippingFree);

			//在此处放置用户代码以初始化页面
			if (!IsPostBack)
			{
				BindArea();

				// Record 1 is fetched again for each comparison. Any FreeType other than NotFree
				// or Unity falls to the per-area branch.
				if(shippingFreeDB.GetShippingFreeDetails(1).FreeType==ShippingFreeType.NotFree)
				{
					this.rbtnNotFree.Checked = true; 
				}
				else if(shippingFreeDB.GetShippingFreeDetails(1).FreeType==ShippingFreeType.Unity)
				{
					this.rbtnUnity.Checked = true; 
					this.txtUnity.Text = shippingFreeDB.GetShippingFreeDetails(1).LeastMoney.ToString(); 

				}
				else
				{
					this.rbtnDivision.Checked = true; 
					txtUnity.Text = "";

					// This must come after BindArea, because BindShippingFree reads
					// ddlArea.SelectedValue.
					BindShippingFree(); 
				}

			}
		}


		/// <summary>
		/// 绑定对第二级地区的免运费
		/// </summary>
		private void BindShippingFree()
		{
			// The first row is the selected top area itself, followed by one row per sub-area. For
			// example, a top area with two sub-areas gives three rows.
			DataTable dtShippingFree = new DataTable();

			dtShippingFree.Columns.Add(new DataColumn("ShippingAreaID", typeof(int)));
			dtShippingFree.Columns.Add(new DataColumn("Name", typeof(string)));
			dtShippingFree.Columns.Add(new DataColumn("Least", typeof(decimal)));

			DataRow dr = dtShippingFree.NewRow();
			dr[0] = int.Parse(ddlArea.SelectedValue); 
			dr[1] = shippingAreaDB.GetShippingAreaName(int.Parse(ddlArea.SelectedValue));
			dr[2] = shippingAreaDB.GetShippingAreaLeast(int.Parse(ddlArea.SelectedValue));

			dtShippingFree.Rows.Add(dr); 

			System.Data.SqlClient.SqlDataReader dr1 = shippingAreaDB.GetSubAreasForPrice(int.Parse(ddlArea.SelectedValue)); 

			while (dr1.Read())
			{
				DataRow dr2 = dtShippingFree.NewRow();

				dr2[0] = dr1.GetInt32(0); 

				// The row label is the name looked up for this row's ID, then "->", then the
				// reader's second column.
				dr2[1] = shippingAreaDB.GetShippingAreaName(dr1.GetInt32(0)) + "->" + dr1.GetString(1);
				dr2[2] = shippingAreaDB.GetShippingAreaLeast(dr1.GetInt32(0));

				dtShippingFree.Rows.Add(dr2); 
			}

			dr1.Close();

			if(dtShippingFree.Rows.Count>0)
			{
				btnSave.Visible = true;
				dgShippingFree.Columns[1].HeaderText = "免运费的最低消费额";
				dgShippingFree.DataSource = dtShippingFree.DefaultView;
				dgShippingFree.DataBind(); 
			}
			else
			{
				btnSave.Visible = false;
			}

			// The grid built its items when DataBind ran, so clearing the table now leaves the
			// shown rows in place.
			dtShippingFree.Clear(); 


		}


		/// <summary>
		/// 绑定第一级配送区域
		/// </summary>
		private void BindArea()
		{
			System.Data.SqlClient.SqlDataReader dr = shippingAreaDB.GetTopShippingAreas();
			ddlArea.Items.Clear();

			while(dr.Read())
			{
				// The item's text comes from reader column 2 and its value from the area ID in
				// column 0, which BindShippingFree later parses.
				ListItem li = new ListItem(dr.GetString(2),dr.GetInt32(0).ToString());
				ddlArea.Items.Add(li); 

			}

			dr.Close();
		}


		protected void btnSave_Click(object sender, System.EventArgs e)
		{
			int result =0;
			if(rbtnNotFree.Checked)
			{
				// The stored LeastMoney is written back unchanged, so the uniform amount is still
				// there if that mode is chosen again.
				result = shippingFreeDB.UpdateShippingFree(1,ShippingFreeType.NotFree,shippingFreeDB.GetShippingFreeDetails(1).LeastMoney); 
			}
			else if(rbtnDivision.Checked)
			{


				// Each row's DataKey is its area ID. Rows saved before a bad entry stay saved,
				// because the catch returns without undoing them.
				for(int i = 0;i<dgShippingFree.Items.Count;i++)
				{
					int ShippingareaID = int.Parse(dgShippingFree.DataKeys[i].ToString());

					try
					{
						TextBox txt = (TextBox)dgShippingFree.Items[i].FindControl("txtDivision");
					
						result = shippingFreeDB.UpdateShippingFree(1,ShippingFreeType.Division,shippingFreeDB.GetShippingFreeDetails(1).LeastMoney);
						result = shippingAreaDB.UpdateShippingAreaLeast(ShippingareaID, decimal.Parse(txt.Text)); 
					}
					catch
					{
						string areaName = shippingAreaDB.GetShippingAreaName(ShippingareaID);
						// Row 0 is the top area, so the message for any later row starts with the
						// top area's name.
						if(i !=0)
							areaName = shippingAreaDB.GetShippingAreaName(int.Parse(dgShippingFree.DataKeys[0].ToString())) + "->" + areaName;
                        Utils.ShowMsg2(this, areaName + " 最低消费金额填写错误！");
						return;
					}
				}

			}
			else
			{
				try
				{
					// This parse only checks the input. The amount is parsed again for the update
					// below.
					decimal.Parse(txtUnity.Text.Trim()); 
				}
				catch
				{
                    Utils.ShowMsg2(this, "最低消费金额输入错误1！");
					return;
				}

				result = shippingFreeDB.UpdateShippingFree(1,ShippingFreeType.Unity,decimal.Parse(txtUnity.Text.Trim())); 
			}

			// In per-area mode, result holds only the last row's update.
			if(result>0)
			{
                Utils.ShowMsg2(this, "修改成功");
			}

		}

		protected void rbtnNotFree_CheckedChanged(object sender, System.EventArgs e)
		{
			txtUnity.Text = ""; 
			dgShippingFree.Visible = false;  
		}

		protected void rbtnUnity_CheckedChanged(object sender, System.EventArgs e)
		{
			// The stored uniform minimum is shown again when this mode is picked.
			txtUnity.Text = shippingFreeDB.GetShippingFreeDetails(1).LeastMoney.ToString();
			dgShippingFree.Visible = false;  
		}

		protected void rbtnDivision_CheckedChanged(object sender, System.EventArgs e)
		{
			txtUnity.Text = ""; 
			BindShippingFree();  
			dgShippingFree.Visible =true;   
		}

		/// <summary>
		/// Outside per-area mode the grid is hidden, so it is not rebuilt.
		/// </summary>
		protected void ddlArea_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(rbtnDivision.Checked)
				BindShippingFree();  
		}



	}
}
