/*
 * Reads and writes pickup-point rows in the Ztd table and keeps the Ztds counts on ShippingArea
 * rows in step, all through MeltaRoDB with its connection string. The list queries return an open
 * SqlDataReader, and the detail lookups read one row into a ZtdDetails and close their reader.
 * Add, update and delete map any exception to -1. The two UpdateZtdNum overloads raise or lower
 * the area counts, either for a given list of areas or for a point's area and its chain of
 * parents; the add and delete methods do not touch these counts themselves.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using MeltaRo.Common;
using MeltaRo.DBUtility;
namespace MeltaRo.Utility
{
	/// <summary>
	/// 自提点操作类。
	/// </summary>
	public class ZtdDB
	{
		/// <summary>
		/// 取得自提点列表
		/// </summary>
		/// <returns></returns>
		public SqlDataReader GetZtds()
		{
			string strSql;
			// Returns all points, ordered by ID; the caller reads and closes the reader.
			strSql = "SELECT * FROM Ztd ORDER BY ZtdID";
			return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
		}

		/// <summary>
		/// 取得自提点列表1(完全匹配)
		/// </summary>
		/// <returns></returns>
		public SqlDataReader GetZtds1(string areaID)
		{
			string strSql;
			strSql = "SELECT * FROM Ztd WHERE AreaID = @AreaID ORDER BY ZtdID";
			SqlParameter[] paras = new SqlParameter[]{ new SqlParameter("@AreaID", (object)areaID) };
			return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql, paras);
		}

		/// <summary>
		/// 取得自提点列表2（下级模糊匹配）
		/// </summary>
		/// <returns></returns>
		public SqlDataReader GetZtds2(string areaID)
		{
			string strSql;
			// Compares area numbers from f_GetShippingAreaNo, with Utils.dbo placed before the
			// function name. A point matches when its area's number starts with the given area's
			// number, cast to nvarchar(30), so the given area and every area whose number extends
			// it are included.
			strSql = "SELECT * FROM Ztd WHERE " + Utils.dbo + "f_GetShippingAreaNo(AreaID) Like (Cast(" + Utils.dbo + "f_GetShippingAreaNo(@AreaID) As nvarchar(30)) + '%') ORDER BY ZtdID";
			SqlParameter[] paras = new SqlParameter[]{ new SqlParameter("@AreaID", (object)areaID) };
			return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql, paras);
		}
		
		/// <summary>
		/// 取得自提点明细
		/// </summary>
		public ZtdDetails GetZtdDetails(int ztdID)
		{
			string strSql;
			SqlDataReader dataReader;
			ZtdDetails ztdDetails;

			// The selected column order fixes the ordinals read below. With no matching row, a
			// fresh ZtdDetails with ID 0 and null strings is returned.
			strSql = "SELECT ZtdID,ZtdNo,ZtdName,Address,Remark,AreaID FROM Ztd WHERE ZtdID = " + ztdID;
			dataReader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
			ztdDetails = new ZtdDetails();
			if(dataReader.HasRows)
			{
				dataReader.Read();
				// The ID comes from the argument here, while the ztdNo overload reads it from
				// column 0.
				ztdDetails.ZtdID = ztdID;
				ztdDetails.ZtdNo = dataReader.GetString(1);
				ztdDetails.ZtdName = dataReader.GetString(2);
				ztdDetails.Address = dataReader.GetString(3);
				ztdDetails.Remark = dataReader.GetString(4);
				ztdDetails.AreaID = dataReader.GetInt32(5);
			}
			dataReader.Close();
			return ztdDetails;
		}

		/// <summary>
		/// 得到自提点详细（根据自提点编码）
		/// </summary>
		/// <param name="ztdNo">自提点编码</param>
		public ZtdDetails GetZtdDetails(string ztdNo)
		{
			string strSql;
			strSql = "SELECT ZtdID,ZtdNo,ZtdName,Address,Remark,AreaID FROM Ztd WHERE ZtdNo = @ZtdNo";
			SqlParameter[] paras = new SqlParameter[]{ new SqlParameter("@ZtdNo", SqlDbType.VarChar) { Value = ztdNo ?? "" } };
			SqlDataReader dataReader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql, paras);
			ZtdDetails ztdDetails = new ZtdDetails();
			if(dataReader.HasRows)
			{
				dataReader.Read();
				ztdDetails.ZtdID = dataReader.GetInt32(0);
				ztdDetails.ZtdNo = dataReader.GetString(1);
				ztdDetails.ZtdName = dataReader.GetString(2);
				ztdDetails.Address = dataReader.GetString(3);
				ztdDetails.Remark = dataReader.GetString(4);
				ztdDetails.AreaID = dataReader.GetInt32(5);
			}
			dataReader.Close();
			return ztdDetails;
		}

		/// <summary>
		/// 增加自提点
		/// </summary>
		public int AddZtd(string ztdNo, string ztdName, string address, string remark, int areaID)
		{
			string strSql;
			string strZtdID;
			int ztdID;
			
			// The next ID is the maximum plus one, so a maximum of 12 gives 13. An empty table
			// gives NULL, which becomes an empty string and then 1.
			strSql = "SELECT Max(ZtdID) + 1 FROM Ztd";
			strZtdID = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null).ToString();
			ztdID = int.Parse(strZtdID == ""?"1":strZtdID.ToString());

			strSql = "INSERT INTO Ztd (ZtdID,ZtdNo,ZtdName,Address,Remark,AreaID) VALUES (" 
				+ ztdID + ",@ZtdNo,@ZtdName,@Address,@Remark," 
				+ areaID + ")";
			SqlParameter[] paras = new SqlParameter[]{
				new SqlParameter("@ZtdNo", SqlDbType.VarChar) { Value = ztdNo ?? "" },
				new SqlParameter("@ZtdName", SqlDbType.VarChar) { Value = ztdName ?? "" },
				new SqlParameter("@Address", SqlDbType.VarChar) { Value = address ?? "" },
				new SqlParameter("@Remark", SqlDbType.VarChar) { Value = remark ?? "" }
			};

			try
			{
				MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, paras);
			}
			catch
			{
				// If the insert fails, the method returns -1 in place of the ID.
				ztdID = -1;
			}
			return ztdID;
		}

		/// <summary>
		/// 更新自提点
		/// </summary>
		public int UpdateZtd(int ztdID, string ztdNo, string ztdName, string address, string remark)
		{
			int rowNums = 0;
			string strSql;

			// AreaID is not in the SET list, so a point keeps its area on update. The result is
			// the number of rows changed: 0 for an unknown ID, or -1 on an exception.
			strSql = "UPDATE Ztd Set ZtdNo = @ZtdNo"
				 + ",ZtdName = @ZtdName"
				 + ",Address = @Address"
				 + ",Remark = @Remark"
				 + " Where ZtdID = " + ztdID;
			SqlParameter[] paras = new SqlParameter[]{
				new SqlParameter("@ZtdNo", SqlDbType.VarChar) { Value = ztdNo ?? "" },
				new SqlParameter("@ZtdName", SqlDbType.VarChar) { Value = ztdName ?? "" },
				new SqlParameter("@Address", SqlDbType.VarChar) { Value = address ?? "" },
				new SqlParameter("@Remark", SqlDbType.VarChar) { Value = remark ?? "" }
			};

			try
			{
				rowNums = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, paras);
			}
			catch
			{
				rowNums = -1;
			}
			return rowNums;
		}

		/// <summary>
		/// 删除自提点
		/// </summary>
		public int DeleteZtd(int ztdID)
		{
			int rowNums = 0;
			string strSql;

			strSql = "DELETE FROM Ztd Where ZtdID = " + ztdID;
			try
			{
				rowNums = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
			}
			catch
			{
				rowNums = -1;
			}
			return rowNums;
		}

		/// <summary>
		/// 更新配送地区下的自提点数
		/// </summary>
		public int UpdateZtdNum(string areaIDs, bool isAdd)
		{
			int rowNums = 0;
			string strSql;

			// areaIDs must not be null. Each comma-separated ID is trimmed and gets its own
			// parameter, so "3, 5" gives "@AreaID0,@AreaID1" with the values "3" and "5".
			string[] ids = areaIDs.Split(',');
			SqlParameter[] paras = new SqlParameter[ids.Length];
			string paraNames = "";
			for (int i = 0; i < ids.Length; i++)
			{
				paraNames += (i > 0 ? "," : "") + "@AreaID" + i;
				paras[i] = new SqlParameter("@AreaID" + i, (object)ids[i].Trim());
			}

			// When lowering, only rows with Ztds above 0 are touched, so this method never takes a
			// count below 0. The result is the number of area rows changed.
			strSql = "update ShippingArea set Ztds = Ztds " + (isAdd ? "+" : "-") + " 1 where ShippingAreaID in (" + paraNames + ")" + (isAdd ? "" : " and Ztds > 0");
			rowNums = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, paras);
			return rowNums;
		}

		/// <summary>
		/// 更新父级配送地区下的自提点数
		/// </summary>
		public void UpdateZtdNum(int ztdID, bool isAdd)
		{
			string strSql;
			object obj;
			string shippingAreaNo;

			strSql = "select ShippingAreaNo from ShippingArea where ShippingAreaID = (select AreaID from Ztd where ZtdID = " + ztdID + ")";
			obj = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
			// If no row comes back, for example because the point is missing, the method ends
			// without changing anything.
			if (obj == null)
			{
				return;
			}
			shippingAreaNo = obj.ToString();
			
			// Walks up from the point's own area. Each pass adjusts the current area, then moves
			// to its ParentNo, and stops once that parent number is "1". For example, area A with
			// parent B, where B's parent is "1", updates A and then B.
			while (true)
			{
				strSql = "update ShippingArea set Ztds = Ztds " + (isAdd ? "+" : "-") + " 1 where ShippingAreaNo = @ShippingAreaNo" + (isAdd ? "" : " and Ztds > 0");
				MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, new SqlParameter[]{ new SqlParameter("@ShippingAreaNo", (object)shippingAreaNo) });				
				shippingAreaNo = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text,"select ParentNo from ShippingArea where ShippingAreaNo = @ShippingAreaNo", new SqlParameter[]{ new SqlParameter("@ShippingAreaNo", (object)shippingAreaNo) }).ToString();
				if (shippingAreaNo == "1")
				{
					break;
				}
			}
		}
	}
}
