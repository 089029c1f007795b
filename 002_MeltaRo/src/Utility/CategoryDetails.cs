using System;
using System.Data.SqlClient;
using MeltaRo.DBUtility;

namespace MeltaRo.Utility
{
	/// <summary>
	/// 分类详细资料
	/// </summary>
	public class CategoryDetails
	{
		/// <summary>分类ID</summary>
		public int CategoryID;
		/// <summary>分类名称</summary>
		public string Name;
		/// <summary>分类定义字段</summary>
		public string CustomField ;
		/// <summary>父ID</summary>
		public int ParentID ;
		/// <summary>是否允许添加下级分类</summary>
		public bool CanAdd;
		/// <summary>产品数量</summary>
		public int ProductNum;
		/// <summary>产品列表显示数量</summary>
		public int ProductPageSize;
		/// <summary>是否显示在栏目区</summary>
		public bool InBar;
		/// <summary>是否显示在导航区</summary>
		public bool InNav;
		/// <summary>图片及样式</summary>
		public string PicsAndCSS;
		/// <summary>Logo</summary>
		public string Logo;
		/// <summary>分类最后更新时间</summary>
		public DateTime LastUpdate;
		/// <summary>广告代码</summary>
		public string ProductAd;		
		/// <summary>顶页广告代码</summary>
		public string HeadAd;
		/// <summary>父类路径</summary>
		public string ParentPath;
		/// <summary>所有子类ID</summary>
		public string ChildIDs;
		/// <summary>层数</summary>
		public int Depth;
		/// <summary>下级分类数量</summary>
		public int Child;
		/// <summary>排序号</summary>
		public int Sort;
		/// <summary>是否删除</summary>
		public bool IsDeleted;
		/// <summary>是否显示</summary>
		public bool IsShow;
	}
}
