/// <summary>
/// Bill statuses; the values are ConstData.BillStatus codes and BillText indices.
/// </summary>
public enum eBillStatus
{
    //待还款
    NoPay = 1,
    //已还款
    Paid = 2,
    //已逾期
    Overdue = 3,
    //已退货
    Washed = 4,
    //已退款
    GroupPayment = 5,
    //已汇款
    Staged = 6,
}
