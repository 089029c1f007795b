/*
 * Defines the data shapes for a bank query reply and its transaction records. XmlSerializer maps
 * CiticGetQuestResultModel onto a message root element, with each public property becoming a child
 * element of the same name. The repeated record elements under dataSet land in a string array.
 * TransData holds one transaction's fields as plain strings and carries no XML attributes. Every
 * value stays text, so no number or date is parsed or validated here.
 */
using System;

namespace MeltaRo.Payment
{
    /// <summary>
    /// XmlSerializer needs the implicit public parameterless constructor and the public get/set
    /// pairs below. The Serializable attribute matters only for runtime serialization, not for the
    /// XML mapping.
    /// </summary>
    [Serializable]
    [System.Xml.Serialization.XmlRoot("message")]
    public class CiticGetQuestResultModel
    {
        /// <summary>
        /// The backing fields start as null, and any element absent from a deserialized message
        /// leaves its field null, so callers must check before use.
        /// </summary>
        private string infoType_value;
        private string posTime_value;
        private string posID_value;
        private string transBeginDate_value;
        private string transBeginTime_value;
        private string transEndDate_value;
        private string transEndTime_value;
        private string retCode_value;
        private string terminalID_value;
        private string merchantID_value;
        private string merchantName_value;
        private string batchNo_value;
        private string sequelFlag_value;
        private string offsetDate_value;
        private string offsetTime_value;
        private string[] record_value;
        private string commentRes_value;
        private string reserved_value;

        /// <summary>
        /// Element names are matched case-sensitively against property names, so renaming a
        /// property, even only its casing, stops that element from being read.
        /// </summary>
        public string infoType
        {
            get { return this.infoType_value; }
            set { this.infoType_value = value; }
        }

        public string posTime
        {
            get { return this.posTime_value; }
            set { this.posTime_value = value; }
        }

        public string posID
        {
            get { return this.posID_value; }
            set { this.posID_value = value; }
        }

        /// <summary>
        /// The begin and end dates and times are kept as separate raw strings, so combining or
        /// comparing them needs parsing by the caller.
        /// </summary>
        public string transBeginDate
        {
            get { return this.transBeginDate_value; }
            set { this.transBeginDate_value = value; }
        }

        public string transBeginTime
        {
            get { return this.transBeginTime_value; }
            set { this.transBeginTime_value = value; }
        }

        public string transEndDate
        {
            get { return this.transEndDate_value; }
            set { this.transEndDate_value = value; }
        }

        public string transEndTime
        {
            get { return this.transEndTime_value; }
            set { this.transEndTime_value = value; }
        }

        /// <summary>
        /// retCode is stored as sent, and this class interprets no code value, so success must be
        /// judged by string comparison.
        /// </summary>
        public string retCode
        {
            get { return this.retCode_value; }
            set { this.retCode_value = value; }
        }

        public string terminalID
        {
            get { return this.terminalID_value; }
            set { this.terminalID_value = value; }
        }

        public string merchantID
        {
            get { return this.merchantID_value; }
            set { this.merchantID_value = value; }
        }

        public string merchantName
        {
            get { return this.merchantName_value; }
            set { this.merchantName_value = value; }
        }

        public string batchNo
        {
            get { return this.batchNo_value; }
            set { this.batchNo_value = value; }
        }

        /// <summary>
        /// sequelFlag, offsetDate and offsetTime are carried through as text, with no meaning
        /// applied here.
        /// </summary>
        public string sequelFlag
        {
            get { return this.sequelFlag_value; }
            set { this.sequelFlag_value = value; }
        }

        public string offsetDate
        {
            get { return this.offsetDate_value; }
            set { this.offsetDate_value = value; }
        }

        public string offsetTime
        {
            get { return this.offsetTime_value; }
            set { this.offsetTime_value = value; }
        }

        /// <summary>
        /// Maps to a dataSet element that wraps one record element per entry; for example, two
        /// record children yield an array of length two holding their text. Without a dataSet
        /// element the array stays null, while an empty dataSet yields an empty array.
        /// </summary>
        [System.Xml.Serialization.XmlArray("dataSet")]
        [System.Xml.Serialization.XmlArrayItem("record")]
        public string[] record
        {
            get { return this.record_value; }
            set { this.record_value = value; }
        }

        public string commentRes
        {
            get { return this.commentRes_value; }
            set { this.commentRes_value = value; }
        }

        public string reserved
        {
            get { return this.reserved_value; }
            set { this.reserved_value = value; }
        }
    }

    /// <summary>
    /// 从"dataSet"的返回值解析获得当天交易的明细数据
    /// </summary>
    public class TransData
    {
        /// <summary>
        /// The widths in these comments describe one record's layout. The setters do not enforce
        /// them, so a longer or shorter value is stored unchanged.
        /// </summary>
        private string posID_value;                            /**<本机SN,15字符. */
        private string transTime_value;                        /**<交易时间,6字符，格式:HHmmss. */
        private string transDate_value;                        /**<交易日期,8字符，格式:YYYYMMDD. */
        private string terminalID_value;                       /**<终端号,商户在中信开通的POS终端号,8字符. */
        private string merchantID_value;                       /**<商户号,商户在中信开通的商户号,15字符. */
        private string batchNo_value;                          /**<该笔交易所属的批次号. */
        private string orderID_value;                          /**<订单号,16字符. */
        /// <summary>
        /// transAmt is kept as a string, so any arithmetic on it needs an explicit parse by the
        /// caller.
        /// </summary>
        private string transAmt_value;                         /**<交易金额,12字符. */
        private string currCode_value;                         /**<交易币种,3字符. */
        private string systemRefCode_value;                    /**<交易参考号. */
        private string authorizeCode_value;                    /**<授权码. */
        private string productCode_value;                      /**<付款方式,2字符. */
        private string dividedMonths_value;                    /**<分期期数. */
        /// <summary>
        /// The flag values listed here are characters, so tests must compare strings such as "1",
        /// not integers.
        /// </summary>
        private string refundFlg_value;                        /**<退款标记,1字符.0-未退款过;1-已退款. */
        private string checkFlg_value;                         /**<对账标记,1字符.0-未对账过;1-对账一致;2-对账不一致;3-对账前已冲正. */
        private string filler_value;                           /**<保留域. */

        // POS端POS硬件SN
        public string posID
        {
            get { return this.posID_value; }
            set { this.posID_value = value; }
        }

        // 交易时间
        public string transTime
        {
            get { return this.transTime_value; }
            set { this.transTime_value = value; }
        }

        // 交易日期
        public string transDate
        {
            get { return this.transDate_value; }
            set { this.transDate_value = value; }
        }

        // POS端签到设置的“商户签到号”
        public string terminalID
        {
            get { return this.terminalID_value; }
            set { this.terminalID_value = value; }
        }

        // POS端签到设置的“商户号”
        public string merchantID
        {
            get { return this.merchantID_value; }
            set { this.merchantID_value = value; }
        }

        // 该笔交易所属的批次号
        public string batchNo
        {
            get { return this.batchNo_value; }
            set { this.batchNo_value = value; }
        }

        // 订单号
        public string orderID
        {
            get { return this.orderID_value; }
            set { this.orderID_value = value; }
        }

        // 交易金额
        public string transAmt
        {
            get { return this.transAmt_value; }
            set { this.transAmt_value = value; }
        }

        // 交易币种
        public string currCode
        {
            get { return this.currCode_value; }
            set { this.currCode_value = value; }
        }

        // 交易参考号
        public string systemRefCode
        {
            get { return this.systemRefCode_value; }
            set { this.systemRefCode_value = value; }
        }

        // 授权码
        public string authorizeCode
        {
            get { return this.authorizeCode_value; }
            set { this.authorizeCode_value = value; }
        }

        // 付款方式
        public string productCode
        {
            get { return this.productCode_value; }
            set { this.productCode_value = value; }
        }

        // 分期期数
        public string dividedMonths
        {
            get { return this.dividedMonths_value; }
            set { this.dividedMonths_value = value; }
        }

        // 退款标记
        public string refundFlg
        {
            get { return this.refundFlg_value; }
            set { this.refundFlg_value = value; }
        }

        // 对账标记
        public string checkFlg
        {
            get { return this.checkFlg_value; }
            set { this.checkFlg_value = value; }
        }

        // 保留域
        public string filler
        {
            get { return this.filler_value; }
            set { this.filler_value = value; }
        }

    }
}
