/*
 * Holds one link between a promotion and a member group as three public integer ID fields.
 */
namespace MeltaRo.Utility
{
    /// <summary>
    /// 促销活动的会员等级
    /// </summary>
    public class PromotionMemberGroupDetails
    {
        public int PromotionMemberGroupID;
        public int PromotionID;
        public int MemberGroupID;

        public PromotionMemberGroupDetails()
        {
        }
    }
}
