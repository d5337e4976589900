/// <summary>
/// Where the shop was opened from; ShopLayer.setFrom takes its number.
/// </summary>
public enum ShopBackFrom
{
    HOME = 0
}
