/*
 * Reads and writes rows of the Message table by building SQL text and handing it to the MeltaRoDB
 * helpers, with MessageDetails carrying one row. Reads return a filled MessageDetails, a DataSet
 * page from the listpagetext stored procedure, a DataTable or a count. Writes return a new ID, an
 * affected-row count, or -1 when the helper throws. Inbox and outbox filters come from a type code
 * (1 inbox, 2 outbox) and a status code, where inbox status 3 means receiver status 0 or 1. New
 * IDs are the current maximum MessageID plus one, read just before each insert; the class keeps no
 * fields, so calls share no state.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text.RegularExpressions;
using MeltaRo.DBUtility;

namespace MeltaRo.Utility
{
	/// <summary>
	/// 消息信息实体
	/// </summary>
	public class MessageDetails
	{
		public int MessageID;
		public string Title;
		public string Body;
		public DateTime AddTime;
		public int SenderStatus;
		public int ReceiverStatus;
		/// <summary>
		/// A ToMemberID of 0 is matched for every member by the paged inbox, GetSysMsg and
		/// GetNewMsgCount.
		/// </summary>
		public int FromMemberID;
		public int ToMemberID;
		public int SendType;
	}
	public class MessageDB
	{	
		/// <summary>
		/// 返回一个消息信息实体
		/// </summary>
		/// <param name="messageID">消息ID</param>
		/// <returns>消息信息实体</returns>
		public MessageDetails GetMessageDetails(int messageID)
		{
			// messageID is an int, so only a number can be spliced into the query text.
			string strSql="SELECT MessageID,Title,Body,AddTime,SenderStatus,ReceiverStatus,FromMemberID,ToMemberID,SendType FROM Message WHERE MessageID = " + messageID;
			SqlDataReader reader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString,CommandType.Text,strSql);
			MessageDetails messageDetails = new MessageDetails();
			// When no row matches, the returned object keeps its defaults: MessageID 0, null
			// strings and DateTime.MinValue.
			if(reader.HasRows)
			{
				reader.Read();				
				// The ID comes from the argument, not the row; the other columns are read by
				// position in the SELECT list order.
				messageDetails.MessageID = messageID;
				messageDetails.Title = reader.GetString(1);
				messageDetails.Body = reader.GetString(2);
				messageDetails.AddTime = reader.GetDateTime(3);
				messageDetails.SenderStatus = reader.GetInt32(4);
				messageDetails.ReceiverStatus = reader.GetInt32(5);
				messageDetails.FromMemberID = reader.GetInt32(6);
				messageDetails.ToMemberID = reader.GetInt32(7);
				messageDetails.SendType = reader.GetInt32(8);
			}
			reader.Close();
			return messageDetails;
		}

		/// <summary>
		/// 返回消息信息列表
		/// </summary>
		public DataSet GetMessages(Int32 CurPage, Int32 PageSize, int memberID, int status, int type, out Int32 totalCount)
		{
			// total collects a WHERE condition without the WHERE keyword; listpagetext receives it
			// in @total.
			string total = "";
			string sort = " ";
			// A type other than 1 or 2 leaves total empty, and the empty string is passed to the
			// procedure as is.
			switch(type)
			{
				case 1:
					//收件箱
					if(status==3)
					{
						// Status 3 selects both receiver states 0 and 1 in one condition.
						total += " (ReceiverStatus = 0 or ReceiverStatus = 1)";
					}
					else
					{
						total = total + " ReceiverStatus = " + status;
					}
					// For memberID 5 and status 0 this gives " ReceiverStatus = 0 AND (ToMemberID
					// = 5 or ToMemberID = 0) AND FromMemberID <> 5", so the inbox includes
					// messages sent to all members but not the member's own.
					total = total + " AND (ToMemberID = " + memberID + " or ToMemberID = 0) AND FromMemberID <> " + memberID;
					break;
				case 2:
					//发件箱
					total = total + " SenderStatus = " + status + " AND FromMemberID = " + memberID;
					break;
			}			
			// The placeholder " " assigned at the start is always replaced here.
			sort = " ORDER BY MessageID DESC";

			// Values are assigned below by array index, so the order of this array must stay as it
			// is.
			SqlParameter[] paras = new SqlParameter[]{
				new SqlParameter("@pagerows", SqlDbType.Int),
                new SqlParameter("@pageindex", SqlDbType.Int),
                new SqlParameter("@tab", SqlDbType.NVarChar, 50),
                new SqlParameter("@keyid", SqlDbType.NVarChar, 50),
                new SqlParameter("@total", SqlDbType.NVarChar, 4000),
                new SqlParameter("@sort", SqlDbType.NVarChar, 50),
                new SqlParameter("@kid", SqlDbType.NVarChar, 350),
                new SqlParameter("@tt", SqlDbType.NVarChar, 50),
                new SqlParameter("@rows", SqlDbType.Int)
			};
			
			paras[0].Value = PageSize;
            paras[1].Value = CurPage;
            paras[2].Value = "Message";
            paras[3].Value = "MessageID";
            paras[4].Value = total;
            paras[5].Value = sort;
            // The two subqueries add the sender's and receiver's Member names as FromMember and
            // ToMember.
            paras[6].Value = "MessageID,Title,AddTime,SenderStatus,ReceiverStatus,FromMemberID,ToMemberID,(select Member.[Name] from Member where Member.MemberID = Message.FromMemberID) as FromMember,(select Member.[Name] from Member where Member.MemberID = Message.ToMemberID) as ToMember,SendType";
            paras[7].Value = "*";
            // @rows is an output parameter and is read only after the procedure has run, to fill
            // totalCount.
            paras[8].Direction = ParameterDirection.Output;

			DataSet ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.StoredProcedure, "listpagetext", paras);		
			totalCount = Convert.ToInt32(paras[8].Value);
			return ds;
		}

		/// <summary>
		/// 返回消息信息列表
		/// </summary>
		public DataTable GetMessagesDataTable(int memberID, int status, int type)
		{
			// Unlike the paged version, this inbox filter matches only ToMemberID = memberID,
			// leaves out messages sent to all members and does not exclude the member's own
			// messages.
			string total = "";
			switch(type)
			{
				case 1:
					//收件箱
					if(status==3)
					{
						total += " (ReceiverStatus = 0 or ReceiverStatus = 1)";
					}
					else
					{
						total = total + " ReceiverStatus = " + status;
					}
					total = total + " AND ToMemberID = " + memberID;
					break;
				case 2:
					//发件箱
					total = total + " SenderStatus = " + status + " AND FromMemberID = " + memberID;
					break;
			}			

			// All rows come back in one table, newest MessageID first, with the same sender and
			// receiver name columns as the paged list.
			string strSql = "select *,(select Member.[Name] from Member where Member.MemberID = Message.FromMemberID) as FromMember,(select Member.[Name] from Member where Member.MemberID = Message.ToMemberID) as ToMember" + 
				" from Message WHERE "
				+ total + " ORDER BY MessageID DESC";

			return MeltaRoDB.ExecuteDataTable(MeltaRoDB.ConnectionString,CommandType.Text,strSql);
		}

		/// <summary>
		/// 返回系统公告
		/// </summary>
		public DataTable GetSysMsg(int memberID)
		{
			// Returns messages sent to all members (ToMemberID 0) whose AddTime is at or before
			// the member's own AddTime in Member.
			string strSql = "select * from Message where ToMemberID = 0 and (select AddTime from Member where MemberID = " + memberID + ") >= AddTime";

			return MeltaRoDB.ExecuteDataTable(MeltaRoDB.ConnectionString,CommandType.Text,strSql);
		}

		/// <summary>
		/// 添加一个消息 
		/// </summary>
		/// <returns>返回执行结果</returns>
		public int AddMessage(string title,string body,DateTime addTime,int senderStatus,int receiverStatus,int fromMemberID,string toMemberIDs,int sendType)
		{
			// sendType 0 or 2 inserts one row for a single ID in toMemberIDs; 1 inserts one row
			// for each comma-separated ID; any other value inserts nothing and returns 0.
			int result = 0;
			string strSql = "";
			int toMemberID;
			if(sendType==0||sendType==2)
			{
				// On an empty table MAX returns NULL; DBNull's ToString is "", which the next line
				// maps to ID 1. If the maximum is 41, the new ID is 42.
				strSql = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString,CommandType.Text,"SELECT Max(MessageID) + 1 FROM Message").ToString();
				result = int.Parse(strSql==""?"1":strSql.ToString());
				// A toMemberIDs that is not a single integer, such as "3,4", returns -1 without
				// inserting.
				if(int.TryParse(toMemberIDs, out toMemberID))
				{
					// Quotes in title and body are doubled for the SQL literal; addTime uses the
					// "s" pattern (yyyy-MM-ddTHH:mm:ss).
					strSql = "INSERT INTO Message (MessageID,Title,Body,AddTime,SenderStatus,ReceiverStatus,FromMemberID,ToMemberID,SendType) VALUES (" + result + ",'" + title.Replace("'","''") + "','" + body.Replace("'","''") + "','" + (addTime.ToString("s")) + "'," + senderStatus + "," + receiverStatus + "," + fromMemberID + "," + toMemberID + "," + sendType + ")";
			
					try
					{
						MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,strSql);
					}
					catch
					{
						// On a failed insert the computed ID is dropped and -1 is returned.
						result = -1;
					}		
				}
				else
				{
					result = -1;
				}
			}
			else if(sendType==1)
			{
				// An empty list inserts nothing and returns 0.
				if(toMemberIDs!="")
				{
					string[] memberIDs = toMemberIDs.Split(',');
					for(int i=0;i<memberIDs.Length;i++)
					{
						// The ID is read again on each pass, so each row gets the next ID after
						// the previous insert.
						strSql = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString,CommandType.Text,"SELECT Max(MessageID) + 1 FROM Message").ToString();
						result = int.Parse(strSql==""?"1":strSql.ToString());
						// result ends up reflecting only the last entry: for "4,x" the final pass
						// sets -1, while for "x,4" the -1 is overwritten by the ID inserted for 4.
						if(!int.TryParse(memberIDs[i], out toMemberID))
						{
							result = -1;
							continue;
						}
						strSql = "INSERT INTO Message (MessageID,Title,Body,AddTime,SenderStatus,ReceiverStatus,FromMemberID,ToMemberID,SendType) VALUES (" + result + ",'" + title.Replace("'","''") + "','" + body.Replace("'","''") + "','" + (addTime.ToString("s")) + "'," + senderStatus + "," + receiverStatus + "," + fromMemberID + "," + toMemberID + "," + sendType + ")";
						try
						{
							MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,strSql);
						}
						catch
						{
							result = -1;
						}		
					}
				}
			}
			
			return result;
		}

		/// <summary>
		/// 更新一个消息
		/// </summary>
		/// <param name="messageID">消息ID</param>
		/// <param name="title">消息标题</param>
		/// <param name="body">消息内容</param>
		/// <param name="senderStatus">发送者状态</param>
		/// <param name="receiverStatus">接收者状态</param>
		/// <param name="fromMemberID">发送者ID</param>
		/// <param name="toMemberID">接收者ID</param>
		/// <returns>返回执行结果</returns>
		public int UpdateMessage(int messageID,string title,string body,DateTime addTime,int senderStatus,int receiverStatus,int fromMemberID,int toMemberID,int sendType)
		{			
			int result = 0;						
			// Every column is overwritten; the result is the affected-row count (0 when messageID
			// matches no row) or -1 if the helper throws.
			string strSql = "UPDATE Message Set Title = '" + title.Replace("'","''") + "',Body = '" + body.Replace("'","''") + "',AddTime = '" + addTime.ToString("s") + "',SenderStatus = " + senderStatus + ",ReceiverStatus = " + receiverStatus + ",FromMemberID = " + fromMemberID + ",ToMemberID = " + toMemberID + ",SendType = " + sendType + " Where MessageID = " + messageID;		
			try
			{
				result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,strSql);
			}
			catch
			{
				result = -1;
			}		
			return result;
		}

		/// <summary>
		/// 更新一个消息
		/// </summary>
		/// <param name="messageID">消息ID</param>
		/// <param name="columnName">列名</param>
		/// <param name="status">状态</param>
		/// <returns>返回执行结果</returns>
		public int UpdateMessage(int messageID,string columnName,int status)
		{			
			int result = 0;						
			// columnName may contain only word characters and square brackets, such as
			// "ReceiverStatus" or "[SenderStatus]"; null, spaces or quotes return -1 without
			// querying.
			if(columnName == null || !Regex.IsMatch(columnName, @"^[\w\[\]]+$"))
			{
				return -1;
			}
			string strSql = "UPDATE Message Set " + columnName + " = " + status + " Where MessageID = " + messageID;		
			try
			{
				result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,strSql);
			}
			catch
			{
				result = -1;
			}		
			return result;
		}

		/// <summary>
		/// 删除一个消息
		/// </summary>
		/// <param name="messageID">消息ID</param>
		/// <returns></returns>
		public int DeleteMessage(int messageID)
		{
			int result = 0;					
			// Returns the number of rows deleted (0 for an unknown ID) or -1 on an exception.
			string strSql = "DELETE FROM Message Where MessageID = " + messageID;
			try
			{
				result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,strSql);
			}
			catch
			{
				result = -1;
			}			
			return result;
		}

		public int GetNewMsgCount(int memberID)
		{
			// Counts unread messages (ReceiverStatus 0) sent to the member or to all members;
			// COUNT(*) yields an int, which the cast below relies on.
			string strSql = "select count(*) from Message where (ToMemberID = 0 or ToMemberID = " + memberID + ") and ReceiverStatus = 0";

			int result = (int)MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString,CommandType.Text,strSql);
			return result;
		}
	}
}
