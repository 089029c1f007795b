/*
 * Holds one coupon's data as public fields with no methods; each field keeps its default value
 * until it is set.
 */
using System;
using System.Data.SqlClient;
using MeltaRo.DBUtility;
using System.Web;
using System.Web.Caching;

namespace MeltaRo.Utility
{
    public class CouponDetails
    {
        public int CouponID;
        public string Account;
        public string Name;
        public DateTime ExpireDate;
        /// <summary>
        /// Price is kept as text, unlike the decimal LowestConsumption.
        /// </summary>
        public string Price;
        public int Status;
        public int MemberID;
        public decimal LowestConsumption;
        public string ThumbnailImg;
        public string GiftPic;
        public int Score;
        public string Memberdiscount;
        public int Type;
        public string Reviews;
        public string Remake;
        public int CouponType;        //优惠券类型 0:手机端发放1:pc端
        public DateTime Exchangetime;     //优惠券兑换时间
        public DateTime ExchangeExpireDate; //优惠券兑换积分过期时间
        public DateTime Usetime;          //优惠券使用时间
        public int CouponCount;
        public int ReadyExchangeCount;
    }
}
