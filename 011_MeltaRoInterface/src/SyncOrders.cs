/*
 * Sends web shop orders, order lines and members into the ERP database through stored procedures,
 * and pulls stock levels and order status from the ERP back into the shop database. Each of the
 * three insert methods opens its own connection to Utils.connectionErp, binds typed parameters by
 * position, runs one procedure with ExecuteScalar and returns that scalar as a string. The two
 * pull methods read a list from the ERP with ExecuteDataTable, then write row by row to
 * MeltaRoDB.ConnectionString with plain SQL. The methods share no state, so any of them can be
 * called alone and in any order.
 */
using System;
using System.Data;
using MeltaRo.Common;
using System.Data.SqlClient;
using MeltaRo.Logger;
using System.Web;
using MeltaRo.DBUtility;

namespace MeltaRo.Interface
{
    /// <summary>
    /// 订单同步
    /// </summary>
    public class SyncOrders
    {

        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public SyncOrders()
        {
        }

        #endregion

        #region 方法

        #region 订单等相关数据的同步
        /// <summary>
        /// ERP订单同步
        /// </summary>
        /// <param name="as_sheet_source">5：网购3：会员4：批发</param>
        /// <param name="As_branchno">订单提交门店</param>
        /// <param name="As_vipid">会员编号</param>
        /// <param name="As_man">购货人</param>
        /// <param name="As_phone">电话</param>
        /// <param name="as_add">地址</param>
        /// <param name="Adt_valid_date">订货日期</param>
        /// <param name="Adt_Sh_date">送货日期</param>
        /// <param name="As_Operid">收银员</param>
        /// <param name="As_payway">商城付款方式</param>
        /// <param name="Ad_djamt">商品总值</param>
        /// <param name="ad_feeamt">运费</param>
        /// <param name="As_memo">备注</param>
        /// <returns></returns>
        public string syncOrders(string as_sheet_source, string As_branchno, string As_vipid, string As_man, string As_phone, string as_add, DateTime Adt_valid_date, string Adt_Sh_date, string As_Operid, string As_payway, decimal Ad_djamt, decimal ad_feeamt, decimal Ad_sheetamt, string As_memo, string WebNo)
        {
            // The connection is opened here and closed only after ExecuteScalar has returned, so
            // the procedure runs on this connection alone.
            SqlConnection con = new SqlConnection(Utils.connectionErp);
            con.Open();
            // Parameters are bound by array index 0 to 14. Adding one without enlarging the array
            // throws IndexOutOfRangeException.
            SqlParameter[] myParams = new SqlParameter[15];

            myParams[0] = new SqlParameter("@as_sheet_source", SqlDbType.NVarChar, 1);
            myParams[0].Value = as_sheet_source;

            // Each NVarChar size caps what is sent. SqlClient truncates a longer input string to
            // that many characters rather than failing.
            myParams[1] = new SqlParameter("@As_branchno", SqlDbType.NVarChar, 16);
            myParams[1].Value = As_branchno;

            myParams[2] = new SqlParameter("@As_vipid", SqlDbType.NVarChar, 20);
            myParams[2].Value = As_vipid;

            myParams[3] = new SqlParameter("@As_man", SqlDbType.NVarChar, 20);
            myParams[3].Value = As_man;

            myParams[4] = new SqlParameter("@As_phone", SqlDbType.NVarChar, 20);
            myParams[4].Value = As_phone;

            myParams[5] = new SqlParameter("@as_add", SqlDbType.NVarChar, 100);
            myParams[5].Value = as_add;

            // The order date is sent as a real DateTime, but the delivery date below is sent as
            // text of up to 20 characters, so its format is whatever the caller passes.
            myParams[6] = new SqlParameter("@Adt_valid_date", SqlDbType.DateTime);
            myParams[6].Value = Adt_valid_date;

            myParams[7] = new SqlParameter("@Adt_Sh_date", SqlDbType.NVarChar, 20);
            myParams[7].Value = Adt_Sh_date;

            myParams[8] = new SqlParameter("@As_Operid", SqlDbType.NVarChar, 16);
            myParams[8].Value = As_Operid;

            myParams[9] = new SqlParameter("@As_payway", SqlDbType.NVarChar, 3);
            myParams[9].Value = As_payway;

            // These Decimal parameters get no precision or scale, so SqlClient takes both from the
            // value supplied.
            myParams[10] = new SqlParameter("@Ad_djamt", SqlDbType.Decimal);
            myParams[10].Value = Ad_djamt;

            myParams[11] = new SqlParameter("@ad_feeamt", SqlDbType.Decimal);
            myParams[11].Value = ad_feeamt;

            myParams[12] = new SqlParameter("@Ad_sheetamt", SqlDbType.Decimal);
            myParams[12].Value = Ad_sheetamt;

            myParams[13] = new SqlParameter("@As_memo", SqlDbType.NVarChar, 100);
            myParams[13].Value = As_memo;

            myParams[14] = new SqlParameter("@WebNo", SqlDbType.NVarChar, 32);
            myParams[14].Value = WebNo;


            // The first column of the first row the procedure yields becomes the order number that
            // is returned. It is turned into text before the connection is closed.
            string sheetno = MeltaRoDB.ExecuteScalar(con, CommandType.StoredProcedure, "pr_insert_wd_sheet_master", myParams).ToString();
            con.Close();
            return sheetno;
        }

        /// <summary>
        /// ERP订单明细同步
        /// </summary>
        /// <param name="As_sheetno">订单编号</param>
        /// <param name="As_itemno">商品编号</param>
        /// <param name="An_saleqty">销售数量</param>
        /// <param name="Ad_price">销售单价</param>
        /// <param name="As_memo">备注</param>
        /// <returns></returns>
        public string syncOrderDetails(string As_sheetno, string As_itemno, decimal An_saleqty, decimal Ad_price, string As_memo)
        {
            SqlConnection con = new SqlConnection(Utils.connectionErp);
            con.Open();
            // Five parameters, indexed 0 to 4, and the array size must match.
            SqlParameter[] myParams = new SqlParameter[5];

            myParams[0] = new SqlParameter("@As_sheetno", SqlDbType.NVarChar, 25);
            myParams[0].Value = As_sheetno;

            myParams[1] = new SqlParameter("@As_itemno", SqlDbType.NVarChar, 20);
            myParams[1].Value = As_itemno;

            // For a Decimal the third argument is only a Size. It does not set precision or scale,
            // so quantity and price keep the scale of the values passed.
            myParams[2] = new SqlParameter("@An_saleqty", SqlDbType.Decimal, 20);
            myParams[2].Value = An_saleqty;

            myParams[3] = new SqlParameter("@Ad_price", SqlDbType.Decimal, 20);
            myParams[3].Value = Ad_price;

            // The memo allows 155 characters here, against 100 on the order header.
            myParams[4] = new SqlParameter("@As_memo", SqlDbType.NVarChar, 155);
            myParams[4].Value = As_memo;

            // The scalar from pr_insert_wd_sheet_detail is returned as text, whatever the
            // procedure chooses to yield.
            string sheetNo = MeltaRoDB.ExecuteScalar(con, CommandType.StoredProcedure, "pr_insert_wd_sheet_detail", myParams).ToString();
            con.Close();
            return sheetNo;
        }

        /// <summary>
        /// 会员同步
        /// </summary>
        /// <param name="card_id">会员编号</param>
        /// <param name="card_type">会员类型编号</param>
        /// <param name="vip_name">姓名</param>
        /// <param name="parent_card">推荐人</param>
        /// <param name="vip_mobilephone">手机号码</param>
        /// <param name="vip_sex">性别</param>
        /// <param name="vip_add">地址</param>
        /// <param name="vip_tel">座机号码</param>
        /// <param name="vip_email">电子邮箱</param>
        /// <param name="vip_sfz">身份证号</param>
        /// <param name="vip_start_date">注册日期</param>
        /// <param name="vip_end_date">过期时间</param>
        /// <param name="birthday">生日</param>
        /// <returns></returns>
        public string syncMember(string card_id, string card_type, string vip_name, string parent_card, string vip_mobilephone, string vip_sex, string vip_add, string vip_tel, string vip_email, string vip_sfz, DateTime vip_start_date, DateTime vip_end_date, DateTime birthday)
        {
            SqlConnection con = new SqlConnection(Utils.connectionErp);
            con.Open();
            SqlParameter[] myParams = new SqlParameter[13];

            myParams[0] = new SqlParameter("@card_id", SqlDbType.NVarChar, 20);
            myParams[0].Value = card_id;

            myParams[1] = new SqlParameter("@card_type", SqlDbType.NVarChar, 2);
            myParams[1].Value = card_type;

            // The name is capped at 8 characters, so a longer name is cut when sent.
            myParams[2] = new SqlParameter("@vip_name", SqlDbType.NVarChar, 8);
            myParams[2].Value = vip_name;

            myParams[3] = new SqlParameter("@parent_card", SqlDbType.NVarChar, 20);
            myParams[3].Value = parent_card;

            myParams[4] = new SqlParameter("@vip_mobilephone", SqlDbType.NVarChar, 20);
            myParams[4].Value = vip_mobilephone;

            myParams[5] = new SqlParameter("@vip_sex", SqlDbType.NVarChar, 2);
            myParams[5].Value = vip_sex;

            myParams[6] = new SqlParameter("@vip_add", SqlDbType.NVarChar, 40);
            myParams[6].Value = vip_add;

            myParams[7] = new SqlParameter("@vip_tel", SqlDbType.NVarChar, 16);
            myParams[7].Value = vip_tel;

            myParams[8] = new SqlParameter("@vip_email", SqlDbType.NVarChar, 30);
            myParams[8].Value = vip_email;

            myParams[9] = new SqlParameter("@vip_sfz", SqlDbType.NVarChar, 20);
            myParams[9].Value = vip_sfz;

            // All three dates are non-nullable DateTime. Passing default(DateTime), year 1, is
            // below the SQL DateTime minimum of 1753, and SqlClient throws instead of sending it.
            myParams[10] = new SqlParameter("@vip_start_date", SqlDbType.DateTime);
            myParams[10].Value = vip_start_date;

            myParams[11] = new SqlParameter("@vip_end_date", SqlDbType.DateTime);
            myParams[11].Value = vip_end_date;

            myParams[12] = new SqlParameter("@birthday", SqlDbType.DateTime);
            myParams[12].Value = birthday;

            // The member card id comes back as the procedure's scalar, converted to text.
            string vip_card_id = MeltaRoDB.ExecuteScalar(con, CommandType.StoredProcedure, "pr_vip_webtopos", myParams).ToString();
            con.Close();
            return vip_card_id;
        }

        /// <summary>
        /// 商品库存同步
        /// </summary>
        /// <returns></returns>
        public string syncProductStorage()
        {
            // Fetches the whole ERP stock list with no parameters.
            DataTable dt = MeltaRoDB.ExecuteDataTable(Utils.connectionErp, CommandType.StoredProcedure, "pr_get_stock_info", null);
            if (dt.Rows.Count > 0)
            {
                // When the list is non-empty, the same procedure runs a second time as a non-query
                // and its result is discarded. This happens before any item is looked up.
                MeltaRoDB.ExecuteNonQuery(Utils.connectionErp, CommandType.StoredProcedure, "pr_get_stock_info", null);


            }
            // An empty list skips the loop and goes straight to "OK".
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                SqlParameter[] myParams = new SqlParameter[1];
                myParams[0] = new SqlParameter("@item_no", SqlDbType.NVarChar, 20);
                // Column 1 of each stock row is the item number. Columns are read by position, so
                // reordering the procedure's output changes what is looked up.
                myParams[0].Value = dt.Rows[i][1].ToString();
                // One extra round trip per stock row, using the item-level procedure.
                DataTable dts = MeltaRoDB.ExecuteDataTable(Utils.connectionErp, CommandType.StoredProcedure, "pr_get_stock_item_info", myParams);
                if (dts.Rows.Count > 0)
                {
                    // Runs once for each item found, with no parameters, before that item's stock
                    // is written.
                    MeltaRoDB.ExecuteNonQuery(Utils.connectionErp, CommandType.StoredProcedure, "pr_update_stock_flag", null);
                    // Only the first detail row is used. Column 2 must be integer text: "12" gives
                    // 12, while "12.0" or an empty value throws FormatException. That ends the
                    // loop, and updates already made stay in place.
                    int stock = int.Parse(dts.Rows[0][2].ToString());
                    SqlParameter[] updateParams = new SqlParameter[]{
                            MeltaRoDB.AddInParam("@Storage",SqlDbType.Int,4,stock),
                            MeltaRoDB.AddInParam("@ProductNo",SqlDbType.NVarChar,50,dts.Rows[0][1].ToString())
                       };
                    // Writes to the shop database, not the ERP, matching on column 1 of the detail
                    // row. If no product has that number, zero rows change and no error is raised.
                    MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, "Update Product Set Storage = @Storage Where ProductNo = @ProductNo", updateParams);
                }
            }
            // "OK" is returned however many products were updated.
            return "OK";
        }

        /// <summary>
        /// 订单状态同步
        /// </summary>
        public string syncOrderStatus()
        {
            // Column 0 of each row is read as the order number and column 1 as the ERP status.
            DataTable dt = MeltaRoDB.ExecuteDataTable(Utils.connectionErp, CommandType.StoredProcedure, "pr_get_wd_status_list", null);
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // Exact string comparison, so values such as "01" or " 1" are skipped.
                if (dt.Rows[i][1].ToString() == "1")
                {                 
                    SqlParameter[] updateParams = new SqlParameter[]{
                            MeltaRoDB.AddInParam("@OrderNo",SqlDbType.NVarChar,50,dt.Rows[i][0].ToString())
                       };
                    // Sets status 6 in the shop database. Repeating the sync writes the same value
                    // again, so rerunning it changes nothing further.
                    MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, "Update Orders Set Status = 6 Where OrderNo = @OrderNo", updateParams);
                }
            }
            // Returned once every row has been checked, even if none matched.
            return "OK";
        }

        #endregion

        #endregion
    }
}
