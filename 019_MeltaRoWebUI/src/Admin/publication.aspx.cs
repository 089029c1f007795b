/*
 * Lists publications for admins who hold the "Publication" right. The list is filtered by the
 * keyword box, rows can be deleted, and the grid's Update command emails the chosen publication to
 * every member.
 */
using System;
using System.Data.SqlClient;
using MeltaRo.Utility;

namespace MeltaRo.WebUI.Admin
{
	public class Publication : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.TextBox txtKeyword;
		protected System.Web.UI.WebControls.Button btnSearch;
		protected System.Web.UI.WebControls.DataGrid dgList;

		/// <summary>
		/// One ArticleDB per request, shared by Bind and the grid handlers.
		/// </summary>
		ArticleDB articleDB = new ArticleDB();

		private void Page_Load(object sender, System.EventArgs e)
		{
      #region 判断是否具有管理此页面的权限
      AdminDB adminService = new AdminDB();
      AdminDetails mAdmin = adminService.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID);
            
      // Same substring rights check as the other admin pages: a missing "Publication" right writes
      // a message and a redirect script, then ends the response.
      if (mAdmin.Power.IndexOf("Publication") < 0)
      {
        Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
        Response.Write(WebUtils.Redirect("Main.aspx"));
        Response.End();
      }
      #endregion
      
      if (!IsPostBack)
			{
				Bind();
			}
		}

		private void Bind()
		{
			// The keyword comes from the text box, so the search button only has to call Bind
			// again.
			SqlDataReader reader = articleDB.GetArticles(txtKeyword.Text.Trim(),2,2,"desc", 0);
			dgList.DataSource = reader;
			dgList.DataBind();

			reader.Close();
			
			// Rows exist only after DataBind, so the hover colours are added on every bind.
			for(int i=0;i<dgList.Items.Count;i++)
			{
				dgList.Items[i].Attributes.Add("onMouseOver","this.style.backgroundColor='#EDF6FF'");
				dgList.Items[i].Attributes.Add("onMouseOut","this.style.backgroundColor='#f3f3f3'");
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
			this.dgList.UpdateCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgList_UpdateCommand);
			this.dgList.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgList_DeleteCommand);
			this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

    private void btnSearch_Click(object sender, System.EventArgs e)
    {
      Bind();
    }

    private void dgList_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
    {
      articleDB.DeleteArticle(int.Parse(dgList.DataKeys[e.Item.ItemIndex].ToString()));
      Bind();
    }

    /// <summary>
    /// The Update command is used to send mail: each member's Email gets the article's Title as
    /// subject and Content as body. The empty catch skips a failed address and carries on, and the
    /// success message is written either way.
    /// </summary>
    private void dgList_UpdateCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
    {
      MemberDB memberService = new MemberDB();
      SqlDataReader reader = memberService.GetMember();

      ArticleDetails mad = articleDB.GetArticleDetails(int.Parse(dgList.DataKeys[e.Item.ItemIndex].ToString()));

      while(reader.Read())
      {
        try
        {
          WebUtils.SendEMail(reader["Email"].ToString(),mad.Title,mad.Content);
        }
        catch
        {        
        }
      }

      reader.Close();

      Response.Write(WebUtils.ShowMsg("会刊发送成功"));
    }
	}
}
