/*
 * Lists advance payments in a paged grid for admins with the AdvancePayment permission, optionally
 * filtered by member name. Bind is the single refresh path. Search, delete, page change and page
 * jump each adjust the page index or keyword, then call Bind, which reloads the whole table and
 * rewrites the pager label. controlID stores which grid the pager text belongs to, so btnJump can
 * find that grid again on postback.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;
using MeltaRo.Common;

namespace MeltaRo.Manage
{
	/// <summary>
	/// AdvancePayment 的摘要说明。
	/// </summary>
	public class AdvancePayment : AdminBase
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.TextBox txtKeyword;
		protected System.Web.UI.WebControls.Button btnSearch;
		protected System.Web.UI.WebControls.DataGrid dgList;
		protected System.Web.UI.WebControls.Label lblPager;
		protected System.Web.UI.HtmlControls.HtmlInputHidden controlID;
		protected System.Web.UI.WebControls.TextBox txtPage;
		protected System.Web.UI.WebControls.Button btnJump;
        private AdvancePaymentDB payment = new AdvancePaymentDB();
        private MemberDB memberDB = new MemberDB();

		protected void Page_Load(object sender, System.EventArgs e)
		{
			base.CheckPower(base.CurrentAdmin.Powers.AdvancePayment);
			if (!IsPostBack)
			{
				this.Bind();
			}
		}

		private void Bind()
		{
			// The full table is loaded first and replaced only when a keyword is given and names
			// an existing member.
			System.Data.DataTable dt=payment.GetPaymentsTable();
			if(txtKeyword.Text!="")
			{
				if(!memberDB.MemberNameExist(txtKeyword.Text.Trim()))
				{
					Utils.ShowMsg2(this,"没有这个用户");
					// An unknown name returns before any binding, so the grid and pager are not
					// refreshed in this request.
					return;
				}
				else
				{
					dt=payment.GetPaymentsTable(memberDB.GetMemberIDByName(txtKeyword.Text.Trim()));
					
				}
			}
			dgList.DataSource =dt;
			dgList.DataBind();
			this.SetPagerInfo("dgList",dt.Rows.Count,this.dgList.CurrentPageIndex+1,this.dgList.PageSize);
		}
		
		
		/// <summary>
		/// 设置分页信息
		/// </summary>
		/// <param name="controlID">控件ID</param>
		/// <param name="total">记录总数</param>
		/// <param name="currentPage">当前页</param>
		/// <param name="pagesize">每页记录数</param>
		private void SetPagerInfo(string controlID,int total,int currentPage,int pagesize)
		{
			this.controlID.Value =controlID;
			// Rounds up: total 45 with pagesize 20 gives 2 pages plus a remainder of 5, so 3
			// pages; a total of 0 gives 0 pages.
			int pagecount = total / pagesize;
			if (total % pagesize != 0)
				pagecount++;
			this.lblPager.Text="记录总数：<font color=blue>"+total+"</font>条，一共<font color=blue>"+pagecount+"</font>页，当前页：<font color=red>"+currentPage+"</font>";
		}

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			base.OnInit(e);
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			InitializeComponent();
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
			this.dgList.PageIndexChanged += new System.Web.UI.WebControls.DataGridPageChangedEventHandler(this.dgList_PageIndexChanged);
			this.dgList.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgList_DeleteCommand);
		}
		#endregion

		protected void dgList_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			// DataKeys is indexed by the row's position on the current page, which gives that
			// row's payment id.
			int PaymentID =int.Parse(dgList.DataKeys[e.Item.ItemIndex].ToString());
			payment.DeleteAdvancePayment(PaymentID);
			Bind();
		}

		protected void btnSearch_Click(object sender, System.EventArgs e)
		{
			// Back to the first page, since the filtered result may have fewer pages than the
			// current index.
			dgList.CurrentPageIndex=0;
			Bind();
		}

		protected void btnJump_Click(object sender, System.EventArgs e)
		{
			// The typed page is 1-based and stored 0-based; a non-numeric entry, or a page index
			// the grid rejects during Bind, ends in the catch, which shows a message and steps the
			// browser back.
			DataGrid dg = (DataGrid) this.FindControl(controlID.Value.Trim());
			try
			{
				dg.CurrentPageIndex =int.Parse(txtPage.Text.Trim()) -1;
				Bind();
			}
			catch
			{
				Response.Write(Utils.ShowMsg("请检查是否输入有误"));
				Response.Write("<script language=javascript>history.back(1)</script>");
			}
		}
		private void dgList_PageIndexChanged(object source, System.Web.UI.WebControls.DataGridPageChangedEventArgs e)
		{
			this.dgList.CurrentPageIndex = e.NewPageIndex;
			this.Bind();
		}
	}
}
