/// <summary>
/// Order statuses the screens act on; the values are ConstData.OrderStatus WAIT_STAGE and
/// ALREADY_STAGE.
/// </summary>
public enum eOrderStatus
{
    //待确认分期
    ConfirmStages = 1,
    //待确认到货
    ConfirmArrival = 2,
}
