/*
 * Lists order reviews in dgReviews for admins with the OrderReview power, with paging, in-place
 * editing, updating and deletion. Every grid event changes the edit or page index, or writes to
 * OrderReviewDB, and then calls BindReviews. BindReviews reloads the whole table and re-adds hover
 * colours to each row. GetOrderNo lets the grid markup show an order number instead of an ID.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using MeltaRo.Utility;
namespace MeltaRo.Manage
{
	/// <summary>
	/// OrderReview 的摘要说明。
	/// </summary>
	public class OrderReview : AdminBase
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.Label lbTitle;
		protected System.Web.UI.WebControls.DataGrid dgReviews;

		public OrderReview()
		{
		}

		protected void Page_Load(object sender, System.EventArgs e)
		{
			base.CheckPower(base.CurrentAdmin.Powers.OrderReview);
			// 在此处放置用户代码以初始化页面
			if (!this.IsPostBack)
			{
				//载入订单评论列表
				BindReviews();
			}
			
		}
		#region 绑定评论

		/// <summary>
		/// The row hover attributes are added after DataBind because the items exist only once the
		/// grid is bound.
		/// </summary>
		private void BindReviews()
		{
			OrderReviewDB orderReviewDB = new OrderReviewDB();
			dgReviews.DataSource = orderReviewDB.GetOrderReviewsTable();
			dgReviews.DataBind();
			//应用鼠标移动特效
			for(int i = 0; i<dgReviews.Items.Count;i++)
			{
				dgReviews.Items[i].Attributes.Add("onMouseOver", "this.style.backgroundColor='#EDF6FF'");
				dgReviews.Items[i].Attributes.Add("onMouseOut", "this.style.backgroundColor='#ffffff'");
			}
		}

		#endregion

		//取得订单编号
		public string GetOrderNo(string orderID)
		{
			// On any failure, such as a non-numeric ID, the raw ID text is returned instead of an
			// order number.
			try
			{
				OrderDB orderDB = new OrderDB();
				string orderNo = orderDB.GetOrderNo(int.Parse(orderID));
				return orderNo;
			}
			catch
			{
				return orderID;
			}
		}

		#region Web 窗体设计器
		override protected void OnInit(EventArgs e)
		{
			base.OnInit(e);
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			this.dgReviews.PageIndexChanged += new DataGridPageChangedEventHandler(this.dgReviews_PageIndexChanged);
			this.dgReviews.CancelCommand += new DataGridCommandEventHandler(this.dgReviews_CancelCommand);
			this.dgReviews.EditCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgReviews_EditCommand);
			this.dgReviews.UpdateCommand += new DataGridCommandEventHandler(this.dgReviews_UpdateCommand);
			this.dgReviews.DeleteCommand += new DataGridCommandEventHandler(this.dgReviews_DeleteCommand);

		}
		#endregion

		#region 删除留言

		/// <summary>
		/// Leaving edit mode needs EditItemIndex reset to -1 and a rebind.
		/// </summary>
		private void dgReviews_CancelCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			dgReviews.EditItemIndex = -1;
			BindReviews();
		}

		/// <summary>
		/// The review ID comes from the grid's DataKeys for the clicked row.
		/// </summary>
		protected void dgReviews_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			int ID = int.Parse(dgReviews.DataKeys[e.Item.ItemIndex].ToString());

			OrderReviewDB orderReviewDB = new OrderReviewDB();
			orderReviewDB.DeleteOrderReview(ID);

			BindReviews();
		}
		#endregion

		#region 编辑类别

		protected void dgReviews_EditCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			// Puts the clicked row into edit mode; the rebind renders its edit template.
			dgReviews.EditItemIndex = e.Item.ItemIndex;
			BindReviews();
			
		}

		/// <summary>
		/// Reads txtBody and txtReply from the edited row's template, saves them trimmed, then
		/// leaves edit mode.
		/// </summary>
		protected void dgReviews_UpdateCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			int ID = int.Parse(dgReviews.DataKeys[e.Item.ItemIndex].ToString());
			
            TextBox txtBody = (TextBox) dgReviews.Items[e.Item.ItemIndex].FindControl("txtBody");
            TextBox txtReply = (TextBox) dgReviews.Items[e.Item.ItemIndex].FindControl("txtReply");
	
			OrderReviewDB orderReviewDB = new OrderReviewDB();
			orderReviewDB.UpdateOrderReview(ID,txtBody.Text.Trim(),txtReply.Text.Trim());
			dgReviews.EditItemIndex = -1;
			BindReviews();
		}
		#endregion

		#region DataGrid

		/// <summary>
		/// Moves to the requested page and rebinds.
		/// </summary>
		protected void dgReviews_PageIndexChanged(object source, System.Web.UI.WebControls.DataGridPageChangedEventArgs e)
		{
			dgReviews.CurrentPageIndex = e.NewPageIndex;
			BindReviews();
		}
		#endregion
	}
}
