/*
 * Serves the admin order list. Page_Load requires "OrderManage" in the current admin's power
 * string. It then either answers an ajax request (query type=ajax, Action BindOrderList or
 * DeleteOrdersAjax) and ends the response, or prepares the normal page. BindOrderList turns query
 * parameters into a SQL condition string, saves it in Session["keys"], and writes one hand-built
 * JSON object holding the page of orders, a manager select, the delete right and the encoded
 * condition. btnExport_Click and the print page reuse Session["keys"], so export and print follow
 * the latest ajax search in the same session.
 */
using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using MeltaRo.Utility;

namespace MeltaRo.WebUI.Admin
{
	public class OrderList : AdminBase
	{
		public AdminDB adminDB = new AdminDB();
		/// <summary>
		/// Replaced in Page_Load by the current admin's details before any ajax action runs, so
		/// BindOrderList can read Flag, Power and MemberID from it.
		/// </summary>
		private AdminDetails adminDetail = new AdminDetails();
		protected System.Web.UI.WebControls.TextBox txtKeyword;
		protected System.Web.UI.WebControls.DropDownList ddlKeyType;
		protected System.Web.UI.WebControls.TextBox txtDateFrom;
		protected System.Web.UI.WebControls.TextBox txtDateTo;
		protected System.Web.UI.WebControls.DropDownList ddlConfirmed;
		protected System.Web.UI.WebControls.DropDownList ddlPayed;
		protected System.Web.UI.WebControls.DropDownList ddlShipped;
		protected System.Web.UI.WebControls.DropDownList ddlFinished;
		protected System.Web.UI.WebControls.DropDownList ddlCancelled;
		protected System.Web.UI.WebControls.Label lblTitleInfo;
		protected System.Web.UI.WebControls.Button btnDelete;
		protected System.Web.UI.WebControls.Button btnSearch;
		protected System.Web.UI.WebControls.Button bt_print;
		protected System.Web.UI.HtmlControls.HtmlInputHidden Hidden1;
		//导出excel
		protected System.Web.UI.WebControls.Button btnExport;

		private void Page_Load(object sender, System.EventArgs e)
		{
            adminDetail = adminDB.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID);
			// Power is searched as plain text, so the check passes whenever "OrderManage" occurs
			// anywhere in it.
			if(adminDetail.Power.IndexOf("OrderManage")<0)
			{
				Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
				Response.Write(WebUtils.Redirect("Main.aspx"));
				// Ending here stops the rest of Page_Load and all ajax handling for admins without
				// the right; the message and redirect script are all they receive.
				Response.End();
			}
			if(!this.IsPostBack)
			{
				// Ajax calls arrive as GET requests, so they are handled only when the request is
				// not a postback.
				if(Request.QueryString["type"]!=null && Request.QueryString["type"]=="ajax")
				{
						switch(Request.QueryString["Action"])
						{
							case "BindOrderList" ://根据筛选条件绑定订单列表
								BindOrderList();
								break;
							case "DeleteOrdersAjax" : //删除订单
								DeleteOrdersAjax();
								break;
						}
					// Ends the response so only the action's own output (JSON or a count) is sent;
					// an unknown Action yields an empty body.
					Response.End();
				}

				//超级管理员和具有删除订单权限的管理员，可删除订单
				if(adminDetail.Flag!=3 && adminDetail.Power.IndexOf("OrderDelete")<0)
					btnDelete.Visible=false;
				// Gives export and print an empty condition until the first ajax search stores a
				// real one.
				if(Session["keys"] == null)
					Session["keys"] = "";
				if(Request.QueryString["AdminMemberID"]!=null)
				{
					MemberDB mdb = new MemberDB();
					// AdminMemberID must parse as an int or int.Parse throws; the name is
					// HTML-encoded before it goes into the title markup.
					lblTitleInfo.Text="--正在查看<font color=red>"+Server.HtmlEncode(mdb.GetMemberNameByMemberID(int.Parse(Request.QueryString["AdminMemberID"])))+"</font>所管理的订单";
				}
			}
		}

		/// <summary>
		/// Doubles single quotes so the value stays inside one quoted SQL literal; for example a'b
		/// becomes a''b.
		/// </summary>
		private static string SqlText(string value)
		{
			return value.Replace("'", "''");
		}

		/// <summary>
		/// Returns the parsed value in canonical form, or the text NULL. For example " 12 " gives
		/// 12, "true" gives True, and "x" gives NULL, so the condition becomes IsConfirmed = NULL.
		/// </summary>
		private static string SqlNumber(string value)
		{
			int number;
			if(int.TryParse(value.Trim(), out number))
				return number.ToString();
			bool flag;
			if(bool.TryParse(value.Trim(), out flag))
				return flag.ToString();
			return "NULL";
		}
		
		#region 订单列表的ajax处理部分

				///<summary>
				/// 根据筛选条件绑定订单列表
				/// </summary>
				private void BindOrderList()
				{
					// isFirstParam makes every condition after the first start with " AND ", and
					// keys carries no WHERE keyword. With OrderNo=A1 and IsPayed=1, keys ends as "
					// OrderNo LIKE '%A1%' AND  PayStatus = 1".
					bool isFirstParam = false;
					string keys="";
					//跟单员
					if(Request.QueryString["AdminMemberID"]!=null)
					{
						keys+=isFirstParam==true?" AND ":" ";
						keys=keys+"LastModify = "+SqlNumber(Request.QueryString["AdminMemberID"]);
						isFirstParam = true;
					}
					//关键字
					if(Request.QueryString["OrderNo"]!=null)
					{
						keys+=isFirstParam==true?" AND ":" ";
						keys=keys+"OrderNo LIKE '%"+SqlText(Request.QueryString["OrderNo"])+"%'";
						isFirstParam = true;
					}
					if(Request.QueryString["Name"]!=null)
					{
						keys+=isFirstParam==true?" AND ":" ";
						keys=keys+"MemberID in (select MemberID from Member where [Name] LIKE '%" + SqlText(Request.QueryString["Name"])+ "%')";
						isFirstParam = true;
					}
					if(Request.QueryString["IsConfirmed"]!=null)
					{
						keys+=isFirstParam==true?" AND ":" ";
						keys=keys+"IsConfirmed = "+SqlNumber(Request.QueryString["IsConfirmed"]);
						isFirstParam = true;
					}
					if(Request.QueryString["IsPayed"]!=null)
					{
						keys+=isFirstParam==true?" AND ":" ";
						keys=keys+" PayStatus = "+SqlNumber(Request.QueryString["IsPayed"]);
                        isFirstParam = true;
					}
					if(Request.QueryString["IsShipped"]!=null)
					{
						keys+=isFirstParam==true?" AND ":" ";
						keys=keys+" ShippingStatus = "+SqlNumber(Request.QueryString["IsShipped"]);
						isFirstParam = true;
					}
					if(Request.QueryString["IsFinished"]!=null)
					{
						keys+=isFirstParam==true?" AND ":" ";
						keys=keys+" IsFinished = "+SqlNumber(Request.QueryString["IsFinished"]);
						isFirstParam = true;
					}
					if(Request.QueryString["IsCancelled"]!=null)
					{
						keys+=isFirstParam==true?" AND ":" ";
						keys=keys+" IsCancelled = "+SqlNumber(Request.QueryString["IsCancelled"]);
						isFirstParam = true;
					}
					if(Request.QueryString["DateFrom"]!=null)
					{
						keys+=isFirstParam==true?" AND ":" ";
						// DbType picks the DateDiff syntax: day for SQL Server, 'd' otherwise.
						// DateDiff(day, OrderTime, DateFrom) is DateFrom minus the order day, so <
						// 1 keeps orders on or after DateFrom. The DateTo test below, > -1, keeps
						// orders on or before DateTo.
						if(ConfigurationSettings.AppSettings["DbType"].Trim()=="SqlServer")
                            keys=keys+" DateDiff(day, OrderTime, '"+SqlText(Request.QueryString["DateFrom"])+"') < 1";
						else
							keys=keys+" DateDiff('d', OrderTime, '"+SqlText(Request.QueryString["DateFrom"])+"') < 1";
						isFirstParam = true;
					}
					if(Request.QueryString["DateTo"]!=null)
					{
						keys+=isFirstParam==true?" AND ":" ";
						if(ConfigurationSettings.AppSettings["DbType"].Trim()=="SqlServer")
                            keys=keys+" DateDiff(day, OrderTime, '"+SqlText(Request.QueryString["DateTo"])+"') > -1";
						else
							keys=keys+" DateDiff('d', OrderTime, '"+SqlText(Request.QueryString["DateTo"])+"') > -1";
						isFirstParam = true;
					}

					OrderDB odb = new OrderDB();

					// Admins with Flag 1 and no "OrderAll" right see only orders whose LastModify
					// equals their own MemberID, on top of any filter sent.
					if(adminDetail.Flag==1 && adminDetail.Power.IndexOf("OrderAll")<0)
					{
						keys+=isFirstParam==true?" AND ":" ";
						keys=keys+" LastModify = "+adminDetail.MemberID;
					}
					// Stored after the access limit is added, so export and print get the same
					// restriction.
					Session["keys"] = keys;

					// Defaults are page 1 with 20 rows; Page and PageSize must be integers or
					// int.Parse throws.
					int pageNo = 1,pageSize = 20,totalCount = 0;
					if(Request.QueryString["Page"]!=null)
                        pageNo = int.Parse(Request.QueryString["Page"]);
					if(Request.QueryString["PageSize"]!=null)
						pageSize = int.Parse(Request.QueryString["PageSize"]);

					DataTable myTable = odb.SearchOrdersTable(pageNo, pageSize, keys, ref totalCount);
					myTable.TableName = "Orders";
                    string dataStr = DBUtility.MeltaRoJson.DtToJSON(myTable);
					// The first and last characters are dropped so the remaining text can be
					// spliced in as members of strJson below.
					dataStr = dataStr.Remove(0,1);
					dataStr = dataStr.Remove(dataStr.Length - 1,1);
					 

					MemberDB mdb = new MemberDB();
					//下拉列表构造
					SqlDataReader sdr=adminDB.GetNormalAdmins();
					
					// The select goes into a JSON string value, so it uses single-quoted
					// attributes and names have backslashes turned into an HTML entity; option 0
					// means no manager.
					string output= "<select name='manager'>";
					output += "<option value='0'>未指定</option>";
					while(sdr.Read())
					{
						output =output+ "<option value='" + sdr["MemberID"] +"'>" + Server.HtmlEncode(mdb.GetMemberNameByMemberID((int)sdr["MemberID"])).Replace("\\", "&#92;") + "</option>";
					}
					output+="</select>";
					// Closed once every admin row has been read into the select.
					sdr.Close();

					// Same rule that hides btnDelete: Flag 3 or an "OrderDelete" right gives true.
					string power="false";
					if(adminDetail.Flag!=3 && adminDetail.Power.IndexOf("OrderDelete")<0)
						power = "false";
					else 
						power = "true";

					//生成JSON格式的orders
					string strJson = "{";
					// totalCount is sent as a string; keys is URL-encoded so quotes and spaces in
					// the condition cannot break the JSON.
					strJson += "\"totalCount\":"+ "\""+totalCount+"\",";
					strJson += dataStr;
					strJson +=",\"managers\":";
					strJson +="\""+output+"\",";
					strJson +="\"power\":"+"{\"OrderDelete\":"+"\""+power+"\""+"},";
					strJson +="\"keys\":"+"\""+Server.UrlEncode(keys)+"\"";
					strJson += "}";
					Response.Write(strJson);
					
				}
		#endregion

		/// <summary>
		/// Needs "OrderDelete" in the power string; without it, "0" is written and nothing is
		/// deleted. IDs is a comma list of order ids, each deleted in turn.
		/// </summary>
		private void DeleteOrdersAjax()
		{
			//检查订单管理权限
			if(adminDB.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID).Power.IndexOf("OrderDelete")<0)
			{
				Response.Write("0");
				return;
			}
			else
			{
				int retval = 0;
				OrderDB odb = new OrderDB();
				string[] IDS = Request.QueryString["IDs"].Split(',');
				for(int i=0; i<IDS.Length;i++)
				{
					// The products and reviews of an order are removed before the order row. Only
					// DeleteOrder's return values are summed, so IDs=5,7 with each returning 1
					// writes 2.
					odb.DeleteOrderProduct(int.Parse(IDS[i]));
					odb.DeleteOrderReviews(int.Parse(IDS[i]));
					retval += odb.DeleteOrder(int.Parse(IDS[i]));
				}
				Response.Write(retval.ToString());
				return;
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
			this.bt_print.Click += new System.EventHandler(this.bt_print_Click);
			this.btnExport.Click += new System.EventHandler(this.btnExport_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		private void bt_print_Click(object sender, System.EventArgs e)
		{
			// Opens the print page in a popup; that page lists orders using Session["keys"] from
			// the last search.
			Response.Write("<script>window.open('OrderListPrint.aspx','print','top=0,left=0, toolbar=no, menubar=no,resizable=yes,location=no,status=no')</script>");
		}
		
		
		private void btnExport_Click(object sender, System.EventArgs e)
		{
			// Exports whatever condition the last ajax search stored, or an empty string when none
			// exists.
			string keys = Session["keys"] != null ? Session["keys"].ToString() : "";
			DataTable dt = new OrderDB().GetExport(keys);
			// The file name carries a timestamp formatted with hh, a 12-hour clock.
			CreateExcel(dt,"Orders-"+System.DateTime.Now.ToString("yyyyMMddhhmmss"));

		}

		/// <summary>
		/// Streams dt as a GB2312-encoded CSV download: a fixed header of 13 names, then one line
		/// per row with each column's text in column order. The closing resp.End stops normal page
		/// output, so the file holds only the CSV.
		/// </summary>
		public void CreateExcel(System.Data.DataTable dt, string FileName )
		{  //dt 数据集 filename 生成Excel表名
			System.Web.HttpResponse resp;
			resp = Page.Response;//resp就相当于以前的Response
			resp.ContentEncoding = System.Text.Encoding.GetEncoding("GB2312");
			resp.ContentType = "text/csv";
			resp.AddHeader("Content-Disposition","attachment; filename=" + System.Web.HttpUtility.UrlEncode(FileName, System.Text.Encoding.UTF8)+".csv");
			this.EnableViewState = false;
			//整体要输出的字符串
			string myItemp ="";
			//代表一行的字符串
			string rowItem = "";
			int i=0;
			// An empty filter selects every row.
			DataRow[] drs = dt.Select("");

			myItemp += "\"订单号\",\"下订时间\",\"总金额\",\"配送方式\",\"支付方式\",\"收货人\",\"联系电话\",\"确认状态\",\"支付状态\",\"发货状态\",\"是否归档\",\"是否取消\",\"会员帐号\"";

			myItemp +="\n";
			resp.Write(myItemp);
			
			foreach(DataRow dr in drs)
			{
				i = 0;
				// ASCII commas inside values become full-width commas so they do not split fields;
				// a value 1,2 is written as 1，2.
				for(;i<dt.Columns.Count;i++)
					rowItem = rowItem + dr[i].ToString().Replace(",", "，") + ",";
				
				// Drops the trailing comma; rowItem is empty only when dt has no columns.
				if(rowItem!="")
					rowItem = rowItem.Remove(rowItem.Length-1,1);
				rowItem +="\n";
				resp.Write(rowItem);
				//清空
				rowItem="";
			}
			//输出					
			resp.End();
		}

	}
}
