// String conversion helper the back office calls as an extension (FinanceStatistics: "...".ConvertToInt32(0)); no part held it.
using System;

namespace MeltaRo.Manage
{
	/// <summary>
	/// 字符串转换扩展
	/// </summary>
	public static class StringExtensions
	{
		/// <summary>
		/// 转换为整数，不能转换时返回默认值
		/// </summary>
		public static int ConvertToInt32(this string str, int defaultValue)
		{
			int result;
			if (int.TryParse(str, out result))
			{
				return result;
			}
			return defaultValue;
		}
	}
}
