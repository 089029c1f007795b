/*
 * Carries one finance record tied to an order and a supplier by ID, as settable properties with no
 * logic.
 */
using System;

namespace MeltaRo.Entity
{
    public class FinanceDetail
    {
        public int FinanceDetailID { get; set; }
        /// <summary>
        /// Not nullable, so an unset value reads as DateTime.MinValue.
        /// </summary>
        public DateTime OrderTime { get; set; }
        public string Issue { get; set; }
        public int OrderID { get; set; }
        public string OrderNo { get; set; }
        public decimal Amount { get; set; }
        public decimal TuiKuan { get; set; }
        public decimal YongJin { get; set; }
        public int SupplierID { get; set; }
        public int Status { get; set; }
    }
}
