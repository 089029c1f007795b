/*
 * Lists auction products, optionally filtered by period, and deletes them together with their
 * picture files, after the same access checks used by the other PMProduct pages. The period filter
 * travels in the Number query value. btnSearch_Click redirects with the chosen period's text, and
 * BindNewNumber selects the matching item. Bind then filters only when that selection took, so
 * BindNewNumber must run before Bind.
 */
using System;
using System.Data.SqlClient;
using System.Web.UI.WebControls;
using MeltaRo.Utility;

namespace MeltaRo.WebUI.Admin
{
	/// <summary>
	/// NewPMProduct 的摘要说明。
	/// </summary>
	public class NewPMProduct : MeltaRo.WebUI.Admin.AdminBase
	{
		#region 声明控件
		protected System.Web.UI.WebControls.TextBox txtKeyword;
		protected System.Web.UI.WebControls.Button btnSearch;
		protected System.Web.UI.WebControls.DataGrid dgList;
		protected System.Web.UI.WebControls.DropDownList ddlNewNumber;
		#endregion

		private NewProductDB newProductDB=new NewProductDB();

		private void Page_Load(object sender, System.EventArgs e)
		{
			//判断是否访问了未授权的地址
			if(WebUtils.Paimai(Request.Url.ToString())==false)
			{
				string strERR="right.aspx";

				Response.Write(WebUtils.ShowMsg("未授权！"));
				Response.Write(WebUtils.Redirect(strERR));
				Response.End();
			}
			else
			{
				//判断是否有此权限
				AdminDB adminDB=new AdminDB();
				if(adminDB.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID).Power.IndexOf("PMProduct")<0)
				{
					Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
					Response.Write(WebUtils.Redirect("Main.aspx"));
					Response.End();
				}

				if(!IsPostBack)
				{
					BindNewNumber();
					Bind();
				}
			}
		}
		
		private void BindNewNumber()
		{
			// Item 0 is a placeholder with value 0, and Bind treats index 0 as no period chosen.
			ListItem listItem=new ListItem("请选择期数","0");
			ddlNewNumber.Items.Add(listItem);
			
			NewNumberDB newNumberDB=new NewNumberDB();
			SqlDataReader dr=newNumberDB.GetNewNumbers();
			while(dr.Read())
			{
				// Reader column 1 is the period name that is shown and matched against Number;
				// column 0 is its integer id, used as the item value.
				listItem=new ListItem(dr.GetString(1),dr.GetInt32(0).ToString());
				ddlNewNumber.Items.Add(listItem);
				if(Request.QueryString["Number"]!=null&&dr.GetString(1)==Request.QueryString["Number"].ToString())
					listItem.Selected=true;
			}
			dr.Close();
		}

		#region 绑定
		private void Bind()
		{
			string strNumber="";
			// If Number holds the placeholder text or names no period, no item is selected and
			// SelectedIndex stays 0. The list then comes back unfiltered.
			if((Request.QueryString["Number"]!=null)
				&&ddlNewNumber.SelectedIndex!=0)
				strNumber=Request.QueryString["Number"].ToString();

			SqlDataReader dr=newProductDB.GetNewProducts(1,strNumber,0);

			dgList.DataSource=dr;
			dgList.DataBind();
			// The reader is closed only after DataBind, because the grid reads its rows directly
			// from the open reader.
			dr.Close();
		
			for(int i=0;i<dgList.Items.Count;i++)   
			{
				dgList.Items[i].Attributes.Add("onMouseOver", "this.style.backgroundColor='#EDF6FF'");
				dgList.Items[i].Attributes.Add("onMouseOut", "this.style.backgroundColor='#f3f3f3'");
			}
		}
		#endregion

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
			this.Load += new System.EventHandler(this.Page_Load);
			this.dgList.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgList_DeleteCommand);
			this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
		}
		#endregion

		private void btnSearch_Click(object sender, System.EventArgs e)
		{
			// The item text, not its id, goes into the URL, because BindNewNumber and Bind both
			// match on the name.
			Response.Redirect("NewPMProduct.aspx?Number="+ddlNewNumber.SelectedItem.Text);
		}

		private void dgList_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			NewProductDetails newProductDs=new NewProductDetails();

			// The details are read before the record is deleted, so the picture file name is still
			// available.
			newProductDs=newProductDB.GetNewProductDetails(int.Parse(dgList.DataKeys[e.Item.ItemIndex].ToString()));
			// The shared nopic.gif is never removed; any other picture is deleted only if its file
			// exists.
			if(System.IO.File.Exists(Server.MapPath("../Upload/newPicture/"+newProductDs.Picture))
				&&(newProductDs.Picture!="nopic.gif"))
				System.IO.File.Delete(Server.MapPath("../Upload/newPicture/")+newProductDs.Picture);

			newProductDB.DeleteNewProduct(int.Parse(dgList.DataKeys[e.Item.ItemIndex].ToString()));
			Bind();
		}
	}
}
