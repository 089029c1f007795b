/*
 * Reads and maintains the ShippingArea table, a tree of delivery regions. Each row has an ID, a
 * hierarchical decimal ShippingAreaNo and the ParentNo of its parent. A child's number lies in the
 * band from parentNo × Utils.MAX_VALUE to (parentNo + 1) × Utils.MAX_VALUE − 1, and the number 1
 * stands for the root: top-level rows carry ParentNo 1, and no HaveChild update is made for it.
 * Writes keep the parent's HaveChild flag in step with its children, and several statements pick a
 * whole subtree by matching the text of ShippingAreaNo against the number the database function
 * f_GetShippingAreaNo gives for an area. SqlDataReader results are handed back unread for the
 * caller to consume and close.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using MeltaRo.Entity;
using MeltaRo.DBUtility;
using MeltaRo.Common;
namespace MeltaRo.Utility
{
    public class ShippingAreaDB
    {
        public ShippingAreaDB() { }

        /// <summary>
        /// Looks up an area's hierarchical number. When no row matches, the null scalar becomes 1,
        /// the root number, so an unknown or zero parent ID makes callers such as AddShippingArea
        /// work at the top level.
        /// </summary>
        public decimal GetShippingAreaNo(int shippingAreaID)
        {
            string strSql = "SELECT ShippingAreaNo FROM ShippingArea WHERE ShippingAreaID = " + shippingAreaID;
            object obj = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
            decimal rValue = obj == null ? 1 : decimal.Parse(obj.ToString());
            return rValue;
        }

        /// <summary>
        /// Reverse of GetShippingAreaNo; returns 0 when no row has that number.
        /// </summary>
        public int GetShippingAreaID(decimal shippingAreaNo)
        {
            string strSql = "SELECT ShippingAreaID FROM ShippingArea WHERE ShippingAreaNo = " + shippingAreaNo;
            object obj = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
            int rValue = obj == null ? 0 : int.Parse(obj.ToString());
            return rValue;
        }

        public SqlDataReader GetShippingAreas()
        {
            String strSql = "SELECT * FROM ShippingArea ORDER BY ShippingAreaID";
            return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
        }
        public SqlDataReader GetShippingAreas(int shippingAreaID)
        {
            // Selects the area itself and every row whose ShippingAreaNo, read as text, begins
            // with the number f_GetShippingAreaNo returns for the given ID, ordered by ID.
            String strSql = "SELECT * FROM ShippingArea Where ShippingAreaNo Like (Cast(" + Utils.dbo + "f_GetShippingAreaNo(" + shippingAreaID + ") As nvarchar(30)) + '%') ORDER BY ShippingAreaID";
            return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
        }

        /// <summary>
        /// 获得地区名称
        /// </summary>
        /// <param name="areaID"></param>
        /// <returns></returns>
        public string GetShippingAreaName(int areaID)
        {
            string sql = "SELECT [Name] FROM ShippingArea WHERE ShippingAreaID = " + areaID;
            object obj = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, sql, null);
            // An unknown ID gives an empty string rather than null.
            return obj != null ? obj.ToString() : "";
        }

        public ShippingAreaDetails GetShippingAreaDetails(int shippingAreaID)
        {
            string strSql = "SELECT ShippingAreaID,ShippingAreaNo,Name,Code,ParentNo,Description,Sort,Least,HaveChild,Ztds,Shipps,IsHdfk FROM ShippingArea WHERE\tShippingAreaID = " + shippingAreaID;
            SqlDataReader reader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
            ShippingAreaDetails details = new ShippingAreaDetails();
            // Without a matching row, the method returns a new ShippingAreaDetails whose fields
            // were not filled from the database.
            if (reader.HasRows)
            {
                reader.Read();

                details.ShippingAreaID = shippingAreaID;
                // Columns are read by ordinal, so these indexes must follow the order of the
                // SELECT list above.
                details.ShippingAreaNo = reader.GetDecimal(1);
                details.Name = reader.GetString(2);
                // A failing read of Code, such as a database NULL, leaves Code empty; the other
                // columns are read without this guard.
                try
                {
                    details.Code = reader.GetString(3);
                }
                catch
                {
                    details.Code = "";
                }
                // ParentNo is read as text and then parsed to decimal.
                details.ParentNo = decimal.Parse(reader.GetString(4));
                details.Description = reader.GetString(5);
                details.Sort = reader.GetInt32(6);
                details.Least = reader.GetDecimal(7);
                // HaveChild and IsHdfk are true only when the stored value's text is exactly "1".
                details.HaveChild = (reader.GetValue(8).ToString()=="1"?true:false);
                details.Ztds = reader.GetInt32(9);
                details.Shipps = reader.GetString(10);
                details.IsHdfk = (reader.GetValue(11).ToString()=="1"?true:false);

                reader.Close();
            }
            reader.Close();
            return details;
        }

        public int AddShippingArea(string name, string code,  int parentID, string description, bool haveChild,int ztds,string shipps,bool isHdfk)
        {
            // The parent's number fixes the band the new number must fall in. With pNo = 5 the
            // query looks at numbers from 5×MAX_VALUE to 6×MAX_VALUE − 1. When none exist yet,
            // ISNULL yields 5×MAX_VALUE, so the first child gets 5×MAX_VALUE + 1, and later
            // children get the band's maximum plus one.
            decimal pNo = GetShippingAreaNo(parentID);
            string strSql = "SELECT ISNULL(Max(ShippingAreaNo)," + (pNo * Utils.MAX_VALUE) + ") + 1 FROM ShippingArea Where ShippingAreaNo Between " + (pNo * Utils.MAX_VALUE) + " And " + ((pNo + 1) * Utils.MAX_VALUE - 1);
            string tmpStr = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null).ToString();
            decimal shippingAreaNo = decimal.Parse((tmpStr == "") ? "1" : tmpStr.ToString());

            // The ID and the Sort value are each the table-wide maximum plus one, or 1 on an empty
            // table. These reads sit outside the try, so their failures propagate instead of
            // returning -1.
            strSql = "Select IsNull(Max(ShippingAreaID),0) + 1 From ShippingArea";
            tmpStr = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null).ToString();
            int shippingAreaID = int.Parse((tmpStr == "") ? "1" : tmpStr.ToString());

             tmpStr  = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT ISNULL(Max(Sort),0) + 1 From ShippingArea", null).ToString();
             int areaSort = int.Parse(((tmpStr=="")?"1":tmpStr));
            try
            {
                // Text values have single quotes doubled for the SQL literal. Least is seeded from
                // the LeastMoney of ShippingFreeDB entry 1, and ParentNo stores the parent's
                // number, not its ID.
                strSql = "INSERT INTO ShippingArea (ShippingAreaID,ShippingAreaNo,Name,Code,ParentNo,Description,Sort,Least,HaveChild,Ztds,Shipps,IsHdfk) VALUES (" +
                        shippingAreaID + "," +
                        shippingAreaNo + ",'" +
                        name.Replace("'", "''") + "','" +
                        code.Replace("'", "''") + "'," +
                        pNo + ",'" +
                        description.Replace("'", "''") + "'," +
                        areaSort + "," +
                        new ShippingFreeDB().GetShippingFreeDetails(1).LeastMoney + "," +
                        ((haveChild) ? 1 : 0) + "," +
                        ztds + ",'" +
                        shipps.Replace("'", "''") +"'," +
                        ((isHdfk)? 1 : 0) +")";
                MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
                //更新父级区域属性
                if (pNo != 1)
                {
                    // A real parent, not the root number 1, is marked as having children once the
                    // insert has succeeded.
                    MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, "update ShippingArea set HaveChild = 1 where ShippingAreaNo = " + pNo);
                }
                return shippingAreaID;
            }
            catch
            {
                // Any failure while building or running the insert or the parent update returns -1
                // instead of an ID.
                return -1;
            }
        }

        public int UpdateShippingArea(int shippingAreaID, string name, string code, int parentID, string description, string shipps,bool isHdfk)
        {
            // Both numbers are read before any write. cNo is the area's own number, which this
            // method never changes, so it still encodes the parent the area was numbered under.
            decimal pNo = GetShippingAreaNo(parentID);
            decimal cNo = GetShippingAreaNo(shippingAreaID);
            // The first statement rewrites the area's own fields and its ParentNo; its
            // affected-row count is the method's return value.
            string strSql = "UPDATE ShippingArea SET [Name] = '" + name.Replace("'", "''") + "',Code = '" + code.Replace("'", "''") + "',ParentNo = " + pNo + ",Description = '" + description.Replace("'", "''")
                + "',Shipps = '" + shipps.Replace("'", "''") +"',IsHdfk = " +(isHdfk?1:0) +" WHERE ShippingAreaID = " + shippingAreaID;
            // The second statement copies Shipps and IsHdfk to the area and to every row whose
            // number's text starts with the area's number, so that subtree shares the new shipping
            // and cash-on-delivery settings.
            string strSql2 = "UPDATE ShippingArea SET Shipps = '" + shipps.Replace("'", "''") + "',IsHdfk = " + (isHdfk ? 1 : 0) + " WHERE ShippingAreaNo Like (Cast(" + Utils.dbo + "f_GetShippingAreaNo(" + shippingAreaID + ") As nvarchar(30)) + '%')";
            int rValue = 0;
            rValue = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
            MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql2, null);
            //更新父级区域属性
            if (pNo != 1)
            {
                MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, "update ShippingArea set HaveChild = 1 where ShippingAreaNo = " + pNo);
            }
            // Dividing the unchanged number by MAX_VALUE and flooring recovers the parent the area
            // was created under; for cNo = 5×MAX_VALUE + 3 this gives 5. If that parent differs
            // from the new one and is not the root, its HaveChild flag is recomputed from the rows
            // still naming it as ParentNo, so a former parent left with no children drops to 0.
            decimal _newParentNo = Math.Floor(cNo / Utils.MAX_VALUE);
            if (_newParentNo != pNo && _newParentNo != 1)
            {
                int _count = Convert.ToInt32(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "select count(*) from ShippingArea where ParentNo = " + _newParentNo));
                MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, "Update ShippingArea Set HaveChild = " + ((_count > 0) ? "1" : "0") + " Where ShippingAreaNo = " + _newParentNo);
            }
            return rValue;
        }
        /// <summary>
        /// 修改区域最低免运费
        /// </summary>
        /// <param name="shippingAreaID"></param>
        /// <param name="least"></param>
        /// <returns></returns>
        public int UpdateShippingAreaLeast(int shippingAreaID, decimal least)
        {
            string strSql = "UPDATE ShippingArea SET Least = " + least + " WHERE ShippingAreaID = " + shippingAreaID;
            int rValue = 0;
            rValue = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
            return rValue;
        }
        /// <summary>
        /// 从所有区域支持的配送方式中移除指定的配送方式
        /// </summary>
        /// <param name="shippingID"></param>
        /// <returns></returns>
        public int UpdateShippingAreaShipps(int shippingID)
        {
            // There is no WHERE clause, so every area's Shipps value is rewritten. Inside the
            // f_addsign form of each value, the f_addsign form of the shipping ID is replaced by
            // ',', and f_l_removesign and f_r_removesign then run over the result. The return
            // value counts all updated rows.
            string strSql = "Update ShippingArea Set Shipps = " + Utils.dbo + "f_r_removesign(" + Utils.dbo + "f_l_removesign(Replace(" + Utils.dbo + "f_addsign(Shipps)," + Utils.dbo + "f_addsign(" + shippingID + "),',')))";
            int rValue = 0;
            rValue = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
            return rValue;
        }

        public decimal GetShippingAreaLeast(int shippingAreaID)
        {
            string strSql = "SELECT Least FROM ShippingArea WHERE ShippingAreaID = " + shippingAreaID;
            decimal rValue = 0;
            // A missing area yields a null scalar, and the ToString call then throws rather than
            // returning 0.
            rValue = decimal.Parse(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql).ToString());
            return rValue;
        }

        public decimal GetShippingAreaLeast(string address)
        {
            string strSql = "SELECT Least FROM ShippingArea WHERE Name = @Name";
            // A null address is sent as an empty string. When no area has that exact name, the
            // result stays 0.
            SqlParameter[] prams = { new SqlParameter("@Name", (object)address ?? "") };
            decimal rValue = 0;
            object obj = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql, prams);
            if (obj != null)
                rValue = decimal.Parse(obj.ToString());
            return rValue;
        }

        public int DeleteShippingArea(int shippingAreaID)
        {
            int _value = 0;
            // The details must be read before the delete, because ParentNo is needed afterwards to
            // correct the parent's HaveChild flag.
            ShippingAreaDetails areaDetails = GetShippingAreaDetails(shippingAreaID);
            int areaID = shippingAreaID;
            decimal areaNo = areaDetails.ParentNo;
            // Deletes every row whose number, taken from f_GetShippingAreaNo on its own ID, starts
            // as text with this area's number. That includes the area itself, and the return value
            // is the deleted-row count.
            _value = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, "DELETE FROM ShippingArea WHERE " + Utils.dbo + "f_GetShippingAreaNo(ShippingAreaID) Like (Cast(" + Utils.dbo + "f_GetShippingAreaNo(" + areaID + ") As nvarchar(30)) + '%')");
            // For a real parent, HaveChild is set from how many rows still name it as ParentNo;
            // zero remaining children gives 0.
            if (areaNo != 1)
            {
                int _count = Convert.ToInt32(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "select count(*) from ShippingArea where ParentNo = " + areaNo));
                MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, "Update ShippingArea Set HaveChild = " + ((_count > 0) ? "1" : "0") + " Where ShippingAreaNo = " + areaNo);
            }
            return _value;

        }

        public SqlDataReader GetSubAreas(int parentID)
        {
            // Children are matched on ParentNo equal to the parent's number, not its ID, and
            // listed in Sort order.
            string strSql = "SELECT * FROM ShippingArea WHERE ParentNo = " + Utils.dbo + "f_GetShippingAreaNo(" + parentID + ") ORDER BY Sort";
            return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
        }
        /// <summary>
        /// 取得下级区域(带货到付款信息的)
        /// </summary>
        /// <param name="parentID"></param>
        /// <returns></returns>
        public SqlDataReader GetSubAreasWithHdfk(int parentID)
        {
            // Adds an hdfk column that holds a correlated count of ShippPay rows, computed for
            // each returned area.
            string strSql = "SELECT *,(select count(*) from ShippPay where ShippPay.ShippAreaID = ShippingAreaID) as hdfk FROM ShippingArea WHERE ParentNo = " + Utils.dbo + "f_GetShippingAreaNo(" + parentID + ") ORDER BY Sort";
            return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
        }

        public int GetHdfkCount(int areaID)
        {
            // count(*) comes back boxed as an int, which the direct cast unboxes.
            return (int)MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "select count(*) from ShippPay where ShippPay.ShippAreaID = " + areaID);
        }

        public SqlDataReader GetSubAreasForPrice(int parentID)
        {
            string strSql = "SELECT ShippingAreaID,Name,ParentNo,Description,Sort FROM ShippingArea WHERE ParentNo = " + Utils.dbo + "f_GetShippingAreaNo(" + parentID + ") ORDER BY Sort";
            return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
        }

        public SqlDataReader GetTopShippingAreas()
        {
            // Top-level areas are those whose ParentNo is the root number 1.
            string strSql = "SELECT * FROM ShippingArea WHERE ParentNo = 1 ORDER BY Sort";
            return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
        }

        /// <summary>
        /// 根据地区名取得地区ID,区域，县
        /// </summary>
        /// <param name="areaName">地区名</param>
        /// <returns>地区ID</returns>
        public string GetAreaIDByName(string areaName)
        {
            // The text "0" is returned when neither query finds the name.
            string areaId = "0";
            //精确查询
            string sql = "SELECT ShippingAreaID FROM ShippingArea WHERE [Name] = @Name";
            object areaIDObj = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, sql, new SqlParameter[] { new SqlParameter("@Name", (object)areaName ?? "") });
            if (areaIDObj != null)
            {
                areaId = areaIDObj.ToString();
            }
            else
            {
                //模糊查询
                sql = "SELECT ShippingAreaID FROM ShippingArea WHERE [Name] LIKE '%' + @Name + '%'";
                // Falls back to a substring match when no exact name exists. ExecuteScalar keeps
                // only the first column of the first row, and with no ORDER BY, which of several
                // matches wins is not fixed.
                object obj = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, sql, new SqlParameter[] { new SqlParameter("@Name", (object)areaName ?? "") });
                if (obj != null)
                {
                    areaId = obj.ToString();
                }
            }
            return areaId;
        }

        public int GetAreaIDByName(string areaName, int parentID)
        {
            int areaId = 0;
            //精确查询
            string sql = "SELECT ShippingAreaID FROM ShippingArea WHERE [Name] = @Name AND ParentNo = " + Utils.dbo + "f_GetShippingAreaNo(" + parentID + ")";
            Object areaIDObj = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, sql, new SqlParameter[] { new SqlParameter("@Name", (object)areaName ?? "") });
            if (areaIDObj != null)
            {
                // The cast unboxes ShippingAreaID directly, so it relies on that column being an
                // int.
                areaId = (int)areaIDObj;
            }
            else
            {
                //模糊查询
                sql = "SELECT ShippingAreaID FROM ShippingArea WHERE [Name] LIKE '%' + @Name + '%'";
                Object obj = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, sql, new SqlParameter[] { new SqlParameter("@Name", (object)areaName ?? "") });
                if (obj != null)
                {
                    areaId = (int)obj;
                }
            }
            return areaId;
        }
        public static DataTable GetAllShippingAreas()
        {
            DataTable dtRegions = null;

            // Serves the cached table under the key dtRegions when present, otherwise loads all
            // areas ordered by sort. Both paths need a current HttpContext.
            if (HttpContext.Current.Cache["dtRegions"] == null)
            {
                string sql = "SELECT * FROM ShippingArea ORDER BY sort";
                dtRegions = MeltaRoDB.ExecuteDataTable(CommandType.Text, sql, null);
            }
            else
            {
                dtRegions = (DataTable)HttpContext.Current.Cache["dtRegions"];
            }
            return dtRegions;
        }

    }//end of class

}
