/*
 * Lists orders for the admin area, filtered by query-string values and limited by the current
 * admin's rights. Page_Load first checks the admin's Power string and hides assignment controls
 * unless Flag is 3. On the first request it binds the grid and copies the filters back into the
 * search form. BindOrderList turns each query value into a WHERE clause for
 * OrderDB.SearchOrdersTable, fills every row's manager dropdown and writes the pager text.
 * Searching redirects with a new query string, so the filters travel in the URL, and paging,
 * deleting and jumping rebind from that same query.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
using System.Text;
using MeltaRo.Utility;

namespace MeltaRo.WebUI.Admin
{
	/// <summary>
	/// OrderList 的摘要说明。
	/// </summary>
	public class OrderList : Page
	{
		protected TextBox txtKeyword;
		protected DataGrid dgOrderList;
		protected DropDownList ddlKeyType;
		protected TextBox txtDateFrom;
		protected TextBox txtDateTo;
		protected DropDownList ddlConfirmed;
		protected DropDownList ddlPayed;
		protected DropDownList ddlShipped;
		protected DropDownList ddlFinished;
		protected DropDownList ddlCancelled;
		protected Label lblPager;
		protected Label lblTitleInfo;
		protected TextBox txtPage;
		protected System.Web.UI.WebControls.Button btnJump;
		/// <summary>
		/// Holds the ID of the grid being paged. SetPagerInfo writes it and btnJump_Click reads it
		/// back to find the grid.
		/// </summary>
		protected HtmlInputHidden controlID;
		protected Button btnUpdateManagers;
		protected Button btnDelete;
		protected Button btnSearch;
	
		private void Page_Load(object sender, System.EventArgs e)
		{
			//
			//权限处理
			//
			AdminDB admin = new AdminDB();
			// Access requires the admin's Power text to contain OrderManage. Otherwise a message
			// and a redirect script are written, and Response.End stops the request before any
			// binding.
			if (admin.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID).Power.IndexOf("OrderManage") < 0)
			{
				Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
				Response.Write(WebUtils.Redirect("Main.aspx"));
				Response.End();
			}//end if
			
			//
			//根据权限显示不同的界面
			//只有超级管理员拥有分配管理员跟单的权限
			AdminDetails currAdmin = admin.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID);
			// Only Flag 3 keeps grid column 0 and the assign button; BindOrderList hides more
			// controls for Flag 1.
			if (currAdmin.Flag != 3)
			{
				dgOrderList.Columns[0].Visible = false;
				btnUpdateManagers.Visible = false;
			}//end if

			//如果不是第一次请求该页
			if (!IsPostBack) 
			{
				//根据URL传递的User参数绑定不同的标题
				if (Request.QueryString["AdminMemberID"] != null)
				{
					MemberDB member = new MemberDB();
					// The member name is HTML-encoded before it is placed in markup; a non-numeric
					// AdminMemberID makes int.Parse throw.
					lblTitleInfo.Text = "--正在查看<font color=red>" + Server.HtmlEncode(MemberDB.GetMemberNameByMemberID(int.Parse(Request.QueryString["AdminMemberID"]))) + "</font>所管理的订单";
				}
				
				//绑定数据
				BindOrderList();
				
				//绑定关键字
				BindKeys();
			}//end if
		}
		
		//
		//转义SQL字符串中的单引号
		//
		private static string SqlEscape(string value)
		{
			// Doubles each single quote, so a'b becomes a''b inside a quoted SQL literal.
			return value.Replace("'", "''");
		}
		
		//
		//只保留字母、数字和负号，用于数值或布尔条件
		//
		private static string SqlToken(string value)
		{
			StringBuilder result = new StringBuilder();
			foreach (char c in value)
			{
				// Keeps letters and digits, and keeps a hyphen only when the last kept character
				// isn't a hyphen: "12--3" becomes "12-3" and "1 OR 1=1" becomes "1OR11". An input
				// with nothing to keep yields an empty string.
				if (char.IsLetterOrDigit(c) || (c == '-' && (result.Length == 0 || result[result.Length - 1] != '-')))
				{
					result.Append(c);
				}
			}
			return result.ToString();
		}
		
		//
		//绑定订单列表
		//
		private void BindOrderList() 
		{
			//定义变量
			bool blnGetOne = false;
			// blnGetOne records whether WHERE has been written, so the first condition starts with
			// WHERE and each later one with AND; with no filters strWhere stays empty.
			string strWhere = "";

			//查询指定管理员的订单
			if (Request.QueryString["AdminMemberID"] != null)
			{
				strWhere += (blnGetOne ? " AND ":" WHERE ");
				// Numeric and flag filters are compared unquoted after SqlToken, while the text
				// filters below are matched as substrings with LIKE '%value%' after SqlEscape.
				strWhere += "LastModify = " + SqlToken(Request.QueryString["AdminMemberID"]);
				blnGetOne = true;
			}

			//添加查询订单Id的条件
			if (Request.QueryString["OrderID"] != null)
			{
				strWhere += (blnGetOne ? " AND ":" WHERE ");
				strWhere += "OrderID LIKE " + "'%" + SqlEscape(Request.QueryString["OrderID"]) + "%'";
				blnGetOne = true;
			}
			
			//添加查询用户名的条件
			if (Request.QueryString["MemberID"] != null)
			{
				strWhere += (blnGetOne ? " AND ":" WHERE ");
				strWhere += "MemberID LIKE " + "'%" + SqlEscape(Request.QueryString["MemberID"]) + "%'";
				blnGetOne = true;
			}
			
			//添加查询状态的条件
			if (Request.QueryString["IsConfirmed"] != null)
			{
				strWhere += (blnGetOne ? " AND ":" WHERE ");
				strWhere += "IsConfirmed = "+ SqlToken(Request.QueryString["IsConfirmed"]) + "";
				blnGetOne = true;
			}
			
			//添加查询状态的条件
			if (Request.QueryString["IsPayed"] != null)
			{
				strWhere += (blnGetOne ? " AND ":" WHERE ");
				strWhere += " PayStatus = " + SqlToken(Request.QueryString["IsPayed"]) + "";
				blnGetOne = true;
			}
			
			//添加查询状态的条件
			if (Request.QueryString["IsShipped"] != null)
			{
				strWhere += (blnGetOne ? " AND ":" WHERE ");
				strWhere += " ShippingStatus = " + SqlToken(Request.QueryString["IsShipped"]) + "";
				blnGetOne = true;
			}

			//添加查询状态的条件
			if (Request.QueryString["IsFinished"] != null)
			{
				strWhere += (blnGetOne ? " AND ":" WHERE ");
				strWhere += " IsFinished = " + SqlToken(Request.QueryString["IsFinished"]) + "";
				blnGetOne = true;
			}

			//添加查询状态的条件
			if (Request.QueryString["IsCancelled"] != null)
			{
				strWhere += (blnGetOne ? " AND ":" WHERE ");
				strWhere += " IsCancelled = " + SqlToken(Request.QueryString["IsCancelled"]) + "";
				blnGetOne = true;
			}

			//添加查询起始日期的条件
			if (Request.QueryString["DateFrom"] != null)
			{
				strWhere += (blnGetOne ? " AND ":" WHERE ");
				// The DbType setting selects the DateDiff form: SqlServer uses the day keyword,
				// and anything else uses the 'd' interval string. DateDiff(OrderTime, DateFrom) <
				// 1 keeps orders on or after the DateFrom day. An order on day 10 gives -1 with
				// DateFrom day 9 and passes, but gives 1 with DateFrom day 11 and fails.
				if (ConfigurationSettings.AppSettings["DbType"].Trim() == "SqlServer")
				{
					strWhere += " DateDiff(day, OrderTime, '" + SqlEscape(Request.QueryString["DateFrom"]) + "') < 1";
				}
				else
				{
					strWhere += " DateDiff('d', OrderTime, '" + SqlEscape(Request.QueryString["DateFrom"]) + "') < 1";
				}
				blnGetOne = true;
			}

			//添加查询截止日期的条件
			if (Request.QueryString["DateTo"] != null)
			{
				strWhere += (blnGetOne ? " AND ":" WHERE ");
				// A result above -1 keeps orders on or before the DateTo day; with DateTo day 10,
				// an order on day 11 gives -1 and is dropped.
				if (ConfigurationSettings.AppSettings["DbType"].Trim() == "SqlServer")
				{
					strWhere += " DateDiff(day, OrderTime, '" + SqlEscape(Request.QueryString["DateTo"]) + "') > -1";
				}
				else
				{
					strWhere += " DateDiff('d', OrderTime, '" + SqlEscape(Request.QueryString["DateTo"]) + "') > -1";
				}
				blnGetOne = true;
			}
			
			//获取用户类型
			AdminDB admin = new AdminDB();
			OrderDB order = new OrderDB();
			AdminDetails currAdmin = admin.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID);
			// Flag 1 admins see only orders whose LastModify is their own MemberID. The condition
			// is appended after the query filters, so it always applies, and these admins also
			// lose grid columns 0 and 1 and the assign and delete buttons.
			if (currAdmin.Flag == 1)		//只能查看自己管理的订单
			{
				strWhere += (blnGetOne ? " AND ":" WHERE ");
				strWhere += "LastModify = " + currAdmin.MemberID;
				dgOrderList.Columns[0].Visible = false;
				btnUpdateManagers.Visible = false;
				dgOrderList.Columns[1].Visible = false;
				btnDelete.Visible = false;
			}

			//查询相关表信息
			DataTable theOrderTable = order.SearchOrdersTable(strWhere).Tables[0];

			//绑定订单信息
			dgOrderList.DataSource = theOrderTable;
			// DataBind creates the rows and DataKeys that the manager loop and every delete and
			// update handler use; their indexes follow the rows on the current page.
			dgOrderList.DataBind();
			
			//绑定DropDownList控件信息
			MemberDB member = new MemberDB();
			foreach (DataGridItem theDataGridItem in dgOrderList.Items)
			{
				DropDownList theDDLManagers = (DropDownList)theDataGridItem.FindControl("ddlManagers");
				theDDLManagers.Items.Clear();
				ListItem theItem = new ListItem("未指定跟单员", "0");
				theDDLManagers.Items.Add(theItem);
				// A new reader of normal admins is opened for each row and closed at the end of
				// that pass, with one name lookup per admin.
				SqlDataReader theOleDbDataReader = admin.GetNormalAdmins();
				while (theOleDbDataReader.Read())
				{
					theItem = new ListItem(MemberDB.GetMemberNameByMemberID(int.Parse(theOleDbDataReader["MemberID"].ToString())), theOleDbDataReader["MemberID"].ToString());
					theDDLManagers.Items.Add(theItem);
				}//end while
				
				//选中当前订单的跟单员
				try
				{
					// If the order's manager isn't in the list, setting SelectedValue throws and
					// the empty catch leaves "未指定跟单员" selected; the reader is still closed below.
					theDDLManagers.SelectedValue = order.GetOrderManagerMemberID(int.Parse(dgOrderList.DataKeys[theDataGridItem.ItemIndex].ToString())).ToString();
				}
				catch{}
				theOleDbDataReader.Close();
			}//end foreach

			//显示分页信息
			SetPagerInfo("dgOrderList", theOrderTable.Rows.Count, dgOrderList.CurrentPageIndex + 1, dgOrderList.PageSize);
			
			//绑定鼠标移动事件
			for (int i = 0; i < dgOrderList.Items.Count; i ++)
			{
				dgOrderList.Items[i].Attributes.Add("onMouseOver", "this.style.backgroundColor='#EDF6FF'");
				dgOrderList.Items[i].Attributes.Add("onMouseOut", "this.style.backgroundColor='#f3f3f3'");
			}
		}
		
		//
		//绑定标题文本
		//
		private void SetPagerInfo(string controlID, int total, int currentPage, int pagesize)
		{
			//计算总页数
			this.controlID.Value = controlID;
			// Ceiling division: 25 orders at 10 per page gives 2 with a remainder of 5, so 3
			// pages, and 0 orders gives 0 pages.
			int pages = total / pagesize;
			if (total % pagesize != 0)
			{
				pages ++;
			}//end if
			
			lblPager.Text = "订单总数：<font color=blue>" + total + "</font>个，一共<font color=blue>" + pages + "</font>页，当前页：<font color=red>" + currentPage + "</font>";
		}
		
		//
		//绑定检索关键字
		//
		private void BindKeys()
		{
			//关键字类型
			if (Request.QueryString["OrderID"] != null)
			{
				// Restores the keyword box from whichever of OrderID or MemberID is present; if
				// both are, MemberID wins because it is set last.
				ddlKeyType.SelectedIndex = 0;
				txtKeyword.Text = Request.QueryString["OrderID"];
			}
			if (Request.QueryString["MemberID"] != null)
			{
				ddlKeyType.SelectedIndex = 1;
				txtKeyword.Text = Request.QueryString["MemberID"];
			}
			
			//订单状态
			if (Request.QueryString["IsConfirmed"] != null)
			{
				ddlConfirmed.SelectedValue = Request.QueryString["IsConfirmed"];
			}
			if (Request.QueryString["IsPayed"] != null)
			{
				ddlPayed.SelectedValue = Request.QueryString["IsPayed"];
			}
			if (Request.QueryString["IsShipped"] != null)
			{
				ddlShipped.SelectedValue = Request.QueryString["IsShipped"];
			}
			if (Request.QueryString["IsFinished"] != null)
			{
				ddlFinished.SelectedValue = Request.QueryString["IsFinished"];
			}
			if (Request.QueryString["IsCancelled"] != null)
			{
				ddlCancelled.SelectedValue = Request.QueryString["IsCancelled"];
			}

			//订单日期
			if (Request.QueryString["DateFrom"] != null)
			{
				txtDateFrom.Text = Request.QueryString["DateFrom"];
			}
			if (Request.QueryString["DateTo"] != null)
			{
				txtDateTo.Text = Request.QueryString["DateTo"];
			}
		}
		
		//
		//获得配送方式信息
		//
		public string GetShippingName(string shippingID)
		{
			ShippingDB theShippingDB = new ShippingDB();
			// These public helpers take IDs as strings. Each call parses the ID with int.Parse,
			// which throws on empty or non-numeric input, and creates its own data-access object.
			return theShippingDB.GetShippingDetails(int.Parse(shippingID)).Name;
		}
		
		//
		//获得支付方式信息
		//
		public string GetPaymentName(string paymentID)
		{
			PaymentDB thePaymentDB = new PaymentDB();
			return thePaymentDB.GetPaymentDetails(int.Parse(paymentID)).Name;
		}
		
		//
		//获得会员名称
		//
		public string GetMemberName(string memberID)
		{
			MemberDB theMemberDB = new MemberDB();
			return theMemberDB.GetMemberDetails(int.Parse(memberID)).Name;
		}
		
		//
		//获得支付价格
		//
		public string GetPay(string total, string advance)
		{
			// Amount still due is total minus advance; the "f" format gives two decimals in the
			// current culture, so "100" and "30.5" give 69.50.
			return string.Format("{0:f}", (decimal.Parse(total)-decimal.Parse(advance)));
		}
		
		//
		//获得订单状态信息
		//
		public string GetStatus(string orderID)
		{
			OrderDB theOrderDB = new OrderDB();
			OrderDetails theOrderDetails = theOrderDB.GetOrderDetails(int.Parse(orderID));
			string status = "";
			//确认状态
			status += theOrderDetails.IsConfirmed ? "[已确认]" : "[未确认]";
			//支付状态
			status += theOrderDetails.PayStatus > 0 ? "[已付款]" : "[未付款]";
			//配送状态
			status += theOrderDetails.ShippingStatus > 0 ? "[已发货]" : "[未发货]";
			//归档状态
			status += theOrderDetails.IsFinished ? "[已归档]" : "[未归档]";
			//取消状态
			if (theOrderDetails.IsCancelled)
			{
				// Cancellation replaces the whole combined string, so a cancelled order shows only
				// this tag whatever its other flags.
				status = "[已取消]";
			}
			return status;
		}
		
		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			btnSearch.Click += new EventHandler(btnSearch_Click);	//搜索订单
			btnUpdateManagers.Click += new EventHandler(btnUpdateManagers_Click);	//修改订单管理员
			this.dgOrderList.PageIndexChanged += new System.Web.UI.WebControls.DataGridPageChangedEventHandler(this.dgOrderList_PageIndexChanged);
			this.dgOrderList.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgOrderList_DeleteCommand);
			btnJump.Click += new System.EventHandler(this.btnJump_Click);
			btnDelete.Click += new EventHandler(btnDelete_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		//
		//搜索订单
		//
		private void btnSearch_Click(object sender, EventArgs e) 
		{
			//构造参数——创建搜索类型
			string strQueryParam = "";
			// The selected key type's value becomes the parameter name for the keyword. An empty
			// keyword still adds the parameter, and LIKE '%%' then matches any non-null value.
			strQueryParam = ddlKeyType.SelectedValue + "=" + txtKeyword.Text.Trim();
			// Index 0 of each status list means no filter; any later choice adds its value to the
			// query.
			strQueryParam += ddlConfirmed.SelectedIndex > 0 ? ("&IsConfirmed=" + ddlConfirmed.SelectedValue) : "";
			strQueryParam += ddlPayed.SelectedIndex > 0 ? ("&IsPayed=" + ddlPayed.SelectedValue) : "";
			strQueryParam += ddlShipped.SelectedIndex > 0 ? ("&IsShipped=" + ddlShipped.SelectedValue) : "";
			strQueryParam += ddlFinished.SelectedIndex > 0 ? ("&IsFinished=" + ddlFinished.SelectedValue) : "";
			strQueryParam += ddlCancelled.SelectedIndex > 0 ? ("&IsCancelled=" + ddlCancelled.SelectedValue) : "";
			// AdminMemberID is carried over, so a search keeps the per-admin view.
			strQueryParam += Request.QueryString["AdminMemberID"] != null ? ("&AdminMemberID=" + Request.QueryString["AdminMemberID"]) : "";
			
			//构造参数——创建搜索日期类型
			if (txtDateFrom.Text != "" && txtDateTo.Text != "")
			{
				// Dates are sent only when both boxes are filled; a single date is dropped.
				strQueryParam += "&DateFrom=" + txtDateFrom.Text.Trim() + "&DateTo=" + txtDateTo.Text.Trim();
			}
			
			//执行搜索
			Response.Redirect("OrderList.aspx?" + strQueryParam);
		}
		
		//
		//删除订单
		//
		private void dgOrderList_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			//执行删除
			OrderDB order = new OrderDB();
			// Product lines and reviews are deleted before the order row itself, in the same order
			// btnDelete_Click uses.
			order.DeleteOrderProduct(int.Parse(dgOrderList.DataKeys[e.Item.ItemIndex].ToString()));
			order.DeleteOrderReviews(int.Parse(dgOrderList.DataKeys[e.Item.ItemIndex].ToString()));
			order.DeleteOrder(int.Parse(dgOrderList.DataKeys[e.Item.ItemIndex].ToString()));
			
			//刷新页面
			BindOrderList();
		}
		
		//
		//分页控制（跳转到某页的处理）
		//
		private void btnJump_Click(object sender, EventArgs e)
		{
			// The grid is found by the ID that SetPagerInfo stored in the hidden field. The typed
			// page is one-based, so 3 becomes index 2, and non-numeric input throws into the
			// catch, which shows a message and steps the browser back.
			DataGrid theDataGrid = (DataGrid)FindControl(controlID.Value.Trim());
			try
			{
				theDataGrid.CurrentPageIndex = int.Parse(txtPage.Text.Trim()) - 1;
				BindOrderList();
			}
			catch
			{
				Response.Write(WebUtils.ShowMsg("请检查是否输入有误"));
				Response.Write("<script language=javascript>history.back(1)</script>");
			}
		}
		
		//
		//分页控制（换前页的处理）
		//
		private void dgOrderList_PageIndexChanged(object source, System.Web.UI.WebControls.DataGridPageChangedEventArgs e)
		{
			// The new index is set before rebinding because DataBind reads CurrentPageIndex.
			dgOrderList.CurrentPageIndex = e.NewPageIndex;
			BindOrderList();
		}
		
		//
		//修改订单管理员
		//
		private void btnUpdateManagers_Click(object sender, EventArgs e) 
		{
			//修改订单管理员
			OrderDB order = new OrderDB();
			foreach (DataGridItem theDataGridItem in dgOrderList.Items)
			{
				DropDownList theDDLManagers = (DropDownList)theDataGridItem.FindControl("ddlManagers");
				// Saves the dropdown choice for every row on the page, not only the changed ones;
				// "0" is the unassigned option.
				order.UpdateOrderManager(int.Parse(dgOrderList.DataKeys[theDataGridItem.ItemIndex].ToString()), int.Parse(theDDLManagers.SelectedValue.Trim()));
			}
		}

		//批量删除选中的订单
		private void btnDelete_Click(object sender, EventArgs e)
		{
			OrderDB order = new OrderDB();
			int count = 0;
			for (int i = 0; i < dgOrderList.Items.Count; i ++)
			{
				CheckBox theCheckedBox = (CheckBox)dgOrderList.Items[i].FindControl("deleteCheckbox");
				if (theCheckedBox.Checked)
				{
					count += 1;
					order.DeleteOrderProduct(int.Parse(dgOrderList.DataKeys[i].ToString()));
					order.DeleteOrderReviews(int.Parse(dgOrderList.DataKeys[i].ToString()));
					order.DeleteOrder(int.Parse(dgOrderList.DataKeys[i].ToString()));
				}
			}
			if (count != 0)
			{
				// Paging restarts at the first page of the reduced result before rebinding.
				dgOrderList.CurrentPageIndex = 0;
				BindOrderList();
			}
			else
			{
				// When no box was checked nothing is rebound, and only the message is written.
				Response.Write(WebUtils.ShowMsg("请先选择订单再进行删除操作"));
			}
		}
	}
}
