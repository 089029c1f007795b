/*
 * Edits the download links of one software item in a pop-up window. The sid query value picks the
 * item and num sets how many link rows to show; without both, the page shows a message and closes
 * itself. BindLinkList fills the grid with stored links plus blank rows. btnFinish_Click turns
 * each row into an add, update or delete, then closes the window and focuses its opener. When sid
 * is 0, both methods use an ID from ShoppingCartDB.GetTempID instead.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;
using MeltaRo.Common;

namespace MeltaRo.Manage
{
	/// <summary>
    /// 软件链接操作
	/// </summary>
	public class SoftwareLinks : AdminBase
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.DataGrid dgLinkList;
        protected System.Web.UI.WebControls.Button btnFinish;
        private SoftLinkDB slDB = new SoftLinkDB();

        protected void Page_Load(object sender, System.EventArgs e)
        {
            if (!IsPostBack)
            {
                if (Request.QueryString["sid"] != null && Request.QueryString["num"] != null)
                {
                    BindLinkList();
                }
                else
                {
                    Response.Write(Utils.ShowMsg("非法操作"));
                    Response.Write(Utils.CloseWindow());
                }
            }
        }

        private void BindLinkList()
        {
            int num = int.Parse(Request.QueryString["num"]);
            int sid = int.Parse(Request.QueryString["sid"]);
            
            if (sid == 0)
            {
                ShoppingCartDB scDB = new ShoppingCartDB();
                sid = scDB.GetTempID();
            }
            
            // Columns are read by position: 0 link ID, 1 name, 2 URL, 5 software ID. A NULL name
            // or URL makes GetString throw.
            System.Data.SqlClient.SqlDataReader rd = slDB.GetSoftLinks(sid);
            int realNum = 0;
            DataTable dt = new DataTable();
            dt.Columns.Add(new DataColumn("LinkID",typeof(int)));
            dt.Columns.Add(new DataColumn("LinkName",typeof(string)));
            dt.Columns.Add(new DataColumn("LinkUrl",typeof(string)));
            dt.Columns.Add(new DataColumn("SoftID",typeof(int)));
            DataRow dr;
            while (rd.Read())
            {
                dr = dt.NewRow();
                dr[0] = rd.GetInt32(0);
                dr[1] = rd.GetString(1);
                dr[2] = rd.GetString(2);
                dr[3] = rd.GetInt32(5);
                dt.Rows.Add(dr);
                realNum++;
            }
            rd.Close();
            
            // Pads to num rows with blank rows whose LinkID is 0, e.g. num 5 with 2 stored links
            // adds 3. If more links are stored than num, no rows are added and all stored links
            // still show.
            for (int i = 0; i < num - realNum; i++)
            {
                dr = dt.NewRow();
                dr[0] = 0;
                dr[1] = "";
                dr[2] = "";
                dr[3] = sid;
                dt.Rows.Add(dr);
            }
            
            dgLinkList.DataSource = dt.DefaultView;
            dgLinkList.DataBind();
        }

        #region Web 窗体设计器生成的代码
        override protected void OnInit(EventArgs e)
        {
            base.OnInit(e);
            //
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
            //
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

        protected void btnFinish_Click(object sender, System.EventArgs e)
        {
            // Resolves sid the same way BindLinkList does, so new links are saved under the same
            // rule.
            int sid = int.Parse(Request.QueryString["sid"]);
            
            if (sid == 0)
            {
                ShoppingCartDB scDB = new ShoppingCartDB();
                sid = scDB.GetTempID();
            }
                        
            for (int i = 0; i < dgLinkList.Items.Count; i++)
            {
                TextBox txtLinkName = (TextBox) dgLinkList.Items[i].FindControl("txtLinkName");
                TextBox txtLinkUrl = (TextBox)dgLinkList.Items[i].FindControl("txtLinkUrl");
                
                // The row's data key is read as the link ID; 0 marks a padding row from
                // BindLinkList.
                int linkID = int.Parse(dgLinkList.DataKeys[i].ToString());
                string linkName = txtLinkName.Text.Trim();
                string linkUrl = txtLinkUrl.Text.Trim();

                if (linkID != 0)
                {                    
                    // A stored link with both fields filled is updated with the current time;
                    // clearing either field deletes it.
                    if (linkName != "" && linkUrl != "")
                    {
                        slDB.UpdateSoftLink(linkID, linkName, linkUrl, DateTime.Now, sid, 1, 0);
                    }
                    else
                    {
                        slDB.DeleteSoftLink(linkID);
                    }
                }
                else
                {
                    // A blank row becomes a new link only when both name and URL are filled;
                    // otherwise it is skipped.
                    if (linkName != "" && linkUrl != "")
                    {
                        slDB.AddSoftLink(linkName, linkUrl, 0, DateTime.Now, sid, 1, 0);
                    }
                }
            }
            Response.Write("<script language=javascript>window.close();opener.focus();</script>");
        }
}
}
