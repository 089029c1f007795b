/*
 * Provides admin-account data access: login, add, update, delete, password change and lookups,
 * partly through stored procedures and partly through SQL text run by MeltaRoDB. The static
 * procedure methods build parameter arrays with AddOutParam and AddInParam, then read results back
 * from the output parameters by array index after the call, so the order of each array is part of
 * its logic. AdminLogin and GetAdminDetails also receive a table of permission rows, which
 * InitPowers folds into a Powers object of boolean flags attached to the returned AdminDetails.
 * The write procedures report failure through the errorFlag and errorMsg ref parameters, while the
 * three instance write methods turn any exception into a return of -1.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using MeltaRo.Common;
using MeltaRo.DBUtility;
using MeltaRo.Entity;

namespace MeltaRo.Utility
{
    public partial class AdminDB
	{
        /// <summary>
        /// 管理员登录
        /// </summary>
        /// <param name="name">用户名</param>
        /// <param name="password">密码</param>
        /// <returns>管理员ID</returns>
        public static AdminDetails AdminLogin(string name, string password)
        {
            // The caller's IP and the ASP.NET session ID go to the login procedure along with the
            // credentials, so this method needs a current HTTP request with session state
            // available.
            string ip = Utils.GetIP();
            string sessionID = System.Web.HttpContext.Current.Session.SessionID;
            // Output parameters occupy indexes 0 to 5 and are read back by index below; moving an
            // input ahead of them or reordering them shifts every one of those reads.
            SqlParameter[] parms = new SqlParameter[]{
                MeltaRoDB.AddOutParam("@adminID", SqlDbType.Int, 4),
                MeltaRoDB.AddOutParam("@adminname", SqlDbType.VarChar, 20),
                MeltaRoDB.AddOutParam("@realname", SqlDbType.VarChar, 20),
                MeltaRoDB.AddOutParam("@roleid", SqlDbType.Int, 4),
                MeltaRoDB.AddOutParam("@flag", SqlDbType.Int, 4),
                MeltaRoDB.AddOutParam("@status", SqlDbType.Int, 4),
                MeltaRoDB.AddInParam("@name", SqlDbType.VarChar, 20, name),
                MeltaRoDB.AddInParam("@password", SqlDbType.VarChar, 20, password),
                MeltaRoDB.AddInParam("@ip", SqlDbType.NVarChar,50,ip),
                MeltaRoDB.AddInParam("@sessionID",SqlDbType.NVarChar,50,sessionID)
            };

            // The returned table is what InitPowers reads as permission rows, while the identity
            // fields arrive through the output parameters, whose values are read only after this
            // call returns.
            DataTable dt = MeltaRoDB.ExecuteDataTable( CommandType.StoredProcedure, "XpProc_Admin_Login", parms);

            AdminDetails admin = new AdminDetails();
            // The second argument to each Utils.Parse call is that field's fallback: AdminID, Flag
            // and Status fall back to -1, RoleID to 0 and the names to empty, so an AdminID of -1
            // means the procedure supplied no ID.
            admin.AdminID = Utils.Parse<int>(parms[0].Value, -1);
            admin.AdminName = Utils.Parse<string>(parms[1].Value, "");
            admin.RealName = Utils.Parse<string>(parms[2].Value, "");
            admin.RoleID = Utils.Parse<int>(parms[3].Value, 0);
            admin.Flag = Utils.Parse<int>(parms[4].Value, -1);
            admin.Status = Utils.Parse<int>(parms[5].Value, -1);

            // Permissions come only from the returned rows; with no rows the admin still gets a
            // Powers object with just Default set.
            admin.Powers = InitPowers(dt);
            
            return admin;
        }

        /// <summary>
        /// 添加管理员
        /// </summary>
        /// <param name="admin">管理员实体</param>
        /// <param name="errorFlag">错误号(返回值)</param>
        /// <param name="errorMsg">错误信息(返回值)</param>
        public static void AddAdmin(AdminDetails admin, ref int errorFlag, ref string errorMsg)
        {
            // Indexes 0 and 1 are the error outputs read after the call; the name and password
            // inputs here are 50 characters wide, against 20 for @name and @password in
            // AdminLogin.
            SqlParameter[] parms = new SqlParameter[]{
                MeltaRoDB.AddOutParam("@errorFlag",SqlDbType.Int,4),
				MeltaRoDB.AddOutParam("@errorMsg",SqlDbType.VarChar,200),
				MeltaRoDB.AddInParam("@adminname",SqlDbType.VarChar,50, admin.AdminName),
				MeltaRoDB.AddInParam("@password",SqlDbType.VarChar,50, admin.Password),
				MeltaRoDB.AddInParam("@flag",SqlDbType.Int,4,admin.Flag),
				MeltaRoDB.AddInParam("@realname",SqlDbType.VarChar,50,admin.RealName),
                MeltaRoDB.AddInParam("@roleid",SqlDbType.Int,4,admin.RoleID),
				MeltaRoDB.AddInParam("@status",SqlDbType.Int,4,admin.Status)
			};
            MeltaRoDB.ExecuteNonQuery(CommandType.StoredProcedure, "XpProc_Admin_Add", parms);
            // The flag falls back to 1 rather than 0, so a flag the procedure leaves unset never
            // reads as 0.
            errorFlag = Utils.Parse<int>(parms[0].Value, 1);
            errorMsg = Utils.Parse<string>(parms[1].Value, "");
        }
        /// <summary>
        /// 修改管理员
        /// </summary>
        /// <param name="admin">管理员实体</param>
        /// <param name="errorFlag">错误号(返回值)</param>
        /// <param name="errorMsg">错误信息(返回值)</param>
        public static void UpdateAdmin(AdminDetails admin, ref int errorFlag, ref string errorMsg)
        {
            // Same layout as AddAdmin, with @adminid choosing the row; admin.Flag is not passed to
            // this procedure.
            SqlParameter[] parms = new SqlParameter[]{
                MeltaRoDB.AddOutParam("@errorFlag",SqlDbType.Int,4),
				MeltaRoDB.AddOutParam("@errorMsg",SqlDbType.VarChar,200),
				MeltaRoDB.AddInParam("@adminid",SqlDbType.Int,4,admin.AdminID),
				MeltaRoDB.AddInParam("@adminname",SqlDbType.VarChar,50,admin.AdminName),
				MeltaRoDB.AddInParam("@password",SqlDbType.VarChar,50,admin.Password),
				MeltaRoDB.AddInParam("@realname",SqlDbType.VarChar,50,admin.RealName),
				MeltaRoDB.AddInParam("@roleid",SqlDbType.Int,4,admin.RoleID),
				MeltaRoDB.AddInParam("@status",SqlDbType.Int,4, admin.Status)
			};
            MeltaRoDB.ExecuteNonQuery(CommandType.StoredProcedure, "XpProc_Admin_Update", parms);
            // Error outputs are read as in AddAdmin, with 1 as the fallback flag.
            errorFlag = Utils.Parse<int>(parms[0].Value, 1);
            errorMsg =Utils.Parse<string>(parms[1].Value, "");
        }

        /// <summary>
        /// 删除管理员
        /// </summary>
        /// <param name="adminID">管理员ID</param>
        /// <param name="errorFlag">错误号(返回值)</param>
        /// <param name="errorMsg">错误信息(返回值)</param>
        public static void DeleteAdmin(int adminID, ref int errorFlag, ref string errorMsg)
        {
            // This deletion goes through XpProc_Admin_Delete and reports through the two error
            // outputs; the instance overload DeleteAdmin(int) issues a DELETE directly and reports
            // only a row count or -1.
            SqlParameter[] parms = new SqlParameter[]{
                MeltaRoDB.AddOutParam("@errorFlag",SqlDbType.Int,4),
				MeltaRoDB.AddOutParam("@errorMsg",SqlDbType.VarChar,200),
				MeltaRoDB.AddInParam("@adminid",SqlDbType.Int,4,adminID)
			};
            MeltaRoDB.ExecuteNonQuery( CommandType.StoredProcedure, "XpProc_Admin_Delete", parms);
            errorFlag = Utils.Parse<int>(parms[0].Value, 1);
            errorMsg = Utils.Parse<string>(parms[1].Value, "");
        }

        /// <summary>
        /// 修改管理员密码
        /// </summary>
        /// <param name="admin">管理员ID</param>
        /// <param name="oldPassword">旧密码</param>
        /// <param name="errorFlag">错误号(返回值)</param>
        /// <param name="errorMsg">错误信息(返回值)</param>
        public static void ChangePW(AdminDetails admin, string oldPassword, ref int errorFlag, ref string errorMsg)
        {
            // admin.Password carries the new password and oldPassword the current one; only
            // AdminID and Password are read from the admin object.
            SqlParameter[] parms = new SqlParameter[]{
                MeltaRoDB.AddOutParam("@errorFlag",SqlDbType.Int,4),
				MeltaRoDB.AddOutParam("@errorMsg",SqlDbType.VarChar,200),
				MeltaRoDB.AddInParam("@adminid",SqlDbType.Int,4, admin.AdminID),
				MeltaRoDB.AddInParam("@password",SqlDbType.VarChar,50, admin.Password),
				MeltaRoDB.AddInParam("@oldpassword",SqlDbType.VarChar,50,oldPassword)
			};
            MeltaRoDB.ExecuteNonQuery( CommandType.StoredProcedure, "XpProc_AdminPassword_Update", parms);
            // Same error handling as AddAdmin: a missing flag falls back to 1 and a missing
            // message to empty.
            errorFlag = Utils.Parse<int>(parms[0].Value, 1);
            errorMsg =Utils.Parse<string>(parms[1].Value, "");

        }
        #region 初始化权限
        /// <summary>
        /// 初始化权限
        /// </summary>
        /// <param name="dtPower"></param>
        /// <returns></returns>
        public static Powers InitPowers(DataTable dtPower)
        {
            // Starts from a fresh Powers and turns on one flag for each row whose Permission text
            // matches a case label; unmatched text, including a missing value parsed to "", is
            // ignored, and a repeated permission just sets the same flag again.
            Powers powers = new Powers();
            // Default is set regardless of the rows, so even an admin with no permission rows has
            // it.
            powers.Default = true;
            for (int i = 0; i < dtPower.Rows.Count; i++)
            {
                // Matching is an exact, case-sensitive string comparison, and each label must
                // equal the text in the Permission column, which is not always the property name:
                // "SystemBackup" sets DataBackUp and "BuyRecored" sets BuyRecord.
                switch (Utils.Parse<string>(dtPower.Rows[i]["Permission"], ""))
                {
                    //0系统设置
                    case "SystemConfig":
                        powers.SystemConfig = true;
                        break; //系统配置
                    case "NavManage":
                        powers.NavManage = true;
                        break; //头尾导航
                    case "SystemBackup":
                        powers.DataBackUp = true;
                        break; //数据备份还原
                    case "Template":
                        powers.Template = true;
                        break; //静态模版
                    case "Cache":
                        powers.Cache = true;
                        break; //系统缓存
                    case "EventLog":
                        powers.EventLog = true;
                        break; //事件记录
                    //1商品管理
                    case "ProductCategory":
                        powers.ProductCategory = true;
                        break; //商品分类
                    case "Brand":
                        powers.Brand = true;
                        break; //品牌管理
                    case "PdtType":
                        powers.PdtType = true;
                        break; //商品类型
                    case "ProductManage":
                        powers.ProductManage = true;
                        break; //商品查看
                    case "ProductAdd":
                        powers.ProductAdd = true;
                        break; //商品添加
                    case "ProductNoRule":
                        powers.ProductNoRule = true;
                        break; //商品编号规则
                    case "Spec":
                        powers.Spec = true;
                        break; //产品规格
                    case "PmtIcon":
                        powers.PmtIcon = true;
                        break; //标识图
                    case "TopSale":
                        powers.TopSale = true;
                        break; //排行榜
                    case "ExportProduct":
                        powers.ExportProduct = true;
                        break; //商品导出
                    case "ProductPriceModify":
                        powers.ProductPriceModify = true;
                        break; //商品批量调价
                    case "ProductAudit":
                        powers.ProductAudit = true;
                        break; //商品审核
                    case "ProductSale":
                        powers.ProductSale = true;
                        break; //商品上架-下架
                    case "ProductSort":
                        powers.ProductSort = true;
                        break; //商品排序
                    case "ProductModify":
                        powers.ProductModify = true;
                        break; //商品编辑
                    case "ProductDelete":
                        powers.ProductDelete = true;
                        break; //商品删除
                    case "ProductStatus":
                        powers.ProductStatus = true;
                        break; //商品修改状态
                    case "ProductBatchModify":
                        powers.ProductBatchModify = true;
                        break;//商品批量管理
                    //2订单管理
                    case "OrderView":
                        powers.OrderView = true;
                        break; //订单查看
                    case "OrderConfirm":
                        powers.OrderConfirm = true;
                        break; //订单确认
                    case "OrderCollection":
                        powers.OrderCollection = true;
                        break; //订单收款
                    case "OrderDelivery":
                        powers.OrderDelivery = true;
                        break; //订单发货
                    case "OrderComplete":
                        powers.OrderComplete = true;
                        break; //订单完成
                    case "OrderCancel":
                        powers.OrderCancel = true;
                        break; //订单取消,无效
                    case "OrderPriceModify":
                        powers.OrderPriceModify = true;
                        break; //订单修改价格
                    case "OrderDelete":
                        powers.OrderDelete = true;
                        break; //订单删除
                    case "OrderNumberRule":
                        powers.OrderNumberRule = true;
                        break; //订单编号规则
                    case "OrderReview":
                        powers.OrderReview = true;
                        break; //订单审核
                    case "OrderAdd":
                        powers.OrderAdd = true;
                        break; //订单开单
                    case "TaxRate":
                        powers.TaxRate = true;
                        break; //收费标准
                    case "GiftApply":
                        powers.GiftApply = true;
                        break; //赠品申请
                    case "ExportOrder":
                        powers.ExportOrder = true;
                        break; //订单导出
                    case "Invoice":
                        powers.Invoice = true;
                        break; //发票管理
                    case "FinanceManage":
                        powers.FinanceManage = true;
                        break; //财务管理
                    case "OrderModify":
                        powers.OrderModify = true;
                        break; //订单编辑
                    case "BuyRecored":
                        powers.BuyRecord = true;
                        break; //采购记录
                    //3进销存管理
                    case "StorageAdd":
                        powers.StorageAdd = true;
                        break; //商品入库
                    case "Storage":
                        powers.Storage = true;
                        break; //入库记录
                    case "StorageCheckAdd":
                        powers.StorageCheckAdd = true;
                        break; //盘点建档
                    case "StorageCheck":
                        powers.StorageCheck = true;
                        break; //盘点管理
                    //4管理员
                    case "Role":
                        powers.Role = true;
                        break; //岗位管理
                    case "Supplier":
                        powers.Supplier = true;
                        break; //供应商管理
                    case "Manager":
                        powers.Manager = true;
                        break; //子管理员
                    //5客户管理
                    case "MemberManage":
                        powers.MemberManage = true;
                        break; //会员管理
                    case "MemberGroup":
                        powers.MemberGroup = true;
                        break; //会员群组管理
                    case "AdvancePayment":
                        powers.AdvancePayment = true;
                        break;//会员预存款
                    case "Message":
                        powers.Message = true;
                        break;//客户留言
                    case "OutStockReg":
                        powers.OutStockReg = true;
                        break;//缺货登记
                    case "PdtAsk":
                        powers.PdtAsk = true;
                        break; //商品咨询
                    case "PdtReview":
                        powers.PdtReview = true;
                        break; //商品评论
                    case "Service":
                        powers.Service = true;
                        break; //客服中心
                    case "Complaint":
                        powers.Complaint = true;
                        break; //投诉管理
                    case "GuestReview":
                        powers.GuestReview = true;
                        break; //访客留言
                    case "MemberScore":
                        powers.MemberScore = true;
                        break; //用户积分管理
                    case "ExportMember":
                        powers.ExportMember = true;
                        break; //会员资料导出
                    case "ExportTelAsk":
                        powers.ExportTelAsk = true;
                        break; //电话咨询导出
                    case "TelAsk":
                        powers.TelAsk = true;
                        break;//电话咨询
                    case "MemberCard":
                        powers.MemberCard = true;
                        break; //会员卡管理
                    case "ScoreCard":
                        powers.ScoreCard = true;
                        break; //积分卡管理
                    case "MemberAdd":
                        powers.MemberAdd = true;
                        break;//会员自动添加
                    case "MemberModify":
                        powers.MemberModify = true;
                        break;//会员自动编辑
                    case "MemberDelete":
                        powers.MemberDelete = true;
                        break;//会员自动删除
                    case "ExportScoreCard":
                        powers.ExportScoreCard = true;
                        break;//积分卡导出
                    case "ScoreCardAdd":
                        powers.ScoreCardAdd = true;
                        break;//积分卡添加
                    case "ScoreCardModify":
                        powers.ScoreCardModify = true;
                        break;//积分卡修改
                    case "ScoreCardDelete":
                        powers.ScoreCardDelete = true;
                        break;//积分卡删除
                    case "ExportMemberCard":
                        powers.ExportMemberCard = true;
                        break;//会员卡导出
                    case "MemberCardAdd":
                        powers.MemberCardAdd = true;
                        break;//会员卡添加
                    case "MemberCardModify":
                        powers.MemberCardModify = true;
                        break;//会员卡修改
                    case "MemberCardDelete":
                        powers.MemberCardDelete = true;
                        break;//会员卡删除
                    //6商店设置
                    case "Currency":
                        powers.Currency = true;
                        break; //币种与汇率
                    case "Shipping":
                        powers.Shipping = true;
                        break; //配送方式
                    case "ShippingArea":
                        powers.ShippingArea = true;
                        break; //配送区域
                    case "ShippingPrice":
                        powers.ShippingPrice = true;
                        break; //配送价格
                    case "ShippingFree":
                        powers.ShippingFree = true;
                        break; //配送优惠
                    case "Payment":
                        powers.Payment = true;
                        break; //支付方式
                    //7内容管理
                    case "Bulletin":
                        powers.Bulletin = true;
                        break; //网站公告
                    case "HelpCategory":
                        powers.HelpCategory = true;
                        break; //购物帮助分类
                    case "Help":
                        powers.Help = true;
                        break; //购物指南
                    case "ArticleCategory":
                        powers.ArticleCategory = true;
                        break; //文章分类
                    case "Article":
                        powers.Article = true;
                        break; //文章管理
                    case "ArticleAudit":
                        powers.ArticleAudit = true;
                        break; //文章审核
                    case "ArticleKeyword":
                        powers.ArticleKeyword = true;
                        break; //关键字管理
                    case "Catalogue":
                        powers.Catalogue = true;
                        break; //商品目录
                    case "Activity":
                        powers.Activity = true;
                        break; //活动专题
                    case "Subscription":
                        powers.Subscription = true;
                        break; //订阅管理
                    case "Video":
                        powers.Video = true;
                        break; //视频管理
                    case "Promotion":
                        powers.Promotion = true;
                        break; //促销管理
                    case "Coupons":
                        powers.Coupons = true;
                        break; //优惠券管理
                    case "Binding":
                        powers.Binding = true;
                        break; //关联搭配
                    case "Link":
                        powers.Link = true;
                        break; //友情链接
                    case "AD":
                        powers.AD = true;
                        break; //广告
                    case "Gift":
                        powers.Gift = true;
                        break; //赠品
                    case "Agent":
                        powers.Agent = true;
                        break; //代理加盟
                    case "Email":
                        powers.Email = true;
                        break; //邮件服务
                    case "PMProduct":
                        powers.PMProduct = true;
                        break; //搜索排名
                    case "Publication":
                        powers.Publication = true;
                        break; //商品发布
                    //8营销管理
                    case "CouponsAdd":
                        powers.CouponsAdd = true;
                        break; //优惠券添加
                    case "CouponsModify":
                        powers.CouponsModify = true;
                        break; //优惠券修改
                    case "CouponsDelete":
                        powers.CouponsDelete = true;
                        break; //优惠券删除
                    case "CouponsIssue":
                        powers.CouponsIssue = true;
                        break; //发放优惠券
                    case "CouponsExchange":
                        powers.CouponsExchange = true;
                        break; //兑换优惠券
                    //9统计管理
                    case "Poll":
                        powers.Poll = true;
                        break; //调查问卷                    
                    case "VisitState":
                        powers.VisitState = true;
                        break; //访问统计
                    case "SaleState":
                        powers.SaleState = true;
                        break; //销售统计
                    case "Survey":
                        powers.Survey = true;
                        break; //销售调查
                    case "ExportSaleState":
                        powers.ExportSaleState = true;
                        break; //销售统计导出
                }
            }
            // For rows "OrderView", "OrderView" and "Foo", the result has Default and OrderView
            // true and every other flag left as new Powers() set it.
            return powers;
        }
        #endregion

        /// <summary>
        /// 获取某一管理员的详细内容
        /// </summary>
        /// <param name="adminID">管理员ID</param>
        /// <returns>管理员实体</returns>
        public static AdminDetails GetAdminDetails(int adminID)
        {
            // With no @adminID output here, the outputs sit at indexes 0 to 4, so each read below
            // is one index lower than the matching read in AdminLogin.
            SqlParameter[] parms = new SqlParameter[]{
                MeltaRoDB.AddOutParam("@adminname",SqlDbType.VarChar,20),
				MeltaRoDB.AddOutParam("@realname",SqlDbType.VarChar,20),
				MeltaRoDB.AddOutParam("@roleid",SqlDbType.Int,4),
				MeltaRoDB.AddOutParam("@flag",SqlDbType.Int,4),
				MeltaRoDB.AddOutParam("@status",SqlDbType.Int,4),
				MeltaRoDB.AddInParam("@adminID",SqlDbType.Int,4,adminID)
			};

            // The returned table feeds InitPowers, as in AdminLogin.
            DataTable dtPower = MeltaRoDB.ExecuteDataTable( CommandType.StoredProcedure, "XpProc_AdminDetail_Get", parms);
            AdminDetails admin = new AdminDetails();
            // AdminID is copied from the argument rather than read back, so the result always
            // carries the requested ID, whatever the procedure returned for the other fields.
            admin.AdminID=adminID;
            admin.AdminName=Utils.Parse<string>(parms[0].Value, "");
            admin.RealName=Utils.Parse<string>(parms[1].Value, "");
            // These fallbacks are the reverse of AdminLogin's: RoleID falls back to -1 here and
            // Flag to 0, where login uses 0 and -1.
            admin.RoleID=Utils.Parse<int>(parms[2].Value, -1);
            admin.Flag=Utils.Parse<int>(parms[3].Value, 0);
            admin.Status = Utils.Parse<int>(parms[4].Value, -1);            

            admin.Powers = InitPowers(dtPower);

            return admin;

        }
        
        /// <summary>
        /// 获取所有管理员
        /// </summary>
        /// <returns>管理员DataSet</returns>
        public static DataTable GetAdmins()
        {
            // The left join keeps admins whose roleid matches no role row; for them isnull yields
            // roleid -1 and a fixed placeholder role name. The nolock hints read both tables
            // without taking shared locks.
            string sql = "select adminid,adminname,realname,flag,a.status,isnull(r.roleid,-1) as roleid,isnull(r.rolename,'未关联角色') as rolename from admin a(nolock) left join role r(nolock) on a.roleid=r.roleid";
            return MeltaRoDB.ExecuteDataTable(CommandType.Text, sql, null);
        }
        
        /// <summary>
        /// Instance method returning an open SqlDataReader over admins with Flag = 1, ordered by
        /// AdminID; the caller owns the reader and must close it.
        /// </summary>
        public SqlDataReader GetNormalAdmins()
        {
            string CommandText = "SELECT * FROM Admin WHERE Flag = 1 ORDER BY AdminID";

            return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, CommandText, null);
        }

        
        //更新管理员权限

        /// <summary>
        /// 更新某一管理员的权限
        /// </summary>
        /// <param name="adminID">管理员ID</param>
        /// <param name="power">权限</param>
        /// <returns>-1数据库操作失败,>=0数据库操作成功</returns>
        public int UpdateAdminPower(int adminID, string power)
        {
            // Returns the count that ExecuteNonQuery reports, which is 0 when no row has that
            // AdminID, or -1 if any exception is thrown.
            int ret = 0;

            // Each single quote in power is doubled so the value stays inside the quoted SQL
            // literal: a'b is written as 'a''b'. adminID is an int and is appended as digits. A
            // null power throws here, before the try block, so it is not turned into -1.
            string CommandText = "UPDATE Admin SET	Power = '" + power.Replace("'", "''") + "' WHERE AdminID = " + adminID;

            try
            {
                ret = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, CommandText, null);
            }
            catch
            {
                // Any exception, including a failed connection, is reported only as -1, and the
                // exception itself is discarded.
                ret = -1;
            }

            return ret;
        }
        
        /// <summary>
        /// 更新某一管理员的基本信息
        /// </summary>
        /// <param name="adminID">管理员ID</param>
        /// <param name="flag">标识</param>
        /// <param name="power">权限</param>
        /// <param name="memberID">会员编号</param>
        /// <returns>-1数据库操作失败,>=0数据库操作成功</returns>
        public int UpdateAdmin(int adminID, int flag, string power, int memberID)
        {
            int ret = 0;

            // Writes Flag, Power and MemberID in one statement; power gets the same quote doubling
            // as in UpdateAdminPower and, if null, also throws before the try.
            string CommandText = "UPDATE Admin SET	" +
                "Flag = " + flag + "," +
                "Power = '" + power.Replace("'", "''") + "'," +
                "MemberID = " + memberID + " WHERE AdminID = " + adminID;

            try
            {
                ret = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, CommandText, null);
            }
            catch
            {
                // As in UpdateAdminPower, any exception becomes -1; otherwise the reported row
                // count is returned.
                ret = -1;
            }

            return ret;
        }
        
        /// <summary>
        /// 删除某一管理员
        /// </summary>
        /// <param name="adminID">管理员ID</param>
        /// <returns>-1数据库操作失败,>=0数据库操作成功</returns>
        public int DeleteAdmin(int adminID)
        {
            int ret = 0;

            // Deletes the Admin row directly, without going through a stored procedure, and
            // returns the reported row count or -1 on any exception, as the update methods do.
            string CommandText = "DELETE FROM Admin WHERE AdminID = " + adminID;

            try
            {
                ret = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, CommandText, null);
            }
            catch
            {
                ret = -1;
            }

            return ret;
        }

        /// <summary>
        /// 根据管理员Id返回管理员名称
        /// </summary>
        /// <param name="adminID">Id</param>
        /// <returns>管理员名称</returns>
        public static string GetAdminNameByAdminID(int adminID)
        {
            // Unlike the other SQL-text methods, this one passes adminID as a SQL parameter rather
            // than appending it to the query.
            SqlParameter[] parms = new SqlParameter[]{
                MeltaRoDB.AddInParam("@adminID",SqlDbType.Int,4,adminID)
			};

            string CommandText = "SELECT  adminName FROM Admin WHERE adminID=@adminID";
            object ret = MeltaRoDB.ExecuteScalar(CommandType.Text, CommandText, parms);

            // ExecuteScalar yields the first column of the first row; when no admin matches, the
            // result is handed to Utils.GetStrValue with "" as its fallback.
            return Utils.GetStrValue(ret,"");
        }
	}
}
