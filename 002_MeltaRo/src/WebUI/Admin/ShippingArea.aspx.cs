/*
 * Admin page that manages a tree of shipping areas, choosing its work from the Action query-string
 * value on the first, non-postback request. "Manage" binds the top-level areas to the repeater,
 * and "Add" fills the parent drop-down so the page can be shown normally. The other actions each
 * write a bare text or HTML fragment and end the response, so client script can call them as small
 * request endpoints. The Save and Cancel buttons post back and skip that dispatch, so
 * btnSave_Click reads Action again to choose between adding and modifying.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using MeltaRo.Membership;
using MeltaRo.Utility;

namespace MeltaRo.WebUI.Admin
{
	/// <summary>
	/// 配送地区管理页面
	/// </summary>
	public class ShippingArea : AdminBase
	{
		protected System.Web.UI.WebControls.Label lblAction;
		protected System.Web.UI.WebControls.TextBox txtName;
		protected System.Web.UI.WebControls.TextBox txtDescription;
		protected System.Web.UI.WebControls.Button btnSave;
		protected System.Web.UI.WebControls.DropDownList ddlArea;
		protected System.Web.UI.WebControls.Label lblNotify;
		protected System.Web.UI.WebControls.TextBox txtCode;
		protected System.Web.UI.WebControls.Button btnCancel;
		protected System.Web.UI.WebControls.Repeater rptList;
		/// <summary>
		/// Shared by most handlers; each request builds a new page instance and therefore a new
		/// ShippingAreaDB.
		/// </summary>
		private ShippingAreaDB shippingAreaDB = new ShippingAreaDB();
	
		#region 页面初始化
		private void Page_Load(object sender, System.EventArgs e)
		{
			// Action routing runs only on the initial request; postbacks from the buttons reach
			// their click handlers without passing through this switch.
			if(!this.IsPostBack)
			{
				if(Request.QueryString["Action"]!=null)
				{
					switch(Request.QueryString["Action"].Trim())
					{
						case "Manage":
							this.lblAction.Text = "配送地区管理";
							this.BindTopAreas();
							break;
						case "Add":
							this.lblAction.Text = "配送地区添加";
							// The parent list starts with a root option of value "0", then each
							// top-level area followed by its direct children marked with "├", so
							// only the first two levels can be chosen as a parent.
							SqlDataReader dr = this.shippingAreaDB.GetTopShippingAreas();
							this.ddlArea.Items.Clear();
							ListItem defaultItem = new ListItem("作为一级地区","0");
							this.ddlArea.Items.Add(defaultItem);
							while(dr.Read())
							{
								ListItem item = new ListItem(dr.GetString(1),dr.GetInt32(0).ToString());
								this.ddlArea.Items.Add(item);
								// A separate reader is opened for every outer row and closed
								// before the outer loop advances; the parse round trip yields the
								// same integer ID.
								SqlDataReader dr2 = this.shippingAreaDB.GetSubAreas(int.Parse(dr.GetInt32(0).ToString()));
								while(dr2.Read())
								{
									ListItem item2 = new ListItem("　├" + dr2.GetString(1),dr2.GetInt32(0).ToString());
									this.ddlArea.Items.Add(item2);
								}
								dr2.Close();
							}
							dr.Close();
							break;
						case "GetSubAreas":
							// int.Parse throws if ParentID or Depth is absent or not numeric, and
							// the fragment is then never written.
							this.GetSubAreas(int.Parse(Request.QueryString["ParentID"]),int.Parse(Request.QueryString["Depth"]));
							break;
						case "GetShippingAreaInfo":
							this.GetShippingAreaInfo(int.Parse(Request.QueryString["ShippingAreaID"]));
							break;
						case "GetAreasForUpdate":
							this.GetAreasForUpdate();
							break;
						case "UpdateShippingArea":
							this.UpdateShippingArea();
							break;
						case "DeleteShippingArea":
							this.DeleteShippingArea(int.Parse(Request.QueryString["ShippingAreaID"]));
							break;
						default:
							// Any other Action value leaves the page empty apart from a red
							// notice.
							this.lblAction.Text = "<font color=red>非法操作</font>";
							break;
					}
				}
			}
		}
		#endregion

		//绑定地区到DataTable
		private void BindSubAreasToDataTable(int parentID,DataTable dtAreas,string flag)
		{
			// Flattens the subtree under parentID depth-first into dtAreas: each row is added,
			// then its own children follow it through recursion, so row order matches tree order.
			ShippingAreaDB db = new ShippingAreaDB();
			SqlDataReader dr = db.GetSubAreas(parentID);
			flag = "　" + flag;
			while(dr.Read())
			{
				DataRow drArea = dtAreas.NewRow();
				drArea[0] = dr.GetInt32(0);
				// Column 3 of the reader is compared with parentID: it matches with a root parent,
				// it matches below the root, or it differs, in which case the name is prefixed
				// with "B".
				if(dr.GetInt32(3)==parentID&&parentID==0)
					drArea[1] =  dr.GetString(1);
				else if(dr.GetInt32(3)==parentID)
					drArea[1] =  flag + dr.GetString(1);
				else
					drArea[1] =  "B" +flag + dr.GetString(1);
				drArea[2] =  dr.GetValue(2).ToString();
				drArea[3] =  dr.GetString(4);
				dtAreas.Rows.Add(drArea);
				// Recursion happens while dr is still open, so one reader per tree level stays
				// open at once.
				this.BindSubAreasToDataTable(dr.GetInt32(0),dtAreas,flag);
			}
			dr.Close();
		}

		//绑定一级地区到rptList
		private void BindTopAreas()
		{
			// Parent ID 0 stands for the root, the same value the "0" drop-down option uses. The
			// repeater reads straight from the reader, so DataBind must run before Close.
			SqlDataReader dr = this.shippingAreaDB.GetSubAreas(0);
			this.rptList.DataSource = dr;
			this.rptList.DataBind();
			dr.Close();
		}

		//输出二级或三级地区
		private void GetSubAreas(int parentID,int depth)
		{
			// Only depth 2 or 3 sets the "├" marker, the row-id prefix and the classes; any other
			// depth yields class "top", with no marker and no prefix.
			string strHtml = "";
			string strFlag = "";
			string strClass = "top";
			string strIndex = "";
			if(depth == 2)
			{
				strFlag = "├";
				strIndex = "second_";
				// Example: parentID 5, depth 2, child 12 gives <tr id='second_12' class='second
				// second_5'>, so script can find every child of area 5 by one class.
				strClass = "second second_" + parentID;
			}
			else if(depth == 3)
			{
				strFlag = "├";
				strIndex = "third_";
				strClass = "third third_" + parentID;
			}
			SqlDataReader dr = this.shippingAreaDB.GetSubAreas(parentID);
			while(dr.Read())
			{
				strHtml += "<tr id='" + strIndex + dr["ShippingAreaID"] + "' class='" + strClass +"'>";
				strHtml += "<td class='areaID'>" + dr["ShippingAreaID"]+ "</td>";
				// Name, code and description are HTML-encoded; the ID cells hold integers and are
				// written as they are.
				strHtml += "<td class='name'>" + strFlag + HttpUtility.HtmlEncode(dr["Name"].ToString())+ "</td>";
				strHtml += "<td class='code'>" + HttpUtility.HtmlEncode(dr["Code"].ToString())+ "</td>";
				strHtml += "<td class='description'>" + HttpUtility.HtmlEncode(dr["Description"].ToString())+ "</td>";
				strHtml += "<td class='setprice'><a href='ShippingPrice.aspx?ShippingAreaID=" + dr["ShippingAreaID"]+ "'>设定</a></td>";
				// The modify and delete cells carry only the area ID as text.
				strHtml += "<td class='modify'>" + dr["ShippingAreaID"]+ "</td>";
				strHtml += "<td class='delete'>" + dr["ShippingAreaID"] + "</td>";
				strHtml +=  "</tr>";
			} 
			dr.Close();
			Response.Write(strHtml);
			// Response.End stops the page, so the client receives only the rows and none of the
			// page markup.
			Response.End();
		}

		//输出地区详细信息
		private void GetShippingAreaInfo(int shippingAreaID)
		{
			string strInfo = "";
			ShippingAreaDetails areaDetails = shippingAreaDB.GetShippingAreaDetails(shippingAreaID);
			// Fields are joined with "^" in the fixed order Name, Code, Description, ParentID, so
			// a reader of this text must split on "^" in that order.
			strInfo = areaDetails.Name + "^" + areaDetails.Code + "^" + areaDetails.Description + "^" + areaDetails.ParentID ;
			Response.Write(strInfo);
			Response.End();
		}

		//获取用于修改页面parentID下拉框的DropDownList
		private void GetAreasForUpdate()
		{
			StringBuilder sb = new StringBuilder();
			// Gives the same two-level parent list as the Add case, but as <option> markup with
			// encoded names.
			sb.Append("<option value='0'>作为一级地区</option>");
			SqlDataReader dr = this.shippingAreaDB.GetTopShippingAreas();
			while(dr.Read())
			{
				sb.Append("<option value='" + dr.GetInt32(0).ToString() + "'>" + HttpUtility.HtmlEncode(dr.GetString(1))+ "</option>");
				SqlDataReader dr2 = this.shippingAreaDB.GetSubAreas(int.Parse(dr.GetInt32(0).ToString()));
				while(dr2.Read())
				{
					sb.Append("<option value='" + dr2.GetInt32(0).ToString() + "'>　├" + HttpUtility.HtmlEncode(dr2.GetString(1))+ "</option>");
				}
				dr2.Close();
			}
			dr.Close();
			Response.Write(sb.ToString());
			Response.End();
		}

		//确定保存配送地区
		private void UpdateShippingArea()
		{
			// Values come from the query string under the form controls' names; int.Parse throws
			// if ShippingAreaID or ddlArea is absent or not numeric.
			int ShippingAreaID = int.Parse(Request.QueryString["ShippingAreaID"]);
			string Name = Request.QueryString["txtName"].Trim();
			string Code = Request.QueryString["txtCode"].Trim();
			int ParentID = int.Parse(Request.QueryString["ddlArea"].Trim());
			string description = Request.QueryString["txtDescription"].Trim();
			int i = 0;
			// An area may not be its own parent: for ID 7 with ddlArea 7 the database is not
			// called, and "0" is written.
			if(ShippingAreaID != ParentID)
				i = this.shippingAreaDB.UpdateShippingArea(ShippingAreaID,Name,Code,ParentID,description);
			Response.Write(i.ToString());
			Response.End();
		}

		//删除配送地区
		private void DeleteShippingArea(int areaID)
		{
			// This local instance hides the page's field; the database's return value is written
			// as plain text.
			ShippingAreaDB shippingAreaDB = new ShippingAreaDB();
			int return_value  = shippingAreaDB.DeleteShippingArea(areaID);
			Response.Write(return_value.ToString());
			Response.End();
		}

		# region Web 窗体设计器生成的代码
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
			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		/// <summary>
		/// 取消前台对配送地区的修改或添加
		/// </summary>
		/// <param name="sender">对象</param>
		/// <param name="e">事件</param>
		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("ShippingArea.aspx?Action=Manage");
		}

		/// <summary>
		/// 保存前台对配送地区的修改或添加
		/// </summary>
		/// <param name="sender">对象</param>
		/// <param name="e">事件</param>
		private void btnSave_Click(object sender, System.EventArgs e)
		{
			// Action must still be in the URL; a postback keeps the page's query string, so the
			// value from the original request is read here.
			if(Request.QueryString["Action"]!=null)
			{
				if(txtName.Text == "")
				{
					WebUtils.ShowMsg2(this,"地区名称必须填写");
					return;
				}
				else
				{
					ShippingAreaDB areaDB = new ShippingAreaDB();
					int ipublish = 0;
					switch(Request.QueryString["Action"].Trim())
					{
						case "Add" :
							ipublish = areaDB.AddShippingArea(txtName.Text.Trim(),txtCode.Text.Trim(),int.Parse(ddlArea.SelectedValue.Trim()),txtDescription.Text.Trim());
							break; 
						case "Modify" :
							// Same self-parent rule as UpdateShippingArea: the message is shown
							// and nothing is saved.
							if(int.Parse(Request.QueryString["ShippingAreaID"].Trim())==int.Parse(ddlArea.SelectedValue.Trim()))
							{
								WebUtils.ShowMsg2(this,"不能作为自己的子地区，请重新选择！");
								return;
							}
							ipublish = areaDB.UpdateShippingArea(int.Parse(Request.QueryString["ShippingAreaID"].Trim()),txtName.Text.Trim(),txtCode.Text.Trim(),int.Parse(ddlArea.SelectedValue.Trim()),txtDescription.Text.Trim());
							break;
						default:
							break;
					}
					// A positive result shows a success message and then redirects to Manage;
					// otherwise the raw number is written, and that number is 0 when Action is
					// neither Add nor Modify.
					if(ipublish>0)
					{
						Response.Write(WebUtils.ShowMsg("成功保存配送地区"));
						Response.Write(WebUtils.Redirect("ShippingArea.aspx?Action=Manage"));
					}
					else
					{
						Response.Write(ipublish.ToString());
					}
				}
			}
		}
	}
}
