/*
 * Holds one category record as a passive bag of values: each public property reads and writes its
 * own private field directly, with no validation, conversion or side effects, so whatever a caller
 * assigns, including null, comes back unchanged. Almost every value is kept as a string, even
 * those that read like counts, flags or positions; only LastUpdate is a DateTime and ChildList an
 * ArrayList. Nothing links the properties to one another, so keeping ParentNo, ParentID,
 * ParentPath, ChildIDs, Child and ChildList consistent is left to whoever fills the object.
 */
using System;
using System.Collections;
namespace MeltaRo.Entity
{
	/// <summary>
	/// 实体类CategoryDetail 。(属性说明自动提取数据库字段的描述信息)
	/// </summary>
	public class CategoryDetail
	{
		/// <summary>
		/// Leaves every string and ChildList null and LastUpdate at default(DateTime) until set;
		/// the empty constructor lets callers build the object first and fill it property by
		/// property.
		/// </summary>
		public CategoryDetail()
		{}
		#region Model
		private string _categoryid;
		private string _categoryno;
		private string _name;
		private string _typeid;
		private string _parentno;
		private string _canadd;
		private string _productnum;
		private string _productpagesize;
		private string _inbar;
		private string _innav;
		private string _picsandcss;
		private string _logo;
		private string _productad;
		private string _headad;
		private DateTime _lastupdate;
		private string _parentpath;
		private string _childids;
		private string _depth;
		private string _child;
		private string _sort;
		private string _isactive;
		private string _isdeleted;
		private string _isshow;
		private string _hit;
		private string _newscatid;
		private string _scorerate;
		private string _bprate;
		private string _parentid;
		private ArrayList _childlist;
		private string _brandids;
		public string CategoryID
		{
			set{ _categoryid=value;}
			get{return _categoryid;}
		}
		public string CategoryNo
		{
			set{ _categoryno=value;}
			get{return _categoryno;}
		}
		public string Name
		{
			set{ _name=value;}
			get{return _name;}
		}
		public string TypeID
		{
			set{ _typeid=value;}
			get{return _typeid;}
		}
		public string ParentNo
		{
			set{ _parentno=value;}
			get{return _parentno;}
		}
		public string CanAdd
		{
			set{ _canadd=value;}
			get{return _canadd;}
		}
		public string ProductNum
		{
			set{ _productnum=value;}
			get{return _productnum;}
		}
		public string ProductPageSize
		{
			set{ _productpagesize=value;}
			get{return _productpagesize;}
		}
		public string InBar
		{
			set{ _inbar=value;}
			get{return _inbar;}
		}
		public string InNav
		{
			set{ _innav=value;}
			get{return _innav;}
		}
		public string PicsAndCSS
		{
			set{ _picsandcss=value;}
			get{return _picsandcss;}
		}
		public string Logo
		{
			set{ _logo=value;}
			get{return _logo;}
		}
		public string ProductAd
		{
			set{ _productad=value;}
			get{return _productad;}
		}
		public string HeadAd
		{
			set{ _headad=value;}
			get{return _headad;}
		}
		public DateTime LastUpdate
		{
			set{ _lastupdate=value;}
			get{return _lastupdate;}
		}
		public string ParentPath
		{
			set{ _parentpath=value;}
			get{return _parentpath;}
		}
		public string ChildIDs
		{
			set{ _childids=value;}
			get{return _childids;}
		}
		public string Depth
		{
			set{ _depth=value;}
			get{return _depth;}
		}
		/// <summary>
		/// 是否有子目录
		/// </summary>
		public string Child
		{
			set{ _child=value;}
			get{return _child;}
		}
		/// <summary>
		/// Sort is kept as text like the other numeric-looking values, so comparing the raw strings
		/// goes character by character: "10" sorts before "9" unless the value is parsed first.
		/// </summary>
		public string Sort
		{
			set{ _sort=value;}
			get{return _sort;}
		}
		public string IsActive
		{
			set{ _isactive=value;}
			get{return _isactive;}
		}

		public string IsDeleted
		{
			set{ _isdeleted=value;}
			get{return _isdeleted;}
		}
		public string IsShow
		{
			set{ _isshow=value;}
			get{return _isshow;}
		}
		public string Hit
		{
			set{ _hit=value;}
			get{return _hit;}
		}
		public string NewsCatID
		{
			set{ _newscatid=value;}
			get{return _newscatid;}
		}
		public string ScoreRate
		{
			set{ _scorerate=value;}
			get{return _scorerate;}
		}
		public string BPRate
		{
			set{ _bprate=value;}
			get{return _bprate;}
		}
		public string ParentID
		{
			set{ _parentid=value;}
			get{return _parentid;}
		}
		/// <summary>
		/// The setter stores the given ArrayList reference itself, so changes made through that
		/// list after assignment are seen here; its elements are untyped objects that readers must
		/// cast, and it stays null until assigned.
		/// </summary>
		public ArrayList ChildList
		{
			set{ _childlist =value;}
			get{return _childlist;}
		}
		public string BrandIDs
		{
			set{ _brandids=value;}
			get{return _brandids;}
		}

		#endregion Model

	}
}
