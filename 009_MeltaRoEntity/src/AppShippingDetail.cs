/*
 * Holds one shipment record as plain read/write properties. It covers the order reference, the
 * carrier name and tracking number, the freight charge, sender and receiver contact details, and
 * two optional timestamps. Each property only stores and returns its private field, so no setter
 * validates, trims or links values, and callers may fill them in any order. Unset strings stay
 * null, the freight charge stays 0 and both timestamps stay null.
 */
using System;

namespace MeltaRo.Entity
{
    public class AppShippingDetail
    {



        /// <summary>
        /// The field starts at 0 on a new instance, so a record whose AID was never assigned looks
        /// the same as one assigned 0.
        /// </summary>
        private int _aid;
        public int AID
        {
            set { _aid = value; }
            get { return _aid; }
        }

        private string _ano;
        /// <summary>
        /// 订单号
        /// </summary>
        public string ANo
        {
            set { _ano = value; }
            get { return _ano; }
        }

        private string _shippname;
        /// <summary>
        /// 物流公司名称
        /// </summary>
        public string ShippName
        {
            set { _shippname = value; }
            get { return _shippname; }
        }

        private string _shippno;
        /// <summary>
        /// 物流单号
        /// </summary>
        public string ShippNo
        {
            set { _shippno = value; }
            get { return _shippno; }
        }

        /// <summary>
        /// This is nullable so a shipment not yet sent can hold null here instead of
        /// DateTime.MinValue. Readers must check HasValue before reading Value, because Value
        /// throws InvalidOperationException when the field is null.
        /// </summary>
        private DateTime? _shipptime;
        /// <summary>
        /// 发货时间
        /// </summary>
        public DateTime? ShippTime
        {
            set { _shipptime = value; }
            get { return _shipptime; }
        }

        private string _shiptype;
        /// <summary>
        /// 物流销售类型
        /// </summary>
        public string ShipType
        {
            set { _shiptype = value; }
            get { return _shiptype; }
        }

        /// <summary>
        /// decimal keeps money amounts exact in base ten; for example 0.1 + 0.2 sums to exactly
        /// 0.3. The setter stores negative values and any scale unchanged.
        /// </summary>
        private decimal _shipprice;
        /// <summary>
        /// 运费
        /// </summary>
        public decimal ShippPrice
        {
            set { _shipprice = value; }
            get { return _shipprice; }
        }

        private string _sendername;
        /// <summary>
        /// 发货-姓名
        /// </summary>
        public string SenderName
        {
            set { _sendername = value; }
            get { return _sendername; }
        }

        private string _senderphone;
        /// <summary>
        /// 发货-电话
        /// </summary>
        public string SenderPhone
        {
            set { _senderphone = value; }
            get { return _senderphone; }
        }

        /// <summary>
        /// Postal codes are strings, so leading zeros are kept and no length or digit check is
        /// made; the receiver's postal code works the same way.
        /// </summary>
        private string _senderpostalcode;
        /// <summary>
        /// 发货-邮编
        /// </summary>
        public string SenderPostalcode
        {
            set { _senderpostalcode = value; }
            get { return _senderpostalcode; }
        }

        private string _senderaddress;
        /// <summary>
        /// 发货-地区
        /// </summary>
        public string SenderAddress
        {
            set { _senderaddress = value; }
            get { return _senderaddress; }
        }

        private string _receivername;
        /// <summary>
        /// 收货-姓名
        /// </summary>
        public string ReceiverName
        {
            set { _receivername = value; }
            get { return _receivername; }
        }

        private string _receiverphone;
        /// <summary>
        /// 收货-电话
        /// </summary>
        public string ReceiverPhone
        {
            set { _receiverphone = value; }
            get { return _receiverphone; }
        }

        private string _receiverpostalcode;
        /// <summary>
        /// 收货-邮编
        /// </summary>
        public string ReceiverPostalcode
        {
            set { _receiverpostalcode = value; }
            get { return _receiverpostalcode; }
        }

        private string _receiveraddress;
        /// <summary>
        /// 收货-地区与详细地址
        /// </summary>
        public string ReceiverAddress
        {
            set { _receiveraddress = value; }
            get { return _receiveraddress; }
        }

        /// <summary>
        /// Also nullable, and nothing in the class assigns it, so it stays null until the code that
        /// builds the record sets it.
        /// </summary>
        private DateTime? _addtime;
        /// <summary>
        /// 添加时间
        /// </summary>
        public DateTime? AddTime
        {
            set { _addtime = value; }
            get { return _addtime; }
        }
    }
}
