/*
 * Holds one image entry with a title, image path, folder, link, owner, sort key, category, status
 * and creation time. These are plain get/set properties over private fields, with no checks or
 * logic. Callers can fill and read them in any order, and nothing ties one value to another.
 */
using System;
namespace MeltaRo.Entity
{
	public class FlashADDetail
	{
		#region model
  		private int _flashid;

	    ///<summary >
		///ID
	    ///</summary>
		public int FlashID
		{ 
             get{ return _flashid;}
             set{ _flashid = value;}		
		}
  		private string _title;

	    ///<summary >
		///图片标题
	    ///</summary>
		public string Title
		{ 
             get{ return _title;}
             set{ _title = value;}		
		}
  		private string _img;

	    ///<summary >
		///图片
	    ///</summary>
		public string Img
		{ 
             get{ return _img;}
             set{ _img = value;}		
		}
  		private string _folder;

	    ///<summary >
		///图片所属文件夹
	    ///</summary>
		public string Folder
		{ 
             get{ return _folder;}
             set{ _folder = value;}		
		}
  		private string _link;

	    ///<summary >
		///连接地址
	    ///</summary>
		public string Link
		{ 
             get{ return _link;}
             set{ _link = value;}		
		}
  		private int _supplierid;

	    ///<summary >
		///上传用户
	    ///</summary>
		public int SupplierID
		{ 
             get{ return _supplierid;}
             set{ _supplierid = value;}		
		}
  		/// <summary>
  		/// A plain int with no range rule; it reads 0 on a new instance until a caller sets it.
  		/// </summary>
  		private int _sort;

	    ///<summary >
		///排序
	    ///</summary>
		public int Sort
		{ 
             get{ return _sort;}
             set{ _sort = value;}		
		}
  		private int _adcategoryid;

	    ///<summary >
		///商品分组
	    ///</summary>
		public int ADCategoryID
		{ 
             get{ return _adcategoryid;}
             set{ _adcategoryid = value;}		
		}
  		private int _status;

	    ///<summary >
		///状态
	    ///</summary>
		public int Status
		{ 
             get{ return _status;}
             set{ _status = value;}		
		}
  		/// <summary>
  		/// Non-nullable, so an entry never shows a missing time: until assigned it holds
  		/// DateTime.MinValue rather than null.
  		/// </summary>
  		private DateTime _addtime;

	    ///<summary >
		///添加时间
	    ///</summary>
		public DateTime AddTime
		{ 
             get{ return _addtime;}
             set{ _addtime = value;}		
		}

		#endregion		
	}

}
