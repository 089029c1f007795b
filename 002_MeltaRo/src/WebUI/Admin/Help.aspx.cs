/*
 * Searches and deletes help articles (article type 4) for admins with the "Help" power. The
 * category list is filled before the first search because Bind reads the selected category ID.
 * Search reruns Bind with the keyword. Deletion removes the article, lowers its category's count
 * by one and deletes the article's generated static file.
 */
using System; 
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using System.Text.RegularExpressions;
using MeltaRo.Utility;

namespace MeltaRo.WebUI.Admin
{
	/// <summary>
    /// Help 的摘要说明。
	/// </summary>
	public class Help :AdminBase
	{
		ArticleCategoryDB articleCategoryDB= new ArticleCategoryDB();
		ArticleDB articleDB= new ArticleDB();
		protected System.Web.UI.WebControls.TextBox txtKeyword; 
		protected System.Web.UI.WebControls.DropDownList ddlCategory;
		protected System.Web.UI.WebControls.Button btnSearch;
		protected System.Web.UI.WebControls.DataGrid dgList;
		
		private void Page_Load(object sender, System.EventArgs e)
		{ 
			// 检验是否有权限
			AdminDB adminData =new AdminDB();
			AdminDetails admin=adminData.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID);
			// The lookarounds require "Help" to stand alone, so a power such as "HelpCategory"
			// does not grant this page.
			if(!Regex.IsMatch(admin.Power,@"(?<![A-Za-z0-9_])Help(?![A-Za-z0-9_])"))
			{
				Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
				Response.Write(WebUtils.Redirect("Main.aspx"));
				Response.End();
			} 
			if(!IsPostBack)
			{  
				BindCategory();
				Bind();
			}
		} 
	/// <summary>
	/// The first item has value "0", and Bind passes that value as the category filter when no
	/// category is chosen.
	/// </summary>
	private void  BindCategory()
		{ 
			ddlCategory.Items.Clear();
			SqlDataReader reader= articleCategoryDB.GetArticleCategorysByType(4);
			ListItem li = new ListItem("请选择帮助类别","0"); 
			ddlCategory.Items.Add(li); 
			while (reader.Read())
			{
				li = new ListItem(reader["CategoryName"].ToString(),reader["ArticleCategoryID"].ToString());  
				ddlCategory.Items.Add(li); 
			} 
			// The reader is closed once every row is read, which releases its connection.
			reader.Close();
		} 


		private void Bind()
		{  
			// The keyword is trimmed and the category comes from the drop-down's value. The type
			// is fixed at 4 and the order is "asc". The reader is closed only after DataBind has
			// read from it.
			SqlDataReader reader=articleDB.GetArticles(txtKeyword.Text.Trim(),int.Parse(ddlCategory.SelectedItem.Value),4,"asc");
			dgList.DataSource=reader;
			dgList.DataBind(); 
			reader.Close();
			// Hover highlighting is added after binding, because the rows exist only then.
			for(int i=0;i<dgList.Items.Count;i++)
			{
				dgList.Items[i].Attributes.Add("onMouseOver","this.style.backgroundColor='#EDF6FF'");
				dgList.Items[i].Attributes.Add("onMouseOut","this.style.backgroundColor='#f3f3f3'");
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
			this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
			this.dgList.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgList_DeleteCommand);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		private void btnSearch_Click(object sender, System.EventArgs e)
		{
			Bind();
		}

		private void dgList_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			// The details are read before deletion, because the category ID is still needed
			// afterwards for the count and the file name.
			ArticleDetails articleInfo =articleDB.GetArticleDetails(int.Parse(dgList.DataKeys[e.Item.ItemIndex].ToString()));
			articleDB.DeleteArticle(int.Parse(dgList.DataKeys[e.Item.ItemIndex].ToString()));
			articleCategoryDB.UpdateArticleCategoryNumber(articleInfo.ArticleCategoryID,-1); 
			// The name follows Help_{categoryID}_{articleID}, the same pattern HelpAdd generates.
			// For example, category 5 and article 12 give "Help_5_12".
			string delFileName="Help_"+articleInfo.ArticleCategoryID.ToString()+"_"+dgList.DataKeys[e.Item.ItemIndex].ToString();
			WebUtils.DeleteFile(delFileName,"helps/");			
			Bind();
		}

	}
}
