/*
 * Admin list of periods, the records that group products belong to. Page_Load requires either the
 * Paimai or the Tuangou URL gate plus the "NewNumber" power, and binds the grid on the first
 * request. Deleting a row first removes every product stored under that period's text, along with
 * its picture file. Only then does it delete the period itself and rebind the grid.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;

namespace MeltaRo.WebUI.Admin
{
	/// <summary>
	/// Number 的摘要说明。
	/// </summary>
	public class Number : AdminBase
	{
		protected System.Web.UI.WebControls.TextBox txtKeyword;
		protected System.Web.UI.WebControls.Button btnSearch;
		protected System.Web.UI.WebControls.DataGrid dgList;
		/// <summary>
		/// One instance shared by Bind and the delete handler.
		/// </summary>
		NewNumberDB newNumberDB = new NewNumberDB();

		// 在此处放置用户代码以初始化页面
		private void Page_Load(object sender, System.EventArgs e)
		{
			// Put user code to initialize the page here
			if(WebUtils.Paimai(Request.Url.ToString())==false && WebUtils.Tuangou(Request.Url.ToString())==false)
			{
				string url = "right.aspx";
				Response.Write(WebUtils.ShowMsg("未授权！"));
				Response.Write(WebUtils.Redirect(url));
				return;
			}
            AdminDB systemSetDB = new AdminDB();
			AdminDetails adSet = systemSetDB.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID);	
			if(adSet.Power.IndexOf("NewNumber")<0)
			{
				Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
			    Response.Write(WebUtils.Redirect("Main.aspx"));				
				Response.End();
			}
			if(IsPostBack == false)
				this.Bind();
		}

		/// <summary>
		/// Binds dg.
		/// </summary>
		private void Bind()
		{
			// The reader is bound and then closed. Hover colours are added after DataBind because
			// the grid items exist only after binding.
			System.Data.SqlClient.SqlDataReader dr = newNumberDB.GetNewNumbers();
			dgList.DataSource = dr;
			dgList.DataBind();
			dr.Close();
			for(int i=0;i<dgList.Items.Count;i++)
			{
				this.dgList.Items[i].Attributes.Add("onMouseOver","this.style.backgroundColor='#EDF6FF'");
				this.dgList.Items[i].Attributes.Add("onMouseOut","this.style.backgroundColor='#f3f3f3'");
			}
		}

		#region Web 窗体设计器生成的代码
		protected override void OnInit(EventArgs e)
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
			// DataKeys yields the id of the clicked row. The period's text is fetched because
			// products are looked up by that text, not by the id.
			string number = newNumberDB.GetNewNumberValues(int.Parse(dgList.DataKeys[e.Item.ItemIndex].ToString()),"NewNumber");

			NewProductDB newProductDB = new NewProductDB();

			System.Data.SqlClient.SqlDataReader dr = newProductDB.GetNewProducts(number);
			while(dr.Read())
			{
				// Column 1 is the picture file name and column 0 the product id. The shared
				// "nopic.gif" is never deleted, because other products may still use it.
				if(System.IO.File.Exists(Server.MapPath("../Upload/newPicture/" + dr.GetString(1))) && dr.GetString(1) != "nopic.gif")
					System.IO.File.Delete(Server.MapPath("../Upload/newPicture/") + dr.GetString(1));
				newProductDB.DeleteNewProduct(dr.GetInt32(0));
			}
			dr.Close();
			
			// The period is deleted only after its products, then the grid is rebound so the row
			// disappears.
			newNumberDB.DeleteNewNumber(int.Parse(dgList.DataKeys[e.Item.ItemIndex].ToString()));
			Bind();
		}
	}
}
