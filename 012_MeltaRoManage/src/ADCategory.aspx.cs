/*
 * Admin page for ad categories, driven by the Action query value. "manage" lists categories in a
 * grid, "add" shows an empty form, and "modify" fills the form from the category named by
 * ADCategoryID. Save sends the form to ADCategoryDB and then writes a redirect back to the manage
 * view. Both delete paths remove a category's ads through ADDB before removing the category,
 * refuse category 1, and rebind the grid so it matches the database.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using MeltaRo.Utility;
using MeltaRo.Common;

namespace MeltaRo.Manage
{
	/// <summary>
	///广告类别管理
	/// </summary>
public class ADCategory : AdminBase
{
     protected System.Web.UI.HtmlControls.HtmlForm Form1;
     protected System.Web.UI.WebControls.Button btnDeleteUp;
     protected System.Web.UI.WebControls.DataGrid dgCategoryList;
     protected System.Web.UI.WebControls.TextBox txtCategoryName;
     protected System.Web.UI.WebControls.DropDownList ddlADType;
     protected System.Web.UI.WebControls.TextBox txtCategoryDesc;
     protected System.Web.UI.WebControls.Button btnSave;
     protected System.Web.UI.WebControls.Button btnBack;

    /// <summary>
    /// A new page object is built for each request, so these helpers live only for one request;
    /// modify replaces adDetails with the loaded record.
    /// </summary>
    ADCategoryDB      adcDB       = new ADCategoryDB();
    ADCategoryDetails adDetails   = new ADCategoryDetails();

    //广告类别
    protected void Page_Load(object sender, System.EventArgs e)
    {
        if (!IsPostBack)
        {
            // Action is trimmed and lower-cased first, so "Manage" and " manage " both match; with
            // no Action, nothing is bound.
            if (Request.QueryString["Action"]!=null)
            {
                switch(Request.QueryString["Action"].Trim().ToLower())
                {
                    case "manage":
                        BindADCategoryList();
                        break;
                    case "add":
                        dgCategoryList.Visible = false;
                        break;
                    case "modify":
                        dgCategoryList.Visible = false;
                        // int.Parse throws if ADCategoryID is missing or not a number; unlike
                        // btnSave_Click, this branch does not check it.
                        adDetails = adcDB.GetADCategoryDetails(int.Parse(Request.QueryString["ADCategoryID"]));
                        txtCategoryName.Text = adDetails.ADCategoryName;
                        txtCategoryDesc.Text = adDetails.ADCategoryDesc;
                        // ADType is turned into a string so it can be compared with the list item
                        // values.
                        ddlADType.SelectedValue = adDetails.ADType.ToString();
                        break;
                }
            }
        }
        
    }

    /// <summary>
    /// 绑定广告类别
    /// </summary>
    private void BindADCategoryList()
    {
        // The finally block closes the reader even when DataBind throws.
        SqlDataReader dr = this.adcDB.GetADCategorys();
        try
        {
            dgCategoryList.DataSource = dr;
            dgCategoryList.DataBind();
        }
        finally
        {
            dr.Close();
        }

        // Grid rows exist only after DataBind, so the hover attributes are added again on every
        // rebind.
        for (int i = 0; i < dgCategoryList.Items.Count; i++)
        {
            dgCategoryList.Items[i].Attributes.Add("onMouseOver", "this.style.backgroundColor='#EDF6FF'");
            dgCategoryList.Items[i].Attributes.Add("onMouseOut", "this.style.backgroundColor='#ffffff'");
        }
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
    protected void InitializeComponent()
    {    
        dgCategoryList.DeleteCommand += new DataGridCommandEventHandler(dgCategoryList_DeleteCommand);
    }
        #endregion

    /// <summary>
    /// Walks every row and deletes each checked category; a checked category 1 shows a message but
    /// does not stop the other deletes, and the grid is rebound once at the end.
    /// </summary>
    protected void btnDeleteUp_Click(object sender, System.EventArgs e)
    {
        for (int i=0;i<dgCategoryList.Items.Count;i++)
        {
            CheckBox cbSel = (CheckBox)(dgCategoryList.Items[i].FindControl("chkItem"));
            if (cbSel.Checked)
            {
                // DataKeys uses the same index as Items, so row i gives its own category ID.
                int adcID = int.Parse(dgCategoryList.DataKeys[i].ToString());
                if (adcID == 1)
                {
                    Utils.ShowMsg2(this, "该类别不能删除");
                }
                else
                {
                    // Ads are deleted before their category.
                    ADDB addb = new ADDB();
                    addb.DeleteADByADCategoryID(adcID);
                    adcDB.DeleteADCategory(adcID);
                }
            }
        }
        BindADCategoryList();  
    }
    /// <summary>
    /// Only "add" and "modify" write data; the redirect at the end runs for any non-null Action,
    /// including when modify has no ADCategoryID. For Action=Modify&amp;ADCategoryID=5,
    /// UpdateADCategory receives 5 and the form values.
    /// </summary>
    protected void btnSave_Click(object sender, System.EventArgs e)
    {
        if (Request.QueryString["Action"] != null)
        {
            // Only the name is required; the description may be empty.
            if (txtCategoryName.Text.Trim() == "")
            {
                Utils.ShowMsg2(this, "带星号为必填项");
                return;
            }

            switch (Request.QueryString["Action"].Trim().ToLower())
            {
                case "add": 
                    adcDB.AddADCategory(txtCategoryName.Text, txtCategoryDesc.Text, int.Parse(ddlADType.SelectedValue));
                    Response.Write(Utils.ShowMsg("操作已成功"));
                    break;
                case "modify":  
                    if (Request.QueryString["ADCategoryID"] != null)
                    {
                        int ADCategoryID = int.Parse(Request.QueryString["ADCategoryID"]);
                        adcDB.UpdateADCategory(ADCategoryID, txtCategoryName.Text, txtCategoryDesc.Text, int.Parse(ddlADType.SelectedValue));
                        Response.Write(Utils.ShowMsg("操作已成功"));
                    }
                    else
                    {
                        Response.Write(Utils.ShowMsg("请重新操作"));
                    }
                    break;
            }
            Response.Write(Utils.Redirect("ADCategory.aspx?Action=Manage"));
        }
    }
    protected void btnBack_Click(object sender, System.EventArgs e)
    {
        Response.Redirect("ADCategory.aspx?Action=Manage");
    }
    /// <summary>
    /// Deletes the row whose button was clicked; e.Item.ItemIndex selects its key from DataKeys.
    /// </summary>
    protected void dgCategoryList_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
    {
        //获取选定的类别ID
        int adcID = int.Parse(dgCategoryList.DataKeys[e.Item.ItemIndex].ToString());
        if (adcID == 1)
        {
            Utils.ShowMsg2(this, "该类别不能删除");
            return;
        }
        else
        {
            ADDB addb = new ADDB();
            addb.DeleteADByADCategoryID(adcID);
            adcDB.DeleteADCategory(adcID);
            BindADCategoryList();
        }
    }

}
}
