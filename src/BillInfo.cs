/*
 * Builds one scrolling row of the order or bill list from bound parameter sets and opens the
 * matching detail panel when the row is clicked. MyOrderUI creates the row and fills BillType,
 * BindOrderParamSet and, for bills, BindBillParamSet before Start runs. Start links the row to the
 * parent scroll view, fills labels and hides the widgets that the order or bill status does not
 * use. A click hands the bound data to the detail panel's static fields and raises it one depth
 * above the row. Order rows that are waiting for stage confirmation first fetch staging rates from
 * the server.
 */
using UnityEngine;
using LitJson;

public class BillInfo : MonoBehaviour {

    public eBillType BillType;
    public UILabel TypeLabel;//录入方式
    public UILabel NumLabel;//订单号，账单号
    public UILabel StatusLabel;//状态
    public UILabel NameLabel;//商品名称
    public UILabel AddressLabel;//门店地址
    public UILabel TimeLabel;
    public UILabel TotalRMBHeadLabel;//账单名称
    public UILabel TotalRMBLabel;//总计
    public UILabel StagesRMBLabel;//每期
    public UILabel StagesNameLabel;
    public UILabel StagesSignLabel;
    public UILabel InfoLabel;//最后还款日
    public UIButton CancelBtn;
    public UIButton ConfirmBtn;
    public UIButton OnClickBtn;

    public OrderDetailUI BindOrderDetailUI;
    public BillDetailUI BindBillDetailUI;
    /// <summary>
    /// Read by both row kinds: the common section always takes product name, price, shop and time
    /// from the order, so bill rows need their parent order bound as well.
    /// </summary>
    public IParamSet BindOrderParamSet;
    /// <summary>
    /// Only bound for bill rows; order rows leave it null and never read it.
    /// </summary>
    public IParamSet BindBillParamSet;

	void Start () 
    {
        #region 设置连接的滚动层
        // Dragging the row scrolls the parent list, so the row must sit directly under a
        // UIScrollView.
        UIDragScrollView drag = transform.GetComponent<UIDragScrollView>();
        UIScrollView scroll = transform.parent.GetComponent<UIScrollView>();
        drag.scrollView = scroll;
        #endregion 设置连接的滚动层

        #region 添加事件
        UIEventListener.Get(CancelBtn.gameObject).AddOnClick(OnCancelBtnClick);
        UIEventListener.Get(ConfirmBtn.gameObject).AddOnClick(OnConfirmBtnClick);
        #endregion 添加事件

        #region 订单
        if (BillType == eBillType.Order)
        {
            NumLabel.text = BindOrderParamSet.GetString("orderName");
            // The integer status is used directly as an index into ConstData.OrderText, so every
            // status value needs an entry there.
            StatusLabel.text = ConstData.OrderText[BindOrderParamSet.GetInt("orderStatus")];

            // The detail panel is found as a child named "OrderDetailPanel" three levels up from
            // the row, so it depends on the prefab and scene hierarchy staying in that layout.
            BindOrderDetailUI = transform.parent.parent.parent.Find("OrderDetailPanel")
                .GetComponent<OrderDetailUI>();
            
            switch((eOrderStatus)BindOrderParamSet.GetInt("orderStatus"))
            {
                // Rows waiting for stage confirmation keep both buttons and show useLimit in the
                // stage amount label.
                case eOrderStatus.ConfirmStages://待确认分期
                    float useLimit = BindOrderParamSet.GetFloat("useLimit");
                    StagesRMBLabel.text = useLimit.ToString();
                    break;
                // Rows waiting for arrival confirmation keep only the confirm button, relabelled
                // as "return goods" (退货), and hide the stage amount widgets.
                case eOrderStatus.ConfirmArrival://待确认到货
                    CancelBtn.gameObject.SetActive(false);
                    StagesNameLabel.gameObject.SetActive(false);
                    StagesRMBLabel.gameObject.SetActive(false);
                    StagesSignLabel.gameObject.SetActive(false);
                    ConfirmBtn.GetComponentInChildren<UILabel>().text = "退货";
                    break;
                // Every other order status shows no buttons and no stage amount.
                default:
                    CancelBtn.gameObject.SetActive(false);
                    ConfirmBtn.gameObject.SetActive(false);
                    StagesNameLabel.gameObject.SetActive(false);
                    StagesRMBLabel.gameObject.SetActive(false);
                    StagesSignLabel.gameObject.SetActive(false);
                    break;
            }
        }
        #endregion 订单

        #region 账单
        else
        {
            TypeLabel.text = "账单号:";
            NumLabel.text = BindBillParamSet.GetString("billNo");

            // Same hierarchy lookup as for orders, but for the panel named "BillDetailPanel".
            BindBillDetailUI = transform.parent.parent.parent.Find("BillDetailPanel")
                .GetComponent<BillDetailUI>();
            
            // Bill rows reuse the stage widgets to show this period's amount due, hide cancel,
            // address and total, and relabel confirm as "repay now" (立即还款).
            StagesNameLabel.text = "本期需还：";
            StagesRMBLabel.text = BindBillParamSet.GetFloat("stageAmount").ToString();
            CancelBtn.gameObject.SetActive(false);
            AddressLabel.gameObject.SetActive(false);
            TotalRMBLabel.gameObject.SetActive(false);
            ConfirmBtn.GetComponentInChildren<UILabel>().text = "立即还款";

            TotalRMBHeadLabel.text = BindBillParamSet.GetString("billName");
            StatusLabel.text = ConstData.BillText[BindBillParamSet.GetInt("billStatus")];
            switch ((eBillStatus)BindBillParamSet.GetInt("billStatus"))
            {
                case eBillStatus.NoPay:
                case eBillStatus.Overdue:
                    string str = BindBillParamSet.GetString("latestRepay");
                    // Only the first 10 characters are kept. For example, a 19-character timestamp
                    // is cut to its leading 10, and a shorter string is left as is.
                    if (str.Length > 10)
                    {
                        str = str.Substring(0, 10);
                    }
                    // An empty value shows "no data" (没有数据) instead of a due date. The label is
                    // made visible on both paths.
                    if (str.Length > 0)
                    {
                        InfoLabel.gameObject.SetActive(true);
                        InfoLabel.text = "最后还款日:" + str;
                    }
                    else
                    {
                        InfoLabel.gameObject.SetActive(true);
                        InfoLabel.text = "没有数据";
                    }
                    // Overdue bills replace the plain status text with a red "overdue N days" text
                    // built from overdueDay.
                    if ((eBillStatus)BindBillParamSet.GetInt("billStatus") == eBillStatus.Overdue)
                    {
                        StatusLabel.color = Util.RED;//已逾期设置红色
                        StatusLabel.text = string.Format("已逾期{0}天", BindBillParamSet.GetInt("overdueDay"));
                    }
                    break;
                    
                // Settled bills have nothing left to pay, so the repay button and the amount-due
                // widgets are hidden. Statuses not listed here keep the bill layout set above.
                case eBillStatus.Paid:
                case eBillStatus.Washed:
                case eBillStatus.GroupPayment:
                case eBillStatus.Staged:
                    ConfirmBtn.gameObject.SetActive(false);
                    StagesNameLabel.gameObject.SetActive(false);
                    StagesRMBLabel.gameObject.SetActive(false);
                    StagesSignLabel.gameObject.SetActive(false);
                    break;
            }
        }
        #endregion 账单

        #region 通用
        // Filled for both row kinds from the order data, which is why bill rows also carry their
        // order.
        NameLabel.text = BindOrderParamSet.GetString("productName");
        TotalRMBLabel.text = BindOrderParamSet.GetString("productPrice");
        AddressLabel.text = BindOrderParamSet.GetString("shopName");
        // Substring(0,10) needs createTime to be at least 10 characters; a shorter value throws
        // ArgumentOutOfRangeException.
        TimeLabel.text = BindOrderParamSet.GetString("createTime").Substring(0,10);
        // The row's GameObject is named after the order or bill number shown.
        gameObject.name = NumLabel.text;
        UIEventListener.Get(OnClickBtn.gameObject).AddOnClick(OnOnClickBtnClick);
        #endregion 通用
	}

    /// <summary>
    /// The detail panels read their data from static fields, so the bound sets are copied there
    /// before each panel is shown. The panel's depth is set one above this row so that it draws on
    /// top.
    /// </summary>
    private void OnOnClickBtnClick(GameObject go)
    {
        if (BillType == eBillType.Order)
        {
            OrderDetailUI.BindParamSet = BindOrderParamSet;
            if (BindOrderParamSet.GetInt("orderStatus") == (int)eOrderStatus.ConfirmStages)
            {
                StringPairList sp = new StringPairList();
                sp.Add("id", BindOrderParamSet.GetString("id"));
                // For orders waiting for stage confirmation the panel is not opened here:
                // OrderDetailUI builds its stage buttons from BindJsonData, so the panel opens
                // only in OnGetStagingRateCallback once the rates have arrived.
                HttpHelper.Post("order/getStagingRate.do", sp, OnGetStagingRateCallback);
            }
            else
            {
                BindOrderDetailUI.GetComponent<UIPanel>().depth = 
                    gameObject.GetComponent<UIPanel>().depth + 1;
                BindOrderDetailUI.gameObject.SetActive(true);
            }
        }
        else
        {
            BillDetailUI.BindOrderParamSet = BindOrderParamSet;
            BillDetailUI.BindBillParamSet = BindBillParamSet;
            BindBillDetailUI.GetComponent<UIPanel>().depth = 
                gameObject.GetComponent<UIPanel>().depth + 1;
            BindBillDetailUI.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Stores the server reply for OrderDetailUI.ResetStage, then raises the detail panel above
    /// this row and shows it.
    /// </summary>
    private void OnGetStagingRateCallback(StringPairList body, JsonData rtn)
    {
        OrderDetailUI.BindJsonData = rtn;
        BindOrderDetailUI.GetComponent<UIPanel>().depth =
                    gameObject.GetComponent<UIPanel>().depth + 1;
        BindOrderDetailUI.gameObject.SetActive(true);
    }

    /// <summary>
    /// Cancel and confirm on the row both just open the detail panel; the actual cancel or confirm
    /// actions live there.
    /// </summary>
    public void OnCancelBtnClick(GameObject go)
    {
        OnOnClickBtnClick(null);
    }

    public void OnConfirmBtnClick(GameObject go)
    {
        OnOnClickBtnClick(null);
    }
}
