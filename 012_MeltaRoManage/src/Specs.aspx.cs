/*
 * Manages product specifications, each a name plus a list of values stored as a JSON array string.
 * Requests that carry both type and action return JSON text or a stored value string and end
 * immediately. Other first requests list all specs in a grid, and a SpecID query string loads one
 * spec into the form for editing. Submit builds the JSON array from the posted spec_num count and
 * the sv0..svN fields, then adds or updates the spec. The grid's delete command removes a spec and
 * rebinds the grid.
 */
using System;
using MeltaRo.Utility;
using System.Web.UI.WebControls;
using MeltaRo.Common;
using MeltaRo.DBUtility;

namespace MeltaRo.Manage
{
	public partial class Specs : AdminBase
    {
        /// <summary>
        /// Holds the spec loaded for editing; GetSpecValue also overwrites it.
        /// </summary>
        public SpecDetails spec = new SpecDetails();
        protected void Page_Load(object sender, EventArgs e)
        {
            CheckPower(CurrentAdmin.Powers.Spec);

            if (!IsPostBack)
            {
                // Both type and action must be present; only action's value is inspected.
                if (Request.QueryString["type"] != null && Request.QueryString["action"] != null)
                {
                    switch (Request.QueryString["action"])
                    {
                        case "GetSpecName":
                            Response.Write(GetSpecName());
                            break;
                        case "GetSpecValue":
                            // GetSpecValue needs an integer sid in the query string.
                            Response.Write(GetSpecValue(int.Parse(Request.QueryString["sid"])));
                            break;
                    }
                    // Ending the response keeps the page's HTML out of the returned text,
                    // including when action matches neither case.
                    Response.End();
                }
                else
                {
                    BindSpecs();
                    SpecDB specDB = new SpecDB();
                    if (Request.QueryString["SpecID"] != null)
                    {
                        spec = specDB.GetSpecDetails(int.Parse(Request.QueryString["SpecID"]));
                        txtSpecName.Text = spec.SpecName;
                        chkIsMain.Checked = spec.IsMain;
                    }
                }
            }
        }
        /// <summary>
        /// 获取规格名称
        /// </summary>
        /// <returns>Json格式规格名称</returns>
        private string GetSpecName()
        {
            SpecDB specDB = new SpecDB();
            System.Data.SqlClient.SqlDataReader dr = specDB.GetSpecs();
            // The reader is converted to JSON under the name "Specs" and then closed.
            string jsonStr = MeltaRoJson.DrtToJSON(dr, "Specs");
            dr.Close();
            return jsonStr;

        }
        /// <summary>
        /// 获取规格值
        /// </summary>
        /// <returns>Json格式规格值</returns>
        private string GetSpecValue(int sid)
        {
            SpecDB specDB = new SpecDB();
            
            spec = specDB.GetSpecDetails(sid);
            // Returns the stored value string unchanged, which is the JSON array that
            // btnSubmit_Click saves.
            return spec.SpecValue;
        }

        private void BindSpecs()
        {
            SpecDB specDB = new SpecDB();
            System.Data.SqlClient.SqlDataReader dr = specDB.GetSpecs();
            // The reader is closed only after DataBind, which reads it through.
            dgSpec.DataSource = dr;
            dgSpec.DataBind();
            dr.Close();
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
            this.dgSpec.DeleteCommand += new DataGridCommandEventHandler(this.dgCustomField_DeleteCommand);

		}
		#endregion

        protected void btnSubmit_Click(object sender, EventArgs e)
        {
            //构建Js数组
            string jsStr = "";
            int ret = 0;
            // spec_num is the number of value fields posted as sv0 to sv(spec_num-1).
            int spec_num = int.Parse(Request.Form["spec_num"].ToString());
            if (spec_num > 0)
            {
                // With spec_num 0, jsStr stays empty and an empty value string is saved.
                jsStr += "[";
                for (int i = 0; i < spec_num; i++)
                {
                    // Backslashes are escaped before quotes; in the reverse order, the backslash
                    // added before a quote would be doubled. For values Red and 6" the result is
                    // [{"id":"1","value":"Red"},{"id":"2","value":"6\""}].
                    jsStr += "{\"id\":\"" + (i + 1) + "\",\"value\":\"" + Request.Form["sv" + i].ToString().Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"}";
                    if (i != spec_num - 1)
                    {
                        jsStr += ",";
                    }
                    else
                    {
                        jsStr += "]";
                    }
                }
            }

            SpecDB specDB = new SpecDB();
            // A non-empty SpecID means update, and anything else adds a new spec. The success
            // message appears only when the call returns more than 0.
            if (Request.QueryString["SpecID"] != null && Request.QueryString["SpecID"] != "")
            {
                // Ordinary spaces in the name and values are replaced with full-width spaces
                // before saving.
                ret = specDB.UpdateSpec(int.Parse(Request.QueryString["SpecID"].ToString()), txtSpecName.Text.Trim().Replace(" ", "　"), jsStr.Replace(" ", "　"), chkIsMain.Checked);
                if (ret > 0)
                {
                    Response.Write(Utils.ShowMsg("修改成功！"));
                }
            }
            else
            {
                ret = specDB.AddSpec(txtSpecName.Text.Trim().Replace(" ", "　"), jsStr.Replace(" ", "　"), chkIsMain.Checked);
                if (ret > 0)
                {
                    Response.Write(Utils.ShowMsg("添加成功！"));
                }
            }
            // The redirect back to the management list is written whatever the result.
            Response.Write(Utils.Redirect("Specs.aspx?Action=Manage"));
        }

        protected void btnCancel_Click(object sender, EventArgs e)
        {
            Response.Write(Utils.Redirect("Specs.aspx?Action=Manage"));
        }
        protected void dgCustomField_DeleteCommand(object source, DataGridCommandEventArgs e)
        {
            // The grid's DataKeys entry for the clicked row gives the ID of the spec to delete.
            int attributeID = int.Parse(dgSpec.DataKeys[e.Item.ItemIndex].ToString());
            SpecDB specDB = new SpecDB();
            specDB.DeleteSpec(attributeID);
            BindSpecs();
        }
	}
}
