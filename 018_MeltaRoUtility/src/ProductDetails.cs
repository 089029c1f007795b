/*
 * Carries one product's stored values as public fields with no behaviour;
 * ProductDB.GetProductDetails returns it, and the page helpers read it.
 */
using System;
using System.Data.SqlClient;
using MeltaRo.Common;
using MeltaRo.DBUtility;
namespace MeltaRo.Utility
{
    public class ProductDetails
    {
        public int ProductID;
        public int ProductGroup;
        public string ProductName;
        public int CategoryID;
        public decimal CategoryNo;
        public string ProductNo;
        public int BrandID;
        public string BrandName;
        public string ShortDesc;
        public string Unit;
        public decimal Weight;
        public decimal MarketPrice;
        /// <summary>
        /// Base price for member pricing: getMemberPrice returns it unchanged for guests and scales
        /// it by the group's Discount percentage for signed-in members.
        /// </summary>
        public decimal MemberPrice;
        public int Score;
        public string ThumbnailImg;
        public string ProductImg;
        public string Description;
        public string PackingList;
        public string AfterService;
        public int Storage;
        public int AarnNum;
        public bool IsForSale;
        public bool IsBuyLimited;
        public bool IsPackaged;
        public string PackageInfo;
        public DateTime StartTime;
        public DateTime EndTime;
        public DateTime AddTime;
        public int Status;
        public int Sort;
        public bool IsVirtual;
        public bool CanReview;
        /// <summary>
        /// When false, getMemberPrice skips the group discount and returns MemberPrice as it is.
        /// </summary>
        public bool IsDiscount;
        public string Img5;
        public int Hits;
        public int MiniBuyNum;
        public string Spec;
        public string SpecDesc;
        public string Properties;
        public int SaleNum;
        public string Title;
        public string MetaKeywords;
        public string MetaDescription;
        public int SupplierID;
        public string keyword;
        public int UseScore;
        public string ImgFolder;
    }
}
