/*
 * Describes the settlement message as an XML shape: XmlSerializer reads a message root element
 * whose children match these property names and stores each value as text. It shares the message
 * root and many element names with CiticGetQuestResultModel, so the root alone does not tell the
 * two apart. Elements a class lacks are skipped under XmlSerializer's default handling.
 */
using System;

namespace MeltaRo.Payment {
    /// <summary>
    /// 结算报文
    /// </summary>
    [Serializable]
    [System.Xml.Serialization.XmlRoot("message")]
    public class CiticSettltmentModel
    {
        private string infoType_value;
        private string posTime_value;
        private string posID_value;
        private string transTime_value;
        private string transDate_value;
        private string retCode_value;
        private string terminalID_value;
        private string merchantID_value;
        private string merchantName_value;
        private string batchNo_value;
        /// <summary>
        /// totalTrsCnt and traSumAmt are strings, so a count or a sum must be parsed before it is
        /// compared with the records it covers.
        /// </summary>
        private string totalTrsCnt_value;
        /// <summary>
        /// sign is held exactly as received, and nothing in this class checks it.
        /// </summary>
        private string sign_value;
        private string traSumAmt_value;
        /// <summary>
        /// successFlag is kept raw, so its meaning rests on string comparison by the caller.
        /// </summary>
        private string successFlag_value;
        private string commentRes_value;
        private string reserved_value;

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

        public string transTime
        {
            get { return this.transTime_value; }
            set { this.transTime_value = value; }
        }

        public string transDate
        {
            get { return this.transDate_value; }
            set { this.transDate_value = value; }
        }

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

        public string totalTrsCnt
        {
            get { return this.totalTrsCnt_value; }
            set { this.totalTrsCnt_value = value; }
        }

        public string sign
        {
            get { return this.sign_value; }
            set { this.sign_value = value; }
        }

        public string traSumAmt
        {
            get { return this.traSumAmt_value; }
            set { this.traSumAmt_value = value; }
        }

        public string successFlag
        {
            get { return this.successFlag_value; }
            set { this.successFlag_value = value; }
        }

        /// <summary>
        /// Like every property here, this stays null when its element is missing from the message.
        /// </summary>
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
}
