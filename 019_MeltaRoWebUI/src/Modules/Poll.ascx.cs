/*
 * Renders polls as an HTML string for the markup. `GetPoll` reads the rows from
 * `PollDB.GetPolls(1)` and emits one form per poll. Each form shows the question and its options,
 * and posts to pollView.aspx with the poll ID into a popup window named "poll". A result button
 * calls `pophtml` with the poll ID, and an optional "more" link calls `pophtml(0)`.
 */
namespace MeltaRo.WebUI.Modules
{
    using System;
    using System.Data.SqlClient;
    using System.Web;
    using System.Web.Security;
    using System.Web.SessionState;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using MeltaRo.Utility;

    public class Poll : UserControlBase
    {
        public Poll()
        {
        }

        protected void Page_Load(object sender, EventArgs e)
        {
        }

        public string GetPoll(bool showMore)
        {
            string html = "";
            PollDB pollDB =new PollDB();
            // Row columns used: 0 is the poll ID, 1 the question text, 2 the option list, and 4
            // picks radio ("0") or checkbox input.
            SqlDataReader pollHtmlDetails = pollDB.GetPolls(1);
            while (pollHtmlDetails.Read())
            {
                html = html + "<form action='pollView.aspx?pollID=" + pollHtmlDetails[0].ToString() + "' method=post target=\"poll\" onsubmit=\"window.open('','poll','resizable=yes,scrollbars=yes,width=500,height=400')\"><table width=100%><tr><td class='pollstyle'>";
                html = html + pollHtmlDetails[1].ToString() + "<br><br>";
                // Options are split on '\r' only, so text stored as "Yes\r\nNo" yields "Yes" and
                // "\nNo"; the leading newline renders as whitespace in HTML.
                string[] options = pollHtmlDetails[2].ToString().Split(new char[] { '\r' });
                if (pollHtmlDetails[4].ToString() == "0")
                {
                    for (int i = 0; i < options.Length; i++)
                    {
                        // Each option's value is its position, so submitted answers refer to
                        // option indexes rather than option text.
                        html = html + "<input type=radio value=" + i.ToString() + " name=item>" + options[i].ToString() + "<br>";
                    }
                }
                else
                {
                    for (int j = 0; j < options.Length; j++)
                    {
                        html = html + "<input type=checkbox value=" + j.ToString() + " name=item>" + options[j].ToString() + "<br>";
                    }
                }
                html = html + "</td></tr><tr><td align=center><input type=submit value=" + base.GetResourceString("PollSubmit") + " class=submit>&nbsp; &nbsp;<input type=button class=submit value=" + base.GetResourceString("PollResult") + " onclick=pophtml(" + pollHtmlDetails[0].ToString() + ")><br><br></td></tr></table></form>";
            }
            // The reader is closed only after all rows are read, since each row is consumed inside
            // the loop.
            pollHtmlDetails.Close();
            if (showMore)
            {
                html = html + "<table><tr><td align=right><a onclick=pophtml(0) style='cursor: hand'><span class='pollstyle'>" + base.GetResourceString("PollMore") + "</span></a></td></tr></table>";
            }
            return html;
        }

        private void InitializeComponent()
        {
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            this.InitializeComponent();
        }
    }
}
