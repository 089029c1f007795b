using System.Text.RegularExpressions;


namespace MeltaRo.Utility
{
	public class SimplexRegex
	{
		/// <summary> 
		/// 正则表达式模式匹配
		/// </summary> 
		/// <param name="strIn">输入字符串</param> 
		/// <param name="reg">验证规则字符串</param> 
        /// <returns>true：成功  false：失败</returns>
		public static bool IsMatch(string strIn,string reg)
		{
			// The pattern is built on every call and matches anywhere in strIn unless it is
			// anchored.
			Regex r = new Regex(reg);
			Match m = r.Match(strIn);
			return m.Success;
		}
	}
}
