/*
 * Carries one express record as plain get/set properties over private fields, with no checks on
 * any value. The numbers and the flag are value types, so an unset ExpressID, Sort or SupplierID
 * reads 0 and IsUseful reads false, while the strings stay null.
 */
namespace MeltaRo.Entity
{
	/// <summary>
	/// 实体类ExpressDetail 。(属性说明自动提取数据库字段的描述信息)
	/// </summary>
	public class ExpressDetail
	{
		public ExpressDetail()
		{}
		#region Model
		private int _expressid;
		private string _expressname;
		private string _tel;
		private bool _isuseful;
		private int _sort;
		private int _supplierid;
		private string _queryurl;
		public int ExpressID
		{
			set{ _expressid=value;}
			get{return _expressid;}
		}
		public string ExpressName
		{
			set{ _expressname=value;}
			get{return _expressname;}
		}
		public string Tel
		{
			set{ _tel=value;}
			get{return _tel;}
		}
		public bool IsUseful
		{
			set{ _isuseful=value;}
			get{return _isuseful;}
		}
		public int Sort
		{
			set{ _sort=value;}
			get{return _sort;}
		}
		public int SupplierID
		{
			set{ _supplierid=value;}
			get{return _supplierid;}
		}
		public string QueryUrl
		{
			set{ _queryurl=value;}
			get{return _queryurl;}
		}
		#endregion Model

	}
}
