/*
 * Data access for the Shipping table of delivery methods. Each method sends a text command through
 * the MeltaRoDB helper. Reads return an open reader or fill a ShippingDetails, and the add, update
 * and delete methods report -1 when their main command throws.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using MeltaRo.DBUtility;

namespace MeltaRo.Utility
{
	/// <summary>
	/// 配送方式访问类.
	/// </summary>
	public class ShippingDB
	{
		/// <summary>
		/// 读取全部配送方式.
		/// </summary>
		/// <returns></returns>
		public SqlDataReader GetShippings()
		{
			string strSql = "SELECT * FROM Shipping "
				+ "ORDER BY ShippingID";
			return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
		}
		/// <summary>
		/// 读取配送方式详细信息.
		/// </summary>
		/// <param name="shippingID">配送方式ID</param>
		/// <returns></returns>
		public ShippingDetails GetShippingDetails(int shippingID)
		{
			// The explicit column list matches the ordinals below; Price is read with GetString,
			// so it is a text column.
			string strSql = "SELECT ShippingID,[Name],Price,Description FROM Shipping WHERE"
				+ "	ShippingID = " + shippingID;
			SqlDataReader reader = 
				MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
			ShippingDetails details = new ShippingDetails();
			// With no matching row the returned object keeps ShippingID 0 and null strings.
			if (reader.HasRows)
			{
				reader.Read();
				details.ShippingID = shippingID;
				details.Name = reader.GetString(1);
				details.Price = reader.GetString(2);
				details.Description = reader.GetString(3);
			}
			reader.Close();
			return details;
		}
		/// <summary>
		/// 添加新配送方式.
		/// </summary>
		/// <param name="name">配送方式名称</param>
		/// <param name="price">配送费用,有两种情况:1、固定费用 2、配送区域</param>
		/// <param name="description">描述</param>
		/// <returns></returns>
		public int AddShipping(string name, string price, string description)
		{
			// When the maximum comes back as empty text, as for an empty table, the first method
			// gets ID 1; with a maximum of 7 the new ID is 8. This lookup is outside the try, so
			// its failure propagates instead of returning -1.
			string strSql = "SELECT Max(ShippingID) + 1 FROM Shipping";
			string maxid=MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null).ToString();
			int shippingID = int.Parse(maxid==""?"1":maxid);
			try
			{
				strSql = "INSERT INTO Shipping (ShippingID,[Name],Price,Description) VALUES ("
					+ shippingID + ",'" 
					+ name.Replace("'", "''") + "','" 
					+ price.Replace("'", "''") + "','" 
					+ description.Replace("'", "''") + "')";
				MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
			}
			catch
			{
				// Only a failure of the insert itself turns into -1.
				shippingID = -1;
			}
			return shippingID;
		}
		/// <summary>
		/// 修改配送方式.
		/// </summary>
		/// <param name="shippingID">配送方式ID</param>
		/// <param name="name">配送名称</param>
		/// <param name="price">配送费用,有两种情况:1、固定费用 2、配送区域</param>
		/// <param name="description">描述</param>
		/// <returns></returns>
		public int UpdateShipping(int shippingID, string name, string price, string description)
		{
			string strSql = "UPDATE Shipping SET"
				+ "	[Name] = '" + name.Replace("'", "''") + "'" 
				+ ",Price = '" + price.Replace("'", "''") + "'" 
				+ ",Description = '" + description.Replace("'", "''") + "'" 
				+ " WHERE ShippingID = " + shippingID;
			int result = 0;
			try
			{
				result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
			}
			catch
			{
				result = -1;
			}
			return result;
		}
		/// <summary>
		/// 删除配送方式.
		/// </summary>
		/// <param name="shippingID">配送方式ID</param>
		/// <returns></returns>
		public int DeleteShipping(int shippingID)
		{
			string strSql = "DELETE FROM Shipping WHERE ShippingID = " + shippingID;
			int result = 0;
			try
			{
				result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
			}
			catch
			{
				result = -1;
			}
			return result;
		}
		/// <summary>
		/// 根据名称查找配送方式的ID.
		/// </summary>
		/// <param name="name">配送名称</param>
		/// <returns></returns>
		public int GetShippingIDByName(string name)
		{
			string strSql = "SELECT ShippingID FROM Shipping WHERE [Name] = @Name";
			// The name is passed as a parameter rather than joined into the text, and a null name
			// becomes an empty string.
			SqlParameter[] parms = { new SqlParameter("@Name", name ?? string.Empty) };
			int result = 0;
			try
			{
				// When no row matches, the scalar cannot be cast to int and the empty catch leaves
				// 0. With duplicate names, the first row returned wins.
				result = (int)MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql, parms);
			}
			catch{ }
			return result;
		}
	}
}
