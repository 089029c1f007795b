/*
 * Admin page that lists order reviews in a pageable, editable DataGrid, open only to users with
 * the OrderReview power. BindReviews reloads the whole review table and adds hover colours to
 * every row. Each grid command changes the edit row, the page or the stored data and then calls
 * BindReviews again, so the grid shows the new state. GetOrderNo turns an order ID into its order
 * number for display.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.OleDb;
using MeltaRo.Utility;
using Microsoft.VisualBasic;

namespace MeltaRo.WebUI.Admin
{
	/// <summary>
	/// OrderReview 的摘要说明。
	/// </summary>
	public class OrderReview : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Label lbTitle;
		protected System.Web.UI.WebControls.DataGrid dgReviews;
	
		private void Page_Load(object sender, System.EventArgs e)
		{
			AdminDB ad=new AdminDB();
			//验证权限
			if( ad.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID).Power.IndexOf("OrderReview")<0)
			{
				Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
				Response.Write(WebUtils.Redirect("Main.aspx"));
				Response.End();
			}

			if (!IsPostBack)
			{
				BindReviews();
			}
		}

		private void BindReviews()
		{
			OrderReviewDB oDB=new OrderReviewDB();
			dgReviews.DataSource=oDB.GetOrderReviewsTable();
			dgReviews.DataBind();
			// The colour attributes are added after DataBind because the rows exist only then, and
			// they are added again on every bind.
			for(int i=0;i<dgReviews.Items.Count;i++)
			{
				dgReviews.Items[i].Attributes.Add("onMouseOver","this.style.backgroundColor='#EDF6FF'");
				dgReviews.Items[i].Attributes.Add("onMouseOut","this.style.backgroundColor='#f3f3f3'");
			}
		}
		/// <summary>
		/// If parsing or the lookup fails, it returns the raw ID text so that one bad row does not
		/// stop the grid from rendering.
		/// </summary>
		public string GetOrderNo(string orderID)
		{
			try
			{
				OrderDB oDB = new OrderDB();
				return oDB.GetOrderNo(int.Parse(orderID));
			}
			catch
			{
				return orderID;			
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
			this.dgReviews.PageIndexChanged += new System.Web.UI.WebControls.DataGridPageChangedEventHandler(this.dgReviews_PageIndexChanged);
			this.dgReviews.CancelCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgReviews_CancelCommand);
			this.dgReviews.EditCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgReviews_EditCommand);
			this.dgReviews.UpdateCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgReviews_UpdateCommand);
			this.dgReviews.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgReviews_DeleteCommand);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		private void dgReviews_CancelCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			// An edit index of -1 leaves edit mode.
			dgReviews.EditItemIndex=-1;
			BindReviews();
		}

		private void dgReviews_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			// ItemIndex is the row position on the current page, and DataKeys holds the review ID
			// for that same row.
			int reviewID=int.Parse(dgReviews.DataKeys[e.Item.ItemIndex].ToString());
			OrderReviewDB rDB=new OrderReviewDB();
			rDB.DeleteOrderReview(reviewID);
			BindReviews();
		}

		private void dgReviews_EditCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			dgReviews.EditItemIndex=e.Item.ItemIndex;
			BindReviews();
		}

		private void dgReviews_UpdateCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			int reviewID=int.Parse(dgReviews.DataKeys[e.Item.ItemIndex].ToString());
			// txtBody and txtReply exist only in the row that is being edited.
			TextBox txtB=(TextBox)dgReviews.Items[e.Item.ItemIndex].FindControl("txtBody");
			TextBox txtR=(TextBox)dgReviews.Items[e.Item.ItemIndex].FindControl("txtReply");
			OrderReviewDB rDB=new OrderReviewDB();
			rDB.UpdateOrderReview(reviewID,txtB.Text.Trim(),txtR.Text.Trim());
			// Leaves edit mode and rebinds so the grid shows the saved text.
			dgReviews.EditItemIndex=-1;
			BindReviews();
		}

		private void dgReviews_PageIndexChanged(object source, System.Web.UI.WebControls.DataGridPageChangedEventArgs e)
		{
			// The DataGrid does not reload data by itself, so the page index is set and the grid
			// rebound.
			dgReviews.CurrentPageIndex=e.NewPageIndex;
			BindReviews();
		}
	}
}
