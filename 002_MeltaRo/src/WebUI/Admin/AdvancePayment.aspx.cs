/*
 * Lists advance-payment records, optionally narrowed to one member by name, after requiring
 * "AdvancePayment" in the admin's Power string. Bind reloads the table on every search, page
 * change and delete, and SetPagerInfo writes the record and page counts into lblPager. Deleting a
 * record first takes its amount off the member's balance. The jump box finds its grid through the
 * ID kept in the controlID hidden field.
 */
namespace MeltaRo.WebUI.Admin
{
	using System;
	using System.Data;
	using System.Web;
	using System.Web.Security;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;

	using MeltaRo.Utility;

	/// <summary>
	/// 预付款列表
	/// </summary>
	public class AdvancePayment : AdminBase
	{
		protected System.Web.UI.WebControls.DataGrid dgList;

		private AdvancePaymentDB payment = new AdvancePaymentDB();
		MemberDB memberDB=new MemberDB();
		protected System.Web.UI.WebControls.TextBox txtKeyword;
		protected System.Web.UI.WebControls.Button btnSearch;
		protected System.Web.UI.WebControls.Label lblPager;
		protected System.Web.UI.WebControls.TextBox txtPage;
		protected System.Web.UI.WebControls.Button btnJump;
		protected System.Web.UI.HtmlControls.HtmlInputHidden controlID;

		//*********************************************************

		private void Page_Load(object sender, System.EventArgs e)
		{
			
			AdminDB admin=new AdminDB();
			if(admin.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID).Power.IndexOf("AdvancePayment")<0)
			{Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));Response.Write(WebUtils.Redirect("Main.aspx"));Response.End();}
            // 在此处放置用户代码以初始化页面
			if(!IsPostBack) 
				Bind();
		}

		/// <summary>
		/// 绑定
		/// </summary>
		private void Bind()
		{
			// The full table is loaded first and replaced when the keyword names an existing
			// member.
			DataTable dt=payment.GetPaymentsTable();
			if(this.txtKeyword.Text!="")
				if( memberDB.MemberNameExist( this.txtKeyword.Text.Trim() ) )
					dt=payment.GetPaymentsTable( memberDB.GetMemberIDByName( this.txtKeyword.Text.Trim()));
				else
				{
					WebUtils.ShowMsg2(this,"没有这个用户");
					// Returns before binding, so the grid keeps its previous contents.
					return;
				}
			this.dgList.DataSource=dt;
			this.dgList.DataBind();
			SetPagerInfo("dgList", dt.Rows.Count, this.dgList.CurrentPageIndex+1, dgList.PageSize);
		}
		private void SetPagerInfo(string controlID, int total, int currentPage, int pagesize)
		{
			// Stores the grid's ID so that btnJump_Click can find the grid on the next postback.
			this.controlID.Value = controlID;
			// Rounds up: 45 records with a page size of 20 give 2 full pages plus 1, so 3, while 0
			// records give 0 pages. The page size must not be 0.
			int totalPage = total / pagesize;
			if (total % pagesize != 0)
				totalPage++;
			
			this.lblPager.Text = "记录总数：<font color=blue>"+total+"</font>条，一共<font color=blue>"+totalPage+"</font>页，当前页：<font color=red>"+currentPage+"</font>";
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
			this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
			this.dgList.PageIndexChanged += new System.Web.UI.WebControls.DataGridPageChangedEventHandler(this.dgList_PageIndexChanged);
			this.dgList.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgList_DeleteCommand);
			this.btnJump.Click += new System.EventHandler(this.btnJump_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
	
		#endregion
	
		private void dgList_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			int id=int.Parse(this.dgList.DataKeys[e.Item.ItemIndex].ToString());
			AdvancePaymentDetails apdetail=payment.GetAdvancePaymentDetails(id);
			// The record is read before it is deleted because its member ID and amount are needed
			// to subtract the payment from the member's balance.
			memberDB.UpdateMemberAdvancePayment( apdetail.MemberID,-apdetail.AdvancePayment);
			payment.DeleteAdvancePayment( id);
			Bind();
		}

		private void btnSearch_Click(object sender, System.EventArgs e)
		{
			// A new search starts on the first page, since a filtered table may have fewer pages
			// than the current index.
			this.dgList.CurrentPageIndex=0;
			Bind();
		}

		private void btnJump_Click(object sender, System.EventArgs e)
		{
			DataGrid dg=(DataGrid)this.FindControl(this.controlID.Value.Trim());
			try
			{
				// Input "3" selects index 2. A non-numeric entry, a missing grid, or a page index
				// the DataGrid rejects on binding all end in the catch, which shows a message and
				// writes a history-back script.
				dg.CurrentPageIndex = Int32.Parse(this.txtPage.Text.Trim())-1;
				Bind();
			}
			catch
			{
				Response.Write(WebUtils.ShowMsg("请检查是否输入有误"));
				Response.Write("<script language=javascript>history.back(1)</script>");
			}
		}

		private void dgList_PageIndexChanged(object source, System.Web.UI.WebControls.DataGridPageChangedEventArgs e)
		{
			this.dgList.CurrentPageIndex=e.NewPageIndex;
			Bind();
		}
	}
}
