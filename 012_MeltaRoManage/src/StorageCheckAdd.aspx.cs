/*
 * Lets an admin with the StorageCheckAdd power submit a stock check. The product rows arrive as
 * plain form fields posted alongside the page's server controls. StorageCheckDB receives them
 * together with the admin's identity and client IP, and reports back a result code and a message
 * that decide where the admin is sent next.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;
using MeltaRo.Common; 


namespace MeltaRo.Manage
{
    public class StorageCheckAdd : AdminBase
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.Button btnSave;
        protected System.Web.UI.WebControls.TextBox txtIssue;
        protected MeltaRo.Manage.Modules.SearchPdts SearchPdts1;


        protected void Page_Load(object sender, EventArgs e)
        {
            CheckPower(CurrentAdmin.Powers.StorageCheckAdd);

            if (!IsPostBack)
            {
                // The issue value defaults to today as yyyyMMdd, and the admin can change it
                // before saving.
                txtIssue.Text = DateTime.Now.ToString("yyyyMMdd");
            }
        }

        protected void btnSave_Click(object sender, EventArgs e)
        {
            // These come from plain HTML inputs rather than server controls, so they are read
            // straight from Request.Form and are null if an input is absent.
            string addnum = Request.Form["addnum"]; 
            string remark = Request.Form["remark"];
            string gid = Request.Form["gid"];
            string checktypes = Request.Form["checktypes"];
            string issue = txtIssue.Text;

            string otherinfo = Utils.GetIP();
            int result = 1;
            string msg = "";

            MeltaRo.Utility.StorageCheckDB.AddStorageCheck(checktypes, gid, addnum, remark, issue, CurrentAdmin.AdminID, CurrentAdmin.AdminName, CurrentAdmin.RealName, otherinfo, ref result, ref msg); 
            // Here a result of 0 means success: show the message and go to the list. Anything else
            // shows the message and reloads the add form. result starts at 1, so it counts as
            // failure unless the call sets it.
            if (result == 0)
            {
                Response.Write(Utils.ShowMsg(msg));
                Response.Write(Utils.Redirect("StorageCheck.aspx"));
            }
            else  
            {
                Response.Write(Utils.ShowMsg(msg));
                Response.Write(Utils.Redirect("StorageCheckAdd.aspx"));
            }
             
        }



    }
}
