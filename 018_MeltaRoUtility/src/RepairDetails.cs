using System;

namespace MeltaRo.Utility
{
    //维修详细信息
    public class RepairDetails
    {
        public int RepairID;   //ID
        public int MemberID;    //会员ID
        public string OrderNo;   //订单编号
        public string ProductNo;    //产品编号
        public string ProductName;    //产品名
        public int RepairType;   //维修类型
        public string MemberRemark;   //会员备注
        public int IsConfirm;    //是否确认
        public string ShippingName;  //会员寄送物流公司
        public string ShippingNo;    //会员寄送物流单号
        public decimal ShippingPrice;    //邮费
        public string SenderName;       //寄件人
        public string SenderAddress;    //详细地址
        public string SenderPhone;      //联系电话
        public string SenderPostalcode; //邮编
        public string AdminAddress;     //返货地址
        public string AdminPostalcode;  //返货邮编
        public string AdminRemark;      //管理员备注
        public DateTime AddTime;        //添加时间

        public int MemberShipStatus; //会员寄送状态
        public int AdminShipStatus;  //管理员寄送状态

        public string AdminShipName; //管理员寄送物流公司
        public string AdminShipNo;    //管理员寄送物流单号
        public decimal AdminShipPrice;   //管理员寄送邮费
    }
}
