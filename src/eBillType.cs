/// <summary>
/// Order is zero, so an unset value reads as Order.
/// </summary>
public enum eBillType
{
    //订单
    Order = 0,
    //账单
    Bill,
}
