/*
 * Reads and writes advertisement rows in the FlashAD table and wraps the stored procedures that
 * add, edit and reorder them. The add, update and reorder calls build a parameter array whose
 * first two entries are output parameters. Each runs a stored procedure, then copies the error
 * flag and message back into the caller's ref arguments. Delete and detail calls run inline SQL
 * against FlashAD, and GetFlashAD and GetActivedFlashAD join ADCategory for the category. Seven
 * members are static, while ChangeStatus and SearchFlashADs need an instance.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using MeltaRo.DBUtility;
using MeltaRo.Common;
using MeltaRo.Entity;

namespace MeltaRo.Utility
{
	/// <summary>
	/// 广告
	/// </summary>
	public class FlashADDB
	{
		#region 后台操作

		#region 广告动作

		#region 添加广告
		/// <summary>
		///  添加广告
		/// </summary>
		/// <param name="flashAD"></param>
		/// <param name="errorFlag"></param>
		/// <param name="errorMsg"></param>
		public static void AddFlashAD(FlashADDetail flashAD, ref int errorFlag, ref string errorMsg)
		{
			// Output parameters sit at indexes 0 and 1, and the reads after the call depend on
			// those positions, so any new parameter must be appended after them. Text values are
			// limited by the declared VarChar sizes: 50 for title and image, and 200 for the link.
			SqlParameter[] prams = {
									   MeltaRoDB.AddOutParam("@errorFlag", SqlDbType.Int,4),
									   MeltaRoDB.AddOutParam("@errorMsg", SqlDbType.VarChar,200),
									   MeltaRoDB.AddInParam("@title", SqlDbType.VarChar,50,flashAD.Title),
									   MeltaRoDB.AddInParam("@img", SqlDbType.VarChar,50,flashAD.Img),
									   MeltaRoDB.AddInParam("@folder", SqlDbType.VarChar,50,flashAD.Img),
									   MeltaRoDB.AddInParam("@link", SqlDbType.VarChar,200,flashAD.Link),
									   MeltaRoDB.AddInParam("@supplierid", SqlDbType.Int,4,flashAD.SupplierID),
									   MeltaRoDB.AddInParam("@catid", SqlDbType.Int,4,flashAD.ADCategoryID),
									   MeltaRoDB.AddInParam("@sort", SqlDbType.Int,4,flashAD.Sort),
									   MeltaRoDB.AddInParam("@status", SqlDbType.Int,4,flashAD.Status)
								   };
			MeltaRoDB.ExecuteNonQuery(CommandType.StoredProcedure, "XpProc_FlashAD_Add", prams);

			// Output values are filled only once ExecuteNonQuery returns, so these reads must
			// follow it. Utils.Parse is given 1 as its second argument for the flag and empty text
			// for the message.
			errorFlag = Utils.Parse<int>(prams[0].Value, 1);
			errorMsg = Utils.Parse<string>(prams[1].Value, "");
		}
		#endregion

		#region 修改广告
		/// <summary>
		///  修改广告
		/// </summary>
		/// <param name="flashAD"></param>
		/// <param name="errorFlag"></param>
		/// <param name="errorMsg"></param>
		public static void UpdateFlashAD(FlashADDetail flashAD, ref int errorFlag, ref string errorMsg)
		{
			// Same layout as AddFlashAD, plus @flashid at index 2, which picks the row to change.
			// The two output parameters stay first so the reads below keep indexes 0 and 1.
			SqlParameter[] prams = {
									   MeltaRoDB.AddOutParam("@errorFlag", SqlDbType.Int,4),
									   MeltaRoDB.AddOutParam("@errorMsg", SqlDbType.VarChar,200),
									   MeltaRoDB.AddInParam("@flashid", SqlDbType.Int,4,flashAD.FlashID),
									   MeltaRoDB.AddInParam("@title", SqlDbType.VarChar,50,flashAD.Title),
									   MeltaRoDB.AddInParam("@img", SqlDbType.VarChar,50,flashAD.Img),
									   MeltaRoDB.AddInParam("@folder", SqlDbType.VarChar,50,flashAD.Img),
									   MeltaRoDB.AddInParam("@link", SqlDbType.VarChar,200,flashAD.Link),
									   MeltaRoDB.AddInParam("@supplierid", SqlDbType.Int,4,flashAD.SupplierID),
									   MeltaRoDB.AddInParam("@catid", SqlDbType.Int,4,flashAD.ADCategoryID),
									   MeltaRoDB.AddInParam("@sort", SqlDbType.Int,4,flashAD.Sort),
									   MeltaRoDB.AddInParam("@status", SqlDbType.Int,4,flashAD.Status)
								   };
			MeltaRoDB.ExecuteNonQuery(CommandType.StoredProcedure, "XpProc_FlashAD_Update", prams);

			errorFlag = Utils.Parse<int>(prams[0].Value, 1);
			errorMsg = Utils.Parse<string>(prams[1].Value, "");
		}
		#endregion

		#region 修改广告排序
		/// <summary>
		/// 修改广告排序
		/// </summary>
		/// <param name="ids"></param>
		/// <param name="sorts"></param>
		/// <param name="errorFlag"></param>
		/// <param name="errorMsg"></param>
		public static void UpdateFlashADSort(string ids, string sorts, ref int errorFlag, ref string errorMsg)
		{
			// Ids and sort values travel as two whole strings of up to 8000 characters each. This
			// method does no splitting or pairing, so their format is whatever
			// XpProc_FlashADSort_Update expects.
			SqlParameter[] prams = {
									   MeltaRoDB.AddOutParam("@errorFlag", SqlDbType.Int,4),
									   MeltaRoDB.AddOutParam("@errorMsg", SqlDbType.VarChar,200),
									   MeltaRoDB.AddInParam("@ids", SqlDbType.VarChar,8000,ids),
									   MeltaRoDB.AddInParam("@sorts", SqlDbType.VarChar,8000,sorts)
								   };
			MeltaRoDB.ExecuteNonQuery(CommandType.StoredProcedure, "XpProc_FlashADSort_Update", prams);

			errorFlag = Utils.Parse<int>(prams[0].Value, 1);
			errorMsg = Utils.Parse<string>(prams[1].Value, "");
		}
		#endregion

		#region 删除广告
		/// <summary>
		///删除广告
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		public static int DeleteFlashAD(int id)
		{
			SqlParameter[] prams = { MeltaRoDB.AddInParam("@id", SqlDbType.Int, 4, id) };
			string strSql = "delete from FlashAD where FlashID=@id";
			// Returns the number of rows removed, so 0 means no ad had that id.
			return MeltaRoDB.ExecuteNonQuery(CommandType.Text, strSql, prams);
		}
		#endregion

		#region 取广告实体
		/// <summary>
		/// 取广告实体
		/// </summary>
		/// <param name="flashID"></param>
		/// <returns></returns>
		public static FlashADDetail GetFlashADDetail(int flashID)
		{
			SqlParameter[] prams = { MeltaRoDB.AddInParam("@id", SqlDbType.Int, 4, flashID) };
			string strSql = "select FlashID,FlashName,FlashImg,FlashLink,Sort,ADCategoryID,Status from FlashAD where FlashID=@id";
			SqlDataReader dr = MeltaRoDB.ExecuteReader(CommandType.Text, strSql, prams);

			FlashADDetail flashAD = new FlashADDetail();
			// HasRows is checked before Read so that a missing id returns null rather than an
			// empty object. The reader is closed on both branches.
			if (dr.HasRows)
			{
				dr.Read();
				// FlashID comes from the argument rather than the row. SupplierID is not selected,
				// so it keeps the default of a new FlashADDetail.
				flashAD.FlashID = flashID;
				flashAD.Title = Utils.Parse<string>(dr["FlashName"]);
				flashAD.Img = Utils.Parse<string>(dr["FlashImg"]);
				flashAD.Link = Utils.Parse<string>(dr["FlashLink"]);
				flashAD.Sort = Utils.Parse<int>(dr["Sort"]);
				flashAD.ADCategoryID = Utils.Parse<int>(dr["ADCategoryID"]);
				flashAD.Status = Utils.Parse<int>(dr["Status"]);
				dr.Close();
				return flashAD;
			}
			else
			{
				dr.Close();
				return null;
			}

		}
		#endregion

		#region 改变广告的状态
		/// <summary>
		/// 改变广告的状态
		/// </summary>	
		public void ChangeStatus(int flashID, int status)
		{
			// The status and id are written straight into the statement text, and the affected-row
			// count is ignored, so an unknown id changes nothing and gives no signal.
			MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, "Update FlashAD Set Status = " + status + " Where FlashID = " + flashID, null);
		}
		#endregion

		#region 批量获取限时达到广告列表
		/// <summary>
		/// 批量获取限时达到广告列表
		/// </summary>
		/// <param name="adType"></param>
		/// <returns></returns>
		public DataSet SearchFlashADs(int adType)
		{
			// Only rows with Status 1 in the given category come back, ordered by Sort ascending,
			// so the lowest Sort value is first.
			string strSql = "SELECT * FROM FlashAD WHERE ADCategoryID = " + adType + " And Status = 1 ORDER BY Sort ASC";
			DataSet ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
			return ds;
		}
		#endregion

		#region 查询广告
		/// <summary>
		/// 查询广告
		/// </summary>
		public static DataTable GetFlashAD(int supplierID)
		{
			SqlParameter[] prams = { MeltaRoDB.AddInParam("@sid", SqlDbType.Int, 4, supplierID) };
			// The left join keeps ads whose category row is missing, and their ADCategoryName
			// comes back NULL. Unlike GetActivedFlashAD, rows of every status are returned.
			string strSql = "SELECT FlashID,FlashName,FlashImg,FlashLink,Folder,Sort,ADCategoryName,Status FROM FlashAD left join ADCategory on FlashAD.ADCategoryID = ADCategory.ADCategoryID where supplierid=@sid ORDER BY sort asc";
			DataTable dt = MeltaRoDB.ExecuteDataTable(CommandType.Text, strSql, prams);
			return dt;
		}
		#endregion

		#region 获取已激活的广告
		/// <summary>
		/// 获取已激活的广告
		/// </summary>
		public static DataTable GetActivedFlashAD(int supplierID, int ADCategoryID)
		{
			SqlParameter[] prams = { 
									   MeltaRoDB.AddInParam("@sid", SqlDbType.Int, 4, supplierID),
									   MeltaRoDB.AddInParam("@cid", SqlDbType.Int, 4, ADCategoryID)
								   };
			// The CASE makes @cid 0 mean every category. With 0 the column is compared with
			// itself; with 5 only category 5 matches. A row with a NULL ADCategoryID matches
			// neither way, because NULL never equals NULL. Only Status 1 rows are returned, and
			// the nolock hints read without taking shared locks.
			string strSql = "SELECT FlashName,FlashImg,FlashLink,Folder FROM FlashAD a(nolock) left join ADCategory c(nolock) on a.ADCategoryID = c.ADCategoryID where status=1 and supplierid=@sid and a.ADCategoryID=case when @cid=0 then a.ADCategoryID else @cid end ORDER BY sort asc";
			DataTable dt = MeltaRoDB.ExecuteDataTable(CommandType.Text, strSql, prams);
			return dt;
		}
		#endregion

		#endregion

		#endregion
	}

	#region 数据传输对象
	/// <summary>
	/// 优惠券数据传输对象
	/// </summary>
	public class CouponsDetails
	{
		/// <summary>
		/// Holds coupon values as public fields with no logic of their own; nothing in FlashADDB
		/// reads or writes them.
		/// </summary>
		public int CouponsID;
		public string CouponsName;
		public int PromotionID;
		public string CouponsPrefix;
		public int CouponsGenQuantity;
		public string CouponsKey;
		public int Status;
		public int Type;
		public int CouponsPoint;
		public int Disabled;
	}
	#endregion
}
