using System;

namespace MeltaRo.Utility
{
	/// <summary>
	/// ProductFieldDetails 的摘要说明。
	/// </summary>
	public class ProductFieldDetails
	{
		/// <summary>
		/// 产品属性ID
		/// </summary>
		public int ProductFieldID;

		/// <summary>
		/// 属性名称
		/// </summary>
		public string FieldName;

		/// <summary>
		/// 属性值(已|隔开)
		/// </summary>
		public string FieldValues;

		/// <summary>
		/// 是否高级搜索字段
		/// </summary>
		public bool AddToAdvSearch;

		/// <summary>
		/// 是否支持多选
		/// </summary>
		public bool IsMultiple;


		/// <summary>
		/// 产品类别属性ID
		/// </summary>
		public int CategoryFieldID;

		/// <summary>
		/// 是否支持图文属性
		/// </summary>
		public Boolean IsUseImg;

		/// <summary>
		/// 属性图片
		/// </summary>
		public string ProductFieldImgs;

		/// <summary>
		/// Carries one product attribute; FieldValues holds selectable values separated by |, with
		/// search, multi-select and picture flags.
		/// </summary>
		public ProductFieldDetails()
		{
		}
	}
}
