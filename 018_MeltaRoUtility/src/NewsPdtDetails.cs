/*
 * Plain data holder that links a news item to a product through three public integer ID fields.
 */
namespace MeltaRo.Utility
{
    public class NewsPdtDetails
    {
        /// <summary>
        /// 资讯相关产品ID
        /// </summary>
        public int NewsPdtID;

        public int NewsID;

        public int ProductID;

        public NewsPdtDetails()
        {

        }
    }
}
