/*
 * Renders the poll box as an HTML string. Page_Load loads the configuration, and GetPoll reads
 * polls from PollDB. For each row it writes a form that posts to pollView.aspx in a popup window,
 * one input per option, a submit button and a results button. Reader columns are used by position:
 * 0 is the poll ID, 1 the bold heading, 2 the option text separated by carriage returns, and 4 the
 * choice mode. A closing link calls pophtml(0).
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;

namespace MeltaRo.WebUI.Modules
{
    /// <summary>
    /// Poll 的摘要说明。
    /// </summary>
    //-> 投票调查  
    public class Poll : System.Web.UI.UserControl
    {
        public ConfigDetails config = new ConfigDetails();
        /// <summary>
        /// Page.Load Event
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">EventArgs</param>
        private void Page_Load(object sender, System.EventArgs e)
        {
            ConfigDB configDB = new ConfigDB();
            config = configDB.GetSystemConfig();  
        }
        #region 调用多国语言包
        public string GetResourceString(string str)
        {
            return WebUtils.GetString(str);
        }
        #endregion
        //设置标题图片//
        public string GetTitlePic(string picMember,string title)
        {
            string str;
            if (picMember.Trim() != "")
            {
                str = "<img src=" + picMember + " border=0 alt=" + title + ">";
            }
            else
            {
                str = "<span class=tt>" + title + "</span>";
            }
            return str;
        }
        public string GetFrameCss(string cssMember,string defaultCss)
        {
            if (cssMember.Trim() == "")
            {
                return defaultCss;
            }
            else
            {
                return cssMember;
            }
        }
        public string GetPoll()
        {
            string mystr = "";
            PollDB mypoll = new PollDB();
            // The argument 1 is passed to PollDB.GetPolls as is.
            SqlDataReader myReader = mypoll.GetPolls(1);
            while (myReader.Read())
            {
                // onsubmit opens a window named poll, and the form's target has the same name, so
                // the post lands in that popup.
                mystr = mystr+"<form action='pollView.aspx?pollID=" + myReader[0].ToString() + "' method=post target=\"poll\" onsubmit=\"window.open('','poll','resizable=yes,scrollbars=yes,width=500,height=400')\"><table width=100%><tr><td class='pollstyle'>";
                mystr = mystr+"<b>" + myReader[1].ToString() + "</b><br><br>";
                // Splitting on '\r' alone leaves the '\n' of a CRLF at the start of each later
                // option, which HTML shows as whitespace. For example, "Yes\r\nNo" gives the
                // options "Yes" and "\nNo" with values 0 and 1.
                string[] i = myReader[2].ToString().Split('\r');
                // Column 4 equal to "0" gives radio buttons; any other value gives checkboxes. All
                // inputs share the name item, so the posted values are the chosen option indexes.
                if(myReader[4].ToString() == "0")
                {
                    for (int j = 0; j < i.Length; j++)
                    {
                        mystr = mystr + "<input type=radio value=" + j.ToString() + " name=item>" + i[j].ToString() + "<br>";
                    }
                }
                else
                {
                    for (int j = 0; j < i.Length; j++)
                    {
                        mystr = mystr + "<input type=checkbox value=" + j.ToString() + " name=item>" + i[j].ToString() + "<br>";
                    }
                }

                // Button captions come from the resource keys PollSubmit and PollResult, and the
                // results button calls the page script pophtml with this poll's ID.
                mystr = mystr+"</td></tr><tr><td align=center><input type=submit value=" + GetResourceString("PollSubmit") + " class=submit>&nbsp; &nbsp;<input type=button class=submit value=" + GetResourceString("PollResult") + " onclick=pophtml(" + myReader[0].ToString() + ")><br><br></td></tr></table></form>";
            }
            myReader.Close();
            // This link is written once after all polls, even when the reader returned none.
            mystr = mystr+"<table><tr><td align=right><a onclick=pophtml(0) style='cursor: hand'><span class='pollstyle'>" + GetResourceString("PollMore") + "</span></a></td></tr></table>";

            return mystr;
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
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion
    }
}
