/*
 * Plain container for one link's values (name, address, remark, logo, time added, sort order and
 * two flags), with public fields and no logic.
 */
using System;
using System.Data.SqlClient;
using MeltaRo.DBUtility;
using MeltaRo.Common;

namespace MeltaRo.Utility
{
	/// <summary>
	/// 友情链接信息实体
	/// </summary>
	public class LinkDetails
	{
		public int LinkID;
		public string Name;
		public string Url;
		public string Remark;
		public string Logo;
		public DateTime AddTime;
		public int Sort;
		public bool Home;
		public bool Passed;
	}
}
