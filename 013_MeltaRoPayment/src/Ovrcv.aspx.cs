/*
 * Declares a page whose Page_Load is empty. It has protected fields for returned payment values, a
 * public status starting at "0", and a private GetValue helper that reads one field from a
 * key=value&key=value string.
 */
namespace MeltaRo.Payment
{
    using System;
    using System.Web;
    using System.Web.SessionState;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using MeltaRo;
    using MeltaRo.Common;
    using MeltaRo.Utility;

    public class OvRcv : PaymentBase
    {
       public OrderDetails order = new OrderDetails();

        protected string OrderNo="";
        protected string PayNo ="";
        protected string PayAmount="";
        protected string CurrCode ="";
        protected string SystemSSN="";
        protected string RespCode = "";
        protected string SettDate="";
        protected string Reserved01="";
        protected string Reserved02="";

        public string status = "0";
      
        
        protected void Page_Load(object sender, System.EventArgs e)
        {
        }
        
        /// <summary>
        /// Splits the input on '&amp;', compares each key with FieldName ignoring case, and returns
        /// the value of the last match. It returns "" when either input is empty or no key matches,
        /// and for "A=1&amp;b=2&amp;a=3" and "a" it returns "3". Each segment must contain '='; the
        /// value is everything after the first one, so "k=x=y" yields "x=y".
        /// </summary>
        private string GetValue(string TobeGetStr, string FieldName)
        {
            string GetValue = "";
            
            if (TobeGetStr == "" || FieldName == "")
            {
                return "";
            }

            string TempKey, TempValue, TempField;
            TempKey = "";
            TempValue = "";
            TempField = "";

            string[] TobeGetStrSpilt = TobeGetStr.Split('&');
            for (int i = 0; i < TobeGetStrSpilt.Length;i++)
            {
                TempKey = TobeGetStrSpilt[i];
                TempValue = TempKey.Substring( 0, TobeGetStrSpilt[i].IndexOf("="));
                TempField = TempKey.Substring(TobeGetStrSpilt[i].IndexOf("=") + 1, TempKey.Length - TobeGetStrSpilt[i].IndexOf("=") - 1);
                if (FieldName.ToUpper() == TempValue.ToUpper())
                {
                    GetValue = TempField;
                }
            }
           
            return GetValue;
        }

        #region Web 窗体设计器生成的代码
        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
            //
            base.OnInit(e);
            // Here base.OnInit runs before InitializeComponent.
            InitializeComponent();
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
