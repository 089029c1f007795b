/*
 * Holds the fields of a transaction request as plain strings and turns them into the '|'-joined
 * text that is signed. Callers set each property, already formatted as the receiver expects, and
 * then call SignData. The properties only store and return values, so no checking or formatting
 * happens here. Only InterfaceVersion has a default; every other field stays null until set.
 */
namespace MeltaRo.Payment
{
    public class CommPayment
    {
        /*	------------交易发送字段说明-------------
            InterfaceVersion        接口版本号
            MerID                   商户号
            OrderID                 商户交易定单号
            OrderDate               交易定单日期
            OrderTime               交易定单时间
            TranType                交易类型
            Amount                  交易金额
            CurType                 货币类型
            OrderContent            定单附言
            OrderMono               订单号（美元）
            PhdFlag                 优惠卡类型
            NotifyType              通知标志
            MerURL                  商户URL
            GoodsURL                URL地址
            JumpSeconds             页面跳转时间
            PayBatchNo              批次号
            ProxyMerName            代理商户名称
            ProxyMerType            代理商户类型
            ProxyMerCredentials     代理商户凭证
            NetType                 网络类型
            ------------------------------------
            reMac                   校验信息
        */
        #region Member
        private string interfaceVersion = "1.0.0.0";
        /// <summary>
        /// Each field backs one property below and fills one position in SignData.
        /// </summary>
        private string merID;
        private string orderid;
        private string orderDate;
        private string orderTime;
        private string tranType;
        private string amount;
        private string curType;
        private string orderContent;
        private string orderMono;
        private string phdFlag;
        private string notifyType;
        private string merURL;
        private string goodsURL;
        private string jumpSeconds;
        private string payBatchNo;
        private string proxyMerName;
        private string proxyMerType;
        private string proxyMerCredentials;
        private string netType;
        #endregion
        #region Property

        public string InterfaceVersion
        {
            get
            {
                return interfaceVersion;
            }
            set
            {
                interfaceVersion = value;
            }
        }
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
        //orderid
        public string Orderid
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
        /// <summary>
        /// OrderDate and OrderTime are kept as text and signed exactly as set.
        /// </summary>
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
        public string TranType
        {
            get
            {
                return tranType;
            }
            set
            {
                tranType = value;
            }
        }
        /// <summary>
        /// Amount is a string, so its formatting, such as the number of decimal places, passes into
        /// the signed text exactly as set.
        /// </summary>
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
        public string CurType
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
        public string OrderContent
        {
            get
            {
                return orderContent;
            }
            set
            {
                orderContent = value;
            }
        }
        public string OrderMono
        {
            get
            {
                return orderMono;
            }
            set
            {
                orderMono = value;
            }
        }
        public string PhdFlag
        {
            get
            {
                return phdFlag;
            }
            set
            {
                phdFlag = value;
            }
        }
        public string NotifyType
        {
            get
            {
                return notifyType;
            }
            set
            {
                notifyType = value;
            }
        }
        public string MerURL
        {
            get
            {
                return merURL;
            }
            set
            {
                merURL = value;
            }
        }
        public string GoodsURL
        {
            get
            {
                return goodsURL;
            }
            set
            {
                goodsURL = value;
            }
        }
        public string JumpSeconds
        {
            get
            {
                return jumpSeconds;
            }
            set
            {
                jumpSeconds = value;
            }
        }
        public string PayBatchNo
        {
            get
            {
                return payBatchNo;
            }
            set
            {
                payBatchNo = value;
            }
        }
        public string ProxyMerName
        {
            get
            {
                return proxyMerName;
            }
            set
            {
                proxyMerName = value;
            }
        }
        public string ProxyMerType
        {
            get
            {
                return proxyMerType;
            }
            set
            {
                proxyMerType = value;
            }
        }
        public string ProxyMerCredentials
        {
            get
            {
                return proxyMerCredentials;
            }
            set
            {
                proxyMerCredentials = value;
            }
        }
        public string NetType
        {
            get
            {
                return netType;
            }
            set
            {
                netType = value;
            }
        }

        #endregion

        #region Method
        public string SignData()
        {
            // A few fields are read directly rather than through their properties, and since the
            // properties only pass values through, the result is the same. A value containing '|'
            // adds a separator and shifts every later field for whoever splits this text.
            return this.InterfaceVersion + "|"
                + this.MerID + "|"
                + this.Orderid + "|"
                + this.OrderDate + "|"
                + this.OrderTime + "|"
                + this.tranType + "|"
                + this.Amount + "|"
                + this.CurType + "|"
                + this.OrderContent + "|"
                + this.OrderMono + "|"
                + this.PhdFlag + "|"
                + this.NotifyType + "|"
                + this.MerURL + "|"
                + this.goodsURL + "|"
                + this.JumpSeconds + "|"
                + this.payBatchNo + "|"
                + this.ProxyMerName + "|"
                + this.ProxyMerType + "|"
                + this.ProxyMerCredentials + "|"
                + this.NetType;
        }
        #endregion
    }
}
