/*
 * Holds empty string fields for payment result values, and a GetValue helper that reads one named
 * value out of an ampersand-separated name=value string; Page_Load does nothing.
 */
using System;
using MeltaRo.Utility;
using System.Drawing.Imaging;
using System.Web;
using System.Web.Mail;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI; 
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using PayPal.Web.Controls;
using com.yeepay;

namespace MeltaRo.WebUI
{
	/// <summary>
	/// OvRcv 的摘要说明。
	/// </summary>
	public partial class OvRcv : System.Web.UI.Page
	{
 
    public OrderDetails order=new OrderDetails();
		protected string OrderNo="";
		protected string PayNo="";
		protected string PayAmount="";
		protected string CurrCode="";
		protected string SystemSSN="";
		protected string RespCode="";
		protected string SettDate="";
		protected string Reserved01="";
		protected string Reserved02="";

		protected void Page_Load(object sender, System.EventArgs e)
		{
		}
		
	
    /// <summary>
    /// Returns the text after the first '=' of the last segment whose name matches FieldName,
    /// ignoring case. For example, GetValue("OrderNo=A1&amp;PayAmount=5.00","payamount") gives
    /// "5.00". Empty input, an empty field name or no match gives an empty string. A segment
    /// without '=' makes Substring throw ArgumentOutOfRangeException.
    /// </summary>
    private string GetValue(string TobeGetStr, string FieldName)
    {
      string TempStr="";
      if (TobeGetStr=="" || FieldName=="") 
      {
        return "";
      }
      string OneString="";
      string first="";
      string second="";
      string[] x=TobeGetStr.Split('&');
      for(int j=0;j<x.Length;j++)
      {
          OneString=x[j];
          first=OneString.Substring(0,x[j].IndexOf("="));
          second=OneString.Substring(x[j].IndexOf("=")+1,OneString.Length-x[j].IndexOf("=")-1);
        if (FieldName.ToUpper()==first.ToUpper())
        {
          TempStr=second;
        }
      }
      return TempStr;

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

		}
		#endregion
	}
}
