/*
 * Admin page for managing either product reviews or guestbook messages, chosen by the "type" query
 * value, where "product" selects reviews and anything else selects messages. Page_Load checks the
 * admin's permission string before anything else, then binds the grid. Every grid command changes
 * the edit or page index and then calls BindReviews again, so the grid always reflects the
 * database after each action. Updating a row can email a reply and then regenerates the matching
 * static HTML page.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;

namespace MeltaRo.WebUI.Admin
{
	/// <summary>
	/// Review 的摘要说明。
	/// </summary>
	public class Review : AdminBase
	{
        protected System.Web.UI.WebControls.Label lbTitle;
        protected System.Web.UI.WebControls.Button btnDelete;
        protected System.Web.UI.WebControls.DataGrid dgReviews;

		private void Page_Load(object sender, System.EventArgs e)
		{
			AdminDB admin=new AdminDB();
			// Power is searched for a pipe-delimited token, so "|ProductReview|" gates product
			// reviews and "|GuestReview|" gates every other type. Response.End stops the request
			// so no data is bound for an unauthorised admin.
			if(admin.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID).Power.IndexOf(Request.QueryString["type"]=="product"?"|ProductReview|":"|GuestReview|")<0)
			{
				Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
				Response.Write(WebUtils.Redirect("Main.aspx"));
				Response.End();
			}
			if(!IsPostBack)
				BindReviews();
		}

		private void BindReviews()
		{
            ReviewDB reviewDB=new ReviewDB();
			if(Request.QueryString["type"]=="product")
			{
				dgReviews.DataSource = reviewDB.GetProductReviewsTable();
				dgReviews.DataBind();
			}
			else
            {
                dgReviews.DataSource = reviewDB.GetGuest();
                dgReviews.DataBind();
                // Column 1 is hidden only for guestbook messages, and the title label is only
                // changed in this branch.
                this.dgReviews.Columns[1].Visible=false;
				lbTitle.Text = "留言管理";
            }
			// Rows are decorated after DataBind because Items exists only once the grid is bound.
			for(int i=0;i<dgReviews.Items.Count;i++)
			{
				dgReviews.Items[i].Attributes.Add("onMouseOver",	"this.style.backgroundColor='#EDF6FF'");
				dgReviews.Items[i].Attributes.Add("onMouseOut",	"this.style.backgroundColor='#f3f3f3'");
			}
		}

		public string GetScore(string score)
		{
			// Only an exact "guest" type suppresses the score, and a stored score of "0" shows as
			// "无" instead of a number.
			if(Request.QueryString["type"]=="guest")
				return "";
			if(score == "0")
				return "<br>评分：无";
			else
				return "<br>评分："+score;

		}

		public string GetProductName(string pId)
		{
			// Any parse or lookup failure, such as an empty or non-numeric id, yields an empty
			// name instead of an error.
			try
			{
				int P_Id = int.Parse(pId);
                ProductDB productDB=new ProductDB();
                return productDB.GetProductName(P_Id);
			}
			catch
			{
				return "";
			}
		}

		public string GetMemberName(string memberId)
		{
            MemberDB memberDB=new MemberDB();
			// A member id of "0" marks an anonymous poster, so no database lookup is made.
			if(memberId!="0")
				return memberDB.GetMemberNameByMemberID(int.Parse(memberId));
			else
				return "匿名";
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
			this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
			this.dgReviews.PageIndexChanged += new System.Web.UI.WebControls.DataGridPageChangedEventHandler(this.dgReviews_PageIndexChanged);
			this.dgReviews.CancelCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgReviews_CancelCommand);
			this.dgReviews.EditCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgReviews_EditCommand);
			this.dgReviews.UpdateCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgReviews_UpdateCommand);
			this.dgReviews.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgReviews_DeleteCommand);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		private void dgReviews_EditCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			dgReviews.EditItemIndex = e.Item.ItemIndex;

			// Rebinding after setting EditItemIndex creates the edit template, so FindControl can
			// then locate cbxActive in that row.
			BindReviews();
			CheckBox ckb = (CheckBox)dgReviews.Items[e.Item.ItemIndex].FindControl("cbxActive");
            ReviewDB reviewDB=new ReviewDB();

			int id = int.Parse(dgReviews.DataKeys[e.Item.ItemIndex].ToString());

            ReviewDetails reviewDetails=reviewDB.GetReviewDetails(id);
            // The checkbox is only set when Status is 1, so any other status leaves it unchecked.
            if(reviewDetails.Status==1)
                ckb.Checked=true;
		}

		private void dgReviews_CancelCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			dgReviews.EditItemIndex = -1;
			BindReviews();
		}

		private void dgReviews_UpdateCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			int id = int.Parse(dgReviews.DataKeys[e.Item.ItemIndex].ToString());
            TextBox txtBody = (TextBox)dgReviews.Items[e.Item.ItemIndex].FindControl("txtBody");
            TextBox txtReply = (TextBox)dgReviews.Items[e.Item.ItemIndex].FindControl("txtReply");
            CheckBox cbxSendEmail = (CheckBox)dgReviews.Items[e.Item.ItemIndex].FindControl("cbxSendEmail");
            CheckBox cbxActive = (CheckBox)dgReviews.Items[e.Item.ItemIndex].FindControl("cbxActive");

            ConfigDB configDB=new ConfigDB();
            ConfigDetails configDetails = configDB.GetSystemConfig();//获取系统设置

			int active = 0;
			if(cbxActive.Checked)
				active = 1;

            ReviewDB reviewDB = new ReviewDB();
            // Details are read before UpdateReview so the poster's email address is available for
            // the reply.
            ReviewDetails reviewDetails=reviewDB.GetReviewDetails(id);
            reviewDB.UpdateReview(id,txtBody.Text.Trim(),txtReply.Text.Trim(),active);

			if(cbxSendEmail.Checked)
			{
				// Template 5 has its "[Review]" and "[Reply]" placeholders replaced with the
				// edited text. Any send failure is swallowed, so the update and page regeneration
				// still go ahead.
				try
				{
					EmailDB emailDB = new EmailDB();
                    EmailDetails emailDetails=emailDB.GetEmailDetails(5);//获取邮件模板
					WebUtils.SendEMail(reviewDetails.Email , "来自" + configDetails.SiteName + "的留言反馈",emailDetails.Centent.Replace("[Review]",txtBody.Text.Trim()).Replace("[Reply]",txtReply.Text.Trim()));
				}
				catch
				{
				}
			}

			dgReviews.EditItemIndex = -1;
			BindReviews();
			
			
			string fileName = "";
            int pId = reviewDB.GetProductIDByReviewID(id);
			// A review with a product id rebuilds that product's page. For example, pId 42 builds
			// from "Show.aspx?PID=42" into "products/Product_42". An id of 0 rebuilds the
			// guestbook page.
			if(pId != 0)
			{
                fileName=webSite+"Show.aspx?PID="+pId;
				WebUtils.CreateHtml(fileName,"Product_"+pId.ToString(),"products/");
			}
			else
			{
				fileName=webSite+"Guest.aspx";
				WebUtils.CreateHtml(fileName,"Guest","");
			}
			
		}

		private void dgReviews_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			int id = int.Parse(dgReviews.DataKeys[e.Item.ItemIndex].ToString());
            ReviewDB reviewDB=new ReviewDB();
			reviewDB.DeleteReview(id);	
			// Deleting the only row on a later page steps back one page, so page index 2 becomes 1
			// before rebinding.
			if(dgReviews.Items.Count == 1 && dgReviews.CurrentPageIndex > 0)
				dgReviews.CurrentPageIndex--;
			BindReviews();
			ConfigDB configDB=new ConfigDB();
			
        }

		private void dgReviews_PageIndexChanged(object source, System.Web.UI.WebControls.DataGridPageChangedEventArgs e)
		{
			dgReviews.CurrentPageIndex = e.NewPageIndex;
			BindReviews();
		}

		private void btnDelete_Click(object sender, System.EventArgs e)
		{
			ReviewDB reviewDB=new ReviewDB();
			int deleteCount = 0;
			for(int i=0; i<dgReviews.Items.Count; i++) 
			{
				CheckBox checkbox = (CheckBox)dgReviews.Items[i].FindControl("deleteCheckbox");
					
				if(checkbox.Checked)
					{
					deleteCount ++;
					//删除对应评论					
					reviewDB.DeleteReview(int.Parse(dgReviews.DataKeys[i].ToString()));
					}
			}
			if(deleteCount !=0)
			{
				// When every row on the page was deleted, the grid steps back a page in the same
				// way. When nothing was checked, no rebind happens and a prompt is shown instead.
				if(deleteCount == dgReviews.Items.Count && dgReviews.CurrentPageIndex > 0)
					dgReviews.CurrentPageIndex--;
				BindReviews();
			}
			else
				Response.Write(WebUtils.ShowMsg("请选择留言再进行删除操作"));
		}


	}
}
