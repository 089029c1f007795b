/*
 * Reads and writes the shop's site-wide settings, kept as columns of the Config table, plus two
 * single-line .licx files under the application's base directory. Many members hard-code the row
 * with ConfigID 1, and the others take the ConfigID as an argument. GetConfigDetails maps the row
 * returned by the XpProc_SystemConfig_Select procedure into a ConfigDetails object, and
 * GetSystemConfig and GetSystemConfig2 keep that object in the ASP.NET cache so later requests
 * skip the database. UpdateConfig rewrites most columns at once and then drops the "ShopConfig"
 * cache entry, while the smaller setters write one or a few columns and leave cached copies as
 * they are. Several values are '|'-joined strings (order and product number rules, AliPaySettings,
 * Settings) whose part positions the readers and writers here must agree on.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Collections.Generic;

using MeltaRo.Common;
using MeltaRo.DBUtility;
using System.Reflection;

namespace MeltaRo.Utility
{
	/// <summary>
	/// Holds no fields, so an instance made with new ConfigDB() carries no state, and static and
	/// instance members differ only in how callers reach them; the members work through MeltaRoDB,
	/// HttpContext.Current.Cache, the file system or assembly attributes.
	/// </summary>
	public	class ConfigDB
	{
        /// <summary>
        /// 添加友盟统计帐号
        /// </summary>
        /// <param name="account">友盟帐号</param>
        /// <param name="status">是否启用</param>
        /// <param name="configID">配置标记</param>
        /// <returns></returns>
        public static int AddCnzzAcount(string account, byte status, int configID)
        {
            // Account and switch are written together through bound parameters, so quotes in
            // account need no doubling here; @status is declared as Bit and is given the byte as
            // passed, so callers should send 0 or 1.
            string strSql = "update config set CnzzAccount=@account,CnzzStatus=@status where ConfigID=@configID";
            SqlParameter[] cmdParms = {
                MeltaRoDB.AddInParam("@account",SqlDbType.VarChar,100,account),
                MeltaRoDB.AddInParam("@status",SqlDbType.Bit,1,status),
                MeltaRoDB.AddInParam("@configID",SqlDbType.Int,4,configID),
            };
            // Returns whatever MeltaRoDB.ExecuteNonQuery reports; unlike most members below, this
            // overload is called without an explicit connection string.
            return MeltaRoDB.ExecuteNonQuery(CommandType.Text, strSql, cmdParms);
        }
        /// <summary>
        /// 更新友盟统计所有状态
        /// </summary>
        /// <param name="status">状态值</param>
        /// <param name="configID">配置标记</param>
        /// <returns></returns>
        public static int UpdateCnzzStaus(byte status, int configID)
        {
            // Changes only CnzzStatus and leaves CnzzAccount as it is; neither this nor
            // AddCnzzAcount clears the cached ConfigDetails, whose CnzzStatus keeps its old value
            // until that entry is removed or expires.
            string strSql = "update config set CnzzStatus=@status where ConfigID=@configID";
            SqlParameter[] cmdParms = {
                MeltaRoDB.AddInParam("@status",SqlDbType.Bit,1,status),
                MeltaRoDB.AddInParam("@configID",SqlDbType.Int,4,configID),
            };
            return MeltaRoDB.ExecuteNonQuery(CommandType.Text, strSql, cmdParms);
        }

        /// <summary>
        /// 是否开启了UKey
        /// </summary>
        public bool IsUKeyEnabled()
        {
            // The scalar goes through ToString and int.Parse, so a NULL column (DBNull, whose text
            // is empty) throws FormatException; any positive stored value counts as enabled, e.g.
            // 1 gives true and 0 gives false.
            int Result = int.Parse(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT uKeyEnabled FROM Config WHERE ConfigID = 1", null).ToString());

            return Result > 0;
        }

        /// <summary>
        /// 取得UKey标识码，已解密
        /// </summary>
        public string GetUKeyCode()
        {
            string strSql = "SELECT [UKeyCode] FROM Config WHERE ConfigID = 1";
            // The stored code is encrypted; it is passed through MeltaRoEncrypt.LicxDecrypt, the
            // same step GetConfigDetails applies to its UKeyCode column.
            string UKeyCode = MeltaRoEncrypt.LicxDecrypt(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql).ToString());
            return UKeyCode;
        }

        /// <summary>
        /// 更新订单编号生成规则
        /// </summary>
        /// <param name="configID">需更新的记录ID</param>
        /// <param name="numberRule">使用的数字生成规则</param>
        /// <param name="timeFormat">时间格式</param>
        /// <param name="orderNumber">下一个可使用的号码</param>
        public void UpdateOrderNumberRule(int configID, string numberRule, string timeFormat, int orderNumber)
        {
            // Quotes are doubled because the values are pasted inside a literal SQL string below;
            // a rule text of A'B becomes A''B between the quotes.
            numberRule = numberRule.Replace("'", "''");
            timeFormat = timeFormat.Replace("'", "''");

            // Stored as three '|'-separated parts, rule|timeFormat|number; e.g. "A", "yyyyMMdd"
            // and 1001 give "A|yyyyMMdd|1001", the text GetOrderNumberRule later returns
            // unchanged. A '|' inside rule or format would shift those positions.
            string svalue = numberRule + "|" + timeFormat + "|" + orderNumber.ToString();

            string strsql = "UPDATE Config SET	OrderNumberRule = '" + svalue + "' WHERE ConfigID =" + configID;
            // Database errors are discarded and the method returns nothing, so the caller gets no
            // sign of a failed write; a null numberRule or timeFormat still throws, from Replace
            // above, before this try is reached.
            try
            {
                MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, System.Data.CommandType.Text, strsql.ToString());
            }
            catch { }

        }
         /// <summary>
        /// 更新商品编号生成规则
        /// </summary>
        /// <param name="configID">需更新的记录ID</param>
        /// <param name="numberRule">使用的数字生成规则</param>
        /// <param name="lead">商品编号前导码</param>
        /// <param name="timeFormat">时间格式</param>
        /// <param name="productNo">下一个可使用的号码</param>
        public void UpdateProductNoRule(int configID, string numberRule, string lead, string timeFormat, int productNo)
        {
            // Same quote doubling as UpdateOrderNumberRule, applied here to the extra lead part as
            // well.
            numberRule = numberRule.Replace("'", "''");
            timeFormat = timeFormat.Replace("'", "''");
            lead = lead.Replace("'", "''");

            // Four '|'-separated parts in the order rule|lead|timeFormat|number; e.g. "B", "P",
            // "yyMM" and 7 give "B|P|yyMM|7", which GetProductNoRule hands back unsplit.
            string svalue = numberRule + "|" + lead + "|" + timeFormat + "|" + productNo.ToString();

            string strsql = "UPDATE Config SET	ProductNoRule = '" + svalue + "' WHERE ConfigID =" + configID;
            // As in UpdateOrderNumberRule, any exception from the update is discarded.
            try
            {
                MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, System.Data.CommandType.Text, strsql.ToString());
            }
            catch { }

        }

        public string GetDefaultLanguage()
        {
            // Reads Language live from row 1, bypassing the cache; because ToString is called on
            // the scalar, a NULL column comes back as an empty string.
            string Result = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT [Language] FROM Config WHERE ConfigID = 1").ToString();

            return Result;
        }

        public bool GetMemberShowPrice()
        {
            string strsql = "SELECT MemberShowPrice FROM Config WHERE ConfigID = 1";
            // True only when the scalar's text is exactly "1"; any other text, including the empty
            // text of a NULL column, gives false.
            bool Result = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strsql).ToString() == "1" ? true : false;

            return Result;
        }

        public string GetOrderNumberRule(int configID)
        {
            // Returns the raw rule|timeFormat|number text written by UpdateOrderNumberRule;
            // splitting it is left to the caller.
            string Result = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT OrderNumberRule FROM Config WHERE ConfigID = " + configID).ToString();

            return Result;
        }

         public string GetProductNoRule(int configID)
        {
            // Returns the raw rule|lead|timeFormat|number text written by UpdateProductNoRule.
            string Result = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT ProductNoRule FROM Config WHERE ConfigID = " + configID).ToString();

            return Result;
        }

        public ConfigDetails GetSystemConfig()
        {
            ConfigDetails model = new ConfigDetails();

            // Needs HttpContext.Current, so it works only on a request thread. The cached object
            // itself is handed to every caller, so changing its properties changes what later
            // requests see until the entry is removed.
            if (HttpContext.Current.Cache["ShopConfig"] != null)
            {
                model = (ConfigDetails)HttpContext.Current.Cache["ShopConfig"];
            }
            else
            {
                // Always loads row 1; the entry is cached with no absolute expiry and a one-day
                // sliding window, so it stays as long as it is read at least once a day, and
                // UpdateConfig removes it after saving.
                model = this.GetConfigDetails(1);
                // Cache.Add keeps an existing entry in place, so if another request stored
                // "ShopConfig" in the meantime that entry wins, while this request still returns
                // its own freshly loaded copy.
                HttpContext.Current.Cache.Add("ShopConfig", model, null, System.Web.Caching.Cache.NoAbsoluteExpiration, new System.TimeSpan(1, 0, 0, 0), System.Web.Caching.CacheItemPriority.High, null);
            }
            return model;

        }

        public ConfigDetails GetSystemConfig2(string page)
        {
            ConfigDetails model = new ConfigDetails();

            // Same pattern as GetSystemConfig, but keyed per page as "SystemConfig-" plus page,
            // e.g. "SystemConfig-index", with a 30-minute sliding window; each page key holds its
            // own copy of row 1.
            if (HttpContext.Current.Cache["SystemConfig-" + page] != null)
            {
                model = (ConfigDetails)HttpContext.Current.Cache["SystemConfig-" + page];
            }
            else
            {
                model = this.GetConfigDetails(1);
                // UpdateConfig removes only "ShopConfig", so these per-page copies keep old values
                // until they go 30 minutes without being read.
                HttpContext.Current.Cache.Add("SystemConfig-" + page, model, null, System.Web.Caching.Cache.NoAbsoluteExpiration, new System.TimeSpan(0, 0, 30, 0), System.Web.Caching.CacheItemPriority.High, null);
            }
            return model;
        }

        public ConfigDetails GetConfigDetails(int configID)
        {
            // Loads one configuration row through the XpProc_SystemConfig_Select stored procedure
            // with configID as its only parameter.
            SqlParameter[] cmdParms = {
                MeltaRoDB.AddInParam("@configID",SqlDbType.Int,4,configID) };

            DataTable detail = MeltaRoDB.ExecuteDataTable(System.Data.CommandType.StoredProcedure, "XpProc_SystemConfig_Select", cmdParms);

            // Every field below reads Rows[0], so a configID with no row makes the DataTable throw
            // IndexOutOfRangeException before any field is set.
            ConfigDetails model = new ConfigDetails();

            // ConfigID is taken from the argument, not from the result row.
            model.ConfigID = configID;
            // String columns go through Utils.Parse with "" as the fallback value, while numeric
            // and flag columns mostly pass no fallback.
            model.SiteName = Utils.Parse<string>(detail.Rows[0]["SiteName"], "");
            model.SiteUrl = Utils.Parse<string>(detail.Rows[0]["SiteUrl"], "");
            model.CompanyName = Utils.Parse<string>(detail.Rows[0]["CompanyName"], "");
            model.Linkman = Utils.Parse<string>(detail.Rows[0]["Linkman"], "");
            model.Phone = Utils.Parse<string>(detail.Rows[0]["Phone"], "");
            model.Mobile = Utils.Parse<string>(detail.Rows[0]["Mobile"], "");
            model.Email = Utils.Parse<string>(detail.Rows[0]["Email"], "");
            model.Postalcode = Utils.Parse<string>(detail.Rows[0]["Postalcode"], "");
            model.Address = Utils.Parse<string>(detail.Rows[0]["Address"], "");
            model.SiteLogo = Utils.Parse<string>(detail.Rows[0]["SiteLogo"], "");
            model.SiteTitle = Utils.Parse<string>(detail.Rows[0]["SiteTitle"], "");
            model.MetaDescription = Utils.Parse<string>(detail.Rows[0]["MetaDescription"], "");
            model.MetaKeywords = Utils.Parse<string>(detail.Rows[0]["MetaKeywords"], "");
            model.Copyright = Utils.Parse<string>(detail.Rows[0]["Copyright"], "");

            model.SmtpServer = Utils.Parse<string>(detail.Rows[0]["SmtpServer"], "");
            model.SmtpAccount = Utils.Parse<string>(detail.Rows[0]["SmtpAccount"], "");
            model.SmtpPassword = Utils.Parse<string>(detail.Rows[0]["SmtpPassword"], "");
            // SmtpMailbox is the one string column read here without the "" fallback.
            model.SmtpMailbox = Utils.Parse<string>(detail.Rows[0]["SmtpMailbox"]);
            model.SmtpPort = Utils.Parse<string>(detail.Rows[0]["SmtpPort"], "");
            // Flag columns become bool by comparing the parsed number with 1, so a stored 2 reads
            // as false.
            model.SmtpValidate = Utils.Parse<int>(detail.Rows[0]["SmtpValidate"]) == 1 ? true : false;
            model.SmtpCode = Utils.Parse<string>(detail.Rows[0]["SmtpCode"], "");

            model.DateFormat = Utils.Parse<string>(detail.Rows[0]["DateFormat"], "");
            model.MarkUnit = Utils.Parse<int>(detail.Rows[0]["MarkUnit"]);
            model.ShopStop = Utils.Parse<byte>(detail.Rows[0]["ShopStop"]) == 1 ? true : false;
            model.ShopStopWords = Utils.Parse<string>(detail.Rows[0]["ShopStopWords"], "");

            model.UseCache = Utils.Parse<byte>(detail.Rows[0]["UseCache"]) == 1 ? true : false;
            model.CacheTime = Utils.Parse<int>(detail.Rows[0]["CacheTime"]);

            model.LinkAllowApply = Utils.Parse<byte>(detail.Rows[0]["LinkAllowApply"]) == 1 ? true : false;
            model.LinkLogoWidth = Utils.Parse<int>(detail.Rows[0]["LinkLogoWidth"]);
            model.LinkLogoHeight = Utils.Parse<int>(detail.Rows[0]["LinkLogoHeight"]);

            model.UploadType = Utils.Parse<string>(detail.Rows[0]["UploadType"], "");
            model.MaxFileSize = Utils.Parse<int>(detail.Rows[0]["MaxFileSize"]);

            model.ProductPageSize = Utils.Parse<int>(detail.Rows[0]["ProductPageSize"]);
            model.BulletinSizeInIndex = Utils.Parse<int>(detail.Rows[0]["BulletinSizeInIndex"]);
            model.NewProductSizeInIndex = Utils.Parse<int>(detail.Rows[0]["NewProductSizeInIndex"]);
            model.HotProductSizeInIndex = Utils.Parse<int>(detail.Rows[0]["HotProductSizeInIndex"]);
            model.CommendProductSizeInIndex = Utils.Parse<int>(detail.Rows[0]["CommendProductSizeInIndex"]);
            model.DiscountProductSizeInIndex = Utils.Parse<int>(detail.Rows[0]["DiscountProductSizeInIndex"]);

            model.Language = Utils.Parse<string>(detail.Rows[0]["Language"], "");
            model.TemplateFolder = Utils.Parse<string>(detail.Rows[0]["TemplateFolder"], "");

            model.StatsToolName = Utils.Parse<string>(detail.Rows[0]["StatsToolName"], "");
            model.StatsCode = Utils.Parse<string>(detail.Rows[0]["StatsCode"], "");
            model.StatsLoginUrl = Utils.Parse<string>(detail.Rows[0]["StatsLoginUrl"], "");

            model.DefaultHeadAD = Utils.Parse<string>(detail.Rows[0]["DefaultHeadAD"], "");
            model.StorageAlert = Utils.Parse<int>(detail.Rows[0]["StorageAlert"]);

            // AliPaySettings holds flag|image, the text UpdateAliPayConfig writes and
            // GetAlipayType returns raw.
            string s = Utils.Parse<string>(detail.Rows[0]["AliPaySettings"], "");
            string[] ss = s.Split('|');

            // With fewer than two parts, e.g. "1" or "", payment is treated as off with no button
            // image; "1|pay.gif" gives AliPayOpen true and image "pay.gif", and a third part would
            // be ignored.
            if (ss.Length < 2)
            {
                model.AliPayOpen = false;
                model.AliPayButtonImage = "";
            }
            else
            {
                model.AliPayOpen = ss[0].ToString() == "1" ? true : false;
                model.AliPayButtonImage = ss[1].ToString();
            }

            model.Settings = Utils.Parse<string>(detail.Rows[0]["Settings"], "");
            model.html = Utils.Parse<string>(detail.Rows[0]["html"], "");
            // Static is set to false here whatever the row holds; it is not read from the
            // database.
            model.Static = false;
            model.SCode = Utils.Parse<string>(detail.Rows[0]["SCode"], "");

            model.PhoneMessage = Utils.Parse<string>(detail.Rows[0]["PhoneMessage"], "");
            model.uKeyEnabled = Utils.Parse<int>(detail.Rows[0]["uKeyEnabled"]) == 1 ? true : false;
            // Decrypted the same way GetUKeyCode does, so the model carries the plain code.
            model.UKeyCode = MeltaRoEncrypt.LicxDecrypt(Utils.Parse<string>(detail.Rows[0]["UKeyCode"], ""));

            model.MemberShowPrice = Utils.Parse<int>(detail.Rows[0]["MemberShowPrice"]) == 1 ? true : false;
            model.ShowSort = Utils.Parse<string>(detail.Rows[0]["ShowSort"], "");
            model.MeltaRoADType = Utils.Parse<int>(detail.Rows[0]["MeltaRoADType"]);
            model.MemberMaxAddressCount = Utils.Parse<int>(detail.Rows[0]["MemberMaxAddressCount"]);

            model.ProductReviewScore = Utils.Parse<int>(detail.Rows[0]["ProductReviewScore"]);
            model.TaxRate = Utils.Parse<string>(detail.Rows[0]["TaxRate"], "");
            model.RegScore = Utils.Parse<int>(detail.Rows[0]["RegScore"]);
            model.CardScore = Utils.Parse<int>(detail.Rows[0]["CardScore"]);
            model.ScoreRate = Utils.Parse<decimal>(detail.Rows[0]["ScoreRate"]);
            model.CnzzAccount = Utils.Parse<string>(detail.Rows[0]["CnzzAccount"], "");
            // CnzzStatus and PicWatermark are parsed straight to bool rather than compared with 1
            // like the other flags above.
            model.CnzzStatus = Utils.Parse<bool>(detail.Rows[0]["CnzzStatus"]);
            // Path comes from the WritePath appSettings key rather than the database; if that key
            // is absent, ToString on the null value throws NullReferenceException and the whole
            // load fails.
            model.Path = System.Configuration.ConfigurationSettings.AppSettings["WritePath"].ToString();
            model.PicWatermark = Utils.Parse<bool>(detail.Rows[0]["PicWatermark"]);
            model.PicWatermarkPosition = Utils.Parse<byte>(detail.Rows[0]["PicWatermarkPosition"]);
            model.PicWatermarkTransparent = Utils.Parse<float>(detail.Rows[0]["PicWatermarkTransparent"]);
            return model;
        }

        public int UpdateAliPayConfig(string newSetting)
        {
            int Result = 0;
            try
            {
                // A null setting is stored as an empty string, which GetConfigDetails then reads
                // as payment off; the "ShopConfig" cache entry is not cleared, so cached copies
                // keep the old AliPay values until they expire.
                Result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, System.Data.CommandType.Text, "Update Config Set AliPaySettings = '" + (newSetting ?? "").Replace("'", "''") + "' WHERE ConfigID = 1", null);
            }
            catch
            {
                // -1 marks a failed update; otherwise the value is whatever ExecuteNonQuery
                // returned.
                Result = -1;
            }
            return Result;
        }

        /// <summary>
        /// 更新站点配置信息
        /// </summary>
        /// <param name="configID">ID</param>
        /// <returns></returns>
        public int UpdateConfig(int configID,
                                string siteName, string siteUrl, string companyName,
                                string linkman, string phone, string mobile,
                                string email, string postalcode, string address,
                                string siteLogo, string siteTitle, string metaDescription,
                                string metaKeywords, string copyright, string smtpServer,
                                string smtpAccount, string smtpPassword, string smtpMailbox,
                                string smtpPort, bool smtpValidate, string smtpCode,
                                string dateFormat, int markUnit, bool shopStop,
                                string shopStopWords, bool useCache, int cacheTime,
                                bool linkAllowApply, int linkLogoWidth, int linkLogoHeight,
                                string uploadType, int maxFileSize, int productPageSize,
                                int bulletinSizeInIndex, int newProductSizeInIndex, int hotProductSizeInIndex,
                                int commendProductSizeInIndex, int discountProductSizeInIndex,
                                string language, string templateFolder,
                                string defaultHeadAD, int storageAlert, string settings,
                                string html, string scode, string phoneMessage,
                                bool uKeyEnabled, bool memberShowPrice, string showSort, int memberMaxAddressCount,
                                bool picWatermark, byte picWatermarkPosition, double picWatermarkTransparent)
        {
            // Every string argument is quote-doubled and placed inside a SQL literal, so none may
            // be null: Replace would throw NullReferenceException before the try below, and the
            // cache entry would not be removed.
            siteName = siteName.Replace("'", "''");
            siteUrl = siteUrl.Replace("'", "''");

            companyName = companyName.Replace("'", "''");

            // Each fragment opens by closing the previous value's literal when that value was a
            // string, which is why some pieces start with "'," and others with ","; booleans are
            // written as 1 or 0 and integers as text, e.g. markUnit 5 and shopStop true give
            // "MarkUnit = 5,ShopStop = 1". AliPaySettings, UKeyCode, the Cnzz, stats, tax and
            // score columns and MeltaRoADType are not part of this statement and have their own
            // setters.
            string strsql = "UPDATE Config SET	" +
                                        "SiteName = '" + siteName +
                                        "',SiteUrl = '" + siteUrl +
                                        "',CompanyName = '" + companyName +
                                        "',Linkman = '" + linkman.Replace("'", "''") +
                                        "',Phone = '" + phone.Replace("'", "''") +
                                        "',Mobile = '" + mobile.Replace("'", "''") +
                                        "',Email = '" + email.Replace("'", "''") +
                                        "',Postalcode = '" + postalcode.Replace("'", "''") +
                                        "',Address = '" + address.Replace("'", "''") +
                                        "',SiteLogo = '" + siteLogo.Replace("'", "''") +
                                        "',SiteTitle = '" + siteTitle.Replace("'", "''") +
                                        "',MetaDescription = '" + metaDescription.Replace("'", "''") +
                                        "',MetaKeywords = '" + metaKeywords.Replace("'", "''") +
                                        "',Copyright = '" + copyright.Replace("'", "''") +
                                        "',SmtpServer = '" + smtpServer.Replace("'", "''") +
                                        "',SmtpAccount = '" + smtpAccount.Replace("'", "''") +
                                        "',SmtpPassword = '" + smtpPassword.Replace("'", "''") +
                                        "',SmtpMailbox = '" + smtpMailbox.Replace("'", "''") +
                                        "',SmtpPort = '" + smtpPort.Replace("'", "''") +
                                        "',SmtpValidate = " + (smtpValidate ? "1" : "0") +
                                        ",SmtpCode = '" + smtpCode.Replace("'", "''") +
                                        "',DateFormat = '" + dateFormat.Replace("'", "''") +
                                        "',MarkUnit = " + markUnit +
                                        ",ShopStop = " + (shopStop ? "1" : "0") +
                                        ",ShopStopWords = '" + shopStopWords.Replace("'", "''") +
                                        "',UseCache = " + (useCache ? "1" : "0") +
                                        ",CacheTime = " + cacheTime +
                                        ",LinkAllowApply = " + (linkAllowApply ? "1" : "0") +
                                        ",LinkLogoWidth = " + linkLogoWidth +
                                        ",LinkLogoHeight = " + linkLogoHeight +
                                        ",UploadType = '" + uploadType.Replace("'", "''") +
                                        "',MaxFileSize = " + maxFileSize +
                                        ",ProductPageSize = " + productPageSize +
                                        ",BulletinSizeInIndex = " + bulletinSizeInIndex +
                                        ",NewProductSizeInIndex = " + newProductSizeInIndex +
                                        ",HotProductSizeInIndex = " + hotProductSizeInIndex +
                                        ",CommendProductSizeInIndex = " + commendProductSizeInIndex +
                                        ",DiscountProductSizeInIndex = " + discountProductSizeInIndex +
                                        ",[Language] = '" + language.Replace("'", "''") +
                                        "',TemplateFolder = '" + templateFolder.Replace("'", "''") +
                                        "',DefaultHeadAD = '" + defaultHeadAD.Replace("'", "''");



                                // The statement continues here, and the leading "'," closes
                                // DefaultHeadAD's literal from the first part. PicWatermark is the
                                // one flag written as quoted text, 'True' or 'False', which SQL
                                // Server converts for a bit column.
                                strsql += "',StorageAlert = " + storageAlert +
                                        ",Settings = '" + settings.Replace("'", "''") +
                                        "',html='" + html.Replace("'", "''") +
                                        "',SCode='" + scode.Replace("'", "''") +
                                        "',PhoneMessage='" + phoneMessage.Replace("'", "''") +
                                        "',uKeyEnabled = " + (uKeyEnabled ? "1" : "0") +
                                        ",MemberShowPrice = " + (memberShowPrice ? "1" : "0") +
                                        ",ShowSort = '" + showSort.Replace("'", "''") +
                                        "',MemberMaxAddressCount = " + memberMaxAddressCount +
                                        ",PicWatermark ='" + picWatermark +
                                        "',PicWatermarkPosition = " + picWatermarkPosition +
                                        ",PicWatermarkTransparent = " + picWatermarkTransparent +
                                        " WHERE ConfigID =" + configID;

            // Any database exception gives -1; otherwise the result is whatever ExecuteNonQuery
            // returned.
            int Result = 0;
            try
            {
                Result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, System.Data.CommandType.Text, strsql.ToString());
            }
            catch
            {
                Result = -1;
            }
            // Removed whether or not the update succeeded, so the next GetSystemConfig reloads row
            // 1; the fixed "ShopConfig" key is removed even when configID is not 1, and the
            // per-page "SystemConfig-" entries are left alone.
            HttpContext.Current.Cache.Remove("ShopConfig");//刷新缓存
            return Result;
        }

        public void UpdateCacheFile(string filename)
        {
        }
        public void UpdateConfigTemplate(string folderName)
        {
            // A null folder name is stored as an empty string; GetTemplateFolder reads this column
            // live, while cached ConfigDetails copies keep the old TemplateFolder because no cache
            // entry is cleared.
            MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, System.Data.CommandType.Text, "UPDATE Config SET TemplateFolder = '" + (folderName ?? "").Replace("'", "''") + "' WHERE ConfigID=1");
        }

        public void UpdateConfig(int configID, string statsToolName, string statsCode, string statsLoginUrl)
        {
            // Writes only the three statistics columns, each null turned into "" and
            // quote-doubled; it returns nothing and lets database exceptions propagate, unlike the
            // larger UpdateConfig overload.
            string sql = "UPDATE Config SET StatsToolName = '" + (statsToolName ?? "").Replace("'", "''") + "',StatsCode='" + (statsCode ?? "").Replace("'", "''") + "',StatsLoginUrl='" + (statsLoginUrl ?? "").Replace("'", "''") + "' WHERE ConfigID=" + configID;
            MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, System.Data.CommandType.Text, sql);
        }

        public static LicxDetails ValidateLicense(string url)
        {
            LicxDetails model = new LicxDetails();
            // A cached result is reused when the "Licenses" entry exists and its text is not
            // empty; otherwise the licence is worked out here and cached, a negative result
            // included, so a new licence file takes effect only once that entry expires.
            if (HttpContext.Current.Cache["Licenses"] != null && HttpContext.Current.Cache["Licenses"].ToString() != "")
            {
                model = (LicxDetails)HttpContext.Current.Cache["Licenses"];
            }
            else
            {
                // GetLicense returns "" when the file does not exist, which selects the unlicensed
                // defaults in the else branch.
                string license = ConfigDB.GetLicense();
                if (license != "")
                {
                    try
                    {
                        // The decrypted text is split on ';' and read by position: 0 domain list,
                        // 1 expiry date, 2 user name, 4 database type, 5 modules. Fewer than five
                        // parts throws at once, and any exception lands in the catch below.
                        string licdeinfo = MeltaRoEncrypt.LicxDecrypt(license);
                        string[] lices = licdeinfo.Split(';'); ;

                        #region 判断授权是否过期,重新组装对象填充数据
                        model.Domain = lices[0].Trim();
                        model.ExpireDate = lices[1].Trim();
                        model.UserName = lices[2].Trim();
                        // ProductNum is set to 200 here and to 150 in both fallback branches;
                        // Licensed starts false and only the loop below can set it.
                        model.ProductNum = 200;
                        model.SQLType = lices[4].Trim();
                        model.Modules = "";
                        model.Licensed = false;

                        string host = url.ToLower().Replace("http://", "").Replace("https://", "").Split('/')[0];
                        string[] hosts = host.Split(':');


                        // Domain may list several hosts joined by '|', e.g. "a.com|b.com" accepts
                        // either; one match is enough, and a later non-matching entry does not
                        // reset Licensed.
                        foreach (string domain in model.Domain.Split('|'))
                        {
                            // The host must match ignoring case and spaces before the expiry is
                            // checked, so DateTime.Parse runs, and can throw, only for a matching
                            // domain; the licence holds while the current local time is before
                            // ExpireDate.
                            if (hosts[0].ToLower().Trim() == domain.ToLower().Trim() && System.DateTime.Now < System.DateTime.Parse(model.ExpireDate))
                            {
                                // The DbType appSettings value must equal SQLType ignoring case;
                                // only then is part 5 read into Modules, so a four-part text that
                                // gets this far throws and falls back to the defaults.
                                if (System.Configuration.ConfigurationSettings.AppSettings["DbType"].Trim().ToLower() == model.SQLType.ToLower())
                                {
                                    model.Modules = lices[5].Trim();
                                    model.Licensed = true;
                                }
                            }
                        }
                        #endregion
                    }
                    catch
                    {
                        // Any failure in decrypting or parsing gives the same unlicensed defaults
                        // as a missing file: empty strings, ProductNum 150, SQLType "ACCESS".
                        model.Domain = "";
                        model.ExpireDate = "";
                        model.UserName = "";
                        model.ProductNum = 150;
                        model.SQLType = "ACCESS";
                        model.Modules = "";
                        model.Licensed = false;
                    }
                }
                else
                {
                    model.Domain = "";
                    model.ExpireDate = "";
                    model.UserName = "";
                    model.ProductNum = 150;
                    model.SQLType = "ACCESS";
                    model.Modules = "";
                    model.Licensed = false;
                }
                // Cached with a one-day sliding window; Cache.Add keeps an entry another request
                // added first, while this request still returns its own model.
                HttpContext.Current.Cache.Add("Licenses", model, null, System.Web.Caching.Cache.NoAbsoluteExpiration, new System.TimeSpan(1, 0, 0, 0), System.Web.Caching.CacheItemPriority.High, null);
            }
            return model;
        }

        /// <summary>
        /// 更新授权信息
        /// </summary>
        public void UpdateLicense()
        {
            ConfigDB configBll = new ConfigDB();
            // The VirtualDir appSettings value is appended to the base directory as plain text, so
            // a non-empty value needs its own trailing separator for the file name to join
            // correctly.
            string rootpath = AppDomain.CurrentDomain.BaseDirectory + System.Configuration.ConfigurationSettings.AppSettings["VirtualDir"];
            string filename = rootpath + "licenses.licx";
            string license = "";
            string setting = "";

            if (System.IO.File.Exists(filename))
            {
                System.IO.StreamReader sr = new System.IO.StreamReader(filename);
                license = sr.ReadLine();
            }
            // Reads Settings through GetConfigDetails on a fresh instance, bypassing the cache, so
            // it sees the value currently in the database.
            string settings = configBll.GetConfigDetails(1).Settings;
            string[] configs = settings.Split('|');
            // Settings needs at least three '|' parts or this index throws
            // IndexOutOfRangeException; the "1||||" written by UpdateSettings has five. A missing
            // file puts "" here.
            configs[2] = license;
            // Each part is appended with a trailing '|', and the check below strips the last one,
            // so "1||||" with licence line "L" rebuilds as "1||L||".
            foreach (string config in configs)
            {
                setting = setting + config + "|";
            }
            //去除最后一个|       
            if (setting.Length > 0 && setting[setting.Length - 1] == '|')
            {
                // Trim runs after the removal, so whitespace at either end of the rebuilt text is
                // dropped as well.
                setting = setting.Remove(setting.Length - 1, 1).Trim();
            }
            // Quotes are doubled for the literal; the cached "ShopConfig" copy is not cleared, so
            // its Settings stays old until the entry is removed.
            MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, "UPDATE Config SET Settings = '" + setting.Replace("'", "''") + "' WHERE ConfigID=1");
        }

        /// <summary>
        /// 更新版权信息
        /// </summary>
        public void UpdateCopyright()
        {
            ConfigDB configBll = new ConfigDB();
            string rootpath = AppDomain.CurrentDomain.BaseDirectory + System.Configuration.ConfigurationSettings.AppSettings["VirtualDir"];
            string filename = rootpath + "Admin/copyright.licx";
            string settings = configBll.GetConfigDetails(1).Settings;
            string[] configs = settings.Split('|');
            string copyright = "";
            string setting = "";
            if (System.IO.File.Exists(filename))
            {
                System.IO.StreamReader sr = new System.IO.StreamReader(filename);
                // An empty file makes ReadLine return null, which the concatenation below turns
                // into an empty part.
                copyright = sr.ReadLine();
            }
            configs[1] = copyright;
            foreach (string config in configs)
            {
                setting = setting + config + "|";
            }
            //去除最后一个|       
            if (setting.Length > 0 && setting[setting.Length - 1] == '|')
            {
                setting = setting.Remove(setting.Length - 1, 1).Trim();
            }
            MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, "UPDATE Config SET Settings = '" + setting.Replace("'", "''") + "' WHERE ConfigID=1");
        }

        /// <summary>
        /// 获取版权信息
        /// </summary>
        public static string GetCopyright()
        {
            // Builds the HTML "Powered by" footer from the executing assembly: the product name
            // comes from AssemblyProductAttribute and the text after "v" from the assembly
            // version, e.g. 2.1.0.0.
            System.Reflection.Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly(); //获取正在执行的当前程序集        
            Version version = assembly.GetName().Version; //获取当前程序集的版本号

            object label = assembly.GetCustomAttributes(typeof(AssemblyProductAttribute), false)[0]; //声明类型为AssemblyProductAttribute的变量label
            AssemblyProductAttribute PAttribute = (AssemblyProductAttribute)label;

            object label1 = assembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false)[0]; //声明类型为AssemblyCopyrightAttribute的变量label1
            AssemblyCopyrightAttribute RAttribute = (AssemblyCopyrightAttribute)label1;

            string CopyRight = "<div style='margin:0;padding:0;font:10px Tahoma,Verdana,sans-serif;clear:both;text-align:center;color:#6E6D6D;'><a href='http://www.shopvendor.example' style='color:#6E6D6D;text-decoration:none;cursor:pointer' target='_blank'>Powered by <b style='color:#F18C20;'>" + PAttribute.Product + "</b></a> v" + version.ToString() + "</div>";
            return CopyRight;
        }

        /// <summary>
        /// 重置后台系统设置项
        /// </summary>
        public void UpdateSettings()
        {
            // Resets Settings to five '|' parts with only the first set to "1"; UpdateCopyright
            // and UpdateLicense later fill parts 1 and 2 of this layout.
            MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, "UPDATE Config SET Settings = '1||||' WHERE ConfigID=1");
        }

        /// <summary>
        /// 更新后台安全码
        /// </summary>
        /// <param name="str"></param>
        public void UpdateSafeCode(string str)
        {
            // null becomes ""; the large UpdateConfig also writes SCode, so whichever runs later
            // decides the stored value.
            MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, "UPDATE Config SET SCode = '" + (str ?? "").Replace("'", "''") + "' WHERE ConfigID=1");
        }

        /// <summary>
        /// 读取版权文件中的版权信息
        /// </summary>
        public string GetCopyRight()
        {
            string rootpath = AppDomain.CurrentDomain.BaseDirectory + System.Configuration.ConfigurationSettings.AppSettings["VirtualDir"];
            string filename = rootpath + "Admin/copyright.licx";
            string copyright = "";
            if (System.IO.File.Exists(filename))
            {
                System.IO.StreamReader sr = new System.IO.StreamReader(filename);
                copyright = sr.ReadLine();
            }
            return copyright;

        }

        /// <summary>
        /// 读取授权文件中的授权信息
        /// </summary>
        public static string GetLicense()
        {
            // Returns the first line of licenses.licx under the base directory plus VirtualDir, or
            // "" when the file does not exist; an empty file makes ReadLine return null.
            string rootpath = AppDomain.CurrentDomain.BaseDirectory + System.Configuration.ConfigurationSettings.AppSettings["VirtualDir"];
            string filename = rootpath + "licenses.licx";
            string license = "";
            if (System.IO.File.Exists(filename))
            {
                System.IO.StreamReader sr = new System.IO.StreamReader(filename);
                license = sr.ReadLine();
            }
            return license;
        }

        public string GetAlipayType()
        {
            // Raw flag|image text of AliPaySettings, unsplit and read live from the database
            // rather than the cache.
            string Result = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT AliPaySettings FROM Config WHERE ConfigID = 1").ToString();
            return Result;
        }

        public void UpdateMeltaRoADType(int type)
        {
            // type is written as its integer text; GetMeltaRoADType and GetConfigDetails read it
            // back.
            MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, "UPDATE Config SET MeltaRoADType = " + type + " WHERE ConfigID=1");
        }

        public int GetMeltaRoADType()
        {
            // int.Parse on the scalar's text, so a NULL column, whose text is empty, throws
            // FormatException.
            int Result = int.Parse(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT MeltaRoADType FROM Config WHERE ConfigID = 1").ToString());
            return Result;
        }

        public string GetTemplateFolder()
        {
            // Reads live from the database, so it reflects UpdateConfigTemplate at once, unlike
            // TemplateFolder in a cached ConfigDetails.
            string Result = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT TemplateFolder FROM Config WHERE ConfigID = 1").ToString();
            return Result;
        }

        public int GetMemmberMaxAddressCount()
        {
            string strsql = "SELECT MemberMaxAddressCount FROM Config WHERE ConfigID = 1";
            // Parsed with int.Parse like GetMeltaRoADType, with the same FormatException on a NULL
            // column.
            int Result = int.Parse(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strsql).ToString());

            return Result;
        }

        /// <summary>
        /// 更新税率
        /// </summary>
        /// <param name="taxRate"></param>
        /// <returns></returns>
        public int UpdateTaxRate(string taxRate)
        {
            // null becomes ""; TaxRate is kept as text and reaches ConfigDetails.TaxRate as a
            // string.
            return MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, "UPDATE Config SET TaxRate = '" + (taxRate ?? "").Replace("'", "''") + "' WHERE ConfigID=1");
        }
        public int UpdateScoreRule(int reviewScore, int regScore, int cardScore, decimal scoreRate)
        {
            // The four values are written as their text, e.g. reviewScore 5 and scoreRate 0.5 give
            // "ProductReviewScore = 5" and "ScoreRate = 0.5"; decimal.ToString uses the current
            // culture for that text.
            return MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, "update Config set ProductReviewScore = "+reviewScore+",RegScore = "+regScore+",CardScore = "+cardScore+",ScoreRate = "+scoreRate+" where ConfigID = 1");
        }
	}
}
