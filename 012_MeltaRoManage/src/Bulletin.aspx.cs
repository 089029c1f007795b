/*
 * Lists and deletes bulletins for admins with the Bulletin power. Bind loads the articles matching
 * the keyword in txtKeyword, binds them to dgList and adds row hover highlighting. Search and
 * delete both rebind with the current keyword.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;

namespace MeltaRo.Manage
{
	/// <summary>
	///		Bulletin 的摘要说明。
	/// </summary>
	public class Bulletin : MeltaRo.Manage.AdminBase
	{
		protected HtmlForm Form1;
		protected TextBox txtKeyword;
		protected Button btnSearch;
		protected DataGrid dgList;

		private ArticleDB articleDB = new ArticleDB();
		protected void Page_Load(object sender, System.EventArgs e)
		{
			base.CheckPower(CurrentAdmin.Powers.Bulletin);
			//在此处放置用户代码以初始化页面
			if (!IsPostBack)
			{
				Bind();
			}
		}

		#region Web 窗体设计器生成的代码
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
			this.dgList.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgList_DeleteCommand);
		}
		#endregion

		private void Bind()
		{
			System.Data.SqlClient.SqlDataReader dr = articleDB.GetArticles(txtKeyword.Text.Trim(),1,1,"desc",0);
			dgList.DataSource=dr;
			dgList.DataBind();
			// The reader is closed right after DataBind, which has already copied its rows into
			// the grid items.
			dr.Close();

			for(int i=0;i<dgList.Items.Count;i++)
			{
				dgList.Items[i].Attributes.Add("onMouseOver","this.style.backgroundColor='#EDF6FF'");
				dgList.Items[i].Attributes.Add("onMouseOut","this.style.backgroundColor='#ffffff'");
			}

		}

		protected void btnSearch_Click(object sender, System.EventArgs e)
		{
			Bind();
		}

		protected void dgList_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			// The deleted row's ID comes from DataKeys at the clicked item's index.
			articleDB.DeleteArticle(int.Parse(dgList.DataKeys[e.Item.ItemIndex].ToString()));
			Bind();
		}
	}
}
