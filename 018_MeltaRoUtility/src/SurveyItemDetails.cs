namespace MeltaRo.Utility
{
    /// <summary>
    /// SurveyItemDetails 表示问卷调查题目明细实体类
    /// </summary>
    public class SurveyItemDetails
    {

        /// <summary>
        /// 初始化SurveyItemDetails类的新实例
        /// </summary>
        public SurveyItemDetails()
        {
        }

        /// <summary>
        /// 问卷调查题目编号
        /// </summary>
        public int SurveyItemID;
        /// <summary>
        /// 题目名称
        /// </summary>
        public string Title;

        /// <summary>
        ///问卷调查编号
        /// </summary>
        public int SurveyID;
        /// <summary>
        /// 是否多选
        /// </summary>
        public bool IsMultiChoice;
    }
}
