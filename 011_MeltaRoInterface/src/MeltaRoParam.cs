/*
 * Holds one named request field and turns its value into text for a form body. Arrays are joined
 * with commas, other values use ToString, and EncodedValue URL-encodes that text while the name is
 * left as given. Instances come only from the Add factory, since the constructor is protected, and
 * they sort by name.
 */
using System;
using System.Text;

namespace MeltaRo.Interface
{
	/// <summary>
	/// 请求参数，核心组成部分
	/// </summary>
	public class MeltaRoParam : IComparable
	{
		/// <summary>
		/// 参数名称，不可编码
		/// </summary>
		private string name;
	
		/// <summary>
		/// 参数（对象）值，允许编码
		/// </summary>
		private object value;

		/// <summary>
		/// 获取参数名称
		/// </summary>
		public string Name
		{
			get { return name; }
		}

		/// <summary>
		/// 获取未编码的值，可以为 Array 或者是 object，Array始终使用","逗号分隔字符串
		/// </summary>
		public string Value
		{
			get 
			{
				// A null value throws here, because ToString is called on it.
				if (value is Array)
					return ConvertArrayToString(value as Array);
				else
					return value.ToString();
			}
		}

		/// <summary>
		/// 获取已 UrlEncoded 编码的值，可以为 Array 或者是 object，Array始终使用","逗号分隔字符串
		/// </summary>
		public string EncodedValue
		{
			get 
			{
				// Encoding happens after joining, so new int[]{1,2} becomes "1,2" and then
				// "1%2c2".
				if (value is Array)
					return System.Web.HttpUtility.UrlEncode(ConvertArrayToString(value as Array));
				else
					return System.Web.HttpUtility.UrlEncode(value.ToString());
			}
		}

		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="name">参数名称</param>
		/// <param name="value">参数（对象）值</param>
		protected MeltaRoParam(string name, object value)
		{
			this.name = name;
			this.value = value;
		}

		/// <summary>
		/// 未进行编码，显示 name=value
		/// </summary>
		public override string ToString()
		{
			return string.Format("{0}={1}", Name, Value);
		}

		/// <summary>
		/// 编码后显示为 name=value
		/// </summary>
		public string ToEncodedString()
		{
			return string.Format("{0}={1}", Name, EncodedValue);
		}
		
		/// <summary>
		/// 快速创建 MeltaRoParam 对象
		/// </summary>
		public static MeltaRoParam Add(string name, object value)
		{
			// Only constructs the object; nothing is added to any collection.
			return new MeltaRoParam(name, value);
		}

		/// <summary>
		/// 实现排序
		/// </summary>
		public int CompareTo(object obj)
		{
			// Returns -1, so this instance sorts before anything that is not a MeltaRoParam, null
			// included.
			if (!(obj is MeltaRoParam)) return -1;
			return name.CompareTo(((MeltaRoParam)obj).name);
		}

		/// <summary>
		/// 将数组对象转化为","分割的字符串
		/// </summary>
		private static string ConvertArrayToString(Array a)
		{
			StringBuilder sb = new StringBuilder();

			for (int i = 0; i < a.Length; i++)
			{
				if (i > 0) sb.Append(",");
				// Each element is written with ToString, so a null element throws.
				sb.Append(a.GetValue(i).ToString());
			}

			return sb.ToString();
		}
	}
}
