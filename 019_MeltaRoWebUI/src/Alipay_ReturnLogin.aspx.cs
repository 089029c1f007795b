namespace MeltaRo.WebUI
{
    using System;
    using System.Text;
    using System.Web;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using MeltaRo.Common;
    using MeltaRo.Utility;

    public class Alipay_ReturnLogin : Page
    {
        protected HtmlForm Form1;

        protected void Page_Load(object sender, EventArgs e)
        {
            string parameterValue = "YOUR_ALIPAY_KEY";
            string input_charset = "gb2312";
            var requestName = base.Request.QueryString;
            string[] values = requestName.AllKeys;
            string[] strArray2;
            int num;
            strArray2 = AliPayOnline.BubbleSort(values);
            StringBuilder builder = new StringBuilder();
            for (num = 0; num < strArray2.Length; num++)
            {
                if (((base.Request.QueryString[strArray2[num]] != "") && (strArray2[num] != "sign")) && (strArray2[num] != "sign_type"))
                {
                    if (builder.Length == 0)
                    {
                        builder.Append(strArray2[num] + "=" + base.Request.QueryString[strArray2[num]]);
                    }
                    else
                    {
                        builder.Append("&" + strArray2[num] + "=" + base.Request.QueryString[strArray2[num]]);
                    }
                }
            }
            builder.Append(parameterValue);
            string md5Sign = AliPayOnline.GetMD5(builder.ToString(), input_charset);
            string str5 = base.Request.QueryString["sign"];
            if (md5Sign == str5)
            {
                string name = base.Request.QueryString["user_id"];
                MemberDB md2 = new MemberDB();
                int num2 = md2.GetMemberIDByName(name);
                if (num2 > 0)
                {
                    base.Session["CurrentUser"] = md2.GetMemberDetails(num2);
                    FormsAuthenticationTicket ticket = new FormsAuthenticationTicket(1, num2.ToString(), DateTime.Now, DateTime.Now.AddDays(1.0), true, "Member");
                    HttpCookie cookie = new HttpCookie(FormsAuthentication.FormsCookieName, FormsAuthentication.Encrypt(ticket));
                    base.Context.Response.Cookies.Add(cookie);
                    base.Response.Write(Utils.ShowMsg("登录成功！"));
                }
                else
                {
                    num2 = md2.AddMember(name, name, name + "@" + name + ".com", true, 0, "", DateTime.Now, "", "", "", "your name", name, true, DateTime.Now, name, DateTime.Now, 1, "nophoto.gif", "暂无自我介绍",0, 0, 1, "",0, 1, 0,0, "", "", "", "",0);
                    base.Session["CurrentUser"] = md2.GetMemberDetails(num2);
                    FormsAuthenticationTicket ticket2 = new FormsAuthenticationTicket(1, num2.ToString(), DateTime.Now, DateTime.Now.AddDays(1.0), true, "Member");
                    HttpCookie cookie2 = new HttpCookie(FormsAuthentication.FormsCookieName, FormsAuthentication.Encrypt(ticket2));
                    base.Context.Response.Cookies.Add(cookie2);
                    base.Response.Write(Utils.ShowMsg("登录成功！"));
                }
            }
            else
            {
                base.Response.Write(Utils.ShowMsg("登录失败！"));
            }
            base.Response.Write(Utils.Redirect("Default.aspx"));
        }

        private void InitializeComponent()
        {
        }

        protected override void OnInit(EventArgs e)
        {
            this.InitializeComponent();
            base.OnInit(e);
        }
    }
}
