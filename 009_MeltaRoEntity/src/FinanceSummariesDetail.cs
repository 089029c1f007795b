/*
 * Holds one financial summary row as six independent get/set properties with no checks. Amount,
 * TuiKuan and YongJin are decimal and are never derived from each other here, so any totals must
 * be computed by the caller; unset numbers read 0 and Issue stays null.
 */
namespace MeltaRo.Entity
{
	/// <summary>
	/// 实体类FinanceSummariesDetail 。(属性说明自动提取数据库字段的描述信息)
	/// </summary>
	public class FinanceSummariesDetail
	{
		public FinanceSummariesDetail()
		{}
		#region Model
		private int _financesummariesid;
		private string _issue;
		private decimal _amount;
		private decimal _tuikuan;
		private decimal _yongjin;
		private int _status;
		public int FinanceSummariesID
		{
			set{ _financesummariesid=value;}
			get{return _financesummariesid;}
		}
		public string Issue
		{
			set{ _issue=value;}
			get{return _issue;}
		}
		public decimal Amount
		{
			set{ _amount=value;}
			get{return _amount;}
		}
        public decimal TuiKuan
		{
			set{ _tuikuan=value;}
			get{return _tuikuan;}
		}
        public decimal YongJin
		{
			set{ _yongjin=value;}
			get{return _yongjin;}
		}
		public int Status
		{
			set{ _status=value;}
			get{return _status;}
		}
		#endregion Model

	}
}
