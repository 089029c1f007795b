using System;
using System.Data;
using System.Data.SqlClient;
using MeltaRo.DBUtility;

namespace MeltaRo.Utility
{
	/// <summary>
	/// 产品维护类：GetTopList，来自旧版数据层（002_MeltaRo/src/Utility/ProductDB.cs），首页商品模块调用
	/// </summary>
	public partial class ProductDB
	{
        /// <summary>
        /// 获取商品
        /// </summary>
        /// <param name="cIDs">分类ID数组</param>
        /// <param name="type">得到商品的类型：推荐、热卖等</param>
        /// <param name="topNum">查询出的商品数量</param>
        /// <returns></returns>
        public SqlDataReader GetTopList(string cIDs, string type, int topNum)
        {
            string orderSql = "";
            string strSql = "SELECT TOP " + topNum + " * FROM Product Where Status > -1 and IsForSale = 1";

            ConfigDB cDB = new ConfigDB();
            ConfigDetails cInfo = cDB.GetSystemConfig();
            if (cInfo.StorageAlert == 3)//停售
                strSql += " and Storage > 0";

            if (cIDs.Trim() == "0")
                strSql += "";
            else
                strSql += " and ProductID in (SELECT Distinct(ProductID) FROM CatProduct WHERE CategoryID in (" + ToIdList(cIDs) + ")) ";
            switch (type.Trim())
            {
                case "Commend":
                    strSql += " and IsCommend = 1 Order By Sort desc";
                    break;
                case "Hot":
                    strSql += " and IsHot = 1 Order By Sort desc";
                    break;
                case "SpecialOffer":
                    strSql += " and IsSpecialOffer = 1  Order By Sort desc";
                    break;
                case "New":
                    orderSql = " Order By ProductID DESC";
                    break;
                case "Hits":
                    orderSql = " Order By Hits DESC";
                    break;
            }
            strSql += orderSql;
            SqlDataReader reader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
            return reader;
        }
	}
}
