-- setup3.sql: first rows the code expects to exist (PostgreSQL 15).
-- Administrator: name admin, password admin888; stored as MeltaRoEncrypt.MD5Encrypt("admin888", 16)
-- = characters 9-24 of the lowercase MD5 hex = 469e80d32c0559f8 (XpProc_Admin_Login compares it).
GO
INSERT INTO Config (ConfigID, SiteName, SiteUrl, CompanyName, Linkman, Phone, Mobile, Email, Postalcode, Address, SiteLogo, SiteTitle,
    MetaDescription, MetaKeywords, Copyright, SmtpServer, SmtpAccount, SmtpPassword, SmtpMailbox, SmtpPort, SmtpValidate, SmtpCode,
    DateFormat, MarkUnit, ShopStop, ShopStopWords, UseCache, CacheTime, LinkAllowApply, LinkLogoWidth, LinkLogoHeight, UploadType, MaxFileSize,
    ProductPageSize, BulletinSizeInIndex, NewProductSizeInIndex, HotProductSizeInIndex, CommendProductSizeInIndex, DiscountProductSizeInIndex,
    Language, TemplateFolder, StatsToolName, StatsCode, StatsLoginUrl, DefaultHeadAD, StorageAlert, AliPaySettings, Settings, html, SCode,
    PhoneMessage, uKeyEnabled, UKeyCode, MemberShowPrice, ShowSort, MeltaRoADType, MemberMaxAddressCount, ProductReviewScore, TaxRate,
    RegScore, CardScore, ScoreRate, CnzzAccount, CnzzStatus, PicWatermark, PicWatermarkPosition, PicWatermarkTransparent,
    OrderNumberRule, ProductNoRule)
VALUES (1, '网上商店', 'http://127.0.0.1:8080/', '网上商店', '', '', '', 'shop@localhost', '', '', '', '网上商店',
    '', '', '', '127.0.0.1', '', '', 'shop@localhost', '25', 0, 'utf-8',
    'yyyy-MM-dd', 1, 0, '', 0, 10, 0, 88, 31, 'jpg|jpeg|gif|png|bmp', 2048,
    20, 6, 8, 8, 8, 8,
    'zh-CN', 'Default', '', '', '', '', 1, '0|', '0|0||0|0', 'html', '',
    '|||13800000000||http://127.0.0.1:8025/balance', 0, '', 0, '', 0, 5, 0, '0|0',
    0, 0, 0, '', false, false, 9, 0,
    '{Area}{Time}{Number}|yymmdd|6', '{Lead}{Time}{Number}|PN|yymmdd|6');
GO
SELECT setval(pg_get_serial_sequence('config', 'configid'), 1);
GO
INSERT INTO Role (RoleID, RoleName, Remark, Status) VALUES (1, '系统管理员', '', 1);
GO
SELECT setval(pg_get_serial_sequence('role', 'roleid'), 1);
GO
INSERT INTO RolePermission (RoleID, Permission, AddUser) VALUES
    (1, 'SystemConfig', 'admin'),
    (1, 'NavManage', 'admin'),
    (1, 'SystemBackup', 'admin'),
    (1, 'Template', 'admin'),
    (1, 'Cache', 'admin'),
    (1, 'EventLog', 'admin'),
    (1, 'ProductCategory', 'admin'),
    (1, 'Brand', 'admin'),
    (1, 'PdtType', 'admin'),
    (1, 'ProductManage', 'admin'),
    (1, 'ProductAdd', 'admin'),
    (1, 'ProductNoRule', 'admin'),
    (1, 'Spec', 'admin'),
    (1, 'PmtIcon', 'admin'),
    (1, 'TopSale', 'admin'),
    (1, 'ExportProduct', 'admin'),
    (1, 'ProductPriceModify', 'admin'),
    (1, 'ProductAudit', 'admin'),
    (1, 'ProductSale', 'admin'),
    (1, 'ProductSort', 'admin'),
    (1, 'ProductModify', 'admin'),
    (1, 'ProductDelete', 'admin'),
    (1, 'ProductStatus', 'admin'),
    (1, 'ProductBatchModify', 'admin'),
    (1, 'OrderView', 'admin'),
    (1, 'OrderConfirm', 'admin'),
    (1, 'OrderCollection', 'admin'),
    (1, 'OrderDelivery', 'admin'),
    (1, 'OrderComplete', 'admin'),
    (1, 'OrderCancel', 'admin'),
    (1, 'OrderPriceModify', 'admin'),
    (1, 'OrderDelete', 'admin'),
    (1, 'OrderNumberRule', 'admin'),
    (1, 'OrderReview', 'admin'),
    (1, 'OrderAdd', 'admin'),
    (1, 'TaxRate', 'admin'),
    (1, 'GiftApply', 'admin'),
    (1, 'ExportOrder', 'admin'),
    (1, 'Invoice', 'admin'),
    (1, 'FinanceManage', 'admin'),
    (1, 'OrderModify', 'admin'),
    (1, 'BuyRecored', 'admin'),
    (1, 'StorageAdd', 'admin'),
    (1, 'Storage', 'admin'),
    (1, 'StorageCheckAdd', 'admin'),
    (1, 'StorageCheck', 'admin'),
    (1, 'Role', 'admin'),
    (1, 'Supplier', 'admin'),
    (1, 'Manager', 'admin'),
    (1, 'MemberManage', 'admin'),
    (1, 'MemberGroup', 'admin'),
    (1, 'AdvancePayment', 'admin'),
    (1, 'Message', 'admin'),
    (1, 'OutStockReg', 'admin'),
    (1, 'PdtAsk', 'admin'),
    (1, 'PdtReview', 'admin'),
    (1, 'Service', 'admin'),
    (1, 'Complaint', 'admin'),
    (1, 'GuestReview', 'admin'),
    (1, 'MemberScore', 'admin'),
    (1, 'ExportMember', 'admin'),
    (1, 'ExportTelAsk', 'admin'),
    (1, 'TelAsk', 'admin'),
    (1, 'MemberCard', 'admin'),
    (1, 'ScoreCard', 'admin'),
    (1, 'MemberAdd', 'admin'),
    (1, 'MemberModify', 'admin'),
    (1, 'MemberDelete', 'admin'),
    (1, 'ExportScoreCard', 'admin'),
    (1, 'ScoreCardAdd', 'admin'),
    (1, 'ScoreCardModify', 'admin'),
    (1, 'ScoreCardDelete', 'admin'),
    (1, 'ExportMemberCard', 'admin'),
    (1, 'MemberCardAdd', 'admin'),
    (1, 'MemberCardModify', 'admin'),
    (1, 'MemberCardDelete', 'admin'),
    (1, 'Currency', 'admin'),
    (1, 'Shipping', 'admin'),
    (1, 'ShippingArea', 'admin'),
    (1, 'ShippingPrice', 'admin'),
    (1, 'ShippingFree', 'admin'),
    (1, 'Payment', 'admin'),
    (1, 'Bulletin', 'admin'),
    (1, 'HelpCategory', 'admin'),
    (1, 'Help', 'admin'),
    (1, 'ArticleCategory', 'admin'),
    (1, 'Article', 'admin'),
    (1, 'ArticleAudit', 'admin'),
    (1, 'ArticleKeyword', 'admin'),
    (1, 'Catalogue', 'admin'),
    (1, 'Activity', 'admin'),
    (1, 'Subscription', 'admin'),
    (1, 'Video', 'admin'),
    (1, 'Promotion', 'admin'),
    (1, 'Coupons', 'admin'),
    (1, 'Binding', 'admin'),
    (1, 'Link', 'admin'),
    (1, 'AD', 'admin'),
    (1, 'Gift', 'admin'),
    (1, 'Agent', 'admin'),
    (1, 'Email', 'admin'),
    (1, 'PMProduct', 'admin'),
    (1, 'Publication', 'admin'),
    (1, 'CouponsAdd', 'admin'),
    (1, 'CouponsModify', 'admin'),
    (1, 'CouponsDelete', 'admin'),
    (1, 'CouponsIssue', 'admin'),
    (1, 'CouponsExchange', 'admin'),
    (1, 'Poll', 'admin'),
    (1, 'VisitState', 'admin'),
    (1, 'SaleState', 'admin'),
    (1, 'Survey', 'admin'),
    (1, 'ExportSaleState', 'admin');
GO
INSERT INTO Admin (AdminID, AdminName, Password, RealName, RoleID, Flag, Status) VALUES (1, 'admin', '469e80d32c0559f8', '管理员', 1, 3, 1);
GO
SELECT setval(pg_get_serial_sequence('admin', 'adminid'), 1);
GO
INSERT INTO MemberGroup (MemberGroupID, GroupName, Discount, Logo, LeastAmount, IsDefault) VALUES (1, '普通会员', '100', '', 0, 1);
GO
SELECT setval(pg_get_serial_sequence('membergroup', 'membergroupid'), 1);
GO
-- UserID is kept as 'merchant|parent id' (Payment.aspx.cs); '|' for payments without a gateway.
-- PayType is the PAY_TYPE of OrderEnums.cs: 5 cash on delivery, 4 bank remittance.
INSERT INTO Payment (PaymentID, Name, InterfaceID, UserID, PrivateKey, SupportCoins, Description, Sort, Status, PayType) VALUES
    (1, '货到付款', 0, '|', '', '', '', 1, 1, 5),
    (2, '银行汇款', 0, '|', '', '', '', 2, 1, 4);
GO
SELECT setval(pg_get_serial_sequence('payment', 'paymentid'), 2);
GO
-- The pay types of OrderEnums.cs PAY_TYPE (1 online .. 6 pay at the pick-up point); the pages list
-- the shown ones (Status 1) with their payments (PaymentDB.GetPayType, GetPaymentsByType).
INSERT INTO PayType (PayTypeID, PayTypeName, Sort, Status) VALUES
    (1, '在线支付', 1, 0),
    (2, '银行卡转账', 2, 0),
    (3, '邮局汇款', 3, 0),
    (4, '公司转账', 4, 1),
    (5, '货到付款', 5, 1),
    (6, '门店自提', 6, 0);
GO
SELECT setval(pg_get_serial_sequence('paytype', 'paytypeid'), 6);
GO
INSERT INTO Shipping (ShippingID, Name, Price, Description, QueryUrl) VALUES (1, '快递', '10', '', '');
GO
SELECT setval(pg_get_serial_sequence('shipping', 'shippingid'), 1);
GO
INSERT INTO Currency (CurrencyID, Name, Code, Sign, Rate, IsDefault) VALUES (1, '人民币', 'CNY', '￥', 1, 1);
GO
SELECT setval(pg_get_serial_sequence('currency', 'currencyid'), 1);
GO
INSERT INTO Template (TemplateID, Name, Folder, Sort) VALUES (1, '默认模板', 'Default', 1);
GO
SELECT setval(pg_get_serial_sequence('template', 'templateid'), 1);
GO
-- Article categories 1 (bulletins) and 2 (publications): the back office files bulletins under
-- ArticleCategoryID 1 and publications under 2 (BulletinAdd.aspx.cs, PublicationAdd.aspx.cs).
INSERT INTO ArticleCategory (ArticleCategoryID, CategoryName, CategoryType, Url, NewWindow, Meta, CategoryAD, Number, Sort, Status) VALUES
    (1, '公告', 1, '', false, '', '', 0, 1, 1),
    (2, '刊物', 2, '', false, '', '', 0, 2, 1);
GO
-- Ad categories 1 and 8 are the code's own: 1 holds the built-in ads, which AD.aspx lists apart (BindStaticADs:
-- GetADs(1); BindCustomADss skips 1), and every ADCategoryDB listing leaves 8 out; categories the admin
-- adds take Max(ADCategoryID) + 1 (ADCategoryDB.AddADCategory), so without these rows they would get 1 and 8.
-- Category 2 holds the storefront's side ads: the LeftAD module shows the open ads of category 2 (ADDB.GetADs(2, true)).
INSERT INTO ADCategory (ADCategoryID, ADCategoryName, ADCategoryDesc, ADType) VALUES
    (1, '系统广告', '', 0),
    (2, '左侧广告', '', 0),
    (8, '保留', '', 0);
GO
-- Free-shipping setting: the back office reads and updates row 1 only (ShippingFree.cs,
-- ShippingFreeDB.UpdateShippingFree(1, ...)); FreeType 0 = not free.
INSERT INTO ShippingFree (ShippingFreeID, FreeType, LeastMoney) VALUES (1, 0, 0);
GO
-- Supplier 0 is the shop itself: the shop's own products, promotions, coupons, floors and suits
-- carry SupplierID 0, and the product page joins Product with Supplier on SupplierID
-- (PdtDB.GetPdtDetail: FROM Product,Supplier WHERE Product.SupplierID=Supplier.SupplierID).
INSERT INTO Supplier (SupplierID, SupplierName, Status) VALUES (0, '网上商店', 1);
GO
-- Sign-in through other sites: each sign-in page reads its fixed row (017 qq.aspx.cs 1, sina.aspx.cs 2,
-- RenrenLogin.aspx.cs 4, TpLoginPage.aspx.cs 5, taobao.aspx.cs 6, kx.aspx.cs 7, WY.aspx.cs 8); nothing
-- adds them. Off (ShlonStatus 0) and without keys until the admin enters them (LoginType.aspx).
INSERT INTO SharedLogin (ShlonID, ShlonName, ShlonStatus, ShlonCallback, apiKey, apiKeySecret, ShlonText) VALUES
    (1, 'QQ', 0, 'TPLogin/qq.aspx', '', '', 'QQ登录'),
    (2, '新浪微博', 0, 'TPLogin/sina.aspx', '', '', '新浪微博登录'),
    (4, '人人网', 0, 'TPLogin/RenrenLogin.aspx', '', '', '人人网登录'),
    (5, '139社区', 0, 'TPLogin/TpLoginPage.aspx', '', '', '139社区登录'),
    (6, '淘宝', 0, 'TPLogin/taobao.aspx', '', '', '淘宝登录'),
    (7, '开心网', 0, 'TPLogin/kx.aspx', '', '', '开心网登录'),
    (8, '网易', 0, 'TPLogin/WY.aspx', '', '', '网易登录');
GO
INSERT INTO Email (EmailID, Centent) VALUES
    (1, '[Name]，您好！<br>感谢您注册本站会员，注册时间：[AddTime]。<br>[ActiveLink]'),
    (2, '[Name]，您好！<br>请在 [ExpireDate] 前点击下面的链接重设您的密码：<br>[link]<br>[Date]'),
    (3, '您的订单 [OrderNumber] 已提交，需付款：[Pay]<br>[Order]'),
    (4, '商品 [ProductName]（ID [ProductID]）库存量为 [Storage]，请及时补货。'),
    (5, '您的留言：[Review]<br>商家回复：[Reply]'),
    (6, '[Name]，您好！您登记的缺货商品 [ProductName] 已到货。'),
    (7, '[Name]，您好！您的消费总额为 [Spend]，已升级为 [GroupName]，享受 [Discount] 折优惠。');
GO
