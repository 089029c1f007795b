/*
 * Runs the pop-up list of download links for one software, which the query string selects by sid
 * and sizes by num. BindLinkList loads the stored links and pads the grid with blank rows up to
 * num. btnFinish_Click walks the rows to add, update or delete links, then closes the window.
 * While sid is 0, links are stored under the temporary id from ShoppingCartDB, which SoftwareAdd
 * later passes to UpdateSoftLinks.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;
/// <summary>
/// 文件创建时间：2005-12-2 18:20
/// 功能说明：软件下载链接列表，支持添加、修改、删除本软件的下载链接。
/// </summary>
namespace MeltaRo.WebUI.Admin
{
	public class SoftwareLinks : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.DataGrid dgLinkList;//下载服务器列表
		protected System.Web.UI.WebControls.Button btnFinish;//完成按钮
		/// <summary>
		/// 软件链接操作类
		/// </summary>
		private SoftLinkDB slDB = new SoftLinkDB();
		private void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用户代码以初始化页面
			//初次加载页面
			if(!IsPostBack)
			{
				//如果给定了查询值
				if(Request.QueryString["sid"] != null  && Request.QueryString["num"] != null)
				{
					//绑定软件下载服务器列表
					BindLinkList();
				}
				//如果没有给定查询值，显示错误，并关闭窗口
				else
				{
					// Without both sid and num, the page only shows a message and closes itself.
					Response.Write(WebUtils.ShowMsg("非法操作"));
					Response.Write(WebUtils.CloseWindow());
				}
			}
		}
		#region 绑定下载服务器列表
		/// <summary>
		/// 绑定下载服务器列表
		/// </summary>
		private void BindLinkList()
		{
			//获得用户设定的服务器存储个数
			int num = int.Parse(Request.QueryString["num"]);
			
			//获得数据源的查询参数（服务器安全码）
			int softId = int.Parse(Request.QueryString["sid"]);
			//如果是用户第一次添加，没有保存，断开状态，使用临时安全码
			if(softId == 0)
			{
				//购物车操作类
				ShoppingCartDB scDB = new ShoppingCartDB();
				softId = scDB.GetTempID();
			}
			//获得数据源
			SqlDataReader dr = slDB.GetSoftLinks(softId);
			//已有的下载服务器个数，初始为0
			int count = 0;
			//构造临时数据表
			DataTable dtLink = new DataTable();
			//添加字段
			dtLink.Columns.Add(new DataColumn("LinkID",typeof(int)));
			dtLink.Columns.Add(new DataColumn("LinkName",typeof(string)));
			dtLink.Columns.Add(new DataColumn("LinkUrl",typeof(string)));
			dtLink.Columns.Add(new DataColumn("SoftID",typeof(int)));
			//逐行读数据源
			while(dr.Read())
			{
				//新建行
				DataRow dtRow = dtLink.NewRow();
				//添加字段值 
				dtRow[0] = dr.GetInt32(0);
				// Reader columns are taken by position (0 id, 1 name, 2 URL, 5 software id), so
				// GetSoftLinks must return them in that order.
				dtRow[1] = dr.GetString(1);
				dtRow[2] = dr.GetString(2);
				dtRow[3] = dr.GetInt32(5);
				//将新建的行添加到数据表中
				dtLink.Rows.Add(dtRow);
				count++;
			}
			dr.Close();
			//构造用户设定行数后，剩余的空行，习惯上叫填充行
			//根据系统设定的下载服务器数目和已有的下载服务器数目的差值，向数据表中添加同等行数空数据行
			for(int i=0;i<num - count;i++)
			{
				//添加空行到数据表中
				DataRow dtRow = dtLink.NewRow();
				// These are padding rows. With num 3 and two stored links, one blank row with
				// LinkID 0 is added; if the stored links already reach num, the loop never runs
				// and every stored link is still shown.
				dtRow[0]=0;
				dtRow[1]="";
				dtRow[2]="";
				dtRow[3]=softId;
				dtLink.Rows.Add(dtRow);
			}
			//设置列表数据源
			dgLinkList.DataSource = dtLink.DefaultView;
			//绑定数据源
			dgLinkList.DataBind();
		}
		#endregion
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
			this.btnFinish.Click += new System.EventHandler(this.btnFinish_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
		// 添加或保存按钮，执行添加或保存工作
		private void btnFinish_Click(object sender, System.EventArgs e)
		{
			//获得软件安全码
			int softId = int.Parse(Request.QueryString["sid"]);
			//如果是用户第一次添加，没有保存，断开状态，使用临时安全码
			if(softId == 0)
			{
				//购物车操作类
				ShoppingCartDB scDB = new ShoppingCartDB();
				// The same temporary id as in BindLinkList is used. Each row is then decided by
				// its data key and text: a stored row with both name and URL is updated, and a
				// stored row with either field blank is deleted. A new row is added only when both
				// fields are filled, and other blank rows are ignored.
				softId = scDB.GetTempID();
			}
			//逐行获取列表参数
			for(int i=0;i<dgLinkList.Items.Count;i++)
			{
				//提取下载服务器名称文本框控件
				TextBox tbxLinkName = (TextBox)dgLinkList.Items[i].FindControl("txtLinkName");
				//提取下载服务器Href文本框控件
				TextBox tbxLinkUrl = (TextBox)dgLinkList.Items[i].FindControl("txtLinkUrl");
				//提取数据行的关键字（指示服务器标识）
				//如果为0，表示没有入库，需要添加，否则需要修改
				int linkId = int.Parse(dgLinkList.DataKeys[i].ToString());
				//提取下载服务器名称
				string linkName = tbxLinkName.Text.Trim() ;
				//提取下载服务器Href
				string linkUrl = tbxLinkUrl.Text.Trim();
				//关键字指示状态
				//如果为0，表示没有入库，需要添加，否则需要修改
				if(linkId != 0)
				{
					//如果文本框不为空
					if(linkName != "" && linkUrl != "")
					{
						//执行定入数据库操作
						slDB.UpdateSoftLink(linkId,linkName,linkUrl,DateTime.Now,softId,1,0);
					}
					//如果文本框为空
					else
					{
						//删除此条服务器记录
						slDB.DeleteSoftLink(linkId);
					}
				}
				//关键字指示状态
				//如果为0，表示没有入库，需要添加，否则需要修改
				else
				{
					//如果文本框不为空
					if(linkName != "" && linkUrl != "")
					{
						//保存到数据中
						slDB.AddSoftLink(linkName,linkUrl,0,DateTime.Now,softId,1,0);
					}
				}
			}
			//关闭窗口，焦点回到父窗口
			Response.Write("<script language=javascript>window.close();opener.focus();</script>");
		}
	}
}
