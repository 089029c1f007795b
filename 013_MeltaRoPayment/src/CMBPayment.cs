using System;
using System.Text;
using System.Security.Cryptography;
using MeltaRo.Common;
using System.Data;
using MeltaRo.Entity;

//签名与加密的代码
namespace MeltaRo.Payment
{
    /// <summary>
    /// Every value is a string except CurType and NumberStage, which ToXmlString formats with
    /// int.ToString, so 156 is written as "156".
    /// </summary>
    public class CMBPayment
    {
        #region 交易参数属性
 
        //接口版本
        private string interfaceVersion = "1.0.0.0";
        /// <summary>
        /// ToXmlString reads the interfaceVersion field directly; this property is only a wrapper,
        /// so both always hold the same value.
        /// </summary>
        public string InterfaceVersion
        {
            get { return interfaceVersion; }
            set { interfaceVersion = value; }
        }
        /// <summary>
        /// The field is public and is also wrapped by Signature. A write to either one changes what
        /// ToXmlString places in the Signature element.
        /// </summary>
        public string signature;
        public string Signature
        {
            get { return signature; }
            set { signature = value; }
        }

        //测试标记
        public string testFlag;
        /// <summary>
        /// TestFlag has no default, so until it is set the TestFlag element is written empty.
        /// </summary>
        public string TestFlag
        {
            get { return testFlag; }
            set { testFlag = value; }
        }

        /// <summary>
        /// internetShop is written as MchMchNbr, while MerID is written separately as MchUsrIdn.
        /// </summary>
        private string internetShop;
        public string InternetShop
        {
            get { return internetShop; }
            set { internetShop= value;}
        }

        //订单日期
        private string orderDate;
        public string OrderDate
        {
            get
            {
                return orderDate;
            }
            set
            {
                orderDate = value;
            }
        }

        //订单号
        private string orderid;
        public string OrderID
        {
            get
            {
                return orderid;
            }
            set
            {
                orderid = value;
            }
        }

        //订单时间
        private string orderTime;
        public string OrderTime
        {
            get
            {
                return orderTime;
            }
            set
            {
                orderTime = value;
            }
        }

        //金额
        private string amount;
        public string Amount
        {
            get
            {
                return amount;
            }
            set
            {
                amount = value;
            }
        }

        //分期付款的数量
        private int numberstage = 1;
        /// <summary>
        /// Defaults to 1 and is written unchanged as TrxPedCnt; nothing here checks its range.
        /// </summary>
        public int NumberStage
        {
            get
            {
                return numberstage;
            }
            set
            {
                numberstage = value;
            }
        }

        //隐藏页面
        private string hideped = "Y";
        public string HidePed
        {
            get
            {
                return hideped;
            }
            set
            {
                hideped = value;
            }
        }

        //168港币的交易
        //156人民币的交易
        private int curType = 156;
        public int CurType
        {
            get
            {
                return curType;
            }
            set
            {
                curType = value;
            }
        }

        //商户编号
        private string merID;
        public string MerID
        {
            get
            {
                return merID;
            }
            set
            {
                merID = value;
            }
        }

        //商户密钥
        private string privateKey;
        /// <summary>
        /// Only stored here. Neither Encrypto nor ToXmlString reads it.
        /// </summary>
        public string PrivateKey
        {
            get
            {
                return privateKey;
            }
            set
            {
                privateKey = value;
            }
        }

        //返回页面的Url的地址
        private string url;
        /// <summary>
        /// Url is written as MchNtfUrl, and Paramter directly after it as MchNtfPam.
        /// </summary>
        public string Url
        {
            get
            {
                return url;
            }
            set
            {
                url = value;
            }
        }

        //交易的参数
        private string paramter;
        public string Paramter
        {
            get
            {
                return paramter;
            }
            set
            {
                paramter = value;
            }
        }

        //产品种类
        private string productgroupid;
        public string ProductGroupID
        {
            get
            {
                return productgroupid;
            }
            set
            {
                productgroupid = value;
            }
        }

        //产品名称
        private string goodsName;
        public string GoodsName
        {
            get
            {
                return goodsName;
            }
            set
            {
                goodsName = value;
            }

        }

        //客户收货地址
        private string reciverAddress;
        public string ReceiverAddress
        {
            get
            {
                return reciverAddress;
            }
            set
            {
                reciverAddress = value;
            }

        }

        //客户手机号
        private string phone;
        public string Phone
        {
            get
            {
                return phone;
            }
            set
            {
                phone = value;
            }
        }
        #endregion

       #region 方法
        //SHA加密签名
        public string Encrypto(string source)
        {
            // Hashes the UTF-8 bytes of source with SHA-1. BitConverter gives text like
            // "AB-01-...", the dashes are removed and the result is lowercased, so the 20-byte
            // hash always becomes 40 lowercase hex characters. A null source makes GetBytes throw.
            SHA1 myHashObject = new SHA1CryptoServiceProvider();
            byte[] data = System.Text.Encoding.UTF8.GetBytes(source);
            byte[] hashBytes = myHashObject.ComputeHash(data);
            return System.BitConverter.ToString(hashBytes).Replace("-", "").ToLower();
        }

        //发送XML请求交易
        public  string ToXmlString()
        {
            // The element order is fixed: a head with Version and TestFlag, then a body with
            // order, amount, merchant and delivery values, then Signature.
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            // Tag names are literal strings, $ signs included. Each value is concatenated between
            // its tags, so a null property produces an empty element.
            builder.Append("<$CDPRequest_Pay$><$Head$>");
            builder.Append("<$Version$>" + interfaceVersion + "</$Version$>");
            builder.Append("<$TestFlag$>" + testFlag + "</$TestFlag$>");
            builder.Append("</$Head$><$Body$>");
            builder.Append("<$MchMchNbr$>" + this.InternetShop + "</$MchMchNbr$>");
            builder.Append("<$MchBllNbr$>" + this.OrderID + "</$MchBllNbr$>");
            builder.Append("<$MchBllDat$>" + this.OrderDate + "</$MchBllDat$>");
            builder.Append("<$MchBllTim$>" + this.OrderTime + "</$MchBllTim$>");
            builder.Append("<$TrxTrxCcy$>" + this.CurType + "</$TrxTrxCcy$>");
            builder.Append("<$TrxBllAmt$>" + this.Amount + "</$TrxBllAmt$>");
            builder.Append("<$TrxPedCnt$>" + this.NumberStage + "</$TrxPedCnt$>");
            builder.Append("<$UIHidePed$>" + this.HidePed + "</$UIHidePed$>");
            builder.Append("<$MchUsrIdn$>" + this.MerID + "</$MchUsrIdn$>");
            builder.Append("<$MchNtfUrl$>" + this.Url + "</$MchNtfUrl$>");
            builder.Append("<$MchNtfPam$>" + this.Paramter + "</$MchNtfPam$>");
            builder.Append("<$TrxGdsGrp$>" + this.ProductGroupID + "</$TrxGdsGrp$>");
            builder.Append("<$TrxGdsNam$>" + this.GoodsName + "</$TrxGdsNam$>");
            builder.Append("<$TrxPstAdr$>" + this.ReceiverAddress + "</$TrxPstAdr$>");
            builder.Append("<$TrxPstTel$>" + this.Phone + "</$TrxPstTel$>");
            builder.Append("</$Body$>");
            // Signature sits outside Body and is read at this point, so it must be set before this
            // call, or the element comes out empty.
            builder.Append("<$Signature$>" + this.Signature + "</$Signature$>");
            builder.Append("</$CDPRequest_Pay$>");
            return builder.ToString();
        }
        #endregion
    }
}
