/*
 * Defines the shape of a serialized parameter list: a ParasDetail holds a list of ParasList
 * groups, and each group holds ParaOptionsList entries made of an index and a name. DataContract
 * serialization maps only the members marked DataMember, under the lower-case names given, such as
 * "paras", "id", "group" and "options".
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
namespace MeltaRo.Entity
{
    #region 详细属性
    [DataContract]
    public class ParasDetail
    {
        /// <summary>
        /// Paras is a public field rather than a property, and it stays null when the "paras" key
        /// is missing from the input.
        /// </summary>
        [DataMember(Name = "paras")]
        public List<ParasList> Paras;
    }

    [DataContract]
    public class ParasList
    {
        private string _paraid;
        private string _paragroup;
        private List<ParaOptionsList> _paraoptions;

        [DataMember(Name = "id")]
        public string ID
        {
            set { _paraid = value; }
            get { return _paraid; }
        }

        [DataMember(Name = "group")]
        public string Group
        {
            set { _paragroup = value; }
            get { return _paragroup; }
        }

        [DataMember(Name = "options")]
        public List<ParaOptionsList> Options
        {
            set { _paraoptions = value; }
            get { return _paraoptions; }
        }
    }

    [DataContract]
    public class ParaOptionsList
    {
        private string _index;
        private string _name;
        [DataMember(Name = "index")]
        public string Index
        {
            set { _index = value; }
            get { return _index; }
        }

        [DataMember(Name = "name")]
        public string Name
        {
            set { _name = value; }
            get { return _name; }
        }
    }
    #endregion
}
