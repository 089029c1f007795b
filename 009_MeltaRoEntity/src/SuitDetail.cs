/*
 * Holds one record as private fields behind public properties that store and return values
 * unchanged, with no checks between them, so callers may set them in any order. An unset int reads
 * 0, an unset string null, and an unset DateTime DateTime.MinValue.
 */
using System;
namespace MeltaRo.Entity
{
    public class SuitDetail
    {
        #region 成员变量
        private int _suitid = 0;
        /// <summary>
        /// _subname is the field behind the SuitName property.
        /// </summary>
        private string _subname;
        /// <summary>
        /// Stock is a plain int: a negative value is stored as given, and nothing in this class
        /// decrements it.
        /// </summary>
        private int _stock = 0;
        /// <summary>
        /// BeginTime and EndTime are set independently, so an end earlier than the start is not
        /// rejected.
        /// </summary>
        private DateTime _begintime;
        private DateTime _endtime;
        /// <summary>
        /// SupplierID, AddUser and the other ids are bare numbers, and no name is filled in from
        /// them, so AddUserName and the other names must be set separately.
        /// </summary>
        private int _supplierid = 0;
        private string _remark;
        private int _adduser = 0;
        private string _addusername;
        /// <summary>
        /// Update and auditor ids default to 0, and their names to null, when not assigned.
        /// </summary>
        private int _upduser = 0;
        private string _updateusername;
        private int _auditor = 0;
        private string _auditorname;
        #endregion

        #region 公共属性
        public int SuitID
        {
            set { _suitid = value; }
            get { return _suitid; }
        }
        public string SuitName
        {
            set { _subname = value; }
            get { return _subname; }
        }
        public int Stock
        {
            set { _stock = value; }
            get { return _stock; }
        }
        public DateTime BeginTime
        {
            set { _begintime = value; }
            get { return _begintime; }
        }
        public DateTime EndTime
        {
            set { _endtime = value; }
            get { return _endtime; }
        }
        public int SupplierID
        {
            set { _supplierid = value; }
            get { return _supplierid; }
        }
        public string Remark
        {
            set { _remark = value; }
            get { return _remark; }
        }
        public int AddUser
        {
            set { _adduser = value; }
            get { return _adduser; }
        }
        public string AddUserName
        {
            set { _addusername = value; }
            get { return _addusername; }
        }
        public int UpdateUser
        {
            set { _upduser = value; }
            get { return _upduser; }
        }
        public string UpdateUserName
        {
            set { _updateusername = value; }
            get { return _updateusername; }
        }
        public int Auditor
        {
            set { _auditor = value; }
            get { return _auditor; }
        }
        public string AuditorName
        {
            set { _auditorname = value; }
            get { return _auditorname; }
        }
        #endregion
    }
}
