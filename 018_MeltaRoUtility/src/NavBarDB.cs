/*
 * Stores and reads navigation bar entries in the NavBar table, with NavBarDetails as the per-row
 * carrier. Reads go through MeltaRoDB helpers, while inserts and updates with text values go
 * through the private ExecuteText, which opens its own connection per call. A new id is the
 * current maximum plus one, and the same number seeds the entry's Sort, which GetNavBar orders by
 * and UpdateSort later changes. The insert, update and delete statements turn any exception into
 * -1, while UpdateSort and the id lookup in AddNavBar let exceptions through.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using MeltaRo.DBUtility;

namespace MeltaRo.Utility
{
    #region 导航条Details
    /// <summary>
    /// 导航条Details类。
    /// </summary>
    public class NavBarDetails
    {
        public int NavBarID;
        public string NavBarName;
        public string Link;
        public string Target;
        public int Sort;
        public string Remark;
        public bool Inside;
    }
    #endregion

    #region 导航条信息操作类NavBarDB
    /// <summary>
    /// 导航条信息操作类
    /// </summary>
    public class NavBarDB
    {
        #region 获取所有NavBar信息GetNavBar(int sid)
		/// <summary>
		/// 获取所有NavBar信息
		/// </summary>
		/// <returns>DataTable</returns>
        public static DataTable GetNavBar(int sid)
        {
            SqlParameter[] prms = {
                          MeltaRoDB.AddInParam("@sid",SqlDbType.Int,4,sid)};
            // Entries are limited to one supplier and returned lowest Sort first, so the values
            // set by AddNavBar and UpdateSort decide the row order of the result.
            string commandText = "select * from NavBar where supplierid=@sid order by Sort asc";
            return MeltaRoDB.ExecuteDataTable(CommandType.Text, commandText, prms);

        }
        #endregion

        #region 根据导航条ID获取导航条信息GetNavBarDetails(int navBarID)
        /// <summary>
        /// 根据导航条ID获取导航条信息
        /// </summary>
        /// <param name="navBarID">导航条ID</param>
        /// <returns>NavBarDetails</returns>
        public static NavBarDetails GetNavBarDetails(int navBarID)
        {
			string commandText = "SELECT NavBarID,NavBarName,Link,Target,Sort,Remark,Inside FROM NavBar WHERE NavBarID = " + navBarID;
            SqlDataReader myReader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, commandText);
			NavBarDetails myNavBarDetails = new NavBarDetails();
			// With no matching row the method still returns a new NavBarDetails whose fields keep
			// their defaults (NavBarID 0, strings null, Inside false), so a miss shows up as
			// NavBarID 0 rather than as null.
			if ( myReader.HasRows )
            {
				myReader.Read();
				myNavBarDetails.NavBarID = navBarID;
				// GetString and GetInt32 throw on a NULL column, so NavBarName, Link, Target, Sort
				// and Remark must be non-NULL in any row read here.
				myNavBarDetails.NavBarName = myReader.GetString(1);
				myNavBarDetails.Link = myReader.GetString(2);
				myNavBarDetails.Target = myReader.GetString(3);
				myNavBarDetails.Sort = myReader.GetInt32(4);
				myNavBarDetails.Remark = myReader.GetString(5);
				// Only a value whose text is exactly "1" gives true; 0, 2 or any other text gives
				// false.
				myNavBarDetails.Inside = myReader.GetValue(6).ToString() == "1" ? true : false;
            }
			myReader.Close();
            return myNavBarDetails;
        }
        #endregion
		#region 添加导航条AddNavBar(string navBarName, string link, string target, string remark, int inside, int supplierID)
		/// <summary>
		/// 添加导航条
		/// </summary>
		/// <param name="navBarName">导航条名</param>
		/// <param name="link">导航条链接地址</param>
		/// <param name="target">打开方式</param>
		/// <param name="remark">备注</param>
		/// <param name="inside">是否站内链接</param>
		/// <param name="supplierID">供应商ID</param>
		/// <returns>添加后的ID</returns>
        public static int AddNavBar(string navBarName, string link, string target, string remark, int inside, int supplierID)
        {
            string commandText = "SELECT Max(NavBarID) + 1 FROM NavBar";
			string navBarID = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, commandText).ToString();
            // An empty string, which is what DBNull.Value.ToString() gives for the NULL Max of an
            // empty table, becomes id 1; otherwise the id is one past the current maximum, e.g.
            // max 5 gives 6.
            int id = int.Parse(navBarID == "" ? "1" : navBarID);
            // A new entry's Sort equals its id, e.g. 6, so under GetNavBar's ascending order it
            // comes after every entry whose Sort is lower.
            int sort = id;
            string addSql = "INSERT INTO NavBar (NavBarID,NavBarName,Link,Target,Sort,Remark,Inside,SupplierID) VALUES (@NavBarID,@NavBarName,@Link,@Target,@Sort,@Remark,@Inside,@SupplierID)";
            try
            {
                ExecuteText(addSql,
                    new SqlParameter("@NavBarID", id),
                    new SqlParameter("@NavBarName", navBarName),
                    new SqlParameter("@Link", link),
                    new SqlParameter("@Target", target),
                    new SqlParameter("@Sort", sort),
                    new SqlParameter("@Remark", remark),
                    new SqlParameter("@Inside", inside),
                    new SqlParameter("@SupplierID", supplierID));
            }
            catch
            {
                // Any exception from the insert becomes -1, so callers test the return value; the
                // id lookup above sits outside the try and can still throw.
                id = -1;
            }
            return id;
        }
        #endregion
        #region 更新导航条UpdateNavBar(int navBarID, string navBarName, string link, string target, string remark, int inside)
        /// <summary>
        /// 更新导航条
        /// </summary>
        /// <param name="navBarID">导航条ID</param>
        /// <param name="navBarName">导航条名称</param>
        /// <param name="link">导航条链接</param>
		/// <param name="target">打开方式</param>
		/// <param name="remark">备注</param>
		/// <param name="inside">是否站内链接</param>
        /// <returns>更新成功，返回>0的整数，出错返回-1</returns>
        public static int UpdateNavBar(int navBarID, string navBarName, string link, string target, string remark, int inside)
        {
            int rowsAffected = 0;
            // Sort and SupplierID are not touched here; Sort changes go through UpdateSort.
            string updateSql = "UPDATE NavBar Set NavBarName = @NavBarName,Link = @Link,Target = @Target,Remark = @Remark,Inside = @Inside Where NavBarID = @NavBarID";
            try
            {
                rowsAffected = ExecuteText(updateSql,
                    new SqlParameter("@NavBarName", navBarName),
                    new SqlParameter("@Link", link),
                    new SqlParameter("@Target", target),
                    new SqlParameter("@Remark", remark),
                    new SqlParameter("@Inside", inside),
                    new SqlParameter("@NavBarID", navBarID));
            }
            catch
            {
                // Callers see a positive count when rows were updated, 0 when no row has that
                // NavBarID, and -1 when the command threw.
                rowsAffected = -1;
            }
            return rowsAffected;
        }
        #endregion
        #region 删除导航条DeleteNavBar(int navBarID)
        /// <summary>
        /// 删除导航条
        /// </summary>
        /// <param name="navBarID">导航条ID</param>
        /// <returns>删除成功，返回>0的整数，出错返回-1</returns>
        public static int DeleteNavBar(int navBarID)
        {
            int rowsAffected = 0;
            string sql = "DELETE FROM NavBar Where NavBarID = " + navBarID;
            try
            {
                rowsAffected = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sql);
            }
            catch
            {
                // As with UpdateNavBar, 0 means no row had that id and -1 means the command threw.
                rowsAffected = -1;
            }
            return rowsAffected;
        }
        #endregion

		#region 更改导航条排序UpdateSort(int narbarID,int sort)
		/// <summary>
		/// 更改导航条排序
		/// </summary>
		/// <param name="narbarID">导航条ID</param>
		/// <param name="sort">sort</param>
		public static void UpdateSort(int narbarID,int sort)
		{
			// With no try here, a failure reaches the caller as an exception, and no row count is
			// returned to show whether the id existed.
			MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, "UPDATE NavBar SET Sort = "+sort+" WHERE NavBarID="+narbarID);
		}
		#endregion

        /// <summary>
        /// Opens a fresh connection per call and returns the affected row count; the using blocks
        /// dispose the command and connection even when ExecuteNonQuery throws, and the exception
        /// still propagates to the caller's catch. A parameter built from a null string is sent as
        /// not supplied and fails the command, so DBNull.Value is needed to store NULL.
        /// </summary>
        private static int ExecuteText(string commandText, params SqlParameter[] parameters)
        {
            using (SqlConnection conn = new SqlConnection(MeltaRoDB.ConnectionString))
            using (SqlCommand cmd = new SqlCommand(commandText, conn))
            {
                cmd.Parameters.AddRange(parameters);
                conn.Open();
                return cmd.ExecuteNonQuery();
            }
        }

    }
    #endregion
}
