/*
 * Plain data holder for one shipping invoice record, with public fields only and no logic; nothing
 * here reads or writes the database.
 */
using System;
using System.Data.SqlClient;
using System.Data.Common;
using MeltaRo.DBUtility;
using MeltaRo.Common;

namespace MeltaRo.Utility
{
    /// <summary>
	/// ShippingInvoice的详细信息
	/// </summary>
	public class ShippingInvoiceDetails
	{
		public int		ShippingInvoiceID;
		public int		OrderID;
		public string	MemberName;
		public decimal  ShippingPrice;
		public int		ShippingID;
		public string	ShipCompanyName;
		public string	ShippingNo;
		public string	ReceiverName;
		public string	Address;
		public string	PostalCode;
		public string	Tel;
		public string	Email;
		public string	Admin;
		public DateTime	AddTime;
		public string	Remark;
		/// <summary>
		/// Status is a bare int; this class gives its values no meaning.
		/// </summary>
		public int		Status;
		/// <summary>
		/// 是否退货
		/// </summary>
		public bool     IsReturn;
	}   
}
