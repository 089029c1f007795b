/*
 * Maps rows of the SubCategory table, whose rows belong to a shop and point to a parent through
 * parentid, to SubCategoryDetail objects, and writes them back. Every read is filtered by the shop
 * ID sid and goes through inline SQL or a stored procedure on MeltaRoDB. The listing used by the
 * front end is kept in the ASP.NET cache under a per-shop key with a 15-minute sliding expiry. No
 * method in this class removes that entry, so after a write the cached listing matches the
 * database only once it expires. Inserts and deletes call stored procedures, while updates use
 * inline SQL.
 */
using System;
using System.Data;
using System.Web;
using System.Data.SqlClient;
using MeltaRo.Entity;
using MeltaRo.DBUtility;
using MeltaRo.Common;


namespace MeltaRo.Utility
{
    public class SubCategoryDB
    {

        #region Class

        /// <summary>
        /// 根据分栏编号自动获得详细信息
        /// </summary>
        /// <param name="cid">分栏编号</param>
        /// <param name="sid">店铺ID</param>
        /// <returns></returns>
        public static SubCategoryDetail GetSubCategoryDetail(string cid, int  sid) {
            // Both keys are needed: a category ID is looked up only inside the given shop.
            SqlParameter[] cmdParms =
 {
                MeltaRoDB.AddInParam("@cid",SqlDbType.VarChar, 20,cid),
                MeltaRoDB.AddInParam("@sid",SqlDbType.Int, 4,sid),
			 };

            // Column order matters because most values are read by position. Logo, CatAD, PageSize
            // and Sort are read by name through Utils helpers that take a fallback argument ("" or
            // 0).
            string sqlSelect = "select cid,cname,logo,parentid,depth,catad,childs,pdtnum,pagesize,sort,stype,status,sid,addtime from SubCategory where cid = @cid and sid=@sid";

            SqlDataReader rd = MeltaRoDB.ExecuteReader(CommandType.Text, sqlSelect, cmdParms);

            if (rd.Read())
            {
                SubCategoryDetail s = new SubCategoryDetail();

                // Cid comes from the argument rather than from column 0.
                s.Cid = cid;
                s.CName = rd.GetString(1);
                s.Logo = Utils.GetDbStringValue(rd["Logo"], "");
                s.ParentID = rd.GetString(3);
                s.Depth = rd.GetInt32(4);
                s.CatAD = Utils.GetDbStringValue(rd["CatAD"], "");
                s.Childs = rd.GetInt32(6);
                s.PdtNum = rd.GetInt32(7);
                s.PageSize = Utils.GetDbIntValue(rd["PageSize"], 0);
                s.Sort = Utils.GetDbIntValue(rd["Sort"], 0);
                // Stype is true only when the column's text is exactly "1". Any other value,
                // including NULL (DBNull gives ""), gives false.
                s.Stype = rd.GetValue(10).ToString() == "1" ? true : false;
                s.Status = rd.GetInt32(11);
                s.Sid = rd.GetInt32(12);
                s.AddTime = rd.GetDateTime(13);
                // The reader is closed in each branch because both branches return. A missing
                // category gives null.
                rd.Close();
                return s;
            }
            else
            {
                rd.Close();
                return null;
            }
        }

        /// <summary>
        /// 获得店铺所有顶级分栏信息
        /// </summary>
        /// <param name="sid">店铺ID</param>
        /// <returns></returns>
        public static SubCategoryDetail[] GetTopSubCategorysBySid(int sid)
        {
            SqlParameter[] cmdParms =
 {
			     MeltaRoDB.AddInParam("@sid",SqlDbType.Int, 4,sid),
			 };

            // Top-level categories are those with parentid 0, ordered by sort ascending. Because
            // of Select *, the table's column order must match the positions used in the loop,
            // from 0 = cid to 13 = addtime.
            string sqlSelect = "select * from SubCategory where parentid=0 and sid=@sid order by sort asc";

            DataTable dt = MeltaRoDB.ExecuteDataTable(CommandType.Text, sqlSelect, cmdParms);
            int n = dt.Rows.Count;
            // The array is sized to the row count, so a shop with no top-level categories gets an
            // empty array, not null.
            SubCategoryDetail[] s = new SubCategoryDetail[n];

            for (int i = 0; i < n; i++)
            {
                SubCategoryDetail si = new SubCategoryDetail();
                si.Cid = dt.Rows[i][0].ToString();
                si.CName = dt.Rows[i][1].ToString();
                si.Logo = Utils.GetDbStringValue(dt.Rows[i][2], "");
                si.ParentID = dt.Rows[i][3].ToString();
                // Numeric and date values are converted through their text, so a NULL in Depth,
                // Childs, PdtNum, Status, Sid or AddTime makes Parse throw.
                si.Depth = int.Parse(dt.Rows[i][4].ToString());
                si.CatAD = Utils.GetDbStringValue(dt.Rows[i][5], "");
                si.Childs = int.Parse(dt.Rows[i][6].ToString());
                si.PdtNum = int.Parse(dt.Rows[i][7].ToString());
                si.PageSize = Utils.GetDbIntValue(dt.Rows[i][8], 0);
                si.Sort = Utils.GetDbIntValue(dt.Rows[i][9], 0);
                si.Stype = dt.Rows[i][10].ToString() == "1" ? true : false;
                si.Status = int.Parse(dt.Rows[i][11].ToString());
                si.Sid = int.Parse(dt.Rows[i][12].ToString());
                si.AddTime = System.DateTime.Parse(dt.Rows[i][13].ToString());
                s[i] = si;
            }

            return s;

        }

        /// <summary>
        /// 获取某个店铺的所有分栏(相关于前台调用，已缓存)
        /// </summary>
        /// <param name="sid"></param>
        /// <returns></returns>
        public static SubCategoryDetail[] GetAllSubCategorysBySid(int sid)
        {
            // There is one cache entry per shop; for example, sid 12 uses the key
            // "SubCategorys_12".
            string strCacheKey = "SubCategorys_" + sid.ToString();
            SubCategoryDetail[] SubCategorys; //缓存

            // Relies on HttpContext.Current, so this only works while an ASP.NET request is in
            // progress.
            if (HttpContext.Current.Cache[strCacheKey] != null)
            {
                // The cached array itself is returned, so all callers share the same
                // SubCategoryDetail objects. Changing one changes what later requests see.
                SubCategorys = (SubCategoryDetail[])HttpContext.Current.Cache[strCacheKey];
            }
            else //无缓存,新建缓存
            {
                SqlParameter[] cmdParms =
             {
			     MeltaRoDB.AddInParam("@sid",SqlDbType.Int, 4,sid),
			 };

                // Uses the same stored procedure as GetAllSubCategorysBySid2, and maps its columns
                // by the same positions as GetTopSubCategorysBySid.
                DataTable dt = MeltaRoDB.ExecuteDataTable(CommandType.StoredProcedure, "XpProc_SubCategory_Select", cmdParms);
                int n = dt.Rows.Count;
                SubCategorys = new SubCategoryDetail[n];

                for (int i = 0; i < n; i++)
                {
                    SubCategoryDetail s = new SubCategoryDetail();
                    s.Cid = dt.Rows[i][0].ToString();
                    s.CName = dt.Rows[i][1].ToString();
                    s.Logo = Utils.GetDbStringValue(dt.Rows[i][2], "");
                    s.ParentID = dt.Rows[i][3].ToString();
                    s.Depth = int.Parse(dt.Rows[i][4].ToString());
                    s.CatAD = Utils.GetDbStringValue(dt.Rows[i][5], "");
                    s.Childs = int.Parse(dt.Rows[i][6].ToString());
                    s.PdtNum = int.Parse(dt.Rows[i][7].ToString());
                    s.PageSize = Utils.GetDbIntValue(dt.Rows[i][8], 0);
                    s.Sort = Utils.GetDbIntValue(dt.Rows[i][9], 0);
                    s.Stype = dt.Rows[i][10].ToString() == "1" ? true : false;
                    s.Status = int.Parse(dt.Rows[i][11].ToString());
                    s.Sid = int.Parse(dt.Rows[i][12].ToString());
                    s.AddTime = System.DateTime.Parse(dt.Rows[i][13].ToString());
                    SubCategorys[i] = s;
                }

                // The 15-minute sliding expiry has no absolute limit, so each read of the entry
                // restarts the timer. Cache.Add leaves alone any entry another request stored
                // meanwhile; this call still returns the array it just built.
                HttpContext.Current.Cache.Add(strCacheKey, SubCategorys, null, System.Web.Caching.Cache.NoAbsoluteExpiration,
                new TimeSpan(0, 0, 15, 0), System.Web.Caching.CacheItemPriority.High, null);
            }
            return SubCategorys;
           
        }

        /// <summary>
        /// 添加SubCategory表数据
        /// </summary>
        /// <param name="subCategoryDetail">栏目名称,logo,父栏目,广告语,每页数量,排序,是否主栏,状态,店铺编号</param>
        /// <returns>大于0表示成功</returns>
        public static int AddSubCategory(SubCategoryDetail subCategoryDetail)
        {
            // No @cid is passed, so the new category's ID is not chosen here. Stype is sent as 1
            // or 0, and the method returns ExecuteNonQuery's result for the procedure.
            SqlParameter[] cmdParms =
 {
                MeltaRoDB.AddInParam("@cname",SqlDbType.VarChar, 50,subCategoryDetail.CName),
                MeltaRoDB.AddInParam("@logo",SqlDbType.VarChar, 200,subCategoryDetail.Logo),
                MeltaRoDB.AddInParam("@parentid",SqlDbType.VarChar, 20,subCategoryDetail.ParentID),
                MeltaRoDB.AddInParam("@catad", SqlDbType.VarChar, 200,subCategoryDetail.CatAD),
                MeltaRoDB.AddInParam("@pagesize", SqlDbType.Int, 1,subCategoryDetail.PageSize),
                MeltaRoDB.AddInParam("@sort", SqlDbType.Int, 1, subCategoryDetail.Sort),
                MeltaRoDB.AddInParam("@stype",SqlDbType.TinyInt, 0, subCategoryDetail.Stype ? 1 : 0),
                MeltaRoDB.AddInParam("@status",SqlDbType.Int, 0,subCategoryDetail.Status),
				MeltaRoDB.AddInParam("@sid",SqlDbType.Int, 0,subCategoryDetail.Sid),
			 };
          
            return MeltaRoDB.ExecuteNonQuery(CommandType.StoredProcedure, "XpProc_SubCategory_Insert", cmdParms);
        }

        /// <summary>
        /// 更新SubCategory表数据
        /// </summary>
        /// <param name="subCategoryDetail">分类编号,名称,状态,父分类编号</param>
        /// <returns>大于0表示成功</returns>
        public static int UpdateSubCategory(SubCategoryDetail subCategoryDetail)
        {
            // Here Stype is passed as the bool itself, unlike the 1 or 0 that AddSubCategory
            // sends.
            SqlParameter[] cmdParms =
 {
                MeltaRoDB.AddInParam("@cid",SqlDbType.VarChar, 20,subCategoryDetail.Cid),
                MeltaRoDB.AddInParam("@cname",SqlDbType.VarChar, 50,subCategoryDetail.CName),
                MeltaRoDB.AddInParam("@logo",SqlDbType.VarChar, 200,subCategoryDetail.Logo),
                MeltaRoDB.AddInParam("@parentid",SqlDbType.VarChar, 20,subCategoryDetail.ParentID),
                MeltaRoDB.AddInParam("@catad", SqlDbType.VarChar, 200,subCategoryDetail.CatAD),
                MeltaRoDB.AddInParam("@pagesize", SqlDbType.Int, 1,subCategoryDetail.PageSize),
                MeltaRoDB.AddInParam("@sort",SqlDbType.Int, 1, subCategoryDetail.Sort),
                MeltaRoDB.AddInParam("@stype",SqlDbType.TinyInt, 0, subCategoryDetail.Stype),
                MeltaRoDB.AddInParam("@status",SqlDbType.Int, 0,subCategoryDetail.Status),
				MeltaRoDB.AddInParam("@sid",SqlDbType.Int, 0,subCategoryDetail.Sid),
			 };

            // Only the row matching both cid and sid changes, and neither key is rewritten. The
            // result is the affected-row count, so 0 means that shop has no such category.
            string sqlUpdate = "update SubCategory set cname = @cname,logo = @logo,parentid = @parentid,catad = @catad,pagesize = @pagesize,sort = @sort,stype = @stype,status = @status where cid = @cid and sid=@sid";

            return MeltaRoDB.ExecuteNonQuery(CommandType.Text, sqlUpdate, cmdParms);
        }

        /// <summary>
        /// 删除单个分栏
        /// </summary>
        /// <param name="cid">分栏编号</param>
        /// <param name="sid">店铺ID</param>
        /// <returns></returns>
        public static int DeleteSubCategory(string cid, int sid)
        {
            SqlParameter[] cmdParms =
 {
                MeltaRoDB.AddInParam("@cid",SqlDbType.VarChar, 20,cid),
                MeltaRoDB.AddInParam("@sid",SqlDbType.Int, 4,sid),
			 };

            // Returns ExecuteNonQuery's result for the procedure.
            return MeltaRoDB.ExecuteNonQuery(CommandType.StoredProcedure, "XpProc_SubCategory_Delete", cmdParms);
        }

        /// <summary>
        /// 获取分栏完整的栏目路径
        /// </summary>
        /// <param name="cid">末级分栏编号</param>
        /// <param name="sid">店铺编号</param>
        /// <returns></returns>
        public static string GetSubCategoryPath(string cid, int sid)
        {
            // The third parameter is an output of up to 300 characters that the procedure fills.
            // It is read back by index 2 after the call, so the array's order must not change.
            SqlParameter[] cmdParms =
 {
                MeltaRoDB.AddInParam("@cid",SqlDbType.VarChar, 20, cid),
           	 MeltaRoDB.AddInParam("@sid", SqlDbType.Int, 4, sid),
                MeltaRoDB.AddOutParam("@result",SqlDbType.NVarChar,300),

			 };

            MeltaRoDB.ExecuteNonQuery(CommandType.StoredProcedure, "XpProc_GetSubCategory_Path", cmdParms);

            // If the procedure leaves the output NULL, DBNull's ToString gives an empty string.
            return cmdParms[2].Value.ToString();
        }

        /// <summary>
        /// 获取某个店铺的所有分栏(后台调用)
        /// </summary>
        /// <param name="sid">店铺Id</param>
        /// <returns></returns>
        public static DataTable GetAllSubCategorysBySid2(int sid)
        {

            SqlParameter[] cmdParms =
 {
			     MeltaRoDB.AddInParam("@sid",SqlDbType.Int, 4,sid),
			 };

            // Not cached: each call queries the database and returns the raw table, unlike
            // GetAllSubCategorysBySid.
            DataTable dt = MeltaRoDB.ExecuteDataTable(CommandType.StoredProcedure, "XpProc_SubCategory_Select", cmdParms);
            return dt;
        }


        #endregion
    }
}
