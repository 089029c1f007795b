/*
 * Holds the fields of an outgoing online payment request as plain strings, along with a fixed
 * Version. Nothing here formats, validates or signs them, so callers fill each property and
 * compute SignedDoc themselves.
 */
using System;

namespace MeltaRo.Payment
{
	public class ECardNetPay
	{

        /*非携带参数*/
        //商户号，C模式表示虚拟商户号
		private string merId;
        
        //商户订单号
		private string merOrdId;
        
        //商品名称
		private string goodsName;
        
        //交易金额，单位元，分不为0
		private string transAmt;
        
        //交易币种，固定值"156"、"USD"或"HKD"
		private string curyId;
        
        //交易日期，必须是格式（yyyyMMdd）例如：20100607
		private string merDate;
        
        //交易代码，固定值"0531"
		private string transType;
        
        //背景返回地址，用于支付结果公告，长度不能超过200
		private string bgRetUrl;
        
        //页面返回地址，用于显示支付结果，长度不能超过200，可空
		private string pageRetUrl;
        
        //被签名的字段拼接后的字符串 
		private string  signedDoc;

        //上送参数版本，固定值"20110610"
        public string Version = "20110610";
        
        /// <summary>
        /// Each property is a plain get/set pair over its private field. The length and format
        /// rules in the field notes are not checked.
        /// </summary>
        public string MerId
		{
			set{merId=value;}
			get{return merId;}
		}

		public string MerOrdId
		{
			set{merOrdId=value;}
			get{return merOrdId;}
		}

		public string GoodsName
		{
			set{goodsName=value;}
			get{return goodsName;}
		}

		public string TransAmt
		{
			set{transAmt=value;}
			get{return transAmt;}
		}

		public string CuryId
		{
			set{curyId=value;}
			get{return curyId;}
		}

		public string MerDate
		{
			set{merDate=value;}
			get{return merDate;}
		}

		public string TransType
		{
			set{transType=value;}
			get{return transType;}
		}

		public string BgRetUrl
		{
			set{bgRetUrl=value;}
			get{return bgRetUrl;}
		}

		public string PageRetUrl
		{
			set{pageRetUrl=value;}
			get{return pageRetUrl;}
		}

		/// <summary>
		/// SignedDoc is stored as given and is not rebuilt when the other properties change, so set
		/// it after they are final.
		/// </summary>
		public string SignedDoc
		{
			set{signedDoc=value;}
			get{return signedDoc;}
		}
	}
}
