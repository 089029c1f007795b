/*
 * Data contracts for a jqGrid multi-condition search filter in JSON: a group whose operator joins
 * a list of rules, each naming a field, an operator and a value. The DataMember names groupOp,
 * rules, field, op and data are the JSON keys, independent of the C# property names.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;

namespace SyvaRo
{
    #region 过滤Json对象
    /// <summary>
    /// 过滤Json对象
    /// </summary>
    [DataContract]
    class SyvaRoFilter
    {
        /// <summary>
        /// The "AND" default comes from the field initializer, which runs for instances created
        /// with new. DataContractJsonSerializer does not run initializers, so a deserialized filter
        /// takes groupOp only from its JSON.
        /// </summary>
        private string groupOp = "AND";

        /// <summary>
        /// Stays null until it is set or filled from a rules array.
        /// </summary>
        private List<jqGridFilterRules> jqGridFilterRulesList;
        /// <summary>
        /// 搜索规则列表
        /// </summary>
        [DataMember(Name = "rules")]
        public List<jqGridFilterRules> JqGridFilterRulesList
        {
            get { return jqGridFilterRulesList; }
            set { jqGridFilterRulesList = value; }
        }
        /// <summary>
        /// 条件组合方式
        /// </summary>
        [DataMember(Name = "groupOp")]
        public String GroupOp
        {
            get { return groupOp; }
            set { groupOp = value; }
        }
    }
    #endregion

    #region jqGrid过滤规则对象
    /// <summary>
    /// jqGrid过滤规则对象
    /// </summary>
    [DataContract]
    class jqGridFilterRules
    {

        private string field;
        /// <summary>
        /// 列名
        /// </summary>
        [DataMember(Name = "field")]
        public string Field
        {
            get { return field; }
            set { field = value; }
        }
        private string op;
        /// <summary>
        /// 查询方式，eq等于，ne不等于，lt小于，le小于等于，gt大于，ge大于等于，cn包含
        /// </summary>
        [DataMember(Name = "op")]
        public string Op
        {
            get { return op; }
            set { op = value; }
        }
        private string data;
        /// <summary>
        /// 查询值
        /// </summary>
        [DataMember(Name = "data")]
        public string Data
        {
            get { return data; }
            set { data = value; }
        }
 
    }
    #endregion
}
