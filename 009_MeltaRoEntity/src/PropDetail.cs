/*
 * Holds two groups of types for product attributes. PropsDetail, PropsList and PropOptionsList
 * form a serialized tree: "props" leads to a list of attributes, each with an id, name and type
 * plus an "options" list of index/value pairs. DataContract serialization maps only the members
 * marked DataMember, under those names. PropDetail is a separate flat record with lower-case
 * property names and no serialization attributes, and each of its properties stores and returns
 * its backing field unchanged.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
namespace MeltaRo.Entity
{
    #region 商品属性
    [DataContract]
    public class PropsDetail
    {
        /// <summary>
        /// Props is a public field and, like each Options list below, stays null unless the
        /// serialized input or a caller supplies it.
        /// </summary>
        [DataMember(Name = "props")]
        public List<PropsList> Props;
    }

    [DataContract]
    public class PropsList
    {
        private string _propid;
        private string _propname;
        /// <summary>
        /// Type is kept as a string, and its values are not interpreted here.
        /// </summary>
        private string _proptype;
        private List<PropOptionsList> _propoptions;

        [DataMember(Name = "id")]
        public string ID
        {
            set { _propid = value; }
            get { return _propid; }
        }

        [DataMember(Name = "name")]
        public string Name
        {
            set { _propname = value; }
            get { return _propname; }
        }

        [DataMember(Name = "type")]
        public string Type
        {
            set { _proptype = value; }
            get { return _proptype; }
        }

        [DataMember(Name = "options")]
        public List<PropOptionsList> Options
        {
            set { _propoptions = value; }
            get { return _propoptions; }
        }
    }

    [DataContract]
    public class PropOptionsList
    {
        /// <summary>
        /// Index is held as text, so a caller that compares indexes as strings gets "10" ahead of
        /// "2".
        /// </summary>
        private string _index;
        private string _value;
        [DataMember(Name = "index")]
        public string Index
        {
            set { _index = value; }
            get { return _index; }
        }

        [DataMember(Name = "value")]
        public string Value
        {
            set { _value = value; }
            get { return _value; }
        }
    }
    #endregion

    /// <summary>
    /// 商品属性对象
    /// </summary>
    public class PropDetail
    {
        #region 成员
        private int _pid = 0;
        private string _pname;
        private string _alias;
        private string _remark;
        /// <summary>
        /// parentpid and parentvid are plain ints that default to 0, and this class does not look
        /// up or check anything they refer to.
        /// </summary>
        private int _parentpid = 0;
        private int _parentvid = 0;
        /// <summary>
        /// Each is* flag is a byte that starts at 0; any value from 0 to 255 is stored as set,
        /// since nothing limits the flags to 0 and 1.
        /// </summary>
        private byte _iscolorprop = 0;
        private byte _isenumprop = 0;
        private byte _isinputprop = 0;
        private byte _iskeyprop = 0;
        private byte _isitemprop = 0;
        private byte _issaleprop = 0;
        private byte _ismust = 0;
        private byte _ismulti = 0;
        /// <summary>
        /// sort and status are plain ints that start at 0, with no range check.
        /// </summary>
        private int _sort = 0;
        private int _status = 0;
        #endregion

        #region 公共属性
        public int pid
        {
            set { _pid = value; }
            get { return _pid; }
        }
        public string pname
        {
            set { _pname = value; }
            get { return _pname; }
        }
        public string alias
        {
            set { _alias = value; }
            get { return _alias; }
        }
        public string remark
        {
            set { _remark = value; }
            get { return _remark; }
        }
        public int parentpid
        {
            set { _parentpid = value; }
            get { return _parentpid; }
        }
        public int parentvid
        {
            set { _parentvid = value; }
            get { return _parentvid; }
        }
        public byte iscolorprop
        {
            set { _iscolorprop = value; }
            get { return _iscolorprop; }
        }
        public byte isenumprop
        {
            set { _isenumprop = value; }
            get { return _isenumprop; }
        }
        public byte isinputprop
        {
            set { _isinputprop = value; }
            get { return _isinputprop; }
        }
        public byte iskeyprop
        {
            set { _iskeyprop = value; }
            get { return _iskeyprop; }
        }
        public byte isitemprop
        {
            set { _isitemprop = value; }
            get { return _isitemprop; }
        }
        public byte issaleprop
        {
            set { _issaleprop = value; }
            get { return _issaleprop; }
        }
        public byte ismust
        {
            set { _ismust = value; }
            get { return _ismust; }
        }
        public byte ismulti
        {
            set { _ismulti = value; }
            get { return _ismulti; }
        }
        public int sort
        {
            set { _sort = value; }
            get { return _sort; }
        }
        public int status
        {
            set { _status = value; }
            get { return _status; }
        }
        #endregion
    }
}
