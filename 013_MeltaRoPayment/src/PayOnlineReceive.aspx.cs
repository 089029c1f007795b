/*
 * Handles a payment gateway's return. It reads the result fields from the request, checks an MD5
 * digest over some of them, and turns the outcome into status_msg for the page to show. A failed
 * digest and an unparseable status both end as -1.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using cn.com.chinabank.CBSecurity;

namespace MeltaRo.Payment
{
	/// <summary>
	/// Summary description for PayOnlineReceive.
	/// </summary>
	public class PayOnlineReceive : System.Web.UI.Page
	{
        protected string v_oid;
        protected string v_pstatus;
        protected string v_pstring;
        protected string v_pmode;
        protected string v_md5str;
        protected string v_amount;
        protected string v_moneytype;
        protected string remark1;
        protected string remark2;

        protected string status_msg;

		protected void Page_Load(object sender, System.EventArgs e)
		{
            v_oid        = Request["v_oid"];
            v_pstatus    = Request["v_pstatus"];
            v_pstring    = Request["v_pstring"];
            v_pmode      = Request["v_pmode"];
            v_md5str     = Request["v_md5str"];
            v_amount     = Request["v_amount"];
            v_moneytype  = Request["v_moneytype"];
            remark1      = Request["remark1"];
            remark2      = Request["remark2"];
            
            // The digest input is v_oid, v_pstatus, v_amount and v_moneytype concatenated in that
            // order, followed by a fixed suffix. Any change to that order makes every check fail.
            string md5Src = v_oid + v_pstatus + v_amount + v_moneytype + "test";
            bool md5Bool = MD5Util.verifyMD5(md5Src, v_md5str);

            int status = -1;
            try{
                // Int32.Parse throws on a missing or non-numeric v_pstatus, and the empty catch
                // leaves status at -1.
                status = Int32.Parse(v_pstatus);
                if (!md5Bool) status = -1;
            }catch{}

            // Example: v_pstatus "30" with a matching digest shows v_pstring, and "20" does the
            // same. Any other number leaves status_msg null.
            switch(status)
			{
			    case -1:	//-1订单提交失败
				    status_msg = "MD5校验码错误！";
                    break;
                case 20://20支持返回
                    status_msg = v_pstring;
                    break;
                case 30://30支付成功
                    status_msg  = v_pstring;
                    break;
			}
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
