/*
 * Answers an autocomplete request whose raw body is the text typed so far, writing back what
 * ProductDB.GetProductNameByAjax returns for it. An empty body gets an error message instead.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.IO;
using System.Text;
using MeltaRo.Utility;

namespace MeltaRo.WebUI
{
	/// <summary>
	/// AutoComplete 的摘要说明。
	/// </summary>
	public class AutoComplete : System.Web.UI.Page
	{
		#region 页面事件
		private void Page_Load(object sender, EventArgs e)
		{
			// The input comes from the request body, not from the query string or form fields.
			string inputText=GetInput();

			if(inputText=="")
			{
				Response.Write(WebUtils.ShowMsg("非法调用！"));
			}
			else
			{
				Response.Write(GetProductName(inputText));
				// Response.End stops the page, so no page markup follows the product names.
				Response.End();
			}
		}
		private string GetInput()
		{
			Stream Stream = Request.InputStream;
			int StreamLength = 0;
			Byte[] ByteArr = new Byte[1024];
			StringBuilder results = new StringBuilder();

			// The body is read in 1024-byte chunks until Read returns 0, and each chunk is decoded
			// as UTF-8.
			while ((StreamLength = Stream.Read(ByteArr, 0,1024)) > 0)
				results.Append(Encoding.UTF8.GetString(ByteArr, 0, StreamLength));

			return results.ToString();
		}
		private string GetProductName(string pname)
		{
			ProductDB productDB=new ProductDB();
			return productDB.GetProductNameByAjax(pname);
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
		}
		#endregion
	}
}
