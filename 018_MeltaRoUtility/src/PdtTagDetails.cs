using System.Data.SqlClient;
using MeltaRo.Common;
using MeltaRo.DBUtility;

namespace MeltaRo.Utility
{
	/// <summary>
	/// Holds one product-tag row as plain public fields, with no validation.
	/// </summary>
	public class PdtTagDetails
	{
		public int PdtTagID;//编号
		public int ProductID;//产品编号
		public int TagID;//标签ID
		public bool IsHomeShow;//首页是否显示
		public int CategoryID;//分类
		public decimal CategoryNo;//分类号
		public int Sort;//排序

		public PdtTagDetails()
		{
		}
	}
}
