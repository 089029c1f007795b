/*
 * Holds one field item chosen for an ordered product, with its quantity, price and time added.
 */
using System;
using System.Data.SqlClient;
using MeltaRo.DBUtility;

namespace MeltaRo.Utility
{
	public class OrderProductItemDetails
	{
		public int OrderProductItemID;
		public int OrderProductID;
		public int Quantity;
		public int FieldItemID;
		public string FieldItemName;
		public decimal ItemPrice;
		public DateTime AddTime;
	}
}
