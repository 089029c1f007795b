/*
 * Reads and writes promotion data through the MeltaRoDB helper. The static members cover the
 * PmtList and PmtRule tables, their related product and coupon rows, group-buy entries and
 * front-end promotion product pages. The instance members cover the Promotion table. Most calls
 * build a SqlParameter array, run either inline SQL text or a stored procedure, and then read any
 * output parameters back by their index in that array. Values from result rows are converted with
 * Common.Utils.Parse<T> by column name, except in GetPromotionDetails, which reads by ordinal. The
 * class has no fields, so no state is shared between calls and no call order is required.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using MeltaRo.DBUtility;
using MeltaRo.Entity;

namespace MeltaRo.Utility
{
	/// <summary>
	/// 促销规则数据库操作类
	/// </summary>
	public class PromotionDB
	{
        #region 促销规则（新）

        #region 基础查询
        //查询促销详情[基本信息/促销信息]
        /// <summary>
        /// 查询促销详情[基本信息/促销信息]
        /// </summary>
        /// <param name="pmtID">促销ID</param>
        /// <returns></returns>
        public static PmtDetail GetPmtDetail(int pmtID)
        {
            // One bound input parameter carries the ID, so the integer is never spliced into the
            // SQL text.
            SqlParameter[] prams = 
            {
                MeltaRoDB.AddInParam("@PmtID",SqlDbType.Int,4,pmtID)
            };

            // PmtID is selected but not read back below; the entity takes PmtID from the method
            // argument instead.
            string sqlText = "SELECT PmtID,PmtName,BeginTime,EndTime,Description,Status,AddUserName,AddTime "
                      + "FROM PmtList Where PmtID=@PmtID";
            // The reader is handed back open by the helper; each branch below closes it before
            // returning.
            SqlDataReader reader = MeltaRoDB.ExecuteReader(CommandType.Text, sqlText, prams);

            // Only the first row is mapped. An ID with no row yields null, not an empty entity,
            // which is unlike GetPromotionDetails further down.
            if (reader.Read())
            {
                PmtDetail pmtInfo = new PmtDetail();
                // The ID comes from the argument rather than the row, so it always equals what the
                // caller passed.
                pmtInfo.PmtID = pmtID;
                // Each column is looked up by name, so the column order in the SELECT does not
                // affect these reads.
                pmtInfo.PmtName = Common.Utils.Parse<string>(reader["PmtName"]);
                pmtInfo.BeginTime = Common.Utils.Parse<DateTime>(reader["BeginTime"]);
                pmtInfo.EndTime = Common.Utils.Parse<DateTime>(reader["EndTime"]);
                pmtInfo.Description = Common.Utils.Parse<string>(reader["Description"]);
                pmtInfo.Status = Common.Utils.Parse<int>(reader["Status"]);
                pmtInfo.AddUserName = Common.Utils.Parse<string>(reader["AddUserName"]);
                pmtInfo.AddTime = Common.Utils.Parse<DateTime>(reader["AddTime"]);
                // The reader is closed before the entity is returned because the caller never
                // receives the reader.
                reader.Close();
                return pmtInfo;
            }
            else
            {
                reader.Close();
                return null;
            }
        }

        //查询促销规则详情[基本信息/规则信息]
        /// <summary>
        /// 查询促销规则详情[基本信息/规则信息]
        /// </summary>
        /// <param name="ruleID">促销规则ID</param>
        /// <returns></returns>
        public static PmtRuleDetail GetPmtRuleDetail(int ruleID)
        {
            // Same single-input pattern as GetPmtDetail, keyed on @RuleID.
            SqlParameter[] prams = 
            {
                MeltaRoDB.AddInParam("@RuleID",SqlDbType.Int,4,ruleID)
            };

            // RuleAD is not selected here, so the entity returned by this overload keeps RuleAD at
            // its default value; the DataTable overload below does read it.
            string sqlText = "SELECT RuleID,RuleName,PmtID,RuleNo,"
                      + " BasicType,SubType,BeginTime,EndTime,"
                      + " Discount,LessMoney,MinValue,MaxValue,"
                      + " IsAutoAdded,Condition,GroupIDs,AddTime,AddUser,AddUserName,"
                      + " Status,Remark,SupplierID,CanUseCoupon "
                      + "FROM PmtRule Where RuleID=@RuleID";
            // The reader is closed in both branches below before the method returns.
            SqlDataReader reader = MeltaRoDB.ExecuteReader(CommandType.Text, sqlText, prams);

            // Only the first matching row is mapped, and a missing RuleID yields null.
            if (reader.Read())
            {
                PmtRuleDetail pmtRuleInfo = new PmtRuleDetail();
                // RuleID is taken from the argument, while every other field comes from the row.
                pmtRuleInfo.RuleID = ruleID;
                pmtRuleInfo.RuleName = Common.Utils.Parse<string>(reader["RuleName"]);
                pmtRuleInfo.PmtID = Common.Utils.Parse<int>(reader["PmtID"]);
                pmtRuleInfo.RuleNo = Common.Utils.Parse<string>(reader["RuleNo"]);
                pmtRuleInfo.BasicType = Common.Utils.Parse<string>(reader["BasicType"]);
                pmtRuleInfo.SubType = Common.Utils.Parse<string>(reader["SubType"]);
                pmtRuleInfo.BeginTime = Common.Utils.Parse<DateTime>(reader["BeginTime"]);
                pmtRuleInfo.EndTime = Common.Utils.Parse<DateTime>(reader["EndTime"]);
                // The four money and limit fields are read as decimal, matching the Decimal
                // parameters used when rules are written by AddPmtRule and UpdatePmtRule.
                pmtRuleInfo.Discount = Common.Utils.Parse<decimal>(reader["Discount"]);
                pmtRuleInfo.LessMoney = Common.Utils.Parse<decimal>(reader["LessMoney"]);
                pmtRuleInfo.MinValue = Common.Utils.Parse<decimal>(reader["MinValue"]);
                pmtRuleInfo.MaxValue = Common.Utils.Parse<decimal>(reader["MaxValue"]);
                // IsAutoAdded is kept as an int, while CanUseCoupon below is parsed as bool to
                // match the Bit parameter used on insert.
                pmtRuleInfo.IsAutoAdded = Common.Utils.Parse<int>(reader["IsAutoAdded"]);
                pmtRuleInfo.Condition = Common.Utils.Parse<string>(reader["Condition"]);
                pmtRuleInfo.GroupIDs = Common.Utils.Parse<string>(reader["GroupIDs"]);
                pmtRuleInfo.AddTime = Common.Utils.Parse<DateTime>(reader["AddTime"]);
                pmtRuleInfo.AddUser = Common.Utils.Parse<int>(reader["AddUser"]);
                pmtRuleInfo.AddUserName = Common.Utils.Parse<string>(reader["AddUserName"]);
                pmtRuleInfo.Status = Common.Utils.Parse<int>(reader["Status"]);
                pmtRuleInfo.Remark = Common.Utils.Parse<string>(reader["Remark"]);
                pmtRuleInfo.SupplierID = Common.Utils.Parse<int>(reader["SupplierID"]);
                pmtRuleInfo.CanUseCoupon = Common.Utils.Parse<bool>(reader["CanUseCoupon"]);
                // The reader is closed before the mapped rule is returned.
                reader.Close();
                return pmtRuleInfo;
            }
            else
            {
                reader.Close();
                return null;
            }
        }

        //查询促销规则详情[基本信息/规则信息]
        /// <summary>
        /// 查询促销规则详情[基本信息/规则信息]
        /// </summary>
        /// <param name="dtPmtRuleInfo">促销规则信息表</param>
        /// <returns></returns>
        public static PmtRuleDetail GetPmtRuleDetail(DataTable dtPmtRuleInfo)
        {
            // Only Rows[0] is mapped and any further rows are ignored. An empty table gives null,
            // and a null table throws when Rows is accessed. Every column named below must exist
            // in the table, or the DataRow indexer throws.
            if (dtPmtRuleInfo.Rows.Count > 0)
            {
                PmtRuleDetail pmtRuleInfo = new PmtRuleDetail();
                // Unlike the int overload, RuleID is read from the row because there is no
                // separate ID argument.
                pmtRuleInfo.RuleID = Common.Utils.Parse<int>(dtPmtRuleInfo.Rows[0]["RuleID"]);
                pmtRuleInfo.RuleName = Common.Utils.Parse<string>(dtPmtRuleInfo.Rows[0]["RuleName"]);
                pmtRuleInfo.PmtID = Common.Utils.Parse<int>(dtPmtRuleInfo.Rows[0]["PmtID"]);
                pmtRuleInfo.RuleNo = Common.Utils.Parse<string>(dtPmtRuleInfo.Rows[0]["RuleNo"]);
                pmtRuleInfo.BasicType = Common.Utils.Parse<string>(dtPmtRuleInfo.Rows[0]["BasicType"]);
                pmtRuleInfo.SubType = Common.Utils.Parse<string>(dtPmtRuleInfo.Rows[0]["SubType"]);
                pmtRuleInfo.BeginTime = Common.Utils.Parse<DateTime>(dtPmtRuleInfo.Rows[0]["BeginTime"]);
                pmtRuleInfo.EndTime = Common.Utils.Parse<DateTime>(dtPmtRuleInfo.Rows[0]["EndTime"]);
                pmtRuleInfo.Discount = Common.Utils.Parse<decimal>(dtPmtRuleInfo.Rows[0]["Discount"]);
                pmtRuleInfo.LessMoney = Common.Utils.Parse<decimal>(dtPmtRuleInfo.Rows[0]["LessMoney"]);
                pmtRuleInfo.MinValue = Common.Utils.Parse<decimal>(dtPmtRuleInfo.Rows[0]["MinValue"]);
                pmtRuleInfo.MaxValue = Common.Utils.Parse<decimal>(dtPmtRuleInfo.Rows[0]["MaxValue"]);
                pmtRuleInfo.IsAutoAdded = Common.Utils.Parse<int>(dtPmtRuleInfo.Rows[0]["IsAutoAdded"]);
                pmtRuleInfo.Condition = Common.Utils.Parse<string>(dtPmtRuleInfo.Rows[0]["Condition"]);
                pmtRuleInfo.GroupIDs = Common.Utils.Parse<string>(dtPmtRuleInfo.Rows[0]["GroupIDs"]);
                pmtRuleInfo.AddTime = Common.Utils.Parse<DateTime>(dtPmtRuleInfo.Rows[0]["AddTime"]);
                pmtRuleInfo.AddUser = Common.Utils.Parse<int>(dtPmtRuleInfo.Rows[0]["AddUser"]);
                pmtRuleInfo.AddUserName = Common.Utils.Parse<string>(dtPmtRuleInfo.Rows[0]["AddUserName"]);
                pmtRuleInfo.Status = Common.Utils.Parse<int>(dtPmtRuleInfo.Rows[0]["Status"]);
                // RuleAD is read only in this overload, so the table passed in must carry a RuleAD
                // column.
                pmtRuleInfo.RuleAD = Common.Utils.Parse<string>(dtPmtRuleInfo.Rows[0]["RuleAD"]);
                pmtRuleInfo.Remark = Common.Utils.Parse<string>(dtPmtRuleInfo.Rows[0]["Remark"]);
                pmtRuleInfo.SupplierID = Common.Utils.Parse<int>(dtPmtRuleInfo.Rows[0]["SupplierID"]);
                pmtRuleInfo.CanUseCoupon = Common.Utils.Parse<bool>(dtPmtRuleInfo.Rows[0]["CanUseCoupon"]);

                // A fresh entity is built on each call; the DataTable itself is not modified.
                return pmtRuleInfo;
            }
            else
            {
                // Empty input gives null, the same result the int overload gives for a missing
                // RuleID.
                return null;
            }
        }

        //查询限时抢购促销规则详情[商品信息/优惠方案]
        /// <summary>
        /// 查询限时抢购促销规则详情[商品信息/优惠方案]
        /// </summary>
        /// <param name="ruleid">规则ID</param>
        /// <param name="pids">商品ID</param>
        /// <param name="gids">规格ID</param>
        /// <returns></returns>
        public static DataSet GetPmtRuleLimitTimeDetail(int ruleid, ref string pids, ref string gids)
        {
            // The two output parameters sit at index 0 and 1 so they can be read back as prams[0]
            // and prams[1]; inserting a parameter before them would shift those reads. Each output
            // is declared VarChar(8000).
            SqlParameter[] prams = 
            {
                MeltaRoDB.AddOutParam("@pids",SqlDbType.VarChar,8000),
                MeltaRoDB.AddOutParam("@gids",SqlDbType.VarChar,8000),
                MeltaRoDB.AddInParam("@ruleid",SqlDbType.Int,4,ruleid)
            };

            // The stored procedure fills the DataSet and sets the two output strings in a single
            // round trip.
            DataSet ds = MeltaRoDB.ExecuteDataset(CommandType.StoredProcedure, "XpProc_PmtRule_LimitTime_RelatedInfo_Get", prams);
            // Output values are available only after execution. Because pids and gids are passed
            // by ref, the caller's strings are overwritten with the returned lists.
            pids = Common.Utils.Parse<string>(prams[0].Value);
            gids = Common.Utils.Parse<string>(prams[1].Value);
            return ds;
        }
        #endregion

        #region 添加促销规则
        //添加促销
        /// <summary>
        /// 添加促销
        /// </summary>
        /// <param name="pmt">促销信息实体</param>
        /// <returns></returns>
        public static int AddPmt(PmtDetail pmt)
        {
            // No PmtID is sent, and no output parameter is declared to receive a new ID.
            SqlParameter[] prams =
			{                                      
				MeltaRoDB.AddInParam("@PmtName",SqlDbType.VarChar,200,pmt.PmtName),
                MeltaRoDB.AddInParam("@BeginTime",SqlDbType.DateTime,8,pmt.BeginTime),
                MeltaRoDB.AddInParam("@EndTime",SqlDbType.DateTime,8,pmt.EndTime),
                MeltaRoDB.AddInParam("@Description",SqlDbType.VarChar,200,pmt.Description),
				MeltaRoDB.AddInParam("@AddUser",SqlDbType.Int,4,pmt.AddUser),
				MeltaRoDB.AddInParam("@AddUserName",SqlDbType.VarChar,20,pmt.AddUserName),
                MeltaRoDB.AddInParam("@Status",SqlDbType.Int,4,pmt.Status),
                MeltaRoDB.AddInParam("@SupplierID",SqlDbType.Int,4,pmt.SupplierID)
			};

            // Returns whatever MeltaRoDB.ExecuteNonQuery reports for the insert procedure; this is
            // not the new PmtID.
            return MeltaRoDB.ExecuteNonQuery(CommandType.StoredProcedure, "XpProc_PmtList_Insert", prams);
        }

        //添加促销规则[基础信息/规则信息]
        /// <summary>
        /// 添加促销活动规则
        /// </summary>
        /// <param name="rule"></param>
        /// <returns></returns>
        public static int AddPmtRule(PmtRuleDetail rule)
        {
            // Plain rule insert: it sends Discount, LessMoney and IsAutoAdded, but not RuleNo,
            // PmtType, RuleAD, IsHomeShow or BankNo, which only the limit-time insert passes.
            SqlParameter[] prams =
			{                            
                MeltaRoDB.AddInParam("@RuleName",SqlDbType.VarChar,100,rule.RuleName),	
				MeltaRoDB.AddInParam("@PmtID",SqlDbType.Int,4,rule.PmtID),	
				MeltaRoDB.AddInParam("@BasicType",SqlDbType.VarChar,50,rule.BasicType),
                MeltaRoDB.AddInParam("@SubType",SqlDbType.VarChar,50,rule.SubType),
                MeltaRoDB.AddInParam("@BeginTime",SqlDbType.DateTime,8,rule.BeginTime),
                MeltaRoDB.AddInParam("@EndTime",SqlDbType.DateTime,8,rule.EndTime),
                MeltaRoDB.AddInParam("@Discount",SqlDbType.Decimal,18,2,rule.Discount),
                MeltaRoDB.AddInParam("@LessMoney",SqlDbType.Decimal,18,2,rule.LessMoney),
                MeltaRoDB.AddInParam("@MinValue",SqlDbType.Decimal,18,2,rule.MinValue),
                MeltaRoDB.AddInParam("@MaxValue",SqlDbType.Decimal,18,2,rule.MaxValue),
                MeltaRoDB.AddInParam("@IsAutoAdded",SqlDbType.Int,4,rule.IsAutoAdded),
                MeltaRoDB.AddInParam("@GroupIDs",SqlDbType.VarChar,50,rule.GroupIDs),
                MeltaRoDB.AddInParam("@AddUser",SqlDbType.Int,4,rule.AddUser),
                MeltaRoDB.AddInParam("@AddUserName",SqlDbType.VarChar,50,rule.AddUserName),
                MeltaRoDB.AddInParam("@Status",SqlDbType.Int,4,rule.Status),
				MeltaRoDB.AddInParam("@Remark",SqlDbType.VarChar,100,rule.Remark),
                MeltaRoDB.AddInParam("@SupplierID",SqlDbType.Int,4,rule.SupplierID),
                MeltaRoDB.AddInParam("@CanUseCoupon",SqlDbType.Bit,1,rule.CanUseCoupon)
			};

            // The result is the helper's ExecuteNonQuery value; the outcome is not reported
            // through output parameters here.
            return MeltaRoDB.ExecuteNonQuery(CommandType.StoredProcedure, "XpProc_PmtRule_Insert", prams);
        }

        //添加促销限时抢购规则[基础信息/规则信息/商品信息/优惠方案]
        /// <summary>
        /// 添加限时抢购促销规则
        /// </summary>
        /// <param name="rule">规则实体</param>
        /// <param name="pids">商品ID集</param>
        /// <param name="gids">规格ID集</param>
        /// <param name="pmtprices">促销价集</param>
        /// <param name="pmtnums">促销数量集</param>
        /// <param name="limitnums">限购数量集</param>
        /// <param name="sorts">排序集</param>
        /// <param name="errorFlag">返回状态</param>
        /// <param name="errorMsg">返回消息</param>
        public static void AddPmtRuleLimitTime(PmtRuleDetail rule, string pids, string gids, string pmtprices, string pmtnums, string limitnums, string sorts, ref int errorFlag, ref string errorMsg)
        {
            // @errorflag and @errormsg come first at index 0 and 1 for the reads after execution.
            // The six list strings at the end are sent whole, each limited to 8000 by its
            // parameter size, and are not split or checked in this method.
            SqlParameter[] prams =
			{       
                MeltaRoDB.AddOutParam("@errorflag",SqlDbType.Int,4),
				MeltaRoDB.AddOutParam("@errormsg",SqlDbType.VarChar,200),
				MeltaRoDB.AddInParam("@RuleName",SqlDbType.VarChar,100,rule.RuleName),	
				MeltaRoDB.AddInParam("@PmtID",SqlDbType.Int,4,rule.PmtID),	
                MeltaRoDB.AddInParam("@RuleNo",SqlDbType.VarChar,50,rule.RuleNo),	
                MeltaRoDB.AddInParam("@PmtType",SqlDbType.VarChar,20,rule.PmtType),	
                MeltaRoDB.AddInParam("@PmtTypeName",SqlDbType.VarChar,50,rule.PmtTypeName),	
				MeltaRoDB.AddInParam("@BasicType",SqlDbType.VarChar,50,rule.BasicType),
                MeltaRoDB.AddInParam("@SubType",SqlDbType.VarChar,50,rule.SubType),
                MeltaRoDB.AddInParam("@BeginTime",SqlDbType.DateTime,8,rule.BeginTime),
                MeltaRoDB.AddInParam("@EndTime",SqlDbType.DateTime,8,rule.EndTime),
                MeltaRoDB.AddInParam("@MinValue",SqlDbType.Decimal,18,2,rule.MinValue),
                MeltaRoDB.AddInParam("@MaxValue",SqlDbType.Decimal,18,2,rule.MaxValue),
                MeltaRoDB.AddInParam("@GroupIDs",SqlDbType.VarChar,50,rule.GroupIDs),
                MeltaRoDB.AddInParam("@AddUser",SqlDbType.Int,4,rule.AddUser),
                MeltaRoDB.AddInParam("@AddUserName",SqlDbType.VarChar,50,rule.AddUserName),
                MeltaRoDB.AddInParam("@Status",SqlDbType.Int,4,rule.Status),
                MeltaRoDB.AddInParam("@RuleAD",SqlDbType.VarChar,1000,rule.RuleAD),
				MeltaRoDB.AddInParam("@Remark",SqlDbType.VarChar,100,rule.Remark),
                MeltaRoDB.AddInParam("@SupplierID",SqlDbType.Int,4,rule.SupplierID),
                MeltaRoDB.AddInParam("@CanUseCoupon",SqlDbType.Bit,1,rule.CanUseCoupon),
                MeltaRoDB.AddInParam("@IsHomeShow",SqlDbType.Bit,1,rule.IsHomeShow),
                MeltaRoDB.AddInParam("@BankNo",SqlDbType.VarChar,10,rule.BankNo),
                MeltaRoDB.AddInParam("@pids",SqlDbType.VarChar,8000,pids),
                MeltaRoDB.AddInParam("@gids",SqlDbType.VarChar,8000,gids),
                MeltaRoDB.AddInParam("@pmtprices",SqlDbType.VarChar,8000,pmtprices),
                MeltaRoDB.AddInParam("@pmtnums",SqlDbType.VarChar,8000,pmtnums),
                MeltaRoDB.AddInParam("@limitnums",SqlDbType.VarChar,8000,limitnums),
                MeltaRoDB.AddInParam("@sorts",SqlDbType.VarChar,8000,sorts)
			};

            // The ExecuteNonQuery result is discarded; success or failure reaches the caller only
            // through errorFlag and errorMsg.
            MeltaRoDB.ExecuteNonQuery(CommandType.StoredProcedure, "XpProc_PmtRule_LimitTime_Insert", prams);
            // The outputs are read by array index, which ties these two lines to the order of the
            // first two entries above.
            errorFlag = Common.Utils.Parse<int>(prams[0].Value);
            errorMsg = Common.Utils.Parse<string>(prams[1].Value);
        }

        //更新促销限时抢购规则[基础信息/规则信息/商品信息/优惠方案]
        /// <summary>
        /// 更新限时抢购促销规则
        /// </summary>
        /// <param name="rule">规则实体</param>
        /// <param name="ids">关联记录ID集</param>
        /// <param name="pids">商品ID集</param>
        /// <param name="gids">规格ID集</param>
        /// <param name="pmtprices">促销价集</param>
        /// <param name="pmtnums">促销数量集</param>
        /// <param name="limitnums">限购数量集</param>
        /// <param name="sorts">排序集</param>
        /// <param name="errorFlag">返回状态</param>
        /// <param name="errorMsg">返回消息</param>
        public static void UpdatePmtRuleLimitTime(PmtRuleDetail rule, string ids, string pids, string gids, string pmtprices, string pmtnums, string limitnums, string sorts, ref int errorFlag, ref string errorMsg)
        {
            // Same layout as AddPmtRuleLimitTime, with @RuleID and the ids list added. The rule's
            // AddUser and AddUserName are sent as @UpdateUser and @UpdateUserName, so the caller
            // must put the editing user into the Add fields.
            SqlParameter[] prams =
			{       
                MeltaRoDB.AddOutParam("@errorflag",SqlDbType.Int,4),
				MeltaRoDB.AddOutParam("@errormsg",SqlDbType.VarChar,200),
                MeltaRoDB.AddInParam("@RuleID",SqlDbType.Int,4,rule.RuleID),
				MeltaRoDB.AddInParam("@RuleName",SqlDbType.VarChar,100,rule.RuleName),	
				MeltaRoDB.AddInParam("@PmtID",SqlDbType.Int,4,rule.PmtID),	
                MeltaRoDB.AddInParam("@RuleNo",SqlDbType.VarChar,50,rule.RuleNo),	
                MeltaRoDB.AddInParam("@PmtType",SqlDbType.VarChar,20,rule.PmtType),	
                MeltaRoDB.AddInParam("@PmtTypeName",SqlDbType.VarChar,50,rule.PmtTypeName),	
				MeltaRoDB.AddInParam("@BasicType",SqlDbType.VarChar,50,rule.BasicType),
                MeltaRoDB.AddInParam("@SubType",SqlDbType.VarChar,50,rule.SubType),
                MeltaRoDB.AddInParam("@BeginTime",SqlDbType.DateTime,8,rule.BeginTime),
                MeltaRoDB.AddInParam("@EndTime",SqlDbType.DateTime,8,rule.EndTime),
                MeltaRoDB.AddInParam("@MinValue",SqlDbType.Decimal,18,2,rule.MinValue),
                MeltaRoDB.AddInParam("@MaxValue",SqlDbType.Decimal,18,2,rule.MaxValue),
                MeltaRoDB.AddInParam("@GroupIDs",SqlDbType.VarChar,50,rule.GroupIDs),
                MeltaRoDB.AddInParam("@UpdateUser",SqlDbType.Int,4,rule.AddUser),
                MeltaRoDB.AddInParam("@UpdateUserName",SqlDbType.VarChar,50,rule.AddUserName),
                MeltaRoDB.AddInParam("@Status",SqlDbType.Int,4,rule.Status),
                MeltaRoDB.AddInParam("@RuleAD",SqlDbType.VarChar,1000,rule.RuleAD),
				MeltaRoDB.AddInParam("@Remark",SqlDbType.VarChar,100,rule.Remark),
                MeltaRoDB.AddInParam("@SupplierID",SqlDbType.Int,4,rule.SupplierID),
                MeltaRoDB.AddInParam("@CanUseCoupon",SqlDbType.Bit,1,rule.CanUseCoupon),
                MeltaRoDB.AddInParam("@IsHomeShow",SqlDbType.Bit,1,rule.IsHomeShow),
                MeltaRoDB.AddInParam("@BankNo",SqlDbType.VarChar,10,rule.BankNo),
                MeltaRoDB.AddInParam("@ids",SqlDbType.VarChar,8000,ids),
                MeltaRoDB.AddInParam("@pids",SqlDbType.VarChar,8000,pids),
                MeltaRoDB.AddInParam("@gids",SqlDbType.VarChar,8000,gids),
                MeltaRoDB.AddInParam("@pmtprices",SqlDbType.VarChar,8000,pmtprices),
                MeltaRoDB.AddInParam("@pmtnums",SqlDbType.VarChar,8000,pmtnums),
                MeltaRoDB.AddInParam("@limitnums",SqlDbType.VarChar,8000,limitnums),
                MeltaRoDB.AddInParam("@sorts",SqlDbType.VarChar,8000,sorts)
			};

            // The return value is ignored, as in the insert; the outcome arrives through the
            // outputs.
            MeltaRoDB.ExecuteNonQuery(CommandType.StoredProcedure, "XpProc_PmtRule_LimitTime_Update", prams);
            // Outputs are read by index 0 and 1, matching the first two array entries.
            errorFlag = Common.Utils.Parse<int>(prams[0].Value);
            errorMsg = Common.Utils.Parse<string>(prams[1].Value);
        }

        //添加抵用券促销规则[基础信息/规则信息/商品信息/优惠方案]
        /// <summary>
        /// 添加抵用券促销规则
        /// </summary>
        /// <param name="rule">规则实体</param>
        /// <param name="pids">商品ID集</param>
        /// <param name="cids">抵用券ID集</param>
        /// <param name="validitys">有效期集</param>
        /// <param name="nums">数量集</param>
        /// <param name="errorFlag">返回状态</param>
        /// <param name="errorMsg">返回消息</param>
        public static void AddPmtRuleCouponIssue(PmtRuleDetail rule, string pids, string cids, string validitys, string nums, ref int errorFlag, ref string errorMsg)
        {
            // Stored procedure parameters bind by name, so the order of @nums and @validitys here
            // differing from the method signature is harmless. Only the two outputs at index 0 and
            // 1 depend on their position.
            SqlParameter[] prams =
			{       
                MeltaRoDB.AddOutParam("@errorflag",SqlDbType.Int,4),
				MeltaRoDB.AddOutParam("@errormsg",SqlDbType.VarChar,200),
				MeltaRoDB.AddInParam("@RuleName",SqlDbType.VarChar,100,rule.RuleName),	
				MeltaRoDB.AddInParam("@PmtID",SqlDbType.Int,4,rule.PmtID),	
                MeltaRoDB.AddInParam("@PmtType",SqlDbType.VarChar,20,rule.PmtType),	
                MeltaRoDB.AddInParam("@PmtTypeName",SqlDbType.VarChar,50,rule.PmtTypeName),	
				MeltaRoDB.AddInParam("@BasicType",SqlDbType.VarChar,50,rule.BasicType),
                MeltaRoDB.AddInParam("@SubType",SqlDbType.VarChar,50,rule.SubType),
                MeltaRoDB.AddInParam("@BeginTime",SqlDbType.DateTime,8,rule.BeginTime),
                MeltaRoDB.AddInParam("@EndTime",SqlDbType.DateTime,8,rule.EndTime),
                MeltaRoDB.AddInParam("@MinValue",SqlDbType.Decimal,18,2,rule.MinValue),
                MeltaRoDB.AddInParam("@MaxValue",SqlDbType.Decimal,18,2,rule.MaxValue),
                MeltaRoDB.AddInParam("@GroupIDs",SqlDbType.VarChar,50,rule.GroupIDs),
                MeltaRoDB.AddInParam("@AddUser",SqlDbType.Int,4,rule.AddUser),
                MeltaRoDB.AddInParam("@AddUserName",SqlDbType.VarChar,50,rule.AddUserName),
                MeltaRoDB.AddInParam("@Status",SqlDbType.Int,4,rule.Status),
				MeltaRoDB.AddInParam("@Remark",SqlDbType.VarChar,100,rule.Remark),
                MeltaRoDB.AddInParam("@SupplierID",SqlDbType.Int,4,rule.SupplierID),
                MeltaRoDB.AddInParam("@pids",SqlDbType.VarChar,8000,pids),
                MeltaRoDB.AddInParam("@cids",SqlDbType.VarChar,8000,cids),
                MeltaRoDB.AddInParam("@nums",SqlDbType.VarChar,8000,nums),
                MeltaRoDB.AddInParam("@validitys",SqlDbType.VarChar,8000,validitys)
			};

            // The outcome is reported only through the output parameters read next.
            MeltaRoDB.ExecuteNonQuery(CommandType.StoredProcedure, "XpProc_PmtRule_CouponIssue_Insert", prams);
            // errorFlag and errorMsg are overwritten on every call, whatever their values were
            // before the call.
            errorFlag = Common.Utils.Parse<int>(prams[0].Value);
            errorMsg = Common.Utils.Parse<string>(prams[1].Value);
        }

        //更新抵用券促销规则[基础信息/规则信息/商品信息/优惠方案]
        /// <summary>
        /// 更新抵用券促销规则
        /// </summary>
        /// <param name="rule">规则实体</param>
        /// <param name="ids">关联记录ID集</param>
        /// <param name="pids">商品ID集</param>
        /// <param name="cids">抵用券ID集</param>
        /// <param name="validitys">有效期集</param>
        /// <param name="nums">数量集</param>
        /// <param name="errorFlag">返回状态</param>
        /// <param name="errorMsg">返回消息</param>
        public static void UpdatePmtRuleCouponIssue(PmtRuleDetail rule, string ids, string pids, string cids, string validitys, string nums, ref int errorFlag, ref string errorMsg)
        {
            // As in UpdatePmtRuleLimitTime, AddUser and AddUserName are sent as the update user
            // fields, and @RuleID identifies the rule.
            SqlParameter[] prams =
			{       
                MeltaRoDB.AddOutParam("@errorflag",SqlDbType.Int,4),
				MeltaRoDB.AddOutParam("@errormsg",SqlDbType.VarChar,200),
                MeltaRoDB.AddInParam("@RuleID",SqlDbType.Int,4,rule.RuleID),
				MeltaRoDB.AddInParam("@RuleName",SqlDbType.VarChar,100,rule.RuleName),	
				MeltaRoDB.AddInParam("@PmtID",SqlDbType.Int,4,rule.PmtID),	
                MeltaRoDB.AddInParam("@PmtType",SqlDbType.VarChar,20,rule.PmtType),	
                MeltaRoDB.AddInParam("@PmtTypeName",SqlDbType.VarChar,50,rule.PmtTypeName),	
				MeltaRoDB.AddInParam("@BasicType",SqlDbType.VarChar,50,rule.BasicType),
                MeltaRoDB.AddInParam("@SubType",SqlDbType.VarChar,50,rule.SubType),
                MeltaRoDB.AddInParam("@BeginTime",SqlDbType.DateTime,8,rule.BeginTime),
                MeltaRoDB.AddInParam("@EndTime",SqlDbType.DateTime,8,rule.EndTime),
                MeltaRoDB.AddInParam("@MinValue",SqlDbType.Decimal,18,2,rule.MinValue),
                MeltaRoDB.AddInParam("@MaxValue",SqlDbType.Decimal,18,2,rule.MaxValue),
                MeltaRoDB.AddInParam("@GroupIDs",SqlDbType.VarChar,50,rule.GroupIDs),
                MeltaRoDB.AddInParam("@UpdateUser",SqlDbType.Int,4,rule.AddUser),
                MeltaRoDB.AddInParam("@UpdateUserName",SqlDbType.VarChar,50,rule.AddUserName),
                MeltaRoDB.AddInParam("@Status",SqlDbType.Int,4,rule.Status),
				MeltaRoDB.AddInParam("@Remark",SqlDbType.VarChar,100,rule.Remark),
                MeltaRoDB.AddInParam("@SupplierID",SqlDbType.Int,4,rule.SupplierID),
                MeltaRoDB.AddInParam("@pids",SqlDbType.VarChar,8000,pids),
                MeltaRoDB.AddInParam("@cids",SqlDbType.VarChar,8000,cids),
                MeltaRoDB.AddInParam("@nums",SqlDbType.VarChar,8000,nums),
                MeltaRoDB.AddInParam("@validitys",SqlDbType.VarChar,8000,validitys)
			};

            // The ExecuteNonQuery result is discarded.
            MeltaRoDB.ExecuteNonQuery(CommandType.StoredProcedure, "XpProc_PmtRule_CouponIssue_Update", prams);
            // Outputs are read after execution from the first two array slots.
            errorFlag = Common.Utils.Parse<int>(prams[0].Value);
            errorMsg = Common.Utils.Parse<string>(prams[1].Value);
        }

        //查询抵用券促销规则详情[商品信息/抵用券信息]
        /// <summary>
        /// 查询抵用券促销规则详情
        /// </summary>
        /// <param name="ruleid">规则ID</param>
        /// <param name="pids">商品ID</param>
        /// <param name="cids">抵用券ID</param>
        /// <returns></returns>
        public static DataSet GetPmtRuleCouponIssueDetail(int ruleid, ref string pids, ref string cids)
        {
            // Mirrors GetPmtRuleLimitTimeDetail, with coupon IDs in place of goods IDs in the
            // second output slot.
            SqlParameter[] prams = 
            {
                MeltaRoDB.AddOutParam("@pids",SqlDbType.VarChar,8000),
                MeltaRoDB.AddOutParam("@cids",SqlDbType.VarChar,8000),
                MeltaRoDB.AddInParam("@ruleid",SqlDbType.Int,4,ruleid)
            };

            // The procedure returns both the DataSet and the two output strings in one call.
            DataSet ds = MeltaRoDB.ExecuteDataset(CommandType.StoredProcedure, "XpProc_PmtRule_CouponIssue_RelatedInfo_Get", prams);
            // pids and cids are replaced through ref with the procedure's output values.
            pids = Common.Utils.Parse<string>(prams[0].Value);
            cids = Common.Utils.Parse<string>(prams[1].Value);
            return ds;
        }
        #endregion

        #region 更新促销规则
        //更新促销活动
        /// <summary>
        /// 更新促销活动
        /// </summary>
        /// <param name="pmt"></param>
        /// <returns></returns>
        public static int UpdatePmt(PmtDetail pmt)
        {
            // Unlike the limit-time and coupon updates, this reads the entity's own UpdateUser,
            // UpdateUserName and UpdateTime fields, so those must be set by the caller.
            SqlParameter[] prams =
			{                            
				MeltaRoDB.AddInParam("@PmtID",SqlDbType.Int,4,pmt.PmtID),	
				MeltaRoDB.AddInParam("@PmtName",SqlDbType.VarChar,200,pmt.PmtName),
				MeltaRoDB.AddInParam("@BeginTime",SqlDbType.DateTime,8,pmt.BeginTime),
				MeltaRoDB.AddInParam("@EndTime",SqlDbType.DateTime,8,pmt.EndTime),
				MeltaRoDB.AddInParam("@Description",SqlDbType.VarChar,200,pmt.Description),
                MeltaRoDB.AddInParam("@UpdateUser",SqlDbType.Int,4,pmt.UpdateUser),
                MeltaRoDB.AddInParam("@UpdateUserName",SqlDbType.VarChar,20,pmt.UpdateUserName),
                MeltaRoDB.AddInParam("@UpdateTime",SqlDbType.DateTime,8,pmt.UpdateTime),
				MeltaRoDB.AddInParam("@Status",SqlDbType.Int,4,pmt.Status),
                MeltaRoDB.AddInParam("@SupplierID",SqlDbType.Int,4,pmt.SupplierID)
			};

            // Returns the helper's ExecuteNonQuery value for the update procedure.
            return MeltaRoDB.ExecuteNonQuery(CommandType.StoredProcedure, "XpProc_PmtList_Update", prams);
        }

        //更新促销活动规则
        /// <summary>
        /// 更新促销活动规则
        /// </summary>
        /// <param name="rule"></param>
        /// <returns></returns>
        public static int UpdatePmtRule(PmtRuleDetail rule)
        {
            // Sends the same rule fields as AddPmtRule but carries the update user and time from
            // UpdateTime, UpdateUser and UpdateUserName.
            SqlParameter[] prams =
			{      
                MeltaRoDB.AddInParam("@RuleName",SqlDbType.VarChar,100,rule.RuleName),	
				MeltaRoDB.AddInParam("@PmtID",SqlDbType.Int,4,rule.PmtID),	
				MeltaRoDB.AddInParam("@BasicType",SqlDbType.VarChar,50,rule.BasicType),
                MeltaRoDB.AddInParam("@SubType",SqlDbType.VarChar,50,rule.SubType),
                MeltaRoDB.AddInParam("@BeginTime",SqlDbType.DateTime,8,rule.BeginTime),
                MeltaRoDB.AddInParam("@EndTime",SqlDbType.DateTime,8,rule.EndTime),
                MeltaRoDB.AddInParam("@Discount",SqlDbType.Decimal,18,2,rule.Discount),
                MeltaRoDB.AddInParam("@LessMoney",SqlDbType.Decimal,18,2,rule.LessMoney),
                MeltaRoDB.AddInParam("@MinValue",SqlDbType.Decimal,18,2,rule.MinValue),
                MeltaRoDB.AddInParam("@MaxValue",SqlDbType.Decimal,18,2,rule.MaxValue),
                MeltaRoDB.AddInParam("@IsAutoAdded",SqlDbType.Int,4,rule.IsAutoAdded),
                MeltaRoDB.AddInParam("@GroupIDs",SqlDbType.VarChar,50,rule.GroupIDs),
                MeltaRoDB.AddInParam("@UpdateTime",SqlDbType.DateTime,8,rule.UpdateTime),
                MeltaRoDB.AddInParam("@UpdateUser",SqlDbType.Int,4,rule.UpdateUser),
                MeltaRoDB.AddInParam("@UpdateUserName",SqlDbType.VarChar,50,rule.UpdateUserName),
                MeltaRoDB.AddInParam("@Status",SqlDbType.Int,4,rule.Status),
				MeltaRoDB.AddInParam("@Remark",SqlDbType.VarChar,100,rule.Remark),
                MeltaRoDB.AddInParam("@SupplierID",SqlDbType.Int,4,rule.SupplierID),
                MeltaRoDB.AddInParam("@CanUseCoupon",SqlDbType.Bit,1,rule.CanUseCoupon)
			};

            // Returns the helper's ExecuteNonQuery value; no error outputs are declared.
            return MeltaRoDB.ExecuteNonQuery(CommandType.StoredProcedure, "XpProc_PmtRule_Update", prams);
        }
        #endregion

        #region 查询促销规则[优惠活动/后台管理]
        //优惠活动/后台
        /// <summary>
        /// 后台获取优惠活动列表
        /// </summary>
        /// <param name="CurPage">当前页</param>
        /// <param name="PageSize">每页显示的记录树</param>
        /// <param name="TotalCount">总记录数</param>
        /// <returns></returns>
        public static DataTable GetPmtList(int CurPage, int PageSize, ref int TotalCount)
        {
            // Calls the generic listpagetext paging procedure. Nine slots are filled by index, and
            // the output @rows at slot 8 is read after execution.
            SqlParameter[] sqlParam = new SqlParameter[9];
            sqlParam[0] = new SqlParameter("@pagerows", SqlDbType.Int);
            sqlParam[0].Value = PageSize;
            sqlParam[1] = new SqlParameter("@pageindex", SqlDbType.Int);
            sqlParam[1].Value = CurPage;
            // The table name and key column are passed as text values, which tells the paging
            // procedure what to page over.
            sqlParam[2] = new SqlParameter("@tab", SqlDbType.NVarChar, 50);
            sqlParam[2].Value = "PmtList";
            sqlParam[3] = new SqlParameter("@keyid", SqlDbType.NVarChar, 50);
            sqlParam[3].Value = "PmtID";

            // The tautology " 1 = 1 " passed as @total means the list is not filtered.
            string SqlWhere = " 1 = 1 ";
            sqlParam[4] = new SqlParameter("@total", SqlDbType.NVarChar, 4000);
            sqlParam[4].Value = SqlWhere;

            // The sort clause is passed as text and is limited to 50 characters by the parameter
            // size.
            string orderby = " ORDER BY PmtID Desc";
            sqlParam[5] = new SqlParameter("@sort", SqlDbType.NVarChar, 50);
            sqlParam[5].Value = orderby;

            // @kid is set to the comma-separated column list and @tt to "*"; how the procedure
            // combines them is decided there.
            sqlParam[6] = new SqlParameter("@kid", SqlDbType.NVarChar, 200);
            sqlParam[6].Value = "PmtID,PmtName,BeginTime,EndTime,Status,Description";
            sqlParam[7] = new SqlParameter("@tt", SqlDbType.NVarChar, 50);
            sqlParam[7].Value = "*";
            // Only @rows has its direction set to Output; the other eight parameters default to
            // Input.
            sqlParam[8] = new SqlParameter("@rows", SqlDbType.Int);
            sqlParam[8].Direction = ParameterDirection.Output;

            // Only ds.Tables[0] is used afterwards.
            DataSet ds = MeltaRoDB.ExecuteDataset(CommandType.StoredProcedure, "listpagetext", sqlParam);
            // Convert.ToInt32 is used here instead of Parse<int>, so a DBNull in @rows makes it
            // throw InvalidCastException instead of producing a number.
            TotalCount = Convert.ToInt32(sqlParam[8].Value);

            return ds.Tables[0];
        }

        //优惠活动/规则
        /// <summary>
        /// 后台获取优惠活动规则列表
        /// </summary>
        /// <param name="pageSize">每页显示的记录数</param>
        /// <param name="pageNo">当前页</param>
        /// <param name="supplierID">供应商ID</param>
        /// <param name="pmtType">促销类型ID</param>
        /// <param name="basicType">前台类型</param>
        /// <param name="subType">前台子类型</param>
        /// <param name="totalPage">总页数</param>
        /// <param name="totalCount">总记录数</param>
        /// <param name="errorFlag">返回状态</param>
        /// <param name="errorMsg">返回消息</param>
        /// <returns></returns>
        public static DataTable GetPmtRuleList(int pageSize, int pageNo, int supplierID, int pmtType, string basicType, string subType,
                                                ref int totalPage, ref int totalCount, ref int errorFlag, ref string errorMsg)
        {
            // Four outputs occupy indexes 0 to 3 (total pages, total count, error flag, message),
            // followed by the filter and paging inputs.
            SqlParameter[] prams =
			{                            
				MeltaRoDB.AddOutParam("@totalpage",SqlDbType.Int,4),
				MeltaRoDB.AddOutParam("@totalcount",SqlDbType.Int,4),
				MeltaRoDB.AddOutParam("@errorflag",SqlDbType.Int,4),
				MeltaRoDB.AddOutParam("@errormsg",SqlDbType.VarChar,200),
				MeltaRoDB.AddInParam("@pmttype",SqlDbType.Int,4,pmtType),
                MeltaRoDB.AddInParam("@basictype",SqlDbType.VarChar,20,basicType),
                MeltaRoDB.AddInParam("@subtype",SqlDbType.VarChar,20,subType),
				MeltaRoDB.AddInParam("@pagesize",SqlDbType.Int,4,pageSize),
				MeltaRoDB.AddInParam("@pageno",SqlDbType.Int,4,pageNo),
                MeltaRoDB.AddInParam("@supplierid",SqlDbType.Int,4,supplierID)
			};

            // A single DataTable is returned, and the outputs are read after it has been filled.
            DataTable table = MeltaRoDB.ExecuteDataTable(CommandType.StoredProcedure, "XpProc_PmtRule_PageList_Get", prams);
            // Each ref argument is overwritten from its fixed array index.
            totalPage = Common.Utils.Parse<int>(prams[0].Value);
            totalCount = Common.Utils.Parse<int>(prams[1].Value);
            errorFlag = Common.Utils.Parse<int>(prams[2].Value);
            errorMsg = Common.Utils.Parse<string>(prams[3].Value);
            return table;
        }

        /// <summary>
        /// 后台获取优惠活动规则列表
        /// </summary>
        /// <param name="CurPage">当前页</param>
        /// <param name="PageSize">每页显示的记录树</param>
        /// <param name="TotalCount">总记录数</param>
        /// <returns></returns>
        public static DataTable GetPmtRuleList(int CurPage, int PageSize, string BasicType, string SubType, ref int TotalCount)
        {
            // Builds the WHERE text for listpagetext. A filter is added only when both types
            // differ from "".
            string SqlWhere = "";
            // A null argument passes this test because null != "". The ?? "" below then turns it
            // into an empty literal, so null plus a value filters on BasicType='' and
            // Subtype='value'.
            if (BasicType != "" && SubType != "")
            {
                // Single quotes are doubled so a value stays inside its literal; for example,
                // BasicType "A'B" and SubType "x" give "BasicType='A''B' and  Subtype='x' ".
                SqlWhere = "BasicType='" + (BasicType ?? "").Replace("'", "''") + "' and  Subtype='" + (SubType ?? "").Replace("'", "''") + "' ";
            }
            else
            {
                // If either argument is "", no type filter is applied at all and every rule is
                // listed.
                SqlWhere = " 1 = 1 ";
            }


            // The parameter layout is the same as GetPmtList, with PmtRule and RuleID as the table
            // and key.
            SqlParameter[] sqlParam = new SqlParameter[9];
            sqlParam[0] = new SqlParameter("@pagerows", SqlDbType.Int);
            sqlParam[0].Value = PageSize;
            sqlParam[1] = new SqlParameter("@pageindex", SqlDbType.Int);
            sqlParam[1].Value = CurPage;
            sqlParam[2] = new SqlParameter("@tab", SqlDbType.NVarChar, 50);
            sqlParam[2].Value = "PmtRule";
            sqlParam[3] = new SqlParameter("@keyid", SqlDbType.NVarChar, 50);
            sqlParam[3].Value = "RuleID";

            sqlParam[4] = new SqlParameter("@total", SqlDbType.NVarChar, 4000);
            sqlParam[4].Value = SqlWhere;

            string orderby = " ORDER BY RuleID Desc";
            sqlParam[5] = new SqlParameter("@sort", SqlDbType.NVarChar, 50);
            sqlParam[5].Value = orderby;

            sqlParam[6] = new SqlParameter("@kid", SqlDbType.NVarChar, 200);
            // These are the columns requested for the rule list page.
            sqlParam[6].Value = "RuleID,RuleName,BasicType,SubType,BeginTime,EndTime,Status,Remark";
            sqlParam[7] = new SqlParameter("@tt", SqlDbType.NVarChar, 50);
            sqlParam[7].Value = "*";
            sqlParam[8] = new SqlParameter("@rows", SqlDbType.Int);
            sqlParam[8].Direction = ParameterDirection.Output;

            // Only the first table of the DataSet is returned.
            DataSet ds = MeltaRoDB.ExecuteDataset(CommandType.StoredProcedure, "listpagetext", sqlParam);
            // As in GetPmtList, Convert.ToInt32 throws if @rows comes back as DBNull.
            TotalCount = Convert.ToInt32(sqlParam[8].Value);

            return ds.Tables[0];
        }

        /// <summary>
        /// 获取限时抢购优惠详细信息
        /// </summary>
        /// <param name="CurPage">当前页</param>
        /// <param name="PageSize">每页显示的记录树</param>
        /// <param name="RuleID">规则ID</param>
        /// <param name="TotalCount">总记录数</param>
        ///<returns>返回优惠信息表</returns>
        public static DataTable GetPmtGoodsList(int CurPage, int PageSize, int RuleID, ref int TotalCount)
        {
            // Only @ruleid is sent as input. CurPage and PageSize are not placed in any parameter.
            SqlParameter[] prams =
			{                            
				MeltaRoDB.AddOutParam("@totalpage",SqlDbType.Int,4),
				MeltaRoDB.AddOutParam("@totalcount",SqlDbType.Int,4),
				MeltaRoDB.AddOutParam("@errorflag",SqlDbType.Int,4),
				MeltaRoDB.AddOutParam("@errorMsg",SqlDbType.VarChar,200),
                MeltaRoDB.AddInParam("@ruleid",SqlDbType.Int,4,RuleID)
			};

            // The procedure's rows are returned as-is.
            DataTable dt = MeltaRoDB.ExecuteDataTable(CommandType.StoredProcedure, "XpProc_PmtGoodsRelateInfo_Get", prams);
            // TotalCount comes from @totalcount at index 1; the other outputs are not copied to
            // the caller.
            TotalCount = Common.Utils.Parse<int>(prams[1].Value);

            return dt;
        }

        /// <summary>
        /// 获取优惠活动规则
        /// </summary>
        ///<param name="pmtID">优惠ID</param>
        ///<returns>返回优惠信息表</returns>
        public static DataTable GetPmtRules(int pmtID)
        {
            // The rule ID is bound rather than concatenated into the SQL text.
            SqlParameter[] prams = 
            {
                MeltaRoDB.AddInParam("@PmtID",SqlDbType.Int,4,pmtID)
            };
            // Returns every PmtRule column for one promotion, in the shape the DataTable overload
            // of GetPmtRuleDetail reads.
            string sqlText = "SELECT * FROM PmtRule Where PmtID = @PmtID ORDER BY PmtID";

            // An unknown PmtID yields an empty table, not null.
            return MeltaRoDB.ExecuteDataTable(CommandType.Text, sqlText, prams);
        }
        #endregion

        #region 删除促销规则
        /// <summary>
        /// 删除优惠活动
        /// </summary>
        /// <param name="pmtIDs">优惠ID集</param>
        public static int DeletePmt(string pmtIDs)
        {
            // Splits the comma-separated IDs; null is treated as "", which yields one empty entry.
            // Each entry is trimmed and converted with Common.Utils.GetIntValue, with 0 passed as
            // the fallback argument.
            string[] ids = (pmtIDs ?? "").Split(',');
            // There is one parameter per entry; SQL Server limits a single request to about 2100
            // parameters.
            SqlParameter[] prams = new SqlParameter[ids.Length];
            string[] names = new string[ids.Length];
            for (int i = 0; i < ids.Length; i++)
            {
                // Parameter names are numbered by position; for example, "3, 7" gives @pmtID0=3
                // and @pmtID1=7.
                names[i] = "@pmtID" + i;
                prams[i] = MeltaRoDB.AddInParam(names[i], SqlDbType.Int, 4, Common.Utils.GetIntValue(ids[i].Trim(), 0));
            }
            // Only the generated parameter names enter the SQL text, giving "IN (@pmtID0,@pmtID1)"
            // for two IDs. Duplicate IDs simply repeat in the list.
            string sqlText = "DELETE FROM PmtList Where PmtID In (" + string.Join(",", names) + ")";
            // Returns the helper's ExecuteNonQuery value for the DELETE.
            return MeltaRoDB.ExecuteNonQuery(CommandType.Text, sqlText, prams);
        }

        //删除优惠活动规则
        /// <summary>
        /// 删除优惠活动规则
        /// </summary>
        /// <param name="ruleIDs">规则IDS集</param>
        /// <param name="errorFlag">返回状态</param>
        /// <param name="errorMsg">返回消息</param>
        public static void DeletePmtRule(string ruleIDs, ref int errorFlag, ref string errorMsg)
        {
            // The raw ruleIDs string goes to the procedure unsplit, limited to 8000 by the
            // parameter size; the outcome comes back through the first two outputs.
            SqlParameter[] prams = 
            {
                MeltaRoDB.AddOutParam("@errorFlag",SqlDbType.Int,4),
                MeltaRoDB.AddOutParam("@errorMsg",SqlDbType.VarChar,200),
                MeltaRoDB.AddInParam("@ruleid",SqlDbType.VarChar,8000,ruleIDs)
            };
            // The ExecuteNonQuery result is ignored.
            MeltaRoDB.ExecuteNonQuery(CommandType.StoredProcedure, "XpProc_PmtRule_Delete", prams);
            // errorFlag and errorMsg are read from slots 0 and 1 after execution.
            errorFlag = Common.Utils.Parse<int>(prams[0].Value);
            errorMsg = Common.Utils.Parse<string>(prams[1].Value);
        }
        #endregion

        #region 前台促销商品

        //获取参加促销的商品[前台]
        /// <summary>
        /// 获取促销活动中参加限时抢购活动的商品
        /// </summary>
        /// <param name="rid">rid</param>
        /// <param name="sort">sort</param>
        /// <param name="pageNo">第几页</param>
        /// <param name="pageSize">页面大小</param>
        /// <param name="totalPage">总页数</param>
        /// <param name="totalCount">totalCount</param>
        /// <param name="errorFlag">errorFlag</param>
        /// <param name="errorMsg">错误信息</param>
        /// <returns></returns>
        public static DataSet GetPromotionPdt(int rid, string sort, int pageNo, int pageSize, ref int totalPage, ref int totalCount, ref int errorFlag, ref string errorMsg)
        {
            // Outputs occupy slots 0 to 3, and the rule ID, sort text and paging values follow as
            // inputs.
            SqlParameter[] prams =
			{                            
				MeltaRoDB.AddOutParam("@totalpage",SqlDbType.Int,4),
				MeltaRoDB.AddOutParam("@totalcount",SqlDbType.Int,4),
				MeltaRoDB.AddOutParam("@errorflag",SqlDbType.Int,4),
				MeltaRoDB.AddOutParam("@errormsg",SqlDbType.VarChar,200),
				MeltaRoDB.AddInParam("@ruleid",SqlDbType.Int,4,rid),
				MeltaRoDB.AddInParam("@sort",SqlDbType.VarChar,50,sort),
				MeltaRoDB.AddInParam("@pagesize",SqlDbType.Int,4,pageSize),
				MeltaRoDB.AddInParam("@pageno",SqlDbType.Int,4,pageNo)
			};

            // The procedure may return several tables, so the whole DataSet is passed back.
            DataSet pmtdatasets = MeltaRoDB.ExecuteDataset(CommandType.StoredProcedure, "XpProc_PdtPromotion_PageList_Get", prams);
            // Paging totals and status are copied out by fixed index after execution.
            totalPage = Common.Utils.Parse<int>(prams[0].Value);
            totalCount = Common.Utils.Parse<int>(prams[1].Value);
            errorFlag = Common.Utils.Parse<int>(prams[2].Value);
            errorMsg = Common.Utils.Parse<string>(prams[3].Value);
            return pmtdatasets;
        }
        #endregion

        #region 旧代码

        //前台

        /// <summary>
        /// 获取优惠详细信息
        /// </summary>
        ///<param name="promotionID">优惠ID</param>
        ///<returns>返回优惠信息表</returns>
        public DataTable GetPromotionsTableByID(int promotionID)
        {
            // The integer ID is concatenated directly into the SQL text. This call uses the
            // connection-string overload of the helper.
            string sqlText = "SELECT * FROM Promotion Where PromotionID = " + promotionID + " ORDER BY PromotionID";
            // Passes null in place of a parameter array.
            return MeltaRoDB.ExecuteDataTable(MeltaRoDB.ConnectionString, CommandType.Text, sqlText, null);
        }

        /// <summary>
        /// 获取当前时间段内的促销优惠
        /// </summary>
        ///<returns>返回优惠信息表</returns>
        public DataTable GetPromotionTable()
        {
            // Joins each Promotion to its activity, requires both Status values to be 1, and keeps
            // rows whose TimeBegin..TimeEnd range contains today. Today is formatted as yyyy-mm-dd
            // by CONVERT style 23, and BETWEEN includes both ends.
            string cmdText = "Select Promotion.* From PromotionActivity,Promotion where PromotionActivity.PromotionActivityID = Promotion.PromotionActivityID And PromotionActivity.Status = 1 And Promotion.Status = 1 And CONVERT(nvarchar(10), GETDATE(),23) between Promotion.TimeBegin And Promotion.TimeEnd ORDER BY BasicType";
            return MeltaRoDB.ExecuteDataTable(MeltaRoDB.ConnectionString, CommandType.Text, cmdText, null);
        }

        /// <summary>
        /// 获取当前时间段内的促销优惠
        /// </summary>
        ///<returns>返回优惠信息表</returns>
        public DataTable GetPromotionTable(string basicType)
        {
            // A null basicType is sent as "", so it matches only rows whose BasicType is the empty
            // string.
            SqlParameter[] prams = 
            {
                MeltaRoDB.AddInParam("@BasicType",SqlDbType.VarChar,50,basicType ?? "")
            };
            // Same active-date filter as the parameterless overload, narrowed to one BasicType and
            // without an ORDER BY.
            string cmdText = "Select Promotion.* From PromotionActivity,Promotion where PromotionActivity.PromotionActivityID = Promotion.PromotionActivityID And PromotionActivity.Status = 1 And Promotion.Status = 1 And CONVERT(nvarchar(10), GETDATE(),23) between Promotion.TimeBegin And Promotion.TimeEnd And BasicType = @BasicType";
            // The bound parameter array is passed in this overload.
            return MeltaRoDB.ExecuteDataTable(MeltaRoDB.ConnectionString, CommandType.Text, cmdText, prams);
        }
        /// <summary>
        /// 获取促销活动团购商品
        /// </summary>
        /// <param name="cid">分类ID</param>
        /// <param name="pageSize">每页显示的记录数</param>
        /// <param name="pageNo">当前页</param>
        /// <param name="totalPage">总页数</param>
        /// <param name="totalCount">总记录数</param>
        /// <param name="errorFlag">返回状态</param>
        /// <param name="errorMsg">返回消息</param>
        /// <returns></returns>
        public static DataSet GetTGGoodsList(string cid, int pageSize, int pageNo, string number, int sort, int status, ref int totalPage, ref int totalCount, ref int errorFlag, ref string errorMsg)
        {
            // Outputs occupy slots 0 to 3, and the category, paging, number, sort and status
            // filters follow as inputs.
            SqlParameter[] prams =
			{                            
				MeltaRoDB.AddOutParam("@totalpage",SqlDbType.Int,4),
				MeltaRoDB.AddOutParam("@totalcount",SqlDbType.Int,4),
				MeltaRoDB.AddOutParam("@errorflag",SqlDbType.Int,4),
				MeltaRoDB.AddOutParam("@errormsg",SqlDbType.VarChar,200),
				MeltaRoDB.AddInParam("@cid",SqlDbType.VarChar,20,cid),
				MeltaRoDB.AddInParam("@pagesize",SqlDbType.Int,4,pageSize),
				MeltaRoDB.AddInParam("@pageno",SqlDbType.Int,4,pageNo),
                MeltaRoDB.AddInParam("@number",SqlDbType.VarChar,20,number),
                MeltaRoDB.AddInParam("@sort",SqlDbType.Int,4,sort),
                MeltaRoDB.AddInParam("@status",SqlDbType.Int,4,status)
			};

            // The returned DataSet is named dt but holds whatever tables the procedure produces.
            DataSet dt = MeltaRoDB.ExecuteDataset(CommandType.StoredProcedure, "XpProc_TGGoodsList_Select", prams);
            // Totals and status are read back from fixed slots 0 to 3.
            totalPage = Common.Utils.Parse<int>(prams[0].Value);
            totalCount = Common.Utils.Parse<int>(prams[1].Value);
            errorFlag = Common.Utils.Parse<int>(prams[2].Value);
            errorMsg = Common.Utils.Parse<string>(prams[3].Value);
            return dt;
        }

        /// <summary>
        /// 获取促销活动团购商品关联信息
        /// </summary>
        /// <param name="ID">ID</param>
        /// <param name="errorFlag">返回状态</param>
        /// <param name="errorMsg">返回消息</param>
        /// <returns></returns>
        public static DataSet GetTGGoodsRelateInfo(int ID, ref int errorFlag, ref string errorMsg)
        {
            // The two outputs come first, followed by the single @id input.
            SqlParameter[] prams =
			{                            
                MeltaRoDB.AddOutParam("@errorflag",SqlDbType.Int,4),
				MeltaRoDB.AddOutParam("@errormsg",SqlDbType.VarChar,200),
                MeltaRoDB.AddInParam("@id",SqlDbType.Int,4,ID)
			};

            // One call yields both the DataSet and the outputs.
            DataSet dt = MeltaRoDB.ExecuteDataset(CommandType.StoredProcedure, "XpProc_TGGoodsRelateInfo_Get", prams);
            // errorFlag and errorMsg are overwritten from slots 0 and 1.
            errorFlag = Common.Utils.Parse<int>(prams[0].Value);
            errorMsg = Common.Utils.Parse<string>(prams[1].Value);

            return dt;
        }

        #endregion

        /// <summary>
        /// 获取参与促销的商品
        /// </summary>
        /// <param name="type">促销类型</param>
        /// <param name="top">前n个</param>
        /// <param name="status">状态</param>
        /// <returns></returns>
        public static DataTable GetPmtGoods(int type, int top, int status)
        {
            // Three integer inputs; how type, top and status are interpreted is left to
            // XpProc_PmtGoods_Get.
            SqlParameter[] prams = 
            {
                MeltaRoDB.AddInParam("@type",SqlDbType.Int,4,type),
                MeltaRoDB.AddInParam("@top",SqlDbType.Int,4,top),
                MeltaRoDB.AddInParam("@status",SqlDbType.Int,4,status)
            };

            // No output parameters are declared, so failures surface only as exceptions from the
            // helper.
            DataTable table = MeltaRoDB.ExecuteDataTable(CommandType.StoredProcedure, "XpProc_PmtGoods_Get", prams);

            return table;
        }

        /// <summary>
        /// 添加团购商品
        /// </summary>
        /// <param name="ruleID">规则ID</param>
        /// <param name="productID">商品ID</param>
        /// <param name="goodsID">规格ID</param>
        /// <param name="memberID">会员ID</param>
        /// <param name="receiverName">收货人</param>
        /// <param name="receiverAddress">收货地址</param>
        /// <param name="receiverPostalCode">收货邮编</param>
        /// <param name="receiverPhone">收货电话</param>
        /// <param name="receiverMobile">收货手机</param>
        /// <param name="quantity">数量</param>
        /// <param name="balance">余数</param>
        /// <param name="errorFlag">返回状态</param>
        /// <param name="errorMsg">返回消息</param>
        public static void AddTuanGou(int ruleID, int productID, int goodsID, int memberID, string receiverName, string receiverAddress, string receiverPostalCode, string receiverPhone, string receiverMobile, int quantity, ref int balance, ref int errorFlag, ref string errorMsg)
        {
            // The caller's address is obtained here instead of being passed in, and is sent as
            // @addip.
            string ip = Common.Utils.GetIP();

            // @balance, @errorFlag and @errormsg occupy slots 0 to 2, in that order, for the reads
            // after execution.
            SqlParameter[] prams =
            {
                MeltaRoDB.AddOutParam("@balance",SqlDbType.Int,4),
				MeltaRoDB.AddOutParam("@errorFlag",SqlDbType.Int,4),
				MeltaRoDB.AddOutParam("@errormsg",SqlDbType.VarChar,200),
				MeltaRoDB.AddInParam("@ruleid",SqlDbType.Int,4,ruleID),
				MeltaRoDB.AddInParam("@productid",SqlDbType.Int,4,productID),
				MeltaRoDB.AddInParam("@goodsid",SqlDbType.Int,4,goodsID),
				MeltaRoDB.AddInParam("@memberid",SqlDbType.Int,4,memberID),
                MeltaRoDB.AddInParam("@addip",SqlDbType.VarChar,50,ip),
                MeltaRoDB.AddInParam("@receiverName",SqlDbType.VarChar,200,receiverName),
                MeltaRoDB.AddInParam("@receiverAddress",SqlDbType.VarChar,510,receiverAddress),
                MeltaRoDB.AddInParam("@receiverPostalCode",SqlDbType.VarChar,50,receiverPostalCode),
                MeltaRoDB.AddInParam("@receiverPhone",SqlDbType.VarChar,50,receiverPhone),
                MeltaRoDB.AddInParam("@receiverMobile",SqlDbType.VarChar,50,receiverMobile),
                MeltaRoDB.AddInParam("@quantity",SqlDbType.Int,4,quantity)
			};

            // The ExecuteNonQuery result is discarded; balance and status come from the outputs.
            MeltaRoDB.ExecuteNonQuery(CommandType.StoredProcedure, "XpProc_TuanGou_Add", prams);
            // balance is taken from output slot 0 and replaces the caller's value.
            balance = Common.Utils.Parse<int>(prams[0].Value);
            // The error flag and message follow in slots 1 and 2.
            errorFlag = Common.Utils.Parse<int>(prams[1].Value);
            errorMsg = Common.Utils.Parse<string>(prams[2].Value);
        }
        #endregion

        #region 促销（旧）

        #region 促销查询
        /// <summary>
        /// 获取促销活动列表
        /// </summary>
        ///<returns>返回优惠信息表</returns>
        public SqlDataReader GetPromotions()
        {
            // Returns an open SqlDataReader, so the caller must close it.
            string sqlText = "SELECT * FROM Promotion ORDER BY PromotionID";
            return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, sqlText, null);
        }

        /// <summary>
        /// 获取促销活动
        /// </summary>
        ///<param name="promotionID">促销活动ID</param>
        ///<returns>返回优惠信息表</returns>
        public PromotionDetails GetPromotionDetails(int promotionID)
        {
            // The ordinal reads below depend on this exact column order; adding or moving a column
            // shifts every GetXxx index. The ID is concatenated directly into the SQL text.
            string sqlText = "SELECT PromotionID,PromotionActivityID,TimeBegin,TimeEnd,OrderMoneyFrom,OrderMoneyTo,Description,Solution,CanUseCoupons,AddTime,BasicType,Status,Disabled FROM Promotion WHERE PromotionID = " + promotionID;
            // The reader is closed at the end of this method on both paths.
            SqlDataReader reader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, sqlText, null);
            // The entity is created before the row check, so a missing ID returns a default-valued
            // PromotionDetails instead of null.
            PromotionDetails ed = new PromotionDetails();

            // HasRows is checked first so that Read is only called when a row exists; only the
            // first row is mapped.
            if (reader.HasRows)
            {
                reader.Read();
                ed.PromotionID = promotionID;
                // Ordinal 0 (PromotionID) is skipped because the ID is taken from the argument.
                ed.PromotionActivityID = reader.GetInt32(1);
                ed.TimeBegin = reader.GetDateTime(2);
                ed.TimeEnd = reader.GetDateTime(3);
                ed.OrderMoneyFrom = reader.GetDecimal(4);
                ed.OrderMoneyTo = reader.GetDecimal(5);
                // The typed getters throw if their column is NULL, so Description and Solution
                // must hold values.
                ed.Description = reader.GetString(6);
                ed.Solution = reader.GetString(7);
                ed.CanUseCoupons = reader.GetInt32(8);
                ed.AddTime = reader.GetDateTime(9);
                ed.BasicType = reader.GetString(10);
                // Status is true only when the value's string form is exactly "1"; for example, 1
                // gives true, and 0 or 2 give false.
                ed.Status = reader.GetValue(11).ToString() == "1" ? true : false;
                ed.Disabled = reader.GetInt32(12);
            }

            // The reader is closed whether or not a row was read.
            reader.Close();
            return ed;
        }
        #endregion

        #region 促销设置
        /// <summary>
        /// 添加促销
        /// </summary>
        /// <param name="promotionActivityID">促销ID</param>
        /// <param name="timeBegin">开始时间</param>
        /// <param name="timeEnd">结束时间</param>
        /// <param name="orderMoneyFrom">订单金额(From)</param>
        /// <param name="orderMoneyTo">订单金额(To)</param>
        /// <param name="description">描述</param>
        /// <param name="solution">方案</param>
        /// <param name="canUseCoupons">是否可以使用优惠券</param>
        /// <param name="addTime">创建时间</param>
        /// <param name="basicType">类型</param>
        /// <param name="status">状态</param>
        /// <param name="disabled">是否已生效</param>
        /// <returns>返回新增ID</returns>
        public int AddPromotion(int promotionActivityID, DateTime timeBegin, DateTime timeEnd, decimal orderMoneyFrom, decimal orderMoneyTo, string description, string solution, int canUseCoupons, DateTime addTime, string basicType, bool status, int disabled)
        {
            // Computes the next ID as Max(PromotionID) + 1. On an empty table the sum is NULL, the
            // scalar is DBNull, and ToString() gives "".
            string ss = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT Max(PromotionID) + 1 FROM Promotion", null).ToString();
            // "" maps to 1; otherwise the text is parsed, so a scalar of 42 gives ID 42.
            int newPromotionID = int.Parse(ss == "" ? "1" : ss.ToString());

            // Builds a literal INSERT. Dates use the "s" format (yyyy-MM-ddTHH:mm:ss), strings
            // have single quotes doubled, and status becomes 1 or 0. A null description, solution
            // or basicType throws here, before the try block, so the exception reaches the caller
            // instead of producing -1.
            string sqlText = "INSERT INTO Promotion " +
                                    "(PromotionID," +
                                    "PromotionActivityID," +
                                    "TimeBegin," +
                                    "TimeEnd," +
                                    "OrderMoneyFrom," +
                                    "OrderMoneyTo," +
                                    "Description," +
                                    "Solution," +
                                    "CanUseCoupons," +
                                    "AddTime," +
                                    "BasicType," +
                                    "Status," +
                                    "Disabled) " +

                                    "VALUES (" +
                                    newPromotionID + "," +
                                    promotionActivityID + ",'" +
                                    timeBegin.ToString("s") + "','" +
                                    timeEnd.ToString("s") + "'," +
                                    orderMoneyFrom + "," +
                                    orderMoneyTo + ",'" +
                                    description.Replace("'", "''") + "','" +
                                    solution.Replace("'", "''") + "'," +
                                    canUseCoupons + ",'" +
                                    addTime.ToString("s") + "','" +
                                    basicType.Replace("'", "''") + "'," +
                                    (status ? 1 : 0) + "," +
                                    disabled + ")";

            // Only the execution is wrapped, so SQL errors such as a key conflict are turned into
            // a return value.
            try
            {
                MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sqlText, null);
            }
            catch
            {
                // Any exception discards the computed ID and signals failure with -1.
                newPromotionID = -1;
            }

            // On success this is the ID written into the row; on failure it is -1.
            return newPromotionID;
        }
        /// <summary>
        /// 更新促销活动
        /// </summary>
        ///<returns>返回影响行数</returns>
        public int UpdatePromotion(int promotionID, int promotionActivityID, DateTime timeBegin, DateTime timeEnd, decimal orderMoneyFrom, decimal orderMoneyTo, string description, string solution, int canUseCoupons, DateTime addTime, string basicType, bool status, int disabled)
        {
            // rowsAffected is 0 by default and is replaced by the helper's result or by -1.
            int rowsAffected = 0;

            // Same literal formatting as AddPromotion; every column except PromotionID is
            // overwritten, including AddTime. Null strings throw here, outside the try block.
            string sqlText = "UPDATE Promotion Set " +
                            "PromotionActivityID = " + promotionActivityID + "," +
                            "TimeBegin = '" + timeBegin.ToString("s") + "'," +
                            "TimeEnd = '" + timeEnd.ToString("s") + "'," +
                            "OrderMoneyFrom = " + orderMoneyFrom + "," +
                            "OrderMoneyTo = " + orderMoneyTo + "," +
                            "Description = '" + description.Replace("'", "''") + "'," +
                            "Solution = '" + solution.Replace("'", "''") + "'," +
                            "CanUseCoupons = " + canUseCoupons + "," +
                            "AddTime = '" + addTime.ToString("s") + "'," +
                            "BasicType = '" + basicType.Replace("'", "''") + "'," +
                            "Status = " + (status ? 1 : 0) + "," +
                            "Disabled = " + disabled +
                            " Where PromotionID = " + promotionID;
            // Only the execution is guarded, so a failure returns -1 rather than throwing.
            try
            {
                // The helper's row count for the UPDATE becomes the return value.
                rowsAffected = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sqlText, null);
            }
            catch
            {
                // -1 marks a failed statement, which separates it from 0 rows matched.
                rowsAffected = -1;
            }
            return rowsAffected;
        }

        //删除优惠
        /// <summary>
        /// 删除优惠活动
        /// </summary>
        ///<returns>返回影响行数</returns>
        public int DeletePromotion(int promotionID)
        {
            // Starts at 0 and is replaced by the helper's count or by -1.
            int rowsAffected = 0;

            // The integer ID is concatenated directly into the DELETE text.
            string sqlText = "DELETE FROM Promotion Where PromotionID = " + promotionID;
            // Any exception from the helper is caught, so this method does not throw for database
            // errors.
            try
            {
                rowsAffected = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sqlText, null);
            }
            catch
            {
                // -1 means the DELETE failed; 0 means no row had that PromotionID.
                rowsAffected = -1;
            }
            return rowsAffected;
        }
        #endregion 

        #endregion
    }
}
