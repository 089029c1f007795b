/*
 * Wraps four agent-level stored procedures, each called through MeltaRoDB with parameters built by
 * its AddInParam and AddOutParam helpers. The add, update and delete methods run their procedure
 * and then copy the @errorFlag and @errorMsg output values back into the caller's ref variables.
 * GetAgentLevel returns the procedure's result as a DataSet. The category IDs and ratio limits are
 * passed through unchanged as two VarChar strings with 8000 given as their size. All methods are
 * static and keep no state between calls.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using MeltaRo.Common;
using MeltaRo.DBUtility;

namespace MeltaRo.Utility
{
	/// <summary>
	/// 代理商级别数据操作
	/// </summary>
	public class AgentLevelDB
	{
		/// <summary>
		/// 添加代理商级别
		/// </summary>
		/// <param name="agentLevel">代理商级别信息</param>
		/// <param name="categoryIDs">后台分类Id</param>
		/// <param name="catRatios">折扣上限</param>
		/// <param name="errorFlag">错误标志</param>
		/// <param name="errorMsg">错误信息</param>
		public static void AddAgentLevel(AgentLevelDetail agentLevel, string categoryIDs, string catRatios, ref int errorFlag, ref string errorMsg)
		{
			// The two output parameters come first because the code below reads them back by
			// position, paras[0] and paras[1]; moving them would break those reads. LevelMoney is
			// sent as a Decimal with 18 and 2 given as its size arguments.
			SqlParameter[] paras = new SqlParameter[]{
														 MeltaRoDB.AddOutParam("@errorFlag",SqlDbType.Int,4),
														 MeltaRoDB.AddOutParam("@errorMsg",SqlDbType.VarChar,200),
														 MeltaRoDB.AddInParam("@levelName",SqlDbType.VarChar,100,agentLevel.LevelName),
														 MeltaRoDB.AddInParam("@levelMoney",SqlDbType.Decimal,18,2,agentLevel.LevelMoney),
														 MeltaRoDB.AddInParam("@addUser",SqlDbType.Int,4,agentLevel.AddUser),
														 MeltaRoDB.AddInParam("@addUserName",SqlDbType.VarChar,20,agentLevel.AddUserName),
														 MeltaRoDB.AddInParam("@categoryIDs",SqlDbType.VarChar,8000,categoryIDs),
														 MeltaRoDB.AddInParam("@catRatios",SqlDbType.VarChar,8000,catRatios)
													 };
			MeltaRoDB.ExecuteNonQuery(CommandType.StoredProcedure,"XpProc_AgentLevel_Add",paras);
			// Output values are filled only after the procedure has run, so these reads must come
			// after the call. Utils.Parse is given 1 as the default for the flag and an empty
			// string for the message.
			errorFlag = Utils.Parse<int>(paras[0].Value,1);
			errorMsg = Utils.Parse<string>(paras[1].Value,"");
		}

		/// <summary>
		/// 更新代理商级别
		/// </summary>
		/// <param name="agentLevel">代理商级别信息</param>
		/// <param name="categoryIDs">后台分类Id</param>
		/// <param name="catRatios">折扣上限</param>
		/// <param name="errorFlag">错误标志</param>
		/// <param name="errorMsg">错误信息</param>
		public static void UpdateAgentLevel(AgentLevelDetail agentLevel, string categoryIDs, string catRatios, ref int errorFlag, ref string errorMsg)
		{
			// Same layout as AddAgentLevel, with @levelID added and the update user fields in
			// place of the add user fields.
			SqlParameter[] paras = new SqlParameter[]{
														 MeltaRoDB.AddOutParam("@errorFlag",SqlDbType.Int,4),
														 MeltaRoDB.AddOutParam("@errorMsg",SqlDbType.VarChar,200),
														 MeltaRoDB.AddInParam("@levelID",SqlDbType.Int,4,agentLevel.LevelID),
														 MeltaRoDB.AddInParam("@levelName",SqlDbType.VarChar,100,agentLevel.LevelName),
														 MeltaRoDB.AddInParam("@levelMoney",SqlDbType.Decimal,18,2,agentLevel.LevelMoney),
														 MeltaRoDB.AddInParam("@updateUser",SqlDbType.Int,4,agentLevel.UpdateUser),
														 MeltaRoDB.AddInParam("@updateUserName",SqlDbType.VarChar,20,agentLevel.UpdateUserName),
														 MeltaRoDB.AddInParam("@categoryIDs",SqlDbType.VarChar,8000,categoryIDs),
														 MeltaRoDB.AddInParam("@catRatios",SqlDbType.VarChar,8000,catRatios)
													 };
			MeltaRoDB.ExecuteNonQuery(CommandType.StoredProcedure,"XpProc_AgentLevel_Update",paras);
			errorFlag = Utils.Parse<int>(paras[0].Value,1);
			errorMsg = Utils.Parse<string>(paras[1].Value,"");
		}

		/// <summary>
		/// 删除代理商级别
		/// </summary>
		/// <param name="levelID">级别编号</param>
		/// <param name="errorFlag">错误标志</param>
		/// <param name="errorMsg">错误信息</param>
		public static void DeleteAgentLevel(int levelID, ref int errorFlag, ref string errorMsg)
		{
			// Only the level ID is sent; the two outputs again sit at index 0 and 1.
			SqlParameter[] paras = new SqlParameter[]{
														 MeltaRoDB.AddOutParam("@errorFlag",SqlDbType.Int,4),
														 MeltaRoDB.AddOutParam("@errorMsg",SqlDbType.VarChar,200),
														 MeltaRoDB.AddInParam("@levelID",SqlDbType.Int,4,levelID)
													 };
			MeltaRoDB.ExecuteNonQuery(CommandType.StoredProcedure,"XpProc_AgentLevel_Delete",paras);
			errorFlag = Utils.Parse<int>(paras[0].Value,1);
			errorMsg = Utils.Parse<string>(paras[1].Value,"");
		}

		/// <summary>
		/// 获取代理商信息
		/// </summary>
		/// <param name="levelID">级别编号</param>
		/// <returns>代理商级别详情</returns>
		public static DataSet GetAgentLevel(int levelID)
		{
			// There are no output parameters here; whatever result sets XpProc_AgentLevel_Get
			// returns come back in the DataSet.
			SqlParameter[] paras = new SqlParameter[]{
														 MeltaRoDB.AddInParam("@levelID",SqlDbType.Int,4,levelID)
													 };
			return MeltaRoDB.ExecuteDataset(CommandType.StoredProcedure,"XpProc_AgentLevel_Get",paras);
		}
	}
}
