/*
 * Reads and writes the ShippingArea table, a tree of delivery areas linked by ParentID where 0
 * marks the top level, and also offers two read-only lookups on the SMT_ypaddone and SMT_ypaddtwo
 * tables. Every method builds one SQL statement and hands it to MeltaRoDB with the shared
 * connection string. Readers are returned open to the caller, and the methods here that take one
 * themselves close it after use. New area IDs are the current maximum plus one rather than
 * supplied by the caller. Deleting an area walks the tree through GetSubAreasIDs and GetSubAreas,
 * so the whole subtree and its ShippingPrice rows go in one call. Write methods report a database
 * error as -1 instead of throwing, except UpdateShippingAreaLeast.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using MeltaRo.DBUtility;

namespace MeltaRo.Utility
{
    /// <summary>
    /// ShippingArea 的摘要说明
    /// </summary>
    public class ShippingAreaDB
    {
        /// <summary>
        /// 获取所有地区
        /// </summary>
        /// <returns></returns>
        public System.Data.SqlClient.SqlDataReader GetShippingAreas1()
        {
            string strSql;
            // Returns every SMT_ypaddone row in ascending SMT_addone_id order; the caller reads
            // and closes the reader.
            strSql = "SELECT * FROM SMT_ypaddone ORDER BY SMT_addone_id asc";
            return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
        }

        /// <summary>
        /// 获取所有地区
        /// </summary>
        /// <returns></returns>
        public System.Data.SqlClient.SqlDataReader GetShippingAreas2(int parentID)
        {
            string strSql;
            // Lists the SMT_ypaddtwo rows whose SMT_addone_id equals parentID, so an ID taken from
            // GetShippingAreas1 selects its second-level entries.
            strSql = "SELECT * FROM SMT_ypaddtwo where SMT_addone_id =" + parentID + " ORDER BY SMT_addtwo_ID asc";
            return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
        }

        /// <summary>
        /// 获取所有地区
        /// </summary>
        /// <returns></returns>
        public System.Data.SqlClient.SqlDataReader GetShippingAreas()
        {
            string strSql;
            // Unlike GetTopShippingAreas and GetSubAreas, this returns the whole tree as one flat
            // list ordered by ID rather than by Sort.
            strSql = "SELECT * FROM ShippingArea ORDER BY ShippingAreaID";
            return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
        }

        /// <summary>
        /// 取得地区名
        /// </summary>
        /// <param name="areaID">地区ID</param>
        /// <returns></returns>
        public string GetShippingAreaName(int areaID)
        {
            string strSql;
            strSql = "SELECT [Name] FROM ShippingArea WHERE ShippingAreaID = " + areaID;
            // The scalar is the Name of the first matching row, turned into text with ToString;
            // the area is expected to exist.
            string areaName = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null).ToString();
            return areaName;
        }

        /// <summary>
        /// 获取一个送货地区的详细情况
        /// </summary>
        /// <param name="shippingAreaID"></param>
        /// <returns></returns>
        public ShippingAreaDetails GetShippingAreaDetails(int shippingAreaID)
        {
            string strSql;
            // Column positions in this list are the indexes used by the GetString and GetInt32
            // calls below, so reordering the list means renumbering those reads.
            strSql = "SELECT ShippingAreaID,[Name],Code,ParentID,Description,Sort FROM ShippingArea WHERE" +
                "\tShippingAreaID = " + shippingAreaID;
            SqlDataReader dr = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
            // When no row matches, this default object is returned as is, with ShippingAreaID 0
            // and null strings, so a missing area shows up as empty fields rather than as an
            // exception.
            ShippingAreaDetails areaDetails = new ShippingAreaDetails();
            if (dr.HasRows)
            {
                dr.Read();
                // The ID comes from the argument rather than from column 0, which the WHERE clause
                // makes equal.
                areaDetails.ShippingAreaID = shippingAreaID;
                areaDetails.Name = dr.GetString(1);
                // Only Code is guarded: if it can't be read as a string, for example when it holds
                // a database NULL, it becomes an empty string instead of aborting the load.
                try
                {
                    areaDetails.Code = dr.GetString(2);
                }
                catch
                {
                    areaDetails.Code = "";
                }
                areaDetails.ParentID = dr.GetInt32(3);
                areaDetails.Description = dr.GetString(4);
                areaDetails.Sort = dr.GetInt32(5);
            }
            dr.Close();
            return areaDetails;

        }

        /// <summary>
        /// 增加送货地区分类信息
        /// </summary>
        /// <param name="name">名称</param>
        /// <param name="code">代码</param>
        /// <param name="parentID">上级分类</param>
        /// <param name="description">描述</param>
        /// <returns>>-1表示插入失败，其它插入成功</returns>
        public int AddShippingArea(string name, string code, int parentID, string description)
        {
            // 计算sort
            string strSql;
            // The new ID is one above the largest existing ID, so with IDs up to 12 the new area
            // gets 13. This query runs outside the try, so a failure here throws to the caller
            // instead of returning -1.
            strSql = "SELECT Max(ShippingAreaID) + 1 FROM ShippingArea";
            string tableCnts = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null).ToString();
            // An empty result text is taken as an empty table, so the first area gets ID 1.
            int shippingAreaID = int.Parse(tableCnts == "" ? "1" : tableCnts);

            // sort值设置为与TableID同一值
            int sort = shippingAreaID;

            // A failure in the ShippingFree lookup or in the insert lands in the catch, so the
            // caller only sees -1 and no exception.
            try
            {
                // Single quotes in text values are doubled so they stay inside the SQL string
                // literals, e.g. a'b is written as 'a''b'. Least starts as the LeastMoney of
                // ShippingFree record 1; if that record is missing, GetShippingFreeDetails returns
                // a default object and Least is 0. Sort is set to the new ID, so with IDs up to 12
                // the new row gets ID 13 and Sort 13.
                strSql = "INSERT INTO ShippingArea (ShippingAreaID,[Name],Code,ParentID,Description,Sort,Least) VALUES (" + shippingAreaID +
                    ",'" + name.Replace("'", "''") + "','" + code.Replace("'", "''") + "'," + parentID +
                    ",'" + description.Replace("'", "''") + "'," + sort + "," + new ShippingFreeDB().GetShippingFreeDetails(1).LeastMoney + ")";
                MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
            }
            catch
            {
                shippingAreaID = -1;
            }

            return shippingAreaID;
        }

        /// <summary>
        /// 修改表要分类信息
        /// </summary>
        /// <param name="shippingAreaID">ID号</param>
        /// <param name="name">名称</param>
        /// <param name="code">代码</param>
        /// <param name="parentID">上级分类</param>
        /// <param name="description">描述</param>
        /// <returns>如果返回值为 -1表明操作发生错误</returns>
        public int UpdateShippingArea(int shippingAreaID, string name, string code, int parentID, string description)
        {
            string strSql;
            // Only Name, Code, ParentID and Description change; Sort and Least keep their values,
            // and Least has its own setter below.
            strSql = "UPDATE ShippingArea SET [Name] = '" + name.Replace("'", "''") + "',Code = '" + code.Replace("'", "''") +
                "',ParentID = " + parentID +
                ",Description = '" + description.Replace("'", "''") + "'" +
                " WHERE ShippingAreaID = " + shippingAreaID;

            int result = 0;

            try
            {
                // Returns the number of rows changed, so 0 means no area has this ID and -1 means
                // the statement threw.
                result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
            }
            catch
            {
                result = -1;
            }

            return result;
        }

        /// <summary>
        /// 修改表要分类价格信息
        /// </summary>
        /// <param name="shippingAreaID">ID号</param>
        /// <param name="least">价格</param>
        /// <returns>如果返回值为 -1表明操作发生错误</returns>
        public int UpdateShippingAreaLeast(int shippingAreaID, decimal least)
        {
            string strSql;
            // There is no try here, unlike the other writers: a database error propagates to the
            // caller rather than coming back as -1. The decimal is written into the SQL through
            // its string form.
            strSql = "UPDATE ShippingArea SET Least = " + least +
                " WHERE ShippingAreaID = " + shippingAreaID;
            int result = 0;

            result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);

            return result;
        }

        /// <summary>
        /// 获取表要分类价格信息
        /// </summary>
        /// <param name="shippingAreaID">ID号</param>
        /// <returns></returns>
        public decimal GetShippingAreaLeast(int shippingAreaID)
        {
            string strSql;
            strSql = "SELECT Least FROM ShippingArea WHERE ShippingAreaID = " + shippingAreaID;
            decimal least = 0;

            // The scalar's text is parsed as a decimal with no fallback, so the area is expected
            // to exist and have a Least value.
            least = decimal.Parse(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null).ToString());

            return least;
        }

        /// <summary>
        /// 获取表要分类价格信息
        /// </summary>
        /// <param name="address">地区名</param>
        /// <returns></returns>
        public decimal GetShippingAreaLeast(string address)
        {
            string strSql;
            // Matches the name exactly through a parameter; a null address is sent as an empty
            // string.
            strSql = "SELECT Least FROM ShippingArea WHERE Name = @Name";
            SqlParameter[] paras = new SqlParameter[1];
            paras[0] = new SqlParameter("@Name", SqlDbType.NVarChar);
            paras[0].Value = address ?? "";
            decimal least = 0;

            object obj = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql, paras);
            // No matching row leaves the result at 0.
            if (obj != null)
                least = decimal.Parse(obj.ToString());

            return least;
        }

        /// <summary>
        /// 删除一个表要分类
        /// </summary>
        /// <param name="shippingAreaID">ID号</param>
        /// <returns>如果返回值小于0,表示操作发生错误</returns>
        public int DeleteShippingArea(int shippingAreaID)
        {
            // Returns the number of area rows deleted, or -1 on any exception from the tree walk
            // or either delete.
            int result = 0;

            try
            {
                DataTable areaTable;
                areaTable = new DataTable();
                // This one-column table collects the IDs of every descendant of the area, filled
                // depth-first by GetSubAreasIDs.
                areaTable.Columns.Add(new DataColumn("ShippingAreaID", System.Type.GetType("System.Int32")));
                this.GetSubAreasIDs(shippingAreaID, areaTable);

                string shippingAreaIDs;
                shippingAreaIDs = shippingAreaID + ",";

                for (int i = 0; i < areaTable.Rows.Count; i++)
                    shippingAreaIDs = shippingAreaIDs + areaTable.Rows[i][0] + ",";

                // Drops the trailing comma. For area 5 whose children in Sort order are 8 and 9,
                // with 8 having a child 11, the depth-first walk gives the list 5,8,11,9, which
                // both DELETE statements use in their IN clause.
                shippingAreaIDs = shippingAreaIDs.Substring(0, shippingAreaIDs.Length - 1);

                // 删除送货方式价格
                MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text,
                    "DELETE FROM ShippingPrice WHERE ShippingAreaID IN (" + shippingAreaIDs + ")", null);
                // 删除地区
                result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text,
                    "DELETE FROM ShippingArea WHERE ShippingAreaID IN (" + shippingAreaIDs + ")", null);
            }
            catch
            {
                result = -1;
            }
            return result;
        }

        /// <summary>
        /// Appends the IDs of all descendants of parentID to dtAreas depth-first: each child is
        /// added, then its own subtree, before the next sibling. It reads column 0 of GetSubAreas'
        /// SELECT *, so it relies on ShippingAreaID being the table's first column, and each tree
        /// level keeps its reader open while the level below it is read.
        /// </summary>
        public void GetSubAreasIDs(int parentID, DataTable dtAreas)
        {
            SqlDataReader sr = this.GetSubAreas(parentID);
            while (sr.Read())
            {
                DataRow dr;
                dr = dtAreas.NewRow();
                dr[0] = sr.GetInt32(0);
                dtAreas.Rows.Add(dr);
                this.GetSubAreasIDs(sr.GetInt32(0), dtAreas);
            }
            sr.Close();

        }

        /// <summary>
        /// 取得当前目录下子目录数
        /// </summary>
        /// <param name="parentID">ParentID</param>
        /// <returns></returns>
        public int GetSubAreaCount(int parentID)
        {
            string strSql;
            // Counts direct children only, not deeper descendants.
            strSql = "SELECT COUNT(ShippingAreaID) FROM ShippingArea WHERE ParentID = " + parentID;

            int count = int.Parse(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null).ToString());

            return count;
        }

        /// <summary>
        /// 取特定ParentID下类别
        /// </summary>
        /// <param name="parentID">ParentID</param>
        /// <returns></returns>
        public SqlDataReader GetSubAreas(int parentID)
        {
            string strSql;
            // Siblings come back in Sort order, which AddShippingArea sets to the new row's ID.
            strSql = "SELECT * FROM ShippingArea WHERE ParentID = " + parentID + " ORDER BY Sort";
            return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
        }

        /// <summary>
        /// 取特定ParentID下地区缴纳运费列表
        /// </summary>
        /// <param name="parentID">ParentID</param>
        /// <returns></returns>
        public System.Data.SqlClient.SqlDataReader GetSubAreasForPrice(int parentID)
        {
            string strSql;
            // Same rows and order as GetSubAreas, but with a fixed column list that leaves out
            // Code, so column positions don't depend on the table layout.
            strSql = "SELECT ShippingAreaID,Name,ParentID,Description,Sort FROM ShippingArea WHERE ParentID = " + parentID + " ORDER BY Sort";
            return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
        }

        /// <summary>
        /// 取得最顶层的送货地区列表
        /// </summary>
        /// <returns></returns>
        public System.Data.SqlClient.SqlDataReader GetTopShippingAreas()
        {
            string strSql;
            // ParentID 0 marks a top-level area.
            strSql = "SELECT * FROM ShippingArea WHERE ParentID = 0 ORDER BY Sort";
            return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
        }

        /// <summary>
        /// 根据地区名称查找地区ID(若未找到，返回0)
        /// </summary>
        /// <param name="areaName">要查找的地区名</param>
        /// <returns></returns>
        public string GetAreaIDByName(string areaName)
        {
            // 未找到时的返回值
            string areaID = "0";

            // 查找该地区
            string strSql = "SELECT ShippingAreaID FROM ShippingArea WHERE [Name] = @Name";
            SqlParameter[] paras = new SqlParameter[1];
            paras[0] = new SqlParameter("@Name", SqlDbType.NVarChar);
            paras[0].Value = areaName ?? "";
            object obj = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql, paras);

            // If several rows share the exact name, the scalar is whichever one the database
            // returns first.
            if (obj != null)
                areaID = obj.ToString();
            else
            {
                // 查找包含该名称的地区
                strSql = "SELECT ShippingAreaID FROM ShippingArea WHERE [Name] LIKE '%' + @Name + '%'";
                paras = new SqlParameter[1];
                paras[0] = new SqlParameter("@Name", SqlDbType.NVarChar);
                // A null or empty name gives the pattern '%%', which matches any non-null name, so
                // an empty search returns some area's ID rather than 0.
                paras[0].Value = areaName ?? "";
                // With no ORDER BY, a name contained in several areas, e.g. North in both North
                // and Northeast, yields whichever of them comes back first.
                obj = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql, paras);
                if (obj != null)
                    areaID = obj.ToString();
            }

            // Always a string: the found ID as text, or 0 when neither search matched.
            return areaID;
        }
    }
}
