/*
 * Provides static methods that read and write EvalReply rows, where each reply is tied to a
 * ShopEvalID and a SupplierID. Single-row reads return a filled object or null. The add and update
 * methods bind every value as a parameter and let exceptions propagate. The status, delete and
 * per-evaluation reads concatenate integers into the SQL and turn failures into -1 or an empty
 * table. A second AddEvalReply overload inserts through the XpProc_EvalReply_Insert stored
 * procedure and returns its output flag.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using MeltaRo.DBUtility;
using MeltaRo.Entity;

namespace MeltaRo.Utility
{
	public class EvalReplyDB
	{
		#region 获得说明 GetEvalReplyDetail

		/// <summary>
		/// Returns null when no reply has this ID, and the reader is closed on both branches before
		/// returning.
		/// </summary>
		public static EvalReplyDetail GetEvalReplyDetail(int evalReplyID)
		{
			SqlParameter[] param =
				{
					MeltaRoDB.AddInParam("@evalReplyID",SqlDbType.Int,4,evalReplyID)
				};

			//创建 SQL 指令以获取数据
			string sqlstr = @"SELECT EvalReplyID,ShopEvalID,SupplierID,Body,ReplyTime,IP,Status,UserName FROM EvalReply " +
				"WHERE EvalReplyID = @evalReplyID";

			//创建返回结果集
			SqlDataReader reader = MeltaRoDB.ExecuteReader(CommandType.Text,sqlstr,param);
			// Read returns false when the query found no row, which sends control to the null
			// branch.
			if (reader.Read())
			{
				EvalReplyDetail evalReplyDetail = new EvalReplyDetail();
				evalReplyDetail.EvalReplyID = evalReplyID;
				evalReplyDetail.ShopEvalID = reader.GetInt32(1);
				evalReplyDetail.SupplierID = reader.GetInt32(2);
				evalReplyDetail.Body = reader.GetString(3);
				evalReplyDetail.ReplyTime = reader.GetDateTime(4);
				evalReplyDetail.IP = reader.GetString(5);
				evalReplyDetail.Status = reader.GetInt32(6);
				evalReplyDetail.UserName = reader.GetString(7);
				
				reader.Close();
				return evalReplyDetail;
			}
			else
			{
				reader.Close();
				return null;
			}
		}
		#endregion

		//------------------------------------------------------------------------------------------

		#region 获得评论回复集合 GetEvalReplys

		
		public static SqlDataReader GetEvalReplys()
		{
			// The returned reader stays open, and the caller must close it.
			string sqlstr = @"SELECT * FROM Evalreply ORDER BY EvalReplyID ";

			//创建返回结果集
			SqlDataReader reader = MeltaRoDB.ExecuteReader(CommandType.Text,sqlstr);
			return reader;
		}
		#endregion

		//------------------------------------------------------------------------------------------

		#region 新增或修改或删除评论回复 AddEvalReply UpdateEvalReply DeleteEvalReply

		public static int AddEvalReply(EvalReplyDetail evalReplyDetail)
		{
			// Binds every column as a typed parameter, with Body as NText. Errors are not caught
			// here, and the return value is ExecuteNonQuery's result.
			SqlParameter[] param =
				{	
					MeltaRoDB.AddInParam("@shopEvalID",SqlDbType.Int,4,evalReplyDetail.ShopEvalID),
					MeltaRoDB.AddInParam("@supplierID",SqlDbType.Int,4,evalReplyDetail .SupplierID),
					MeltaRoDB.AddInParam("@body",SqlDbType.NText,0,evalReplyDetail.Body),
					MeltaRoDB.AddInParam("@replyTime",SqlDbType.DateTime,8,evalReplyDetail.ReplyTime),
					MeltaRoDB.AddInParam("@ip",SqlDbType.NVarChar,20,evalReplyDetail.IP),					
					MeltaRoDB.AddInParam("@status",SqlDbType.Int,4,evalReplyDetail.Status),
					MeltaRoDB.AddInParam("@userName",SqlDbType.VarChar,20,evalReplyDetail.UserName)
				};

			//创建 SQL 指令以插入数据
			string sqlstr = @"insert into Evalreply(ShopEvalID,SupplierID,Body,ReplyTime,IP,Status,UserName) "
				+ "values (@ShopEvalID,@SupplierID,@Body,@ReplyTime,@ip,@Status,@userName)";

			return MeltaRoDB.ExecuteNonQuery(CommandType.Text ,sqlstr ,param);
		}

		

		public static int UpdateEvalReply(int evalReplyID,EvalReplyDetail evalReplyDetail)
		{
			SqlParameter[] param =
				{
					MeltaRoDB.AddInParam("@evalReplyID",SqlDbType.Int,4,evalReplyID),
				    MeltaRoDB.AddInParam("@shopEvalID",SqlDbType.Int,4,evalReplyDetail.ShopEvalID),
				    MeltaRoDB.AddInParam("@supplierID",SqlDbType.Int,4,evalReplyDetail .SupplierID),
				    MeltaRoDB.AddInParam("@body",SqlDbType.NText,0,evalReplyDetail.Body),
				    MeltaRoDB.AddInParam("@replyTime",SqlDbType.DateTime,8,evalReplyDetail.ReplyTime),
				    MeltaRoDB.AddInParam("@ip",SqlDbType.NVarChar,20,evalReplyDetail.IP),					
				    MeltaRoDB.AddInParam("@status",SqlDbType.Int,4,evalReplyDetail.Status),
				    MeltaRoDB.AddInParam("@userName",SqlDbType.VarChar,20,evalReplyDetail.UserName)
				};
			//创建 SQL 指令以更新数据
			string sqlstr = "update Evalreply set ShopEvalID = @ShopEvalID,SupplierID = @SupplierID,Body = @Body,ReplyTime = @ReplyTime,IP = @ip,Status = @Status,UserName=@userName where EvalReplyID = @evalReplyID";
			return MeltaRoDB.ExecuteNonQuery(CommandType.Text,sqlstr,param);
		}

		

		/// <summary>
		/// Returns 0 after the delete whether or not a row matched, and -1 only if the command
		/// throws.
		/// </summary>
		public static int DeleteEvalReply(int evalReplyID)
		{
			int retVal = 0;
			SqlParameter[] param = 
				{
					MeltaRoDB.AddInParam("@evalReplyID",SqlDbType.Int,4,evalReplyID)	
				};
			string sqlstr="delete from Evalreply where EvalReplyID ="+evalReplyID;
			try
			{
				
				MeltaRoDB.ExecuteNonQuery(CommandType.Text,sqlstr,param);
			}
			catch
			{
				return -1;
			}
			
			return retVal;
		}


		#endregion

		//------------------------------------------------------------------------------------------

		#region 对某个评论的回复操作
		#region 添加回复信息(存储过程)

		public static int AddEvalReply(int seid, string body, string ip,int sid,string userName)
		{
			// @errorFlag is the sixth entry, an output parameter the procedure fills in.
			SqlParameter[] paras =
				{
					MeltaRoDB.AddInParam("@seid", SqlDbType.Int, 4, seid),
					MeltaRoDB.AddInParam("@body", SqlDbType.NText, 0, body),
					MeltaRoDB.AddInParam("@ip", SqlDbType.NVarChar, 40, ip),
					MeltaRoDB.AddInParam("@sid", SqlDbType.Int, 4, sid),
					MeltaRoDB.AddInParam("@userName", SqlDbType.VarChar, 20, userName),
					MeltaRoDB.AddOutParam("@errorFlag", SqlDbType.Int, 4)
				};
			MeltaRoDB.ExecuteNonQuery(CommandType.StoredProcedure , "XpProc_EvalReply_Insert", paras);
			// Index 5 must stay aligned with @errorFlag if the parameter array is reordered.
			return Convert.ToInt32(paras[5].Value);
		}

		#endregion
        #region 更新回复状态

		/// <summary>
		/// Returns 0 when the command runs and -1 on any exception, without counting the rows
		/// changed.
		/// </summary>
		public static int UpdateReplyStatus(int erid,int status)
		{
			int retVal=0;
			string sqlStr="UPDATE EvalReply Set  status= "+status+" Where EvalReplyID = "+erid;
			try
			{
				MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,sqlStr,null);
			}
			catch
			{
				retVal = -1;
			}
			return retVal;
		}

		#endregion

        #region 获取回复信息

		/// <summary>
		/// The argument is matched against ShopEvalID, so this returns all replies to one
		/// evaluation. On failure it returns an empty DataTable, so callers can iterate without a
		/// null check.
		/// </summary>
		public static DataTable GetEvalReplys(int erid)
		{
			SqlParameter[] param=
				{
					MeltaRoDB.AddInParam("@erid",SqlDbType.Int,4,erid)
				};
			string sqlStr="select * from EvalReply where ShopEvalID="+erid;
			try
			{
				return MeltaRoDB.ExecuteDataTable (MeltaRoDB.ConnectionString ,CommandType.Text,sqlStr,null);
			}
			catch
			{
				return new DataTable();
			}			
		}

		#endregion
		#endregion
	}
}
