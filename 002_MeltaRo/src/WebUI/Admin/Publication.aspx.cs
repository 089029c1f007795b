/*
 * Lists articles of type 2, filtered by a keyword, for an administrator who holds the
 * "Publication" power, and lets them delete an article or mail it to every member. Page_Load
 * checks the power on every request but binds the grid only on the first load. The search, delete
 * and update handlers rebind the grid, or act on a row through the grid's DataKeys, so DataKeys
 * must hold the article IDs. Here the update command sends mail and does not edit anything.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;

namespace MeltaRo.WebUI.Admin
{
	public class Publication : AdminBase
	{
        protected System.Web.UI.WebControls.TextBox txtKeyword;
        protected System.Web.UI.WebControls.Button btnSearch;
        protected System.Web.UI.WebControls.DataGrid dgList;
        /// <summary>
        /// A single ArticleDB instance is created for each page request and is shared by Bind and
        /// the command handlers.
        /// </summary>
        ArticleDB articleDB = new ArticleDB();

		private void Page_Load(object sender, System.EventArgs e)
		{

            AdminDB db=new AdminDB();
            // The power is found by a plain substring search. When the check fails, the message
            // and the redirect script are written out, and Response.End stops the request before
            // any binding happens.
            if(db.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID).Power.IndexOf("Publication")<0)
            {
                Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
                Response.Write(WebUtils.Redirect("Main.aspx"));
                Response.End();
            }
			if(!IsPostBack)
				Bind();
		}

		private void Bind()
		{
            System.Data.SqlClient.SqlDataReader reader = articleDB.GetArticles(txtKeyword.Text.Trim(),2,2,"desc");//type=2是会刊
			// The reader has to stay open until DataBind has copied its rows into the grid, so
			// Close comes after the bind.
			dgList.DataSource = reader;
			dgList.DataBind();
			reader.Close();		

			// This adds client-side hover colouring to each row. It must run after DataBind,
			// because binding rebuilds Items.
			for(int i=0;i<dgList.Items.Count;i++)
			{
				dgList.Items[i].Attributes.Add("onMouseOver",	"this.style.backgroundColor='#EDF6FF'");
				dgList.Items[i].Attributes.Add("onMouseOut",	"this.style.backgroundColor='#f3f3f3'");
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
			this.dgList.UpdateCommand += new DataGridCommandEventHandler(this.dgList_UpdateCommand);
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
			// ItemIndex picks the clicked row among the current grid items, and DataKeys turns
			// that row into its article ID. Rebinding afterwards drops the deleted row from the
			// grid.
			articleDB.DeleteArticle(int.Parse(dgList.DataKeys[e.Item.ItemIndex].ToString()));
			Bind();		
		}

		private void dgList_UpdateCommand(object source, DataGridCommandEventArgs e)
		{
			MemberDB memberDB=new MemberDB();
            System.Data.SqlClient.SqlDataReader reader=memberDB.GetMember();	
			
            ArticleDetails articleDetails=articleDB.GetArticleDetails(int.Parse(dgList.DataKeys[e.Item.ItemIndex].ToString()));
            // Every member's Email gets the article title as the subject and its content as the
            // body. A failure for one address is ignored, so the loop goes on with the rest.
            while(reader.Read())
			{
				try
				{
                    WebUtils.SendEMail(reader["Email"].ToString(),articleDetails.Title,articleDetails.Content);
				}
				catch
				{
					;
				}
                
			}
			reader.Close();
            WebUtils.ShowMsg2(this, "会刊发送成功");
		}

	}
}
