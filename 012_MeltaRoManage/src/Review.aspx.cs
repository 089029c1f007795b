/*
 * Admin grid for moderating reviews. With type=product it shows product reviews; otherwise it
 * shows guestbook messages with the second column hidden. Every grid command follows the same
 * pattern: change the grid's edit or page index, act through ReviewDB, then call BindReviews again
 * so the grid matches the database. Saving an edit updates content, reply and active status, can
 * email the reply to the reviewer, and regenerates the static HTML of the product page or
 * guestbook. GetScore, GetProductName and GetMemberName are public helpers that format row values
 * passed in as strings.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Common;
using MeltaRo.Utility;

namespace MeltaRo.Manage
{
	/// <summary>
	/// Review 的摘要说明。
	/// </summary>
	public class Review : MeltaRo.Manage.AdminBase
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.Label lbTitle;
		protected System.Web.UI.WebControls.Button btnDelete;
		protected System.Web.UI.WebControls.DataGrid dgReviews;
    
		protected void Page_Load(object sender, System.EventArgs e)
		{
			// The grid is bound only on first load; later loads keep it from view state until a
			// command rebinds it.
			if(!Page.IsPostBack)
			{
                BindReviews();
			}
		}

        void BindReviews()
        { 
			MeltaRo.Utility.ReviewDB rDB = new MeltaRo.Utility.ReviewDB();

			if(Request.QueryString["type"]=="product")
			{
                dgReviews.DataSource = rDB.GetProductReviewsTable();
				dgReviews.DataBind();
			}
			else
			{
                dgReviews.DataSource = rDB.GetGuest();
				dgReviews.DataBind();
				dgReviews.Columns[1].Visible = false;
				lbTitle.Text = "留言管理";
			}

			// Hover colours are added after DataBind because the items exist only then, so every
			// rebind repeats this step.
			for(int i=0;i<dgReviews.Items.Count;i++)
			{
				dgReviews.Items[i].Attributes.Add("onMouseOver","this.style.backgroundColor='#EDF6FF'");
				dgReviews.Items[i].Attributes.Add("onMouseOut","this.style.backgroundColor='#ffffff'");
			}

        }

		public string GetScore(string score)
        {
			// Only an exact type=guest suppresses the score. A score of "0" is shown as none.
			if(Request.QueryString["type"]=="guest")	return "";

			if(score=="0")
			{
				return "<br>评分：无";
			}
            else
            {
				return "<br>评分："+score;			
			}
        }

		public string GetProductName(string pId)
        {

			// A non-numeric ID, or any failure in the lookup, returns an empty name instead of an
			// error.
			try
			{
				int productID = int.Parse(pId); 
                MeltaRo.Utility.ProductDB productDB = new MeltaRo.Utility.ProductDB();
				return productDB.GetProductName( productID ); 
			}
			catch
			{
				return "";
			}
        }

		public  string GetMemberName(string memberId)
		{
 
			// "0" means no member and shows the anonymous label. Any other value must parse as an
			// integer, or int.Parse throws.
			if(memberId != "0")
			{
				return MeltaRo.Utility.MemberDB.GetMemberNameByMemberID(int.Parse(memberId));
			}
			else
			{
				return "匿名";
			}		
		}

		protected override void OnInit(EventArgs e)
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
			this.dgReviews.PageIndexChanged += new System.Web.UI.WebControls.DataGridPageChangedEventHandler(this.dgReviews_PageIndexChanged);
			this.dgReviews.CancelCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgReviews_CancelCommand);
			this.dgReviews.EditCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgReviews_EditCommand);
			this.dgReviews.UpdateCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgReviews_UpdateCommand);
			this.dgReviews.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgReviews_DeleteCommand);

		}

		private void dgReviews_EditCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			// The edit index is set and the grid rebound first so the row is rendered with its
			// edit controls; cbxActive can be found only after that.
			dgReviews.EditItemIndex = e.Item.ItemIndex;
			BindReviews();

			CheckBox chk =(CheckBox)dgReviews.Items[e.Item.ItemIndex].FindControl("cbxActive");
			MeltaRo.Utility.ReviewDB rDB = new MeltaRo.Utility.ReviewDB();
			int reviewID = int.Parse(dgReviews.DataKeys[e.Item.ItemIndex].ToString());
			MeltaRo.Utility.ReviewDetails review = rDB.GetReviewDetails(reviewID);
			// The checkbox mirrors the stored status and is checked only for status 1.
			if(review.Status==1)
			{
				chk.Checked=true;
			}

		}

		private void dgReviews_CancelCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			dgReviews.EditItemIndex = -1;
			BindReviews();
		}

		private void dgReviews_UpdateCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			int reviewID = int.Parse(dgReviews.DataKeys[e.Item.ItemIndex].ToString());

			// Values are read from the posted edit row before the rebind below replaces the items.
			string content = ((TextBox)dgReviews.Items[e.Item.ItemIndex].FindControl("txtBody")).Text.Trim();
			string reply = ((TextBox)dgReviews.Items[e.Item.ItemIndex].FindControl("txtReply")).Text.Trim();
			CheckBox cbSendEmail  = (CheckBox)dgReviews.Items[e.Item.ItemIndex].FindControl("cbxSendEmail");
			CheckBox chk  = (CheckBox)dgReviews.Items[e.Item.ItemIndex].FindControl("cbxActive");

            MeltaRo.Utility.ConfigDB configDB = new MeltaRo.Utility.ConfigDB();
            MeltaRo.Utility.ConfigDetails config = configDB.GetSystemConfig();

			int status = 0;
			if(chk.Checked)
			{
				status = 1;
			}

			MeltaRo.Utility.ReviewDB rDB = new MeltaRo.Utility.ReviewDB();
			// The review is loaded before the update so the reviewer's email address is available
			// for the reply mail.
			MeltaRo.Utility.ReviewDetails review = rDB.GetReviewDetails(reviewID);

			rDB.UpdateReview(reviewID,content,reply,status);

			if(cbSendEmail.Checked)
			{
                EmailDB emailDB;
                EmailDetails email;
			    try
			    {
				    emailDB = new EmailDB();
				    // Email template 5 supplies the body, with [Review] and [Reply] replaced by
				    // the saved text. Any failure, such as a missing template or a send error, is
				    // ignored so the update still completes.
				    email = emailDB.GetEmailDetails(5);
                    SendEMail(review.Email, "来自" + config.SiteName + "的留言反馈", email.Centent.Replace("[Review]", content).Replace("[Reply]", reply));
			    }
			    catch{}
			}

			dgReviews.EditItemIndex = -1;
			BindReviews();

			//Build the html
			string strUrl = "";
			// A product ID of 0 marks a guestbook message, so the guestbook page is regenerated
			// instead of a product page.
			int pid =rDB.GetProductIDByReviewID(reviewID);
			if(pid!=0)
			{
				strUrl ="http://"+Request.ServerVariables["server_name"]+"/"+ShopFolder+"Show.aspx?PID="+pid;
				Utils.CreateHtml(strUrl,"Product_"+pid.ToString(),"products/");
			}
			else
			{
				strUrl ="http://"+Request.ServerVariables["server_name"]+"/"+ShopFolder+"Guest.aspx";
				Utils.CreateHtml(strUrl,"Guest","");
			}
		}
 
		protected void dgReviews_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{

			int reviewID = int.Parse(dgReviews.DataKeys[e.Item.ItemIndex].ToString());

			MeltaRo.Utility.ReviewDB rDB = new MeltaRo.Utility.ReviewDB();
			rDB.DeleteReview(reviewID);

			// When the deleted row was the only one on a later page, the index steps back one page
			// so the rebind does not land on an empty page.
			if(dgReviews.Items.Count == 1 && dgReviews.CurrentPageIndex > 0)
				dgReviews.CurrentPageIndex--;
			BindReviews();
            MeltaRo.Utility.ConfigDB configDB = new MeltaRo.Utility.ConfigDB();
		}

		protected void dgReviews_PageIndexChanged(object source, System.Web.UI.WebControls.DataGridPageChangedEventArgs e)
		{
			dgReviews.CurrentPageIndex = e.NewPageIndex;
			BindReviews();

		}

		protected void btnDelete_Click(object sender, System.EventArgs e)
		{
            MeltaRo.Utility.ReviewDB rDB = new MeltaRo.Utility.ReviewDB();
			int selectCount = 0;

			// Each checked row is deleted at once by its data key; the count then decides the
			// paging step and the message below.
			for(int i=0;i<dgReviews.Items.Count;i++)
			{
				CheckBox cb = (CheckBox)dgReviews.Items[i].FindControl("deleteCheckbox");
					if(cb.Checked)
					{
						selectCount+=1;
						rDB.DeleteReview(int.Parse(dgReviews.DataKeys[i].ToString()));
					}
			}
			if(selectCount!=0)
			{
			// If every row on a later page was removed, the grid moves back one page before
			// rebinding.
			if(selectCount == dgReviews.Items.Count && dgReviews.CurrentPageIndex > 0)
				dgReviews.CurrentPageIndex--;
			BindReviews();	
			}
			else
			{
				Utils.ShowMsg2(this,"请选择留言再进行删除操作");
			}
		}

	}
}
