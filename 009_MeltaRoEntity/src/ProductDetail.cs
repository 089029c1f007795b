using System;

namespace MeltaRo.Entity
{
	/// <summary>
	/// A plain property bag: every setter stores the value as given and every getter returns it,
	/// with no checks, conversions or links between fields. An unset instance holds zero in numeric
	/// fields, false in IsPromotion, null in strings and DateTime.MinValue in PmtEndTime.
	/// </summary>
	public class ProductDetail
	{
		#region Model
		private int _productid;
		private string _productname;
		private string _productno;
		private int _categoryid;
		private string _subcategoryid;
		private string _categoryno;
		private int _brandid;
		private string _brandname;
		private string _shortdesc;
		private string _unit;
		private decimal _weight;
		private decimal _costprice;
		private decimal _marketprice;
		private decimal _memberprice;
		private int _score;
		private string _thumbnailimg;
		private string _productimg;
		private string _description;
		private string _packinglist;
		private string _afterservice;
		private int _storage;
		private int _aarnnum;
		private int _isforsale;
		private int _isbuylimited;
		private int _ispackaged;
		private string _packageinfo;
		private string _addtime;
		private string _updatetime;
		private int _status;
		private int _sort;
		private int _isvirtual;
		private int _canreview;
		private int _isdiscount;
		private int _hits;
		private int _minibuynum;
		private string _spec;
		private string _specdesc;
		private string _properties;
		private int _salenum;
		private string _title;
		private string _metakeywords;
		private string _metadescription;
		private string _keyword;
		private int _usescore;
		private int _p1;
		private int _p2;
		private int _p3;
		private int _p4;
		private int _p5;
		private int _p6;
		private int _p7;
		private int _p8;
		private int _p9;
		private int _p10;
		private string _imgfolder;
		private int _isdlvunit;
		private int _dlvunit;
		private int _isofferinvoice;
		private int _reviews;
		private decimal _pj1;
		private decimal _pj2;
		private decimal _pj3;
		private decimal _pj4;
		private decimal _pj5;
		private decimal _pingfen;
		private int _isneedstorage;
		private string _skumap;
		private int _supplierid;
		private string _suppliername;
		private string _address;
		private bool _ispromotion;
		private decimal _pmtprice;
		private DateTime _pmtendtime;
		private string _hpd;
		private string _zpd;
		private string _cpd;
		private int _isdel;
		/// <summary>
		/// Id
		/// </summary>
		public int ProductID
		{
			set { _productid = value; }
			get { return _productid; }
		}
		/// <summary>
		/// 清单名称
		/// </summary>
		public string ProductName
		{
			set { _productname = value; }
			get { return _productname; }
		}
		/// <summary>
		/// 编号
		/// </summary>
		public string ProductNo
		{
			set { _productno = value; }
			get { return _productno; }
		}
		/// <summary>
		/// 分类id
		/// </summary>
		public int CategoryID
		{
			set { _categoryid = value; }
			get { return _categoryid; }
		}
		/// <summary>
		/// 伴随分类id
		/// </summary>
		public string SubCategoryID
		{
			set { _subcategoryid = value; }
			get { return _subcategoryid; }
		}
		/// <summary>
		/// 分类编号冗余,是否影响
		/// </summary>
		public string CategoryNo
		{
			set { _categoryno = value; }
			get { return _categoryno; }
		}
		/// <summary>
		/// 品牌ID
		/// </summary>
		public int BrandID
		{
			set { _brandid = value; }
			get { return _brandid; }
		}
		/// <summary>
		/// 品牌名称
		/// </summary>
		public string BrandName
		{
			set { _brandname = value; }
			get { return _brandname; }
		}
		/// <summary>
		/// 简短描述
		/// </summary>
		public string ShortDesc
		{
			set { _shortdesc = value; }
			get { return _shortdesc; }
		}
		/// <summary>
		/// 单位
		/// </summary>
		public string Unit
		{
			set { _unit = value; }
			get { return _unit; }
		}
		/// <summary>
		/// 重量(KG)
		/// </summary>
		public decimal Weight
		{
			set { _weight = value; }
			get { return _weight; }
		}
		/// <summary>
		/// 成本价
		/// </summary>
		public decimal CostPrice
		{
			// CostPrice, MarketPrice, MemberPrice and PmtPrice are decimal, so 19.90 + 0.10 gives
			// exactly 20.00. Nothing here orders them against each other.
			set { _costprice = value; }
			get { return _costprice; }
		}
		/// <summary>
		/// 市场价
		/// </summary>
		public decimal MarketPrice
		{
			set { _marketprice = value; }
			get { return _marketprice; }
		}
		/// <summary>
		/// 会员销售价
		/// </summary>
		public decimal MemberPrice
		{
			set { _memberprice = value; }
			get { return _memberprice; }
		}
		/// <summary>
		/// 赠送积分
		/// </summary>
		public int Score
		{
			set { _score = value; }
			get { return _score; }
		}
		/// <summary>
		/// 缩略图地址
		/// </summary>
		public string ThumbnailImg
		{
			set { _thumbnailimg = value; }
			get { return _thumbnailimg; }
		}
		/// <summary>
		/// 大图地址（仅保留）
		/// </summary>
		public string ProductImg
		{
			set { _productimg = value; }
			get { return _productimg; }
		}
		/// <summary>
		/// 详细描述
		/// </summary>
		public string Description
		{
			set { _description = value; }
			get { return _description; }
		}
		/// <summary>
		/// 配置清单
		/// </summary>
		public string PackingList
		{
			set { _packinglist = value; }
			get { return _packinglist; }
		}
		/// <summary>
		/// 售后服务
		/// </summary>
		public string AfterService
		{
			set { _afterservice = value; }
			get { return _afterservice; }
		}
		/// <summary>
		/// 库存
		/// </summary>
		public int Storage
		{
			// Storage, AarnNum and SaleNum are separate counters. Changing one never changes
			// another, and negative values are accepted.
			set { _storage = value; }
			get { return _storage; }
		}
		/// <summary>
		/// 已下单个数
		/// </summary>
		public int AarnNum
		{
			set { _aarnnum = value; }
			get { return _aarnnum; }
		}
		/// <summary>
		/// 是否可售
		/// </summary>
		public int IsForSale
		{
			set { _isforsale = value; }
			get { return _isforsale; }
		}
		/// <summary>
		/// 是否限购
		/// </summary>
		public int IsBuyLimited
		{
			set { _isbuylimited = value; }
			get { return _isbuylimited; }
		}
		/// <summary>
		/// 是否打包
		/// </summary>
		public int IsPackaged
		{
			set { _ispackaged = value; }
			get { return _ispackaged; }
		}
		/// <summary>
		/// 打包信息
		/// </summary>
		public string PackageInfo
		{
			set { _packageinfo = value; }
			get { return _packageinfo; }
		}
		/// <summary>
		/// 新建时间
		/// </summary>
		public string AddTime
		{
			// AddTime and UpdateTime are plain strings, so their format is not checked or parsed
			// here.
			set { _addtime = value; }
			get { return _addtime; }
		}
		/// <summary>
		/// 修改时间
		/// </summary>
		public string UpdateTime
		{
			set { _updatetime = value; }
			get { return _updatetime; }
		}
		/// <summary>
		/// 状态
		/// </summary>
		public int Status
		{
			set { _status = value; }
			get { return _status; }
		}
		/// <summary>
		/// 排序
		/// </summary>
		public int Sort
		{
			set { _sort = value; }
			get { return _sort; }
		}
		/// <summary>
		/// 是否虚拟物品
		/// </summary>
		public int IsVirtual
		{
			set { _isvirtual = value; }
			get { return _isvirtual; }
		}
		/// <summary>
		/// 是否允许评论
		/// </summary>
		public int CanReview
		{
			set { _canreview = value; }
			get { return _canreview; }
		}
		/// <summary>
		/// 是否启用特价
		/// </summary>
		public int IsDiscount
		{
			set { _isdiscount = value; }
			get { return _isdiscount; }
		}
		/// <summary>
		/// 用户点击数
		/// </summary>
		public int Hits
		{
			set { _hits = value; }
			get { return _hits; }
		}
		/// <summary>
		/// 最小购买数量
		/// </summary>
		public int MiniBuyNum
		{
			set { _minibuynum = value; }
			get { return _minibuynum; }
		}
		/// <summary>
		/// 版本规格分类
		/// </summary>
		public string Spec
		{
			set { _spec = value; }
			get { return _spec; }
		}
		/// <summary>
		/// 规格描述勾选
		/// </summary>
		public string SpecDesc
		{
			set { _specdesc = value; }
			get { return _specdesc; }
		}
		/// <summary>
		/// 产品参数
		/// </summary>
		public string Properties
		{
			set { _properties = value; }
			get { return _properties; }
		}
		/// <summary>
		/// 销售数量（真实）
		/// </summary>
		public int SaleNum
		{
			set { _salenum = value; }
			get { return _salenum; }
		}
		/// <summary>
		/// seo标题
		/// </summary>
		public string Title
		{
			set { _title = value; }
			get { return _title; }
		}
		/// <summary>
		/// seo关键字
		/// </summary>
		public string MetaKeywords
		{
			set { _metakeywords = value; }
			get { return _metakeywords; }
		}
		/// <summary>
		/// seo描述
		/// </summary>
		public string MetaDescription
		{
			set { _metadescription = value; }
			get { return _metadescription; }
		}
		/// <summary>
		/// 详细搜索关键字
		/// </summary>
		public string Keyword
		{
			set { _keyword = value; }
			get { return _keyword; }
		}
		/// <summary>
		/// 下单时，可使用积分数
		/// </summary>
		public int UseScore
		{
			set { _usescore = value; }
			get { return _usescore; }
		}
		/// <summary>
		/// 自定义字段
		/// </summary>
		public int P1
		{
			// P1 to P10 are all int, hold whatever the caller sets and read 0 when unset.
			set { _p1 = value; }
			get { return _p1; }
		}
		/// <summary>
		/// 自定义字段
		/// </summary>
		public int P2
		{
			set { _p2 = value; }
			get { return _p2; }
		}
		/// <summary>
		/// 自定义字段
		/// </summary>
		public int P3
		{
			set { _p3 = value; }
			get { return _p3; }
		}
		/// <summary>
		/// 自定义字段
		/// </summary>
		public int P4
		{
			set { _p4 = value; }
			get { return _p4; }
		}
		/// <summary>
		/// 自定义字段
		/// </summary>
		public int P5
		{
			set { _p5 = value; }
			get { return _p5; }
		}
		/// <summary>
		/// 自定义字段
		/// </summary>
		public int P6
		{
			set { _p6 = value; }
			get { return _p6; }
		}
		/// <summary>
		/// 自定义字段
		/// </summary>
		public int P7
		{
			set { _p7 = value; }
			get { return _p7; }
		}
		/// <summary>
		/// 自定义字段
		/// </summary>
		public int P8
		{
			set { _p8 = value; }
			get { return _p8; }
		}
		/// <summary>
		/// 自定义字段
		/// </summary>
		public int P9
		{
			set { _p9 = value; }
			get { return _p9; }
		}
		/// <summary>
		/// 自定义字段
		/// </summary>
		public int P10
		{
			set { _p10 = value; }
			get { return _p10; }
		}
		/// <summary>
		/// 产品图片存储文件夹（只用于搬家）
		/// </summary>
		public string ImgFolder
		{
			set { _imgfolder = value; }
			get { return _imgfolder; }
		}
		/// <summary>
		/// 是否买家承担运费
		/// </summary>
		public int IsDlvUnit
		{
			set { _isdlvunit = value; }
			get { return _isdlvunit; }
		}
		/// <summary>
		/// 运费承担方
		/// </summary>
		public int DlvUnit
		{
			set { _dlvunit = value; }
			get { return _dlvunit; }
		}
		/// <summary>
		/// 是否提供发票
		/// </summary>
		public int IsOfferInvoice
		{
			set { _isofferinvoice = value; }
			get { return _isofferinvoice; }
		}
		/// <summary>
		/// 评论条数（统计实际产生）
		/// </summary>
		public int Reviews
		{
			// The count is stored, not derived from any list of reviews, and setting it does not
			// touch the PJ averages or PingFen.
			set { _reviews = value; }
			get { return _reviews; }
		}
		/// <summary>
		/// 评价1/5平均值
		/// </summary>
		public decimal PJ1
		{
			set { _pj1 = value; }
			get { return _pj1; }
		}
		/// <summary>
		/// 评价2/5平均值
		/// </summary>
		public decimal PJ2
		{
			set { _pj2 = value; }
			get { return _pj2; }
		}
		/// <summary>
		/// 评价3/5平均值
		/// </summary>
		public decimal PJ3
		{
			set { _pj3 = value; }
			get { return _pj3; }
		}
		/// <summary>
		/// 评价4/5平均值
		/// </summary>
		public decimal PJ4
		{
			set { _pj4 = value; }
			get { return _pj4; }
		}
		/// <summary>
		/// 评价5/5平均值
		/// </summary>
		public decimal PJ5
		{
			set { _pj5 = value; }
			get { return _pj5; }
		}
		/// <summary>
		/// (PJ1+PJ2+PJ3+PJ4+PJ5）/5
		/// </summary>
		public decimal PingFen
		{
			// The average is not computed here. PingFen keeps whatever was last assigned, so
			// changing PJ1 to PJ5 leaves it as it was. By the formula above, ratings 4, 5, 3, 4
			// and 4 sum to 20 and give 4.0.
			set { _pingfen = value; }
			get { return _pingfen; }
		}
		/// <summary>
		/// 是否需要库存
		/// </summary>
		public int IsNeedStorage
		{
			set { _isneedstorage = value; }
			get { return _isneedstorage; }
		}
		/// <summary>
		/// 版本地图
		/// </summary>
		public string SkuMap
		{
			set { _skumap = value; }
			get { return _skumap; }
		}
		/// <summary>
		/// 供应商
		/// </summary>
		public int SupplierID
		{
			set { _supplierid = value; }
			get { return _supplierid; }
		}
		/// <summary>
		/// 供应商名称
		/// </summary>
		public string SupplierName
		{
			set { _suppliername = value; }
			get { return _suppliername; }
		}
		/// <summary>
		/// 地区
		/// </summary>
		public string Address
		{
			set { _address = value; }
			get { return _address; }
		}
		/// <summary>
		/// 秒杀商品（财务结算需要过滤掉）
		/// </summary>
		public bool IsPromotion
		{
			// This flag is bool, unlike the int flags above. It is independent of PmtPrice and
			// PmtEndTime, so setting it assigns no price or end time.
			set { _ispromotion = value; }
			get { return _ispromotion; }
		}
		/// <summary>
		/// 秒杀价格
		/// </summary>
		public decimal PmtPrice
		{
			set { _pmtprice = value; }
			get { return _pmtprice; }
		}
		/// <summary>
		/// 秒杀截至时间
		/// </summary>
		public DateTime PmtEndTime
		{
			// Non-nullable, so a product never given an end time reads DateTime.MinValue. That
			// value cannot be told apart from an explicit assignment of it.
			set { _pmtendtime = value; }
			get { return _pmtendtime; }
		}
		/// <summary>
		/// 户型图
		/// </summary>
		public string Hpd
		{
			set { _hpd = value; }
			get { return _hpd; }
		}
		/// <summary>
		/// 装饰效果图
		/// </summary>
		public string Zpd
		{
			set { _zpd = value; }
			get { return _zpd; }
		}
		/// <summary>
		/// 材料实拍图
		/// </summary>
		public string Cpd
		{
			set { _cpd = value; }
			get { return _cpd; }
		}
		/// <summary>
		/// isdel
		/// </summary>
		public int IsDel
		{
			// Stored independently of Status; setting one does not change the other.
			set { _isdel = value; }
			get { return _isdel; }
		}
		#endregion Model

	}
}
