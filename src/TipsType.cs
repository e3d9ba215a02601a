/// <summary>
/// Which message the tips effect shows.
/// </summary>
public enum TipsType
{
    TipsType_DiamondIsNotEnough,
    TipsType_PurchaseSuccess,
    TipsType_TodayIsNotSignInDay,
    TipsType_BestSlot
}
