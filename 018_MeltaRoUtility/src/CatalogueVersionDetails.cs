/*
 * Holds a catalogue version's ID, name and remark as public fields; nothing in it reads or writes
 * them.
 */
using System.Data.SqlClient;

using MeltaRo.DBUtility;

namespace MeltaRo.Utility
{
	/// <summary>
	/// 目录版本信息
	/// </summary>
	public class CatalogueVersionDetails
	{
		public CatalogueVersionDetails(){}
		public int CatalogueVersionID;															/* 目录ID */
		public string VersionName;																/* 目录名 */
		public string Remark;																	/* 目录版本描述 */
	}
}
