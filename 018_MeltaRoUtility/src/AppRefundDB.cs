/*
 * Wraps three stored procedures for withdrawal applications, plus a mapper that turns the first
 * row of a result table into an AppRefundDetail. Each procedure call builds its parameter array
 * with the output parameters first and runs the procedure through MeltaRoDB. Only after the call
 * does it read @errorFlag, @errorMsg and, for the paged query, @totalCount back into the caller's
 * ref arguments, by array position. Nothing here catches exceptions, so a failing call leaves the
 * ref arguments as the caller passed them. GetAppRefundDetail accepts any DataTable that carries
 * the columns it names.
 */
using System;
using System.Data;
using MeltaRo.Entity;
using MeltaRo.DBUtility;
using MeltaRo.Common;

namespace MeltaRo.Utility
{
	/// <summary>
	/// 提现申请数据访问类。
	/// </summary>	
	public class AppRefundDB
	{
		/// <summary>
		/// 增加提现申请
		/// </summary>
		/// <param name="aID">会员标识</param>
		/// <param name="aNo">提现申请编号</param>
		/// <param name="adminID">管理员标识</param>
		/// <param name="realName">真实姓名</param>
		/// <param name="deductMoney">提现金额</param>
		/// <param name="remark">备注</param>
		public static void  AddAppRefund(int aID,string aNo,int adminID, string realName,decimal deductMoney,string remark, ref int errorFlag, ref string errorMsg )
		{
			// The output parameters sit at indexes 0 and 1 because they are read back by position
			// after the call; inserting a parameter ahead of them would shift those reads.
			System.Data.SqlClient.SqlParameter[] paras={
														   MeltaRoDB.AddOutParam("@errorFlag",System.Data.SqlDbType.Int,4),
														   MeltaRoDB.AddOutParam("@errorMsg",System.Data.SqlDbType.VarChar,200),
														   MeltaRoDB.AddInParam("@aid",System.Data.SqlDbType.Int,4,aID),
														   MeltaRoDB.AddInParam("@ano",System.Data.SqlDbType.VarChar,20,aNo),
														   MeltaRoDB.AddInParam("@adminID",System.Data.SqlDbType.Int,4,adminID),
														   MeltaRoDB.AddInParam("@applicant",System.Data.SqlDbType.VarChar,50,realName),
														   MeltaRoDB.AddInParam("@deductMoney",System.Data.SqlDbType.Decimal,18,2,deductMoney),
														   MeltaRoDB.AddInParam("@remark",System.Data.SqlDbType.VarChar,200,remark)	
													   };
			// Output values are filled in only once the procedure has run, so the reads below must
			// follow this call.
			MeltaRoDB.ExecuteNonQuery(CommandType.StoredProcedure,"XpProc_AppRefund_Add",paras);
			// Utils.Parse receives 1 as the second argument for the flag and an empty string for
			// the message; which flag value means success is decided by XpProc_AppRefund_Add.
			errorFlag=Utils.Parse<int>(paras[0].Value,1);
			errorMsg=Utils.Parse<string>(paras[1].Value,"");
		}
		
		/// <summary>
		/// 从DataTable生成实体对象
		/// </summary>
		/// <param name="dt">提现申请信息</param>
		/// <returns>提现申请信息对象</returns>
		public static AppRefundDetail GetAppRefundDetail(System.Data.DataTable dt)
		{
			AppRefundDetail tmpAppRefundDetail=new AppRefundDetail();
			
			// Only the first row is mapped and any further rows are ignored; an empty table
			// returns a new AppRefundDetail with none of these fields assigned.
			if(dt.Rows.Count>0)
			{
				// Each column goes through Utils.Parse with a type-specific second argument: -1
				// for the ID and type columns, an empty string for text, 0 for Money and
				// IsConfirm, false for IsRefunded and null for the three times; the column names
				// must match the table exactly.
				tmpAppRefundDetail.RID=Utils.Parse<int>(dt.Rows[0]["RID"],-1);
				tmpAppRefundDetail.AID=Utils.Parse<int>(dt.Rows[0]["AID"],-1);
				tmpAppRefundDetail.ANo=Utils.Parse<string>(dt.Rows[0]["ANo"],"");
				tmpAppRefundDetail.OrderID=Utils.Parse<int>(dt.Rows[0]["OrderID"],-1);
				tmpAppRefundDetail.OrderNo=Utils.Parse<string>(dt.Rows[0]["OrderNo"],"");
				tmpAppRefundDetail.RefundType=Utils.Parse<int>(dt.Rows[0]["RefundType"],-1);
				tmpAppRefundDetail.Money=Utils.Parse<decimal>(dt.Rows[0]["Money"],0);
				tmpAppRefundDetail.BankName=Utils.Parse<string>(dt.Rows[0]["BankName"],"");
				tmpAppRefundDetail.BankAccount=Utils.Parse<string>(dt.Rows[0]["BankAccount"],"");
				tmpAppRefundDetail.AccountName=Utils.Parse<string>(dt.Rows[0]["AccountName"],"");
				tmpAppRefundDetail.MemberID=Utils.Parse<int>(dt.Rows[0]["MemberID"],-1);
				tmpAppRefundDetail.RealName=Utils.Parse<string>(dt.Rows[0]["RealName"],"");
				tmpAppRefundDetail.Mobile=Utils.Parse<string>(dt.Rows[0]["Mobile"],"");
				tmpAppRefundDetail.IsConfirm=Utils.Parse<int>(dt.Rows[0]["IsConfirm"],0);
				tmpAppRefundDetail.ConfirmTime=Utils.Parse<DateTime?>(dt.Rows[0]["ConfirmTime"],null);
				tmpAppRefundDetail.IsRefunded=Utils.Parse<bool>(dt.Rows[0]["IsRefunded"],false);
				tmpAppRefundDetail.RefundTime=Utils.Parse<DateTime?>(dt.Rows[0]["RefundTime"],null);
				tmpAppRefundDetail.AddTime=Utils.Parse<DateTime?>(dt.Rows[0]["AddTime"],null);
			}
			return tmpAppRefundDetail;
		}
		/// <summary>
		/// 获取提现申请信息
		/// </summary>
		/// <param name="pageNo">第几页</param>
		/// <param name="pageSize">每页多少</param>
		/// <param name="keytype">搜索关键词类型，为"RealName"表示按真实姓名搜索</param>
		/// <param name="keyword">搜索关键词</param>
		/// <param name="isRefunded">true表示打款过了</param>
		/// <param name="refundType">0：部分提现 1：全额提现  2：退款申请</param>
		/// <param name="starttime">申请开始时间</param>
		/// <param name="endtime">申请结束时间</param>
		/// <param name="totalCount">返回总条数</param>
		public static DataTable GetAppRefund(int pageNo,int pageSize,string keytype,string keyword,string isRefunded,string refundType,string starttime,string endtime, ref int totalCount, ref int errorFlag, ref string errorMsg )
		{
			// @totalCount is the third entry and is read back from index 2. The refund filters and
			// the two times travel as varchar strings rather than typed values, and
			// XpProc_AppRefund_Get decides how they are interpreted.
			System.Data.SqlClient.SqlParameter[] paras={
														   MeltaRoDB.AddOutParam("@errorFlag",System.Data.SqlDbType.Int,4),
														   MeltaRoDB.AddOutParam("@errorMsg",System.Data.SqlDbType.VarChar,200),
														   MeltaRoDB.AddOutParam("@totalCount",System.Data.SqlDbType.Int,4),
														   MeltaRoDB.AddInParam("@pageno",System.Data.SqlDbType.Int,4,pageNo),
														   MeltaRoDB.AddInParam("@pageSize",System.Data.SqlDbType.Int,4,pageSize),
														   MeltaRoDB.AddInParam("@keytype",SqlDbType.VarChar,2,keytype),
														   MeltaRoDB.AddInParam("@keyword",SqlDbType.VarChar,20,keyword),
														   MeltaRoDB.AddInParam("@isRefunded",SqlDbType.VarChar,2,isRefunded),
														   MeltaRoDB.AddInParam("@refundtype",SqlDbType.VarChar,2,refundType),
														   MeltaRoDB.AddInParam("@starttime",SqlDbType.VarChar,20,starttime),
														   MeltaRoDB.AddInParam("@endtime",SqlDbType.VarChar,20,endtime)															
													   };
			DataTable dt=new System.Data.DataTable();
			// pageNo and pageSize go to the procedure. totalCount, read after the call, is the
			// figure a caller pairs with pageSize to count pages, e.g. 45 with pageSize 20 gives
			// three pages.
			dt=MeltaRoDB.ExecuteDataTable(System.Data.CommandType.StoredProcedure,"XpProc_AppRefund_Get",paras);

			errorFlag=Utils.Parse<int>(paras[0].Value,1);
			errorMsg=Utils.Parse<string>(paras[1].Value,"");
			totalCount=Utils.Parse<int>(paras[2].Value,0);

			return dt;
		}
		/// <summary>
		/// 更新提现申请信息
		/// </summary>
		/// <param name="aid">提现申请Id</param>
		/// <param name="operation">操作人。1：财务；2：信息员</param>
		/// <param name="ano">申请编号</param>
		/// <param name="status">状态 0：待处理 1：同意 2：不同意</param>
		/// <param name="remark">备注</param>
		public static void  UpdateAppRefund(int aid, string ano,int adminID,string realName, string operation, int status, string remark, ref int errorFlag, ref string errorMsg)
		{
			// adminID is bound to the procedure's @memberID and realName to @applicant; as in the
			// other calls, the two output parameters come first so that indexes 0 and 1 can be
			// read afterwards.
			System.Data.SqlClient.SqlParameter[] paras={
														   MeltaRoDB.AddOutParam("@errorFlag",System.Data.SqlDbType.Int,4),
														   MeltaRoDB.AddOutParam("@errorMsg",System.Data.SqlDbType.VarChar,200),
														   MeltaRoDB.AddInParam("@aid",SqlDbType.Int,4,aid),
														   MeltaRoDB.AddInParam("@ano",SqlDbType.VarChar,20,ano),
														   MeltaRoDB.AddInParam("@memberID",SqlDbType.Int,4,adminID),
														   MeltaRoDB.AddInParam("@applicant",SqlDbType.VarChar,50,realName),
														   MeltaRoDB.AddInParam("@operation",SqlDbType.VarChar,20,operation),	
														   MeltaRoDB.AddInParam("@status",SqlDbType.Int,4,status),
														   MeltaRoDB.AddInParam("@remark",SqlDbType.VarChar,200,remark)
													   };			
			// No result set is read; the outcome is reported only through errorFlag and errorMsg,
			// and an exception here leaves both untouched.
			MeltaRoDB.ExecuteNonQuery(CommandType.StoredProcedure,"XpProc_AppRefund_Update",paras);
			errorFlag=Utils.Parse<int>(paras[0].Value,1);
			errorMsg=Utils.Parse<string>(paras[1].Value,"");
		}		
	}	
}
