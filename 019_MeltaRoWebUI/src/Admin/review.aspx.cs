/*
 * Shows product reviews or guest messages in an editable, paged admin grid, chosen by the "type"
 * query value, after checking the signed-in admin's permission string. Page_Load rejects users
 * without the matching right and binds once on first load. Edit, update, delete and paging
 * handlers each change grid state and then call BindReviews, so the grid always reflects the
 * database. The public helpers are called per row by the markup to format cells.
 */
using System;
using System.Data.OleDb;
using System.Web.UI.WebControls;
using MeltaRo.Utility;

namespace MeltaRo.WebUI.Admin
{
	public class Review : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Label lbTitle;
		protected System.Web.UI.WebControls.Button btnDelete;
    protected System.Web.UI.WebControls.DataGrid dgReviews;
      
		private void Page_Load(object sender, System.EventArgs e)
		{
			AdminDB admin=new AdminDB();
			// Power is prefixed with "|" so that each right can be matched as "|Name|". For
			// example, "GuestReview|ProductReview|" becomes "|GuestReview|ProductReview|", which
			// contains "|ProductReview|". Any type other than "product" needs the guest right.
			if (("|"+admin.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID).Power).IndexOf(Request.QueryString["type"]=="product"?"|ProductReview|":"|GuestReview|")<0)
			{
				Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
				Response.Write(WebUtils.Redirect("Main.aspx"));
				// Ending the response here stops the rest of the page from running for a user
				// without rights.
				Response.End();
			}
			if (!IsPostBack)
			{
        BindReviews();
			}
		}

    /// <summary>
    /// Re-binding rebuilds the grid items, so the hover attributes below must be added again after
    /// every bind.
    /// </summary>
    private void BindReviews()
    {
      ReviewDB reviewService = new ReviewDB();
    
      if(Request.QueryString["type"] == "product")
      {
        this.dgReviews.DataSource = reviewService.GetProductReviewsTable();
        dgReviews.DataBind();
      }
      else
      {
        this.dgReviews.DataSource = reviewService.GetGuest();
        dgReviews.DataBind();

        // Column 1 is hidden for guest messages, and the title label is changed to match.
        dgReviews.Columns[1].Visible = false;
        this.lbTitle.Text = "留言管理";
      }

      for(int i=0;i<this.dgReviews.Items.Count;i++)
      {
        dgReviews.Items[i].Attributes.Add("onMouseOver","this.style.backgroundColor='#EDF6FF'");
        dgReviews.Items[i].Attributes.Add("onMouseOut","this.style.backgroundColor='#f3f3f3'");
      }
    }

    /// <summary>
    /// Returns nothing for guest messages. A score of "0" is shown as no score; any other value is
    /// appended after a line break.
    /// </summary>
    public string GetScore(string score)
    {
      if(Request.QueryString["type"] == "guest")
      {
        return "";
      }
      else
      {
        if(score == "0")
        {
          return "<br>评分：无";
        }
        else
        {
          return "<br>评分：" + score;
        }
      }
    }
    
    public string GetProductName(string pId)
    {
      // A value that is not a number, or a failed lookup, gives an empty name instead of an error
      // in the cell.
      try
      {
        int productId = int.Parse(pId);

        ProductDB productService = new ProductDB();
        return productService.GetProductName(productId);
      }
      catch
      {
        return "";
      }
    }

    public string GetMemberName(string memberId)
    {
      MemberDB memberService = new MemberDB();
      
      // A member ID of "0" is shown as the anonymous label. Any other value must parse as an int.
      if(memberId != "0")
      {
        return MemberDB.GetMemberNameByMemberID(int.Parse(memberId));
      }
      else
      {
        return "匿名";
      }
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
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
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
      // The grid has to be bound in edit mode first, so that the edit template's checkbox exists
      // before FindControl looks for it.
      dgReviews.EditItemIndex = e.Item.ItemIndex;
      BindReviews();

      CheckBox statusCbx = (CheckBox)dgReviews.Items[e.Item.ItemIndex].FindControl("cbxActive");

		  ReviewDB reviewService = new ReviewDB();

      int reviewID = int.Parse(this.dgReviews.DataKeys[e.Item.ItemIndex].ToString());
      ReviewDetails review = reviewService.GetReviewDetails(reviewID);

      // The box starts unchecked, and only a stored status of 1 checks it.
      if(review.Status == 1)
      {
        statusCbx.Checked = true;
      }
    }

    private void dgReviews_CancelCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
    {
      this.dgReviews.EditItemIndex = -1;
      BindReviews();
    }

    private void dgReviews_UpdateCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
    {
      int reviewID = int.Parse(this.dgReviews.DataKeys[e.Item.ItemIndex].ToString());
      TextBox txtReviewBodyEdit = (TextBox)dgReviews.Items[e.Item.ItemIndex].FindControl("txtBody");
      TextBox txtReply = (TextBox)dgReviews.Items[e.Item.ItemIndex].FindControl("txtReply");
      CheckBox reply = (CheckBox)dgReviews.Items[e.Item.ItemIndex].FindControl("cbxSendEmail");
      CheckBox statusCbx = (CheckBox)dgReviews.Items[e.Item.ItemIndex].FindControl("cbxActive");

      ConfigDB configDB = new ConfigDB();
      ConfigDetails config = configDB.GetSystemConfig();

      // The checkbox maps to status 1 when checked and 0 when not.
      int status = 0;

      if(statusCbx.Checked)
        status = 1;

		  ReviewDB reviewService = new ReviewDB();
      // The review is read before it is updated, and its stored Email is the reply address.
      ReviewDetails review = reviewService.GetReviewDetails(reviewID);

      reviewService.UpdateReview(reviewID,txtReviewBodyEdit.Text.Trim(),txtReply.Text.Trim(),status);

      if(reply.Checked)
      {
        try
        {
          EmailDB email = new EmailDB();
          // Email template 5 has its [Review] and [Reply] placeholders replaced with the edited
          // texts. Any failure while building or sending the mail is swallowed, so the update
          // itself still completes.
          EmailDetails replyEmail = email.GetEmailDetails(5);

          WebUtils.SendEMail(review.Email,"来自" + config.SiteName + "的留言反馈",replyEmail.Centent.Replace("[Review]",txtReviewBodyEdit.Text.Trim()).Replace("[Reply]",txtReply.Text.Trim()));
        }
        catch
        {        
        }
      }

      this.dgReviews.EditItemIndex = -1;
      BindReviews();
    }
    
    private void dgReviews_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
    {
      int reviewID = int.Parse(this.dgReviews.DataKeys[e.Item.ItemIndex].ToString());
      ReviewDB reviewService = new ReviewDB();
      reviewService.DeleteReview(reviewID);
      // Deleting the last row on a later page would leave that page empty, so the grid steps back.
      // For example, one row on page index 2 moves the grid to index 1.
      if(dgReviews.Items.Count == 1 && dgReviews.CurrentPageIndex > 0)
        dgReviews.CurrentPageIndex--;
      BindReviews();

      ConfigDB cs = new ConfigDB();
    }
    
    private void dgReviews_PageIndexChanged(object source, System.Web.UI.WebControls.DataGridPageChangedEventArgs e)
    {
      // The grid shows NewPageIndex only after the rebind.
      dgReviews.CurrentPageIndex = e.NewPageIndex;
      BindReviews();
    }

    private void btnDelete_Click(object sender, System.EventArgs e)
    {
      ReviewDB reviewService = new ReviewDB();
      int selected = 0;

      // DataKeys shares its index with Items, so row i's key is the ID of the review to delete.
      for(int i=0;i<this.dgReviews.Items.Count;i++)
      {
        CheckBox cbx = (CheckBox)dgReviews.Items[i].FindControl("deleteCheckbox");
        if(cbx.Checked)
        {
          selected ++;
          reviewService.DeleteReview(int.Parse(this.dgReviews.DataKeys[i].ToString()));
        }
      }

      if(selected != 0)
      {
        // If every row on a later page was deleted, the grid steps back one page before it
        // rebinds.
        if(selected == dgReviews.Items.Count && dgReviews.CurrentPageIndex > 0)
          dgReviews.CurrentPageIndex--;
        BindReviews();
      }
      else
      {
        // When no rows are checked, nothing is deleted and a prompt is written instead.
        Response.Write(WebUtils.ShowMsg("请选择留言再进行删除操作"));
      }
    }
	}
}
