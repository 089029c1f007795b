/*
 * Holds one category row as plain get/set properties over private fields, with no validation.
 * Unlike CategoryDetail, Depth, Childs, PdtNum, PageSize, Sort, Status and Sid are int and Stype
 * is bool, so unset values read 0 or false instead of null, and code mapping between the two
 * classes must convert between text and numbers.
 */
using System;
namespace MeltaRo.Entity
{
	/// <summary>
	/// 实体类SubCategoryDetail 。(属性说明自动提取数据库字段的描述信息)
	/// </summary>
	public class SubCategoryDetail
	{
		public SubCategoryDetail()
		{}
		#region Model
		private string _cid;
		private string _cname;
		private string _logo;
		private string _parentid;
		private int _depth;
		private string _catad;
		private int _childs;
		private int _pdtnum;
		private int _pagesize;
		private int _sort;
		private bool _stype;
		private int _status;
		private int _sid;
		private DateTime _addtime;
		public string Cid
		{
			set{ _cid=value;}
			get{return _cid;}
		}
		public string CName
		{
			set{ _cname=value;}
			get{return _cname;}
		}
		public string Logo
		{
			set{ _logo=value;}
			get{return _logo;}
		}
		public string ParentID
		{
			set{ _parentid=value;}
			get{return _parentid;}
		}
		public int Depth
		{
			set{ _depth=value;}
			get{return _depth;}
		}
		public string CatAD
		{
			set{ _catad=value;}
			get{return _catad;}
		}
		public int Childs
		{
			set{ _childs=value;}
			get{return _childs;}
		}
		public int PdtNum
		{
			set{ _pdtnum=value;}
			get{return _pdtnum;}
		}
		public int PageSize
		{
			set{ _pagesize=value;}
			get{return _pagesize;}
		}
		public int Sort
		{
			set{ _sort=value;}
			get{return _sort;}
		}
		public bool Stype
		{
			set{ _stype=value;}
			get{return _stype;}
		}
        public int Sid
        {
            set { _sid = value; }
            get { return _sid; }
        }	
		public int Status
		{
			set{ _status=value;}
			get{return _status;}
		}
		/// <summary>
		/// AddTime stays at default(DateTime) until set, since DateTime cannot be null; callers
		/// that need to tell an unset time apart must check for that value.
		/// </summary>
		public DateTime AddTime
		{
			set{ _addtime=value;}
			get{return _addtime;}
		}
		#endregion Model
	}
}
