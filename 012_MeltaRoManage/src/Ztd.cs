/*
 * AJAX handlers for Ztd records grouped under shipping areas. Page_Load runs only when type and
 * Action are both in the query; it dispatches on Action, each handler writes a bare result, and
 * Response.End stops normal page rendering. Add returns 1 on success or a Check code, Update
 * returns UpdateZtd's result or a Check code, and Delete returns DeleteZtd's result. Add and
 * Delete keep the per-area counts in step through UpdateZtdNum.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using MeltaRo.Utility;
using MeltaRo.DBUtility;

namespace MeltaRo.Manage
{
	/// <summary>
	/// Ztd 的摘要说明。
	/// </summary>
	public class Ztd : AdminBase
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;

		protected void Page_Load(object sender, System.EventArgs e)
		{
			if(!IsPostBack)
			{
				if(Request.QueryString["type"]!=null&&Request.QueryString["Action"]!=null)
				{
					switch(Request.QueryString["Action"])
					{
						//ajax请求区域树,动态加载结点
						case "GetSubArea":
							Response.Write(GetSubArea(int.Parse(Request.QueryString["AreaID"])));
							break;
						case "Add":
							Add();
							break;
						case "GetList":
							GetList();
							break;
						case "Update":
							Update();
							break;
						case "Delete":
							Delete();
							break;
					}
					Response.End();
				}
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

		public string GetSubArea(int parentID)
		{
			// Builds option HTML for one level of the area tree. The first option has value 0.
			// Each area carries child="true" when HaveChild is "1", plus its Ztds count in the ztd
			// attribute.
			string options="<option value='0' child='false' ztd='0'>"+GetResourceString("SelectArea")+"</option>";
			ShippingAreaDB aDB=new ShippingAreaDB();
			System.Data.SqlClient.SqlDataReader dr=aDB.GetSubAreas(parentID);
			while(dr.Read())
				options+="<option value='"+dr["ShippingAreaID"]+"' child='"+(dr["HaveChild"].ToString()=="1" ? "true" : "false")+"' ztd='"+dr["Ztds"]+"'>"+dr["Name"]+"</option>";
			dr.Close();
			return options;
		}

		public void GetList()
		{
			string json="";
			
			ZtdDB zDB=new ZtdDB();
			System.Data.SqlClient.SqlDataReader dr=zDB.GetZtds2(Request.QueryString["AreaID"]);
			// The reader of Ztd rows for the AreaID query value is turned into JSON under the name
			// "Ztd" and written as the whole response.
			json=MeltaRoJson.DrtToJSON(dr,"Ztd");

			Response.Write(json);
		}
		
		public void Add()
		{
			try
			{
				int result=0;
				string ztdNo=Request.Form["txtNo"];
				string ztdName=Request.Form["txtName"];
				string ztdAddr=Request.Form["txtAddr"];
				string ztdRemark=Request.Form["ftbRemark"];
				int areaID=int.Parse(Request.Form["AreaID"]);
				string parentAreaIDs=Request.Form["parentAreaIDs"];

				// A zero from Check means every length is within its limit. After a successful
				// insert, the result becomes 1, and UpdateZtdNum updates the counts of the areas
				// listed in parentAreaIDs.
				result=Check(ztdNo,ztdName,ztdAddr,ztdRemark);

				if(result==0)
				{
					ZtdDB zDB=new ZtdDB();
					if(zDB.AddZtd(ztdNo,ztdName,ztdAddr,ztdRemark,areaID)>0)
					{
						result=1;
						//修改所属地区自提点数
						zDB.UpdateZtdNum(parentAreaIDs,true);
					}
				}

				Response.Write(result);
			}
			catch(Exception ex)
			{
				// On any exception, such as a missing or non-numeric AreaID, the response body is
				// the exception text rather than a numeric code.
				Response.Write(ex.Message+" | "+ex.TargetSite.Name+" | "+ex.ToString());
			}
		}

		public void Update()
		{
			try
			{
				int result=0;
				string ztdNo=Request.Form["txtNo"];
				string ztdName=Request.Form["txtName"];
				string ztdAddr=Request.Form["txtAddr"];
				string ztdRemark=Request.Form["ftbRemark"];

				result=Check(ztdNo,ztdName,ztdAddr,ztdRemark);

				if(result==0)
				{
					ZtdDB zDB=new ZtdDB();
					result=new ZtdDB().UpdateZtd(int.Parse(Request.QueryString["ZtdID"]),ztdNo,ztdName,ztdAddr,ztdRemark);
				}
				Response.Write(result);
			}
			catch(Exception ex)
			{
				Response.Write(ex.Message+" | "+ex.TargetSite.Name+" | "+ex.ToString());
			}
		}

		public void Delete()
		{
			try
			{
				ZtdDB zDB=new ZtdDB();
				// The count adjustment is made with the ZtdID before DeleteZtd removes the row.
				zDB.UpdateZtdNum(int.Parse(Request.QueryString["ZtdID"]),false);
				int result=zDB.DeleteZtd(int.Parse(Request.QueryString["ZtdID"]));
				Response.Write(result);
			}
			catch(Exception ex)
			{
				Response.Write(ex.Message+" | "+ex.TargetSite.Name+" | "+ex.ToString());
			}
		}

		private int Check(string ztdNo,string ztdName,string ztdAddr,string ztdRemark)
		{
			int result=0;
			// The limits are checked in order: No over 50, Name over 50, Addr over 200, Remark
			// over 200 characters. Later failures overwrite earlier codes, so a 60-character name
			// with a 250-character remark gives 5. A null field throws, and the callers catch it
			// and write it as text.
			if(ztdNo.Length>50)
			{
				result=2;
			}
			if(ztdName.Length>50)
			{
				result=3;
			}
			if(ztdAddr.Length>200)
			{
				result=4;
			}
			if(ztdRemark.Length>200)
			{
				result=5;
			}
			return result;
		}
	}
}
