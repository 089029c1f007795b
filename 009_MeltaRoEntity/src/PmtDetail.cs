/*
 * Holds one promotion campaign: its name and description, start and end times, a status code, the
 * supplier ID, and who created and last changed it and when. Every property is a plain
 * field-backed get/set with no validation. As a result, the class never checks that the time
 * window is ordered or that a user ID matches its name.
 */
using System;

namespace MeltaRo.Entity
{
    public class PmtDetail
    {
        private int _pmtid;

        public int PmtID
        {
            set { _pmtid = value; }
            get { return _pmtid; }
        }

        private string _pmtname;

        public string PmtName
        {
            set { _pmtname = value; }
            get { return _pmtname; }
        }

        /// <summary>
        /// Non-nullable, so an unset value reads DateTime.MinValue rather than null; a comparison
        /// with the current time then treats the campaign as started long ago.
        /// </summary>
        private DateTime _begintime;

        public DateTime BeginTime
        {
            set { _begintime = value; }
            get { return _begintime; }
        }

        /// <summary>
        /// No check keeps EndTime after BeginTime; for example, a start of 10:00 and an end of
        /// 09:00 on the same day are stored as given.
        /// </summary>
        private DateTime _endtime;

        public DateTime EndTime
        {
            set { _endtime = value; }
            get { return _endtime; }
        }

        private string _description;

        public string Description
        {
            set { _description = value; }
            get { return _description; }
        }

        private int _status;

        public int Status
        {
            set { _status = value; }
            get { return _status; }
        }

        private DateTime _addtime;
        /// <summary>
        /// 添加时间
        /// </summary>
        public DateTime AddTime
        {
            set { _addtime = value; }
            get { return _addtime; }
        }

        private DateTime _updatetime;
        /// <summary>
        /// 更新时间
        /// </summary>
        public DateTime UpdateTime
        {
            set { _updatetime = value; }
            get { return _updatetime; }
        }
        /// <summary>
        /// The user ID and its display name are set separately and never synchronised, so changing
        /// AddUser leaves AddUserName unchanged; UpdateUser and UpdateUserName behave alike.
        /// </summary>
        private int _adduser;
        /// <summary>
        /// 添加人
        /// </summary>
        public int AddUser
        {
            set { _adduser = value; }
            get { return _adduser; }
        }

        private string _addusername;
        /// <summary>
        /// 添加人姓名
        /// </summary>
        public string AddUserName
        {
            set { _addusername = value; }
            get { return _addusername; }
        }

        private int _updateuser;
        /// <summary>
        /// 更新人
        /// </summary>
        public int UpdateUser
        {
            set { _updateuser = value; }
            get { return _updateuser; }
        }

        private string _updateusername;
        /// <summary>
        /// 更新人姓名
        /// </summary>
        public string UpdateUserName
        {
            set { _updateusername = value; }
            get { return _updateusername; }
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
    }
}
