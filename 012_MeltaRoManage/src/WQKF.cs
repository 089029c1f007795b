/*
 * Admin page for one block of code stored as the ADDB ad record of type 8. On first load, Bind
 * shows the first type-8 row and creates an empty row when none exists. Save updates that row by
 * its id, while Clear only empties the textbox, so the stored code changes only on the next Save.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace MeltaRo.Manage
{
	/// <summary>
	/// WQKF 的摘要说明。
	/// </summary>
	public class WQKF : AdminBase
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.TextBox txtCode;
		protected System.Web.UI.WebControls.Button btnSave;
		protected System.Web.UI.WebControls.Button btnCancel;
		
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

		}
		#endregion

		protected void Page_Load(object sender, System.EventArgs e)
		{
			if (!IsPostBack)
			{
				Bind();
			}
		}
		private MeltaRo.Utility.ADDB ad=new MeltaRo.Utility.ADDB();
		public void Bind()
		{
			System.Data.SqlClient.SqlDataReader dr=ad.GetADs(8);		//获取广告队列
			if(dr.HasRows)
			{
				dr.Read();
				// Column 2 of the first type-8 row holds the code; btnSave_Click uses column 0 of
				// the same query as the record id.
				txtCode.Text=dr.GetString(2);
				dr.Close();
			}
			else
			{
				// txtCode is still empty on first load, so the new record starts blank. Bind(int)
				// then reloads it through the id that AddAD returns.
				int adId=ad.AddAD("",txtCode.Text,0,0,0,0,false,8);
				Bind(adId);
			}
		}
		public void Bind(int i)
		{
			//根据编号获取广告详细信息
			MeltaRo.Utility.ADDetails addetails=ad.GetADDetails(i);
			//按字段显示在页面的文本框上
			txtCode.Text=addetails.Content;
		}		
		//清除代码
		protected void btnCancel_Click(object sender, System.EventArgs e)
		{
			txtCode.Text="";
			Response.Write(MeltaRo.Common.Utils.ShowMsg("清除成功"));
		}
		//保存代码
		protected void btnSave_Click(object sender, System.EventArgs e)
		{
			//存储广告代码
			System.Data.SqlClient.SqlDataReader dr=ad.GetADs(8);
			//如果已经有，则更新记录
			if(dr.HasRows)
			{
				dr.Read();
				int adId=dr.GetInt32(0);
				dr.Close();
				// Only an existing row is updated; the success message is written whether or not a
				// row was found.
				ad.UpdateAD(adId,"",txtCode.Text,0,0,0,0,false);
			}
			Response.Write(MeltaRo.Common.Utils.ShowMsg("保存成功"));
		}
	}
}
