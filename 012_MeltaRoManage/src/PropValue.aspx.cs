/*
 * Manages the values of one product property, identified by pid. When the query string carries
 * both type and Action, Page_Load acts as an endpoint: it returns the property's values as JSON or
 * deletes one value, then ends the response. Otherwise it loads the values for display on first
 * load. btSave adds or updates one value depending on a posted proid, and btnUpdate sends new sort
 * orders for several values at once.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using MeltaRo.Common;

using MeltaRo.Entity;
using MeltaRo.Utility;

namespace MeltaRo.Manage
{
	/// <summary>
	/// PropValue 的摘要说明。
	/// </summary>
	public class PropValue : AdminBase
	{
        /// <summary>
        /// Filled only on a first, non-postback request with a pid present; otherwise it stays
        /// null.
        /// </summary>
        public DataTable dtPropValue;

		public int pid;
		protected HtmlForm form1;
		protected Button btnUpdate;
		protected TextBox tbPropName;
		protected TextBox tbAlias;
		protected TextBox tbRemark;
		protected Button btSave;
		protected void Page_Load(object sender, System.EventArgs e)
		{
            //类型
            if (Request.QueryString["type"] != null && Request.QueryString["Action"] != null)
            {
                switch (Request.QueryString["Action"])
                {
                    case "GetPropValue":
                        // PropID must be present and numeric, because int.Parse throws otherwise.
                        Response.Write(GetPropValue(int.Parse(Request.QueryString["PropID"])));
                        break;
                    case "DeleteProValue":
                        DeleteProValue();
                        break;
                    default: break;
                }
                // Ending the response here keeps the page markup out of the JSON or status reply.
                Response.End();
            }
			pid=Utils.ReqIntParams("pid",-1);
			// Without a pid nothing is loaded, and the page renders with dtPropValue null.
			if(pid.Equals(-1)) return;

			if(!IsPostBack)
			{
				dtPropValue = PropDB.GetPropValue(pid);
			}
		}
        /// <summary>
        /// 删除属性值
        /// </summary>
        private void DeleteProValue()
        {
            // The integer returned by DeletePropValue is written as plain text for the caller to
            // inspect; proid must be numeric.
            int success = PropDB.DeletePropValue(int.Parse(Request.QueryString["proid"]));
			Response.Write(success.ToString());
        }

        public string GetPropValue(int proid)
        {
            DataTable dt = PropDB.GetPropValues(proid);  
            dt.TableName = "PropValue";
            string strjson = MeltaRo.DBUtility.MeltaRoJson.DtToJSON(dt);
            return strjson;
            
        }
		protected void btSave_Click(object sender, System.EventArgs e)
		{
			int retval=0;
            pid = Utils.ReqIntParams("pid", -1);
			PropValueDetail propValue = new PropValueDetail();
            propValue.vname = tbPropName.Text.Trim();
            propValue.alias = tbAlias.Text.Trim();
            propValue.remark = tbRemark.Text.Trim();
			// A non-empty posted proid means an existing value is being edited; otherwise a new
			// value is added under pid.
			if(Request.Form["proid"]!=null&&Request.Form["proid"]!="")
			{
                propValue.vid = int.Parse(Request.Form["proid"]);
                retval = PropDB.UpdatePropValue(propValue);
				if(retval>0)
				{
                    Response.Write(Utils.ShowMsg("修改成功"));
				}
				else
				{
                    Response.Write(Utils.ShowMsg("修改失败"));
				}
				
				Response.Redirect("PropValue.aspx?pid="+pid);
			  
			}
			else
			{
                int Success = 0;
                string Info = string.Empty;
                propValue.pid = pid;
                PropDB.AddPropValue(propValue, ref Success, ref Info);
				// For adds, a Success of 0 means success, whereas for updates any positive retval
				// does.
				if(Success.Equals(0))
				{
                    Response.Write(Utils.ShowMsg("添加成功"));
				}
				else
				{
					Response.Write(Utils.ShowMsg("添加失败"));
				}
				Response.Redirect("PropValue.aspx?pid="+pid);			 
			}
			   Response.End();
		}

		protected void btnUpdate_Click(object sender, System.EventArgs e)
		{
			pid=Utils.ReqIntParams("pid",-1);
			// vid and sort are passed on as raw strings. The update is skipped unless both are
			// non-empty, but the redirect back to the pid page happens in either case.
			string proIds = Utils.ReqStrParams("vid","");
			string sort = Utils.ReqStrParams("sort","");
			if(proIds.Length>0&&sort.Length>0)
			{
                int Success=0;
                string Info=string.Empty;
                PropDB.UpdatePropValueSort(proIds, sort, ref Success, ref Info);
				if(Success.Equals(0))
				{
                    Response.Write(Utils.ShowMsg("更新成功"));
				}
				else
				{
                    Response.Write(Utils.ShowMsg("更新失败"));
				}
			}
            Response.Write(Utils.Redirect("PropValue.aspx?pid=" + pid));
            Response.End();
		}
	}
}
