/*
 * Ajax endpoint for the admin's short-message box. When type and Action are both in the query
 * string, it returns one page of messages as JSON or deletes messages, then ends the response.
 * Deletion is one-sided: a message row is removed only once the other side no longer keeps it,
 * otherwise just this side's status is set to -1.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Text;

using MeltaRo.Common;
using MeltaRo.Entity;
using MeltaRo.DBUtility;
using MeltaRo.Logger;
using MeltaRo.Utility;
using MeltaRo.Encrypt;

namespace MeltaRo.Manage
{
	/// <summary>
	/// 短信列表后台
	/// </summary>
    public class MsgList : AdminBase
	{
		protected HtmlForm Form1;

		protected void Page_Load(object sender, System.EventArgs e)
		{
			this.CheckPower(CurrentAdmin.Powers.Message);

            if (!IsPostBack) 
			{
				// Requests without both parameters, or with an unknown Action, get the normal
				// page.
				if ((Request.QueryString["type"] != null) && (Request.QueryString["Action"] != null)) 
				{
					string strAction=Request.QueryString["Action"];
					switch (strAction) 
					{
						case "GetMsgList":
							GetMsgList();
							break;
						case "DeleteMessage":
							DeleteMessage();
							break;
					}
					Response.End();
				}
			}
		}

        #region Web窗体设计器生成的代码
		
		#region 获取短信列表
		private void GetMsgList()
		{
			int ipageSize=30;
			int ipageIndex=1;
			int Status=0;//短信类型
			int SearchType=1;//查看类型:1=收件箱;2=发件箱
			int orderCount=0;
			
			if(Request.QueryString["Status"]!=null)
				Status=int.Parse(Request.QueryString["Status"]);
			if(Request.QueryString["SearchType"]!=null)
				SearchType=int.Parse(Request.QueryString["SearchType"]);
			if (Request.QueryString["PageSize"] != null)   
				ipageSize = Int32.Parse(Request.QueryString["PageSize"]);                                                             
			if (Request.QueryString["Page"] != null)    
				ipageIndex = Int32.Parse(Request.QueryString["Page"]);			
						
			MessageDB dbMsg=new MessageDB();
			// orderCount receives the total number of matching messages for paging, not just the
			// rows on this page.
			DataTable dt=dbMsg.GetMessages(ipageIndex,ipageSize,CurrentAdmin.AdminID,Status,SearchType,out orderCount).Tables[0];
			StringBuilder strResult = new StringBuilder();
			strResult.Append("{");
			strResult.Append("\"totalCount\":");
			strResult.Append("\"" + orderCount + "\",");
		    dt.TableName="Message";
			string Json = MeltaRoJson.DtToJSON(dt);
			if (Json.Trim() != "")
			{
                // Strips the serializer output's first and last characters, so its contents splice
                // into the object opened above, right after totalCount.
                Json = Json.Remove(0, 1);
                Json = Json.Remove(Json.Length - 1, 1);
			}
			strResult.Append(Json);
							
			strResult.Append("}");
			
			Response.Write(strResult);
			Response.End();
		}
		#endregion
		
		#region 删除短信
		private void DeleteMessage()
		{
			string IDs= Request.QueryString["IDs"];		
			string SearchType= Request.QueryString["SearchType"];	
			int result=0;
			// IDs is a comma-separated list such as 3,8,15; each entry must parse as an int or the
			// request throws.
			string[] sArray=IDs.Split(',');			
			MessageDB dbmsg=new MessageDB();
			MessageDetails message;
			int id;
			foreach(string sID in sArray)
			{
				id=int.Parse(sID);
				message=dbmsg.GetMessageDetails(id);
				// Inbox delete: if the sender side is already -1 or 0 the row is removed;
				// otherwise only ReceiverStatus becomes -1, so the sender still sees it.
				if(SearchType=="1")
				{
					if(message.SenderStatus==-1 || message.SenderStatus==0)
						result+=dbmsg.DeleteMessage(id);
					else
						result+=dbmsg.UpdateMessage(id,"ReceiverStatus",-1);
				}
				else if(SearchType=="2")
				{
					// Outbox delete: SendType 0 rows are removed at once. Otherwise the row goes
					// only if the receiver already deleted it, else SenderStatus becomes -1.
					if(message.SendType==0)
						result+=dbmsg.DeleteMessage(id);
					else
					{
						if(message.ReceiverStatus==-1)
							result+=dbmsg.DeleteMessage(id);
						else
							result+=dbmsg.UpdateMessage(id,"SenderStatus",-1);
					}
				}
			}
			// Writes the summed counts returned by DeleteMessage and UpdateMessage.
			Response.Write(result);	
		}
		#endregion


		override protected void OnInit(EventArgs e)
		{
			base.OnInit(e);
			InitializeComponent();
		}
		
		/// <summary>
		///		设计器支持所需的方法 - 不要使用代码编辑器修改
		/// </summary>
		private void InitializeComponent()
		{

		}

        #endregion   
	}
}
