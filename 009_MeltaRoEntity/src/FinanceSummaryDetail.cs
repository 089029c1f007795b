/*
 * Holds one summary row keyed by FinanceSummaryID and SupplierID, with a string Issue, three
 * decimal amounts and an int Status. Each value is read and written straight through its property.
 */
namespace MeltaRo.Entity
{
    public class FinanceSummaryDetail
    {
        private int financesummaryid = default(int);
        private string issue = default(string);
        /// <summary>
        /// Amount, TuiKuan and YongJin are stored separately and all three start at 0. Nothing here
        /// sums them or keeps them consistent with one another.
        /// </summary>
        private decimal amount = default(decimal);
        private decimal tuikuan = default(decimal);
        private decimal yongjin = default(decimal);
        private int status = default(int);
        private int supplierid = default(int);
        public int FinanceSummaryID { get { return this.financesummaryid; } set { this.financesummaryid = value; } }
        public string Issue { get { return this.issue; } set { this.issue = value; } }
        public decimal Amount { get { return this.amount; } set { this.amount = value; } }
        public decimal TuiKuan { get { return this.tuikuan; } set { this.tuikuan = value; } }
        public decimal YongJin { get { return this.yongjin; } set { this.yongjin = value; } }
        public int Status { get { return this.status; } set { this.status = value; } }
        public int SupplierID { get { return this.supplierid; } set { this.supplierid = value; } }
    }
}
