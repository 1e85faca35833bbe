/*
 * Confirmation screen shown after an order is placed. Each time it is enabled it reloads the order
 * list. Going back, either with the back button or with the "go to my orders" button, also closes
 * the order detail panel.
 */
using UnityEngine;

public class OrderSuccessUI : FourthUI {
    /// <summary>
    /// 去我的市场按钮
    /// </summary>
    public UIButton ToMyOrderUIBtn;

    /// <summary>
    /// 订单详情面板
    /// </summary>
    public OrderDetailUI OrderDetail;

    protected override void OnStart()
    {
        base.OnStart();
        UIEventListener.Get(ToMyOrderUIBtn.gameObject).AddOnClick(OnToMyOrderUIBtnClick);

    }

    /// <summary>
    /// Runs on every activation, not only the first, so the order list is refreshed each time this
    /// screen appears.
    /// </summary>
    private void OnEnable()
    {
        base.OnEnterUI();
        Util.ReloadOrderList();
    }

    protected override void OnBackBtnClick(GameObject go)
    {
        base.OnBackBtnClick(go);
        OrderDetail.gameObject.SetActive(false);
    }

    /// <summary>
    /// Reuses the back behaviour, so the order detail panel is closed as well.
    /// </summary>
    private void OnToMyOrderUIBtnClick(GameObject go)
    {
        OnBackBtnClick(BackBtn.gameObject);
    }
}
