/*
 * Records a stock check for several products at once, for admins with the "StorageCheckAdd" power;
 * the issue box defaults to today as yyyyMMdd. On save, the posted product numbers, counts and
 * remarks arrive as comma-separated lists matched by position. Every row is validated before any
 * is written, so one bad row stops the whole batch.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;
namespace MeltaRo.WebUI.Admin
{
	public class StorageCheckAdd : AdminBase
	{
		protected System.Web.UI.WebControls.TextBox txtIssue;
		protected System.Web.UI.WebControls.RadioButton rbtnAdd;
		protected System.Web.UI.WebControls.RadioButton rbtnReduce;
		protected System.Web.UI.WebControls.Button btnSave;

		private void Page_Load(object sender, System.EventArgs e)
		{
			AdminDB adb=new AdminDB();
			if(adb.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID).Power.IndexOf("StorageCheckAdd")<0)
			{
				Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
				Response.Write(WebUtils.Redirect("Main.aspx"));
				Response.End();
			}
			if(!IsPostBack) 
				txtIssue.Text=System.DateTime.Now.ToString("yyyyMMdd");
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
			this.Load += new System.EventHandler(this.Page_Load);
			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
		}
		#endregion

		private void btnSave_Click(object sender, System.EventArgs e)
		{
			StorageCheckDB storageCheckDB=new StorageCheckDB();
			ProductDB productDB=new ProductDB();
			// Add gives 1 and Reduce gives -1. The stock passed to AddStorageCheck is current
			// stock plus type times count, so 50 on hand reduced by 8 records 42.
			int _operationType=1;
			if(rbtnReduce.Checked) _operationType=-1;
			int _result=0;
			if(txtIssue.Text.Trim()=="") WebUtils.ShowMsg2(this,"期号不能为空！");
			else
			{
				string _productNo=Request.Form["txtProductNo"];
				string _checkSum=Request.Form["txtCheckSum"];
				string _remark=Request.Form["txtRemark"];
				string[] _productNoArray = _productNo.Split(',');
				string[] _checkSumArray = _checkSum.Split(',');
				string[] _remarkArray = _remark.Split(','); 
				// Rows with an empty product number are skipped; a named product must exist and
				// have a whole-number count.
				for(int i=0;i< _productNoArray.Length;i++) 
				{
					if(_productNoArray[i].Trim()!=""&&!productDB.IsExistProductNo(_productNoArray[i].Trim()))
					{
						WebUtils.ShowMsg2(this,"填写了不存在的商品编码！");
						return;
					}
					if(_productNoArray[i].Trim()!=""&&_checkSumArray[i].Trim()=="")
					{
						WebUtils.ShowMsg2(this,"商品 "+_productNoArray[i]+" 盘点数量不能为空！");
						return;
					}
					if(_productNoArray[i].Trim()!=""&&_checkSumArray[i].Trim()!="")
					{
						try
						{
							int s=int.Parse(_checkSumArray[i].Trim());
						}
						catch
						{
							WebUtils.ShowMsg2(this,"盘点数量填写错误！");
							return; 
						}
					}
				}
				for(int i=0;i< _productNoArray.Length;i++) 
				{
					// Once AddStorageCheck returns a negative result, later rows are not written;
					// the success message depends on the last result being positive.
					if(_productNoArray[i].Trim()!=""&&_checkSumArray[i].Trim()!=""&&_result>-1)
						_result=storageCheckDB.AddStorageCheck(_productNoArray[i].Trim(),int.Parse(_checkSumArray[i].Trim()),_operationType,productDB.GetStorage(_productNoArray[i].Trim())+_operationType*int.Parse(_checkSumArray[i].Trim()),WebUtils.CurrentUser.MemberID,System.DateTime.Now,_remarkArray[i].Trim(),txtIssue.Text);
				}
				if (_result>0) 
					WebUtils.ShowMsg2(this,"盘点成功！");
			}
		}
	}
}
