/*
 * Lists the image advertisements in a paged grid. It can delete one together with its image file,
 * and save a new display order typed into per-row inputs. After the order is saved, the static
 * home page is rebuilt when the system config has an html setting, and the browser is sent back to
 * this page.
 */
using System;
using System.App_Code;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient; 
using System.Security.Cryptography;
using System.IO;

using MeltaRo.Utility;
namespace MeltaRo.WebUI.Admin
{
	public class FlashADManager : AdminBase
	{
		protected System.Web.UI.WebControls.DataGrid dgFlash;
		protected System.Web.UI.WebControls.Button btnSaveSort;
		protected System.Web.UI.WebControls.DataGrid dgNavBar;
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.Button btnAddNavBar;

		private FlashADDB flashADDB=new FlashADDB();

		private void Page_Load(object sender, System.EventArgs e)
		{
			if (!IsPostBack)
				Bind();
		}

		private void Bind()
		{
			dgFlash.DataSource=flashADDB.GetFlashADss();
			dgFlash.DataBind();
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
			this.btnSaveSort.Click += new System.EventHandler(this.btnSaveSort_Click);
			this.dgFlash.PageIndexChanged += new System.Web.UI.WebControls.DataGridPageChangedEventHandler(this.dgFlash_PageIndexChanged);
			this.dgFlash.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgFlash_DeleteCommand);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void dgFlash_PageIndexChanged(object source, System.Web.UI.WebControls.DataGridPageChangedEventArgs e)
		{
			dgFlash.CurrentPageIndex=e.NewPageIndex;
			Bind();
		}

		private void dgFlash_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			FlashADDetails flashADDetails=flashADDB.GetFlashADDetails(int.Parse(dgFlash.DataKeys[e.Item.ItemIndex].ToString()));
			// The image file is removed first, using the name read from the record before the row
			// itself is deleted.
			if (File.Exists(Server.MapPath("../Upload/flashAD/")+flashADDetails.FlashImg))
			{
				File.Delete(Server.MapPath("../Upload/flashAD/")+flashADDetails.FlashImg);
			}
				
			flashADDB.DeleteFlashAD(int.Parse(dgFlash.DataKeys[e.Item.ItemIndex].ToString()));
			Bind();
		}

		private void btnSaveSort_Click(object sender, System.EventArgs e)
		{
			int i=0;
			int FlashID,Sort;
			// Each grid row i is paired with the form field named sort plus i+1, so the first row
			// reads sort1; the markup has to emit inputs with those names in row order.
			for (i=0;i<dgFlash.Items.Count;i++)
			{
				try
				{
					FlashID=int.Parse(dgFlash.DataKeys[i].ToString());
					Sort=int.Parse(Request.Form["sort"+(i+1).ToString()]);
					flashADDB.UpdateSort(FlashID, Sort);;
				}
				catch
				{}
			}

			MeltaRo.Utility.ConfigDB cdb=new ConfigDB();
			MeltaRo.Utility.ConfigDetails config=cdb.GetSystemConfig();
			if (config.html!="")
			{
				string filename="";
				filename=webSite+"Default.aspx";
				WebUtils.CreateHtml(filename,"Index","");
			}
			Response.Write(WebUtils.ShowMsg("操作成功"));
			Response.Write(WebUtils.Redirect("FlashADManager.aspx"));
		}

	}
}
