/*
 * Describes one display floor: its name, a category ID, image strings for the top banner, middle
 * banner and background, a sort position, a status code and a supplier ID, with an optional
 * creation time. Every member is a plain field-backed property with no checks, so an unset int
 * reads 0, an unset string reads null and AddTime reads null.
 */
using System;

namespace MeltaRo.Entity
{
    public class FloorDetail
    {

        private int _floorid;
        /// <summary>
        /// FloorID
        /// </summary>
        public int FloorID
        {
            set { _floorid = value; }
            get { return _floorid; }
        }

        private string _floorname;
        /// <summary>
        /// 楼层名
        /// </summary>
        public string FloorName
        {
            set { _floorname = value; }
            get { return _floorname; }
        }

        private int _catid;
        /// <summary>
        /// 分类ID
        /// </summary>
        public int CatID
        {
            set { _catid = value; }
            get { return _catid; }
        }

        /// <summary>
        /// Holds the image reference only as a string; nothing here loads, checks or resolves it,
        /// and the two other image properties behave the same way.
        /// </summary>
        private string _topad;
        /// <summary>
        /// 顶部广告图
        /// </summary>
        public string TopAD
        {
            set { _topad = value; }
            get { return _topad; }
        }

        private string _contentad;
        /// <summary>
        /// 中部广告图
        /// </summary>
        public string ContentAD
        {
            set { _contentad = value; }
            get { return _contentad; }
        }

        private string _backgroundimage;
        /// <summary>
        /// 背景图/Backgroundimage
        /// </summary>
        public string Backgroundimage
        {
            set { _backgroundimage = value; }
            get { return _backgroundimage; }
        }

        /// <summary>
        /// Nothing keeps sort values unique: two floors may share a value, and every new instance
        /// starts at 0, so ties are left to whatever code orders the floors.
        /// </summary>
        private int _sort;
        /// <summary>
        /// 顺序
        /// </summary>
        public int Sort
        {
            set { _sort = value; }
            get { return _sort; }
        }

        /// <summary>
        /// A new instance reads 0 here, the first state in the comment above, so a floor built
        /// without setting Status counts as that state. Values above 2 or below 0 are also stored
        /// unchanged.
        /// </summary>
        private int _status;
        /// <summary>
        /// 0有效,1停用, 2删除
        /// </summary>
        public int Status
        {
            set { _status = value; }
            get { return _status; }
        }

        private int _SupplierID;
        /// <summary>
        /// SupplierID
        /// </summary>
        public int SupplierID
        {
            set { _SupplierID = value; }
            get { return _SupplierID; }
        }

        private DateTime? _addtime;
        /// <summary>
        /// 添加时间
        /// </summary>
        public DateTime? AddTime
        {
            set { _addtime = value; }
            get { return _addtime; }
        }
    }
}
