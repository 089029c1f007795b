/*
 * Maintains a list of filtered IP addresses for admins whose Power string contains IP. The paged
 * grid is refilled from FiltrateIPDB on the first request, after each addition, after a page
 * change and after each delete. A delete may leave the current page without rows, so the delete
 * handler retries the bind on a lower page when binding throws.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using MeltaRo.Utility;

namespace MeltaRo.WebUI.Admin
{
	/// <summary>
	/// FiltrateIP 的摘要说明。
	/// </summary>
	public class FiltrateIP : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.TextBox txtIP;
		protected System.Web.UI.WebControls.Button btnSubmit;
		protected System.Web.UI.WebControls.DataGrid dgList;

		private void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用户代码以初始化页面
			AdminDB db=new AdminDB();
			// IndexOf looks for IP anywhere in the Power string.
			if(db.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID).Power.IndexOf("IP")<0)
			{
				Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
				Response.Write(WebUtils.Redirect("Main.aspx"));
				Response.End();
			}
			
			if(!this.Page.IsPostBack)
			{
				BinddgList();	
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
			this.btnSubmit.Click += new System.EventHandler(this.btnSubmit_Click);
			this.dgList.PageIndexChanged+=new DataGridPageChangedEventHandler(this.dgList_PageIndexChanged);
			this.dgList.DeleteCommand+=new DataGridCommandEventHandler(dgList_DeleteCommand);
		}
		#endregion

		private void BinddgList()
		{
			// 绑定过滤IP
			FiltrateIPDB fdb = new FiltrateIPDB();
			System.Data.SqlClient.SqlDataReader dr = fdb.GetFiltrateIPs();
			dgList.DataSource = dr;
			dgList.DataBind();	
			dr.Close();
			
			for(int i=0; i<dgList.Items.Count; i++)
			{
				dgList.Items[i].Attributes.Add("onMouseOver","this.style.backgroundColor='#EDF6FF'");
				dgList.Items[i].Attributes.Add("onMouseOut","this.style.backgroundColor='#f3f3f3'");
			}
		}

		private void btnSubmit_Click(object sender, System.EventArgs e)
		{
			// Only emptiness is checked here; the trimmed text is stored as entered.
			if(txtIP.Text.Trim() == "")
			{
				Response.Write(WebUtils.ShowMsg("IP不能为空!"));
				return;
			}
			FiltrateIPDB fdb = new FiltrateIPDB();
				
			fdb.AddFiltrateIP(txtIP.Text.Trim());

			Response.Write(WebUtils.ShowMsg("添加成功!"));	
			BinddgList();
		}

		private void dgList_PageIndexChanged(object source, System.Web.UI.WebControls.DataGridPageChangedEventArgs e)
		{
			// The new index must be set before rebinding so that the grid renders that page.
			dgList.CurrentPageIndex=e.NewPageIndex;
			BinddgList();
		
		}

		private void dgList_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			// 删除一条过滤IP
			FiltrateIPDB fdb=new FiltrateIPDB();

			fdb.DeleteFiltrateIP(int.Parse(dgList.DataKeys[e.Item.ItemIndex].ToString()));

			// 如果在删除一条记录后当前页的记录全都删除完了，则显示不出来数据，所以要判断一下
			try
			{
				BinddgList();
			}
			catch
			{
				// 如果当前页大于1，说明不是第一页
				if(dgList.CurrentPageIndex>1)
				{
					// An index above 1 steps back one page, so 3 becomes 2. An index of 1 or 0
					// drops to the first page in the else branch.
					dgList.CurrentPageIndex=dgList.CurrentPageIndex-1;
				}
				else
				{
					dgList.CurrentPageIndex=0;
				}			
				BinddgList();
			}
		}
	}
}
