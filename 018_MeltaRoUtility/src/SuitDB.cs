/*
 * Maintains suit products entirely through stored procedures. Each method builds a SqlParameter
 * array with MeltaRoDB.AddOutParam and AddInParam, runs one XpProc_Suit procedure, and then copies
 * the output parameters back into ref arguments with Utils.Parse. AddSuit and UpdateSuit send a
 * SuitDetail's scalar fields along with separate string lists of product IDs, gift IDs, prices,
 * quantities, sort values, ms and scores. DeleteSuit takes one string listing suit IDs. Each
 * procedure's result comes back through errorFlag and errorMsg, and nothing here catches
 * exceptions from the call. GetSuitRelatedInfo and GetSuitList also return result sets alongside
 * their outputs.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using MeltaRo.Utility;
using MeltaRo.DBUtility;
using MeltaRo.Entity;
using MeltaRo.Common;

namespace MeltaRo.Utility
{
	/// <summary>
	/// All members are static and the class holds no state, so each call is independent.
	/// </summary>
	public class SuitDB
	{
		#region 套装表
		/// <summary>
		/// 添加套装产品
		/// </summary>
		public static void AddSuit( SuitDetail suit, string pids, string gids, string prices, string nums, string sorts, string ms, string scores, ref int errorFlag, ref string errorMsg )
		{
			// The outputs sit at indexes 0 and 1 and are read back by those positions after
			// execution, so adding entries in front of them would break the reads.
			SqlParameter[] parms = new SqlParameter[]
			{
				MeltaRoDB.AddOutParam( "@errorFlag", SqlDbType.Int, 4 ),
				MeltaRoDB.AddOutParam( "@errorMsg", SqlDbType.VarChar, 200 ),
				MeltaRoDB.AddInParam( "@suitname", SqlDbType.VarChar, 100, suit.SuitName ),
				MeltaRoDB.AddInParam( "@stock", SqlDbType.Int, 4, suit.Stock ),
				MeltaRoDB.AddInParam( "@begintime", SqlDbType.DateTime, 4, suit.BeginTime ),
				MeltaRoDB.AddInParam( "@endtime", SqlDbType.DateTime, 4, suit.EndTime ),
				MeltaRoDB.AddInParam( "@pids", SqlDbType.VarChar, 1000, pids ),
				MeltaRoDB.AddInParam( "@gids", SqlDbType.VarChar, 1000, gids ),
				MeltaRoDB.AddInParam( "@prices", SqlDbType.VarChar, 1000, prices ),
				MeltaRoDB.AddInParam( "@nums", SqlDbType.VarChar, 1000, nums ),
				MeltaRoDB.AddInParam( "@sorts", SqlDbType.VarChar, 1000, sorts ),
				MeltaRoDB.AddInParam( "@ms", SqlDbType.VarChar, 1000, ms ),
				MeltaRoDB.AddInParam( "@scores", SqlDbType.VarChar, 1000, scores ),
				MeltaRoDB.AddInParam( "@remark", SqlDbType.VarChar, 200, suit.Remark ),
				MeltaRoDB.AddInParam( "@adduser", SqlDbType.Int, 4, suit.AddUser ),
				MeltaRoDB.AddInParam( "@addusername", SqlDbType.VarChar, 50, suit.AddUserName ),
				MeltaRoDB.AddInParam( "@supplierid", SqlDbType.Int, 4, suit.SupplierID )
			};
			
			// errorFlag and errorMsg hold the procedure's values only after this call returns.
			MeltaRoDB.ExecuteNonQuery( CommandType.StoredProcedure, "XpProc_Suit_Add", parms );
			
			errorFlag = Utils.Parse<int>( parms[0].Value );
			errorMsg = Utils.Parse<string>( parms[1].Value );
		}
		
		/// <summary>
		/// 修改套装产品
		/// </summary>
		public static void UpdateSuit( SuitDetail suit, string pids, string gids, string prices, string nums, string sorts, string ms, string scores, ref int errorFlag, ref string errorMsg )
		{
			// Same layout as AddSuit, with @suitid added and the updating user sent instead of the
			// adding user. SupplierID is not passed here.
			SqlParameter[] parms = new SqlParameter[]
			{
				MeltaRoDB.AddOutParam( "@errorFlag", SqlDbType.Int, 4 ),
				MeltaRoDB.AddOutParam( "@errorMsg", SqlDbType.VarChar, 200 ),
				MeltaRoDB.AddInParam( "@suitid", SqlDbType.Int, 4, suit.SuitID ),
				MeltaRoDB.AddInParam( "@suitname", SqlDbType.VarChar, 100, suit.SuitName ),
				MeltaRoDB.AddInParam( "@stock", SqlDbType.Int, 4, suit.Stock ),
				MeltaRoDB.AddInParam( "@begintime", SqlDbType.DateTime, 4, suit.BeginTime ),
				MeltaRoDB.AddInParam( "@endtime", SqlDbType.DateTime, 4, suit.EndTime ),
				MeltaRoDB.AddInParam( "@pids", SqlDbType.VarChar, 1000, pids ),
				MeltaRoDB.AddInParam( "@gids", SqlDbType.VarChar, 1000, gids ),
				MeltaRoDB.AddInParam( "@prices", SqlDbType.VarChar, 1000, prices ),
				MeltaRoDB.AddInParam( "@nums", SqlDbType.VarChar, 1000, nums ),
				MeltaRoDB.AddInParam( "@sorts", SqlDbType.VarChar, 1000, sorts ),
				MeltaRoDB.AddInParam( "@ms", SqlDbType.VarChar, 1000, ms ),
				MeltaRoDB.AddInParam( "@scores", SqlDbType.VarChar, 1000, scores ),
				MeltaRoDB.AddInParam( "@remark", SqlDbType.VarChar, 200, suit.Remark ),
				MeltaRoDB.AddInParam( "@updateuser", SqlDbType.Int, 4, suit.UpdateUser ),
				MeltaRoDB.AddInParam( "@updateusername", SqlDbType.VarChar, 50, suit.UpdateUserName )
			};
			
			// Each list string is bounded by its 1000-character parameter size, just as in
			// AddSuit.
			MeltaRoDB.ExecuteNonQuery( CommandType.StoredProcedure, "XpProc_Suit_Update", parms );
			
			errorFlag = Utils.Parse<int>( parms[0].Value );
			errorMsg = Utils.Parse<string>( parms[1].Value );
		}
		
		/// <summary>
        /// 删除套装产品
        /// </summary>
        public static void DeleteSuit( string suitIDs, ref int errorFlag, ref string errorMsg )
        {
            // suitIDs is one string of up to 1000 characters that names every suit to delete, so
            // the whole batch is removed in a single procedure call.
            SqlParameter[] parms = new SqlParameter[]
			{
				MeltaRoDB.AddOutParam( "@errorFlag", SqlDbType.Int, 4 ),
				MeltaRoDB.AddOutParam( "@errorMsg", SqlDbType.VarChar, 200 ),
				MeltaRoDB.AddInParam( "@suitids", SqlDbType.VarChar, 1000, suitIDs )
			};
			
			MeltaRoDB.ExecuteNonQuery( CommandType.StoredProcedure, "XpProc_Suit_Delete", parms );
			
			errorFlag = Utils.Parse<int>( parms[0].Value );
			errorMsg = Utils.Parse<string>( parms[1].Value );
        }
		#endregion
		
		#region 套装关联表
        /// <summary>
        /// 获得指定套装有关联的产品ID列表和赠品ID
        /// </summary>
        public static DataSet GetSuitRelatedInfo( int suitID, ref string pids, ref string gids )
        {
            SqlParameter[] parms = new SqlParameter[]
			{
				MeltaRoDB.AddOutParam( "@pids", SqlDbType.VarChar, 1000 ),
				MeltaRoDB.AddOutParam( "@gids", SqlDbType.VarChar, 1000 ),
				MeltaRoDB.AddInParam( "@suitid", SqlDbType.Int, 4, suitID )
			};
			
			// SqlClient sets output values only after the results have been read, so pids and gids
			// are taken after the DataSet has been returned.
			DataSet result = MeltaRoDB.ExecuteDataset( CommandType.StoredProcedure, "XpProc_SuitRelatedInfo_Get", parms );
			
			// pids and gids come back as single strings of up to 1000 characters, next to the rows
			// in result.
			pids = Utils.Parse<string>( parms[0].Value );
			gids = Utils.Parse<string>( parms[1].Value );
			
			return result;
        }
		#endregion
		
		#region 套装
		/// <summary>
        /// 获得套装列表
        /// </summary>
        public static DataTable GetSuitList( int pageNo, int pageSize, ref int totalCount )
        {
			// @totalCount is the only output, at index 0, and the rows for the page come back as
			// the DataTable.
			SqlParameter[] parms = new SqlParameter[]
			{
			    MeltaRoDB.AddOutParam( "@totalCount", SqlDbType.Int, 4 ),
				MeltaRoDB.AddInParam( "@pageNo", SqlDbType.Int, 4, pageNo ),
				MeltaRoDB.AddInParam( "@pageSize", SqlDbType.Int, 4, pageSize )
			};
			
			DataTable result = MeltaRoDB.ExecuteDataTable( CommandType.StoredProcedure, "XpProc_SuitList_Get", parms );
			
			// totalCount is set separately from the page of rows, after the procedure has run.
			totalCount = Utils.Parse<int>( parms[0].Value );
			
			return result;
        }
		#endregion
	}
}
