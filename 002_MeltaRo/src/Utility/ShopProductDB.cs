/*
 * Declares two plain data holders with public fields and no behaviour. ProductDetails carries one
 * product row, two attached DataTables of custom field data, and promotion counts.
 * CustomFieldItemDetails carries one custom field option with its price. Each stored field's
 * trailing comment names the matching column and its SQL type. Nothing here fills, checks or
 * copies these objects.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Net.Mail;

using MeltaRo.DBUtility;

namespace MeltaRo.Utility 
{
	/// <summary>
	/// 用于ProductDetails的实体类
	/// </summary>
	public class ProductDetails
	{
		public int ProductID;  // ProductID - int
		public string Name;  // Name - nvarchar(50)
		public string ProductNo;  // ProductNo - varchar(15)
		public string Brand;  // Brand - nvarchar(60)
		public string ShortDesc;  // ShortDesc - nvarchar(2000)
		public string Unit;  // Unit - nvarchar(20)
		public decimal Weight;  // Weight - decimal(9,2)
		public decimal MarketPrice;  // MarketPrice - decimal(9,2)
		public decimal MemberPrice;  // MemberPrice - decimal(9,2)
		public int Score;  // Score - int
		public string ThumbnailImg;  // ThumbnailImg - varchar(50)
		public string ProductImg;  // ProductImg - varchar(50)
		public string Description;  // Description - nvarchar(3000)
		public int Storage;  // Storage - int
		public int MiniNum;//MiniNum - int
		public bool IsForSale;  // IsForSale - bit
		public bool IsCommend;  // IsCommend - bit
		public bool IsHot;  // IsHot - bit
		public bool IsSpecialOffer;  // IsSpecialOffer - bit
		public DateTime AddTime;  // AddTime - datetime
		public int Status;  // Status - int
		public int Sort;  // Sort - int
		public bool IsVirtual;  // IsVirtual - bit
		public bool CanReview;  // CanReview - bit
		public bool IsDiscount;  // IsDiscount - bit		
		public string RelatedProductIDs;//RelatedProductIDs - varchar(50)
		public string RelatedImgs;//RelatedImgs - varchar(50)
		public int Hits;  // Hits - int
		/// <summary>
		/// CustomFieldValues and CustomChoice are whole tables attached to the product, not columns
		/// of its row. Both stay null until something assigns them.
		/// </summary>
		public DataTable CustomFieldValues; //商品的可选配置字段值
		public DataTable CustomChoice;//商品的自定义配置字典  area,zone,item,id,name,slcted
		/// <summary>
		/// Min and SaleNum carry no column type in their comments, unlike the stored fields above.
		/// </summary>
		public int Min; //活动商品最低销售量(限时抢购)
		public int	SaleNum; //已售数量(限时抢购)
		public string Title; //SEO标题
		public string MetaKeywords;  
		public string MetaDescription; 
		
		
	}
	
	/// <summary>
	/// 用于CustomFieldItemDetails的实体类
	/// </summary>
	public class CustomFieldItemDetails
	{
		public int CustomFieldItemID;  // CustomFieldItemID - int
		public int ShopProductID;  // ShopProductID - int
		/// <summary>
		/// ProductID is a string here, unlike the int ShopProductID, so that it can hold several
		/// IDs at once.
		/// </summary>
		public string ProductID;//转换成字符串的商品ID逗号隔开
		public int FieldID;  // FieldID - int
		public string ItemName;  // ItemName - nvarchar(20)
		public decimal Price;  // Price - decimal(9,2)
		/// <summary>
		/// Selected has no matching column comment; it is a plain in-memory flag beside the stored
		/// item fields.
		/// </summary>
		public bool Selected;
		
		
	}
}
