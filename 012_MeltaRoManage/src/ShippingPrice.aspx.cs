/*
 * Admin page for editing shipping price formulas per area and shipping method. The chosen area and
 * method travel in the query string: btnSet_Click redirects with both IDs, and the next load
 * refills the dropdowns and builds the grid from them. Each grid row carries a key
 * "areaID,shippingID". btnSave_Click and the grid's edit command split that key and store each
 * formula that passes CheckExpression.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using System.Data.SqlClient;
using MeltaRo.Entity ;
using MeltaRo.Common ;
using System.Text.RegularExpressions;
using MeltaRo.Utility;

namespace MeltaRo.Manage
{
	/// <summary>
	/// ShippingPrice 的摘要说明。
	/// </summary>
	public class ShippingPrice : AdminBase
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.Label lblAction;
		protected System.Web.UI.WebControls.DropDownList ddlArea;
		protected System.Web.UI.WebControls.DropDownList ddlShipping;
		protected System.Web.UI.WebControls.Button btnSet;
		protected System.Web.UI.WebControls.Label lblInfo;
		protected System.Web.UI.WebControls.DataGrid dgShippingPrice;
		protected System.Web.UI.WebControls.Button btnSave;

		protected void Page_Load(object sender, System.EventArgs e)
		{
			// The power check runs on every request, postbacks included, before any data is bound.
			CheckPower(CurrentAdmin.Powers.ShippingPrice);
			// 在此处放置用户代码以初始化页面
			if (!this.IsPostBack)
			{
				BindShippingInfos();
				// The grid is built only when both IDs are present. BindShippingPrice parses them
				// with Int32.Parse, so a non-numeric value throws there.
				if (Request.QueryString["ShippingID"]!=null&&Request.QueryString["ShippingAreaID"]!=null)
				{
					BindShippingPrice();
				}
			}
		}

		/// <summary>
		/// With no explicit choice, the dropdown reports its first item, the placeholder, as
		/// selected.
		/// </summary>
		public string GetShippingName()
		{
			return this.ddlShipping.SelectedItem.Text;
		}

		/// <summary>
		/// 绑定配送价格表
		/// </summary>
		private void BindShippingPrice()
		{
			// The IDs come from the query string, not from the dropdowns, so a posted-back
			// dropdown change has no effect until btnSet_Click redirects.
			int shippingID = Int32.Parse(Request.QueryString["ShippingID"].Trim());
			int areaID = Int32.Parse(Request.QueryString["ShippingAreaID"].Trim());
			
			MeltaRo.Utility.ShippingPriceDB spdb = new MeltaRo.Utility.ShippingPriceDB();
			MeltaRo.Utility.ShippingAreaDB sadb = new MeltaRo.Utility.ShippingAreaDB();
			DataTable priceTable = new DataTable();
			
			//setup the title columns.
			priceTable.Columns.Add(new DataColumn("PriceID", typeof(string)));
			priceTable.Columns.Add(new DataColumn("AreaName", typeof(string)));
			priceTable.Columns.Add(new DataColumn("Expression", typeof(string)));

			DataRow dr = priceTable.NewRow();
			// Key example: area 12 with shipping method 3 gives "12,3", which the save and edit
			// handlers split at the comma and parse back into two ints.
			dr[0] = areaID.ToString() + "," + shippingID;
			dr[1] = sadb.GetShippingAreaName(areaID);
			dr[2] = spdb.GetShippingPriceExpression(areaID, shippingID);
			priceTable.Rows.Add(dr);

			// One extra row is added per sub-area. The reader's column 0 is the sub-area ID and
			// column 1 its name, shown as "parent name->sub-area name".
			SqlDataReader childNodesDR = sadb.GetSubAreasForPrice(areaID);
			while (childNodesDR.Read())
			{
				DataRow newRow = priceTable.NewRow();
				newRow[0] = childNodesDR.GetInt32(0).ToString() + "," + shippingID;
				newRow[1] = sadb.GetShippingAreaName(childNodesDR.GetInt32(0))+"->"+childNodesDR.GetString(1);
				newRow[2] = spdb.GetShippingPriceExpression(childNodesDR.GetInt32(0),shippingID);
				priceTable.Rows.Add(newRow);
			}
			childNodesDR.Close();

			if (priceTable.Rows.Count > 0)
			{
				btnSave.Visible = true;
				// Columns[1] must exist in the grid's markup; its header is replaced with the
				// quoted shipping method name.
				dgShippingPrice.Columns[1].HeaderText = "“" + ddlShipping.SelectedItem.Text+ "”" + "的对应配送公式";
				dgShippingPrice.DataSource = priceTable.DefaultView;
				dgShippingPrice.DataBind();
				// The dropdown texts match the query IDs only because BindShippingInfos
				// preselected them, and Page_Load calls it first.
				lblInfo.Text = "您正在设定<b>" + ddlArea.SelectedItem.Text + "</b>与<b>" + ddlShipping.SelectedItem.Text + "</b>的配送公式";
			}
			else
			{
				btnSave.Visible = false;
				lblInfo.Text = "您选择的地区没有数据";
			}
			priceTable.Clear();
		}

		/// <summary>
		/// 绑定运送方式和地区
		/// </summary>
		private void BindShippingInfos()
		{
			MeltaRo.Utility.ShippingAreaDB sadb = new MeltaRo.Utility.ShippingAreaDB();
			SqlDataReader sareadr = sadb.GetTopShippingAreas();
			ddlArea.Items.Clear();
			ListItem areaLi0 = new ListItem("==请选择配送区域==", "0");
			ddlArea.Items.Add(areaLi0);
			// Matching is by string, so the query value must equal the ID's ToString form exactly:
			// "05" does not select area 5.
			string areaStructID = "0";
			if (Request.QueryString["ShippingAreaID"] != null)
			{
				areaStructID = Request.QueryString["ShippingAreaID"].Trim();
			}

			ListItem myLi;
			while (sareadr.Read())
			{
				// Display text comes from reader column 2 and the value from the ShippingAreaID
				// column.
				myLi = new ListItem(sareadr.GetString(2), sareadr["ShippingAreaID"].ToString());
				ddlArea.Items.Add(myLi);
				if (sareadr["ShippingAreaID"].ToString() == areaStructID)
				{
					myLi.Selected = true;
				}
			}
			sareadr.Close();

			MeltaRo.Utility.ShippingDB sdb = new MeltaRo.Utility.ShippingDB();
			SqlDataReader sdr = sdb.GetShippings();
			ddlShipping.Items.Clear();
			ListItem shipLi0 = new ListItem("==请选择配送方式==", "0");
			ddlShipping.Items.Add(shipLi0);
			int shippingID = 0;
			if (Request.QueryString["ShippingID"] != null)
			{
				// Unlike the area ID above, this value is parsed as an int, so a non-numeric query
				// value throws.
				shippingID = Int32.Parse(Request.QueryString["ShippingID"].Trim());
			}
			while (sdr.Read())
			{
				myLi = new ListItem(sdr.GetString(1), sdr.GetInt32(0).ToString());
				ddlShipping.Items.Add(myLi);
				if (sdr.GetInt32(0) == shippingID)
				{
					myLi.Selected = true;
				}
			}
			sdr.Close();
			
		}

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			base.OnInit(e);
			// InitializeComponent attaches dgShippingPrice_EditCommand to the grid's EditCommand
			// event.
			InitializeComponent();
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
			this.dgShippingPrice.EditCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgShippingPrice_EditCommand);

		}
		#endregion
		protected void btnSet_Click(object sender, System.EventArgs e)
		{
			// If either dropdown is still on its "0" placeholder, a message is shown and no
			// redirect happens.
			if ((ddlArea.SelectedValue.Trim()=="0")|ddlShipping.SelectedValue.Trim()=="0")
			{
				Utils.ShowMsg2(this,"需要选择配送区域和配送方式！");
				return;
			}
			// The selection is kept only in this URL; the following GET request rebuilds both
			// dropdowns and the grid from it.
			Response.Redirect("ShippingPrice.aspx?ShippingAreaID="+this.ddlArea.SelectedValue+"&ShippingID="+this.ddlShipping.SelectedValue);
		}
		
		protected void btnSave_Click(object sender, System.EventArgs e)
		{
			// Rows are handled independently: a rejected formula skips only that row, and the
			// success message at the end is shown in every case.
			for (int j=0; j<dgShippingPrice.Items.Count; j++)
			{
				// Expects the "areaID,shippingID" form built in BindShippingPrice.
				string key = dgShippingPrice.DataKeys[j].ToString();
				string[] keySections = key.Split(',');
				int areaID = Int32.Parse(keySections[0]);
				int shippingID =  Int32.Parse(keySections[1]);
				MeltaRo.Utility.ShippingPriceDB spdb = new MeltaRo.Utility.ShippingPriceDB();
				TextBox exTxb = (TextBox)dgShippingPrice.Items[j].FindControl("txtExpression");
				if (CheckExpression(exTxb.Text))
				{
					// Any DbType other than SqlServer takes this branch. There, a formula
					// containing c or C anywhere is rejected, and the message written names the
					// ceil function.
					if (System.Configuration.ConfigurationSettings.AppSettings["DbType"].Trim()!="SqlServer")
					{
						if (exTxb.Text.ToLower().IndexOf("c")>=0)
						{
							Response.Write("使用Access版本不能使用ceil偏大取整函数");
							// This row is not saved, and the loop goes on to the next row.
							continue;
						}
					}
					
					spdb.UpdateShippingPrice(areaID, shippingID, exTxb.Text);
				}
				else
				{
					Response.Write("公式<font color=red>" + HttpUtility.HtmlEncode(exTxb.Text) + "</font>不符合要求，此记录没有更新<br>");
				}

			}

			MeltaRo.Common.Utils.ShowMsg2(this,"成功修改配送公式");
		}
		
		//判断是否满足相应的格式
		private bool CheckExpression(string express)
		{
			// The pattern accepts only digits, square brackets, braces, parentheses, W, P, Q and C
			// in either case, * and the range from + to /, which also admits comma and dot. An
			// empty string matches too. Example: "10+W*2" passes, while "10+x" fails.
			Regex reg  = new Regex("^(^[\\]\\[\\}\\{\\)\\(0-9WwPpQqCc\\+-\\/\\*]*)+$");
			Match mat = reg.Match(express);
			return mat.Success;
		}

		/// <summary>
		/// Saves just the row whose Edit command fired, with the same key parsing and
		/// CheckExpression test as btnSave_Click but no DbType check.
		/// </summary>
		private void dgShippingPrice_EditCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			string key = this.dgShippingPrice.DataKeys[e.Item.ItemIndex].ToString();
			string[] keySections = key.Split(',');
			int areaID = Int32.Parse(keySections[0]);
			int shippingID =  Int32.Parse(keySections[1]);
			MeltaRo.Utility.ShippingPriceDB spdb = new MeltaRo.Utility.ShippingPriceDB();
			TextBox exTxb = (TextBox)dgShippingPrice.Items[e.Item.ItemIndex].FindControl("txtExpression");
			if (CheckExpression(exTxb.Text))
				spdb.UpdateShippingPrice(areaID, shippingID, exTxb.Text);
			else
				Response.Write("公式<font color=red>" + HttpUtility.HtmlEncode(exTxb.Text) + "</font>不符合要求，此记录没有更新<br>");
		}
	}
}
