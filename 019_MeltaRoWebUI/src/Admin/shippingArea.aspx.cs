/*
 * Admin page for shipping areas, which form a tree of top-level areas and sub-areas; the Action
 * query string picks the view on the first request. Manage lists every area in tree order through
 * a recursive walk from parent 0 in BindSubAreasToDataTable. Add and Modify fill a form whose
 * parent dropdown offers the top-level areas plus a 0 entry meaning top level. Save reads Action
 * again to call AddShippingArea or UpdateShippingArea, and the grid's delete command removes an
 * area by its data key and rebinds the list.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;

namespace MeltaRo.WebUI.Admin
{
	/// <summary>
	/// ShippingArea 的摘要说明。
	/// </summary>
	public class ShippingArea : System.Web.UI.Page
	{
		protected Label lblAction;
		protected TextBox txtName;
		protected TextBox txtDescription;
		protected Button btnSave;
		protected DataGrid dgShippingArea;
		protected DropDownList ddlArea;
		protected Label lblNotify;
		protected TextBox txtCode;
		
		protected Button btnCancel;

		private void Page_Load(object sender, System.EventArgs e)
		{
			if (!IsPostBack)
			{
				// Without an Action in the query string nothing is loaded. On postbacks this block
				// is skipped and the controls keep their posted and view-state values.
				if(Request.QueryString["Action"] !=null)
				{
					ShippingAreaDB shippingArea = new ShippingAreaDB();
					
					switch(Request.QueryString["Action"].Trim())
					{
						case "Manage":
							lblAction.Text = "配送地区管理";
							BindShippingArea();
							break;
						case "Add":
							lblAction.Text = "配送地区添加";

							// The first item, value 0, makes the new area top-level. The other
							// items are the existing top-level areas, with text from column 1 and
							// value from the ID in column 0.
							SqlDataReader readerTop = shippingArea.GetTopShippingAreas();
					
							ddlArea.Items.Clear();
							ListItem  listItemTop = new ListItem("作为一级地区","0");
							ddlArea.Items.Add(listItemTop);

							while(readerTop.Read())
							{
								ListItem  listItem = new ListItem(readerTop.GetString(1),readerTop.GetInt32(0).ToString());
								ddlArea.Items.Add(listItem);
							}
							readerTop.Close();
							break;
						case "Modify":
							lblAction.Text = "配送地区修改";
							// int.Parse throws if ShippingAreaID is missing or is not a number.
							ShippingAreaDetails areaDetails = shippingArea.GetShippingAreaDetails(int.Parse(Request.QueryString["ShippingAreaID"]));
							txtName.Text = areaDetails.Name;
							txtCode.Text = areaDetails.Code;

							SqlDataReader reader = shippingArea.GetTopShippingAreas();

							ddlArea.Items.Clear();
							ListItem  listItemFirst = new ListItem("作为一级地区","0");
							ddlArea.Items.Add(listItemFirst);
							
							while(reader.Read())
							{
								ListItem  listItem = new ListItem(reader.GetString(1),reader.GetInt32(0).ToString());
								ddlArea.Items.Add(listItem);
								// Selects the item whose ID equals the area's parent. A top-level
								// area (ParentID 0) matches no row, so the dropdown stays on its
								// first item, the 0 entry.
								if (areaDetails.ParentID == reader.GetInt32(0))
								{
									listItem.Selected =true;
								}
							}
							reader.Close();
							// A top-level area that has sub-areas is locked to top level by
							// disabling the dropdown. Otherwise moving it under another area would
							// put its own sub-areas a third level down.
							if (areaDetails.ParentID == 0)
							{
								int subAreaCount = shippingArea.GetSubAreaCount(areaDetails.ShippingAreaID);
								if (subAreaCount > 0)
								{
									ddlArea.Enabled = false;
									lblNotify.Text = " * 此地区有子类地区，只能作为一级地区";
								}
							}
	
							txtDescription.Text = areaDetails.Description;
							break;
						default:
							lblAction.Text = "<font color=red>非法操作</font>";
							break;
						
					}
				}
			}	
		}
		
		/// <summary>
		/// Flattens the whole tree into a DataTable, starting from parent 0, and binds it to the
		/// grid. The table is cleared after DataBind because the grid has already built its rows by
		/// then.
		/// </summary>
		private void BindShippingArea()
		{
			DataTable dtShippingArea = new DataTable();
			dtShippingArea.Columns.Add(new DataColumn("ShippingAreaID",typeof(int)));
			dtShippingArea.Columns.Add(new DataColumn("Name",typeof(string)));
            dtShippingArea.Columns.Add(new DataColumn("Code", typeof(string)));
			dtShippingArea.Columns.Add(new DataColumn("Description",typeof(string)));

			BindSubAreasToDataTable(0,dtShippingArea);
			
			this.dgShippingArea.DataSource = dtShippingArea.DefaultView;
			this.dgShippingArea.DataBind();
			dtShippingArea.Clear();

			// Hover colours are added to each item after binding, since the items exist only once
			// DataBind has run.
			for(int i = 0;i<dgShippingArea.Items.Count;i++)
			{
				//鼠标经过是改变背景颜色
				dgShippingArea.Items[i].Attributes.Add("onMouseOver","this.style.backgroundColor='#EDF6FF'");
				dgShippingArea.Items[i].Attributes.Add("onMouseOut","this.style.backgroundColor='#f3f3f3'");
			}

		}

        /// <summary>
        /// Depth-first walk: each row is added and then its sub-areas right after it, so children
        /// list under their parent (area A, A's children, then area B). Each level opens its own
        /// reader while the caller's reader is still open, so GetSubAreas must allow readers side
        /// by side.
        /// </summary>
        private void BindSubAreasToDataTable(int parentID, DataTable dtAreas)
		{
			ShippingAreaDB shippingArea = new ShippingAreaDB();

			SqlDataReader reader = shippingArea.GetSubAreas(parentID);
			while(reader.Read())
			{
				DataRow rowTemp = dtAreas.NewRow();
				// Row indexes follow the column order set in BindShippingArea. The reader columns
				// used are 0 ID, 1 name, 2 code and 4 description.
				rowTemp[0] = reader.GetInt32(0);

				// A non-zero value in the fourth reader column marks a sub-area, shown with a
				// full-width space and a tree branch before its name.
				if(reader.GetInt32(3)==0)
					rowTemp[1] = reader.GetString(1);
				else
					rowTemp[1] = "　├" + reader.GetString(1);

				// GetValue().ToString() turns a null code (DBNull) into an empty string, where
				// GetString would throw.
				rowTemp[2] = reader.GetValue(2).ToString();
				rowTemp[3] = reader.GetString(4);
		
				dtAreas.Rows.Add(rowTemp);

				BindSubAreasToDataTable(reader.GetInt32(0), dtAreas);

			}
			reader.Close();					
		}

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
			this.dgShippingArea.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgShippingArea_DeleteCommand);
			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("ShippingArea.aspx?Action=Manage");
		}

        private void btnSave_Click(object sender, System.EventArgs e)
        {
            if (Request.QueryString["Action"] != null)
            {
                #region 检查
                // Only an exactly empty name is rejected; a name of blanks passes and is saved
                // trimmed to empty.
                if (txtName.Text == "")
                {
                    Response.Write(WebUtils.ShowMsg("地区名称必须填写"));
                    return;
                }
                #endregion

                ShippingAreaDB shippingArea = new ShippingAreaDB();

                int result = 0;
                switch (Request.QueryString["Action"].Trim())
                {
                    case "Add":
                        result = shippingArea.AddShippingArea(
                            txtName.Text.Trim(),
                            txtCode.Text.Trim(),
                            int.Parse(ddlArea.SelectedValue.Trim()),
                            txtDescription.Text.Trim()
                            );
                        break;
                    case "Modify":
                        {
                            // Refuses to choose the area itself as its own parent, comparing the
                            // query-string ID with the selected dropdown value.
                            if (int.Parse(Request.QueryString["ShippingAreaID"].Trim()) == int.Parse(ddlArea.SelectedValue.Trim()))
                            {
                                Response.Write(WebUtils.ShowMsg("不能作为自己的子地区，请重新选择！"));
                                return;
                            }
                            result = shippingArea.UpdateShippingArea(
                                int.Parse(Request.QueryString["ShippingAreaID"].Trim()),
                                txtName.Text.Trim(),
                                txtCode.Text.Trim(),
                                int.Parse(ddlArea.SelectedValue.Trim()),
                                txtDescription.Text.Trim()
                                );
                        }
                        break;
                }
                // A result above zero means saved; otherwise the number itself is written to the
                // response. If Action is neither Add nor Modify, result stays 0.
                if (result > 0)
                {
                    Response.Write(WebUtils.ShowMsg("成功保存配送地区"));
                    Response.Write(WebUtils.Redirect("ShippingArea.aspx?Action=Manage"));
                }
                else
                {
                    Response.Write(result);
                }
            }
        }

        private void dgShippingArea_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
        {
            // DataKeys holds the row keys in display order, so the clicked item's index gives its
            // ID. The grid is rebound afterwards so the list reflects the delete.
            int shippingAreaID = int.Parse(dgShippingArea.DataKeys[e.Item.ItemIndex].ToString());

            ShippingAreaDB shippingArea = new ShippingAreaDB();
            shippingArea.DeleteShippingArea(shippingAreaID);

            //重新绑定配送地区数据
			BindShippingArea();
        }
	}
}
