/*
 * Admin grid of flash adverts with paging, deletion and saving of sort numbers. Page_Load binds
 * once, and each handler rebinds after changing data. Deleting also removes the advert's image
 * under ../Upload/flashAD/ when the file exists. Saving sort order pairs each grid row's key with
 * the posted sort field at the same position.
 */
using System;
using System.IO;
using System.Data.SqlTypes;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;
using MeltaRo.Common;
using MeltaRo.Entity;

namespace MeltaRo.Manage
{
	/// <summary>
	/// FlashADManager 的摘要说明。
	/// </summary>
	public class FlashADManager : AdminBase
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.Button btnSaveSort;
		protected System.Web.UI.WebControls.DataGrid dgFlash;
	
		protected void Page_Load(object sender, System.EventArgs e)
		{
			if(!IsPostBack)
			{
				Bind();
			}
		}

		//绑定数据
		private void Bind()
		{
			dgFlash.DataSource=FlashADDB.GetFlashAD(0);
			dgFlash.DataBind();
		}

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			base.OnInit(e);
			InitializeComponent();
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{					 
			this.dgFlash.PageIndexChanged += new DataGridPageChangedEventHandler(this.dgFlash_PageIndexChanged);
			this.dgFlash.DeleteCommand += new DataGridCommandEventHandler(this.dgFlash_DeleteCommand);

		}
		#endregion

		//datagrid换页
		private void dgFlash_PageIndexChanged(object source, DataGridPageChangedEventArgs e)
		{
			dgFlash.CurrentPageIndex = e.NewPageIndex; 
			Bind();
		}
		
		//删除数据
		protected void dgFlash_DeleteCommand(object source, DataGridCommandEventArgs e) 
		{
			// DataKeys is indexed by the item's position on the current page.
			int _id =int.Parse(dgFlash.DataKeys[e.Item.ItemIndex].ToString());
			FlashADDetail fd =FlashADDB.GetFlashADDetail(_id);

			//删除文件
			if(File.Exists(Server.MapPath("../Upload/flashAD/")+fd.Img))
			{
				File.Delete(Server.MapPath("../Upload/flashAD/")+fd.Img);
			}

			FlashADDB.DeleteFlashAD(_id);

			// If the only row on a later page was deleted, this steps back one page, so the rebind
			// does not show an empty page.
			if(dgFlash.Items.Count==1 && dgFlash.CurrentPageIndex>0)
			{
				dgFlash.CurrentPageIndex--;
			}

			//重新绑定
			Bind();
		}

		//保存排序
		protected void btnSaveSort_Click(object sender, System.EventArgs e)
		{
			string _flashADNos=string.Empty;
			string _sortIDs=string.Empty;

			for (int i=0;i<dgFlash.Items.Count;i++)
			{
				// Row i pairs with form field sort(i+1). Keys 7 and 9, with sort1=2 and sort2=1,
				// give "7,9" and "2,1". A missing field contributes an empty entry.
				_flashADNos+=","+dgFlash.DataKeys[i].ToString();
				_sortIDs+=","+Utils.ReqStrParams("sort"+(i+1),"");
			}

			//去除首位逗号
			_flashADNos=_flashADNos.TrimStart(',');
			_sortIDs=_sortIDs.TrimStart(',');

			int _result=0;
			string _errorMsg=string.Empty;

			FlashADDB.UpdateFlashADSort(_flashADNos,_sortIDs,ref _result ,ref _errorMsg);
			// Here a _result of 0 means success. Any other value shows the returned error message.
			if(_result.Equals(0))
			{
				ShowMsg("操作成功！");
			}
			else
			{
				ShowMsg(_errorMsg);
			}

			Bind();
		}
	}
}
