/*
 * Detail panel for a single order, fed through static fields: BindParamSet is the order, set by
 * the list row, and BindJsonData is the staging-rate reply. Entering the panel fills the labels,
 * rebuilds one stage button per entry in "billStageList" sorted by billNo, and selects the first.
 * While the panel is active, OnUpdate re-reads the cached order list every 0.2 seconds and refills
 * the labels from the order with the same id, so reloads started elsewhere show up here. The
 * static button handlers act through m_Instance, and the chosen stage is kept in static
 * SelectedIndex and SelectedStage.
 */
using UnityEngine;
using LitJson;
using System.Collections.Generic;

public class OrderDetailUI : ThirdUI {
    public UILabel StagesRMBLabel;
    public UILabel TotalRMBLabel;
    public UILabel TimeLabel;
    public UILabel AddressLabel;
    public UILabel NameLabel;
    public UILabel StatusLabel;
    public UILabel NumLabel;
    public UILabel LeftLimitLabel;
    public UILabel StageLabel;
    public UIButton UpMaxBtn;
    public UIButton CancelBtn;
    public UIButton ConfirmBtn;
    public UIPanel DragPanel;
    public GameObject StageContainer;
    public Stage1UI Stage1;
    public ReturnUI Return;

    private List<UIButton> StageBtnList = new List<UIButton>();
    /// <summary>
    /// Confirm button position from the prefab, captured on first entry; ResetData moves it back
    /// there each time because the arrival case centres it.
    /// </summary>
    private Vector3 ConfirmBtnOrgPos = Vector3.zero;

    public static JsonData BindJsonData;
    public static IParamSet BindParamSet;

    /// <summary>
    /// Index into StageBtnList of the chosen stage, kept static so it can be read without a
    /// reference to this panel.
    /// </summary>
    public static int SelectedIndex = -1;
    /// <summary>
    /// The chosen button's first label, whose text is the stage count.
    /// </summary>
    public static UILabel SelectedStage;

    public static OrderDetailUI m_Instance = null;
    private float fTime = 0;
    /// <summary>
    /// Id of the shown order, used by OnUpdate to find the refreshed copy of the same order.
    /// </summary>
    private int m_nId = -1;

    protected override void OnAwake()
    {
        base.OnAwake();
        m_Instance = this;
    }

    protected override void OnStart()
    {
        base.OnStart();
        // Stage buttons scroll vertically with momentum and spring.
        UIScrollView scroll = DragPanel.GetComponent<UIScrollView>();
        scroll.movement = UIScrollView.Movement.Vertical;
        scroll.dragEffect = UIScrollView.DragEffect.MomentumAndSpring;
    }

    public override void OnEnterUI()
    {
        base.OnEnterUI();

        if(ConfirmBtnOrgPos.Equals(Vector3.zero))
        {
            ConfirmBtnOrgPos = ConfirmBtn.transform.localPosition;
        }
        // The stage list panel is kept one depth above this panel so its buttons draw on top.
        DragPanel.depth = GetComponent<UIPanel>().depth + 1;
        // ResetStage must run before SelectStage(0), because selecting needs the rebuilt
        // StageBtnList.
        ResetData();
        ResetStage();
        SelectStage(0);
    }

    private void OnStageBtnClick(GameObject go)
    {
        // The clicked button is found by name, and names are set to billNo, so each billNo is
        // assumed unique.
        for (int i = 0; i != StageBtnList.Count; i ++)
        {
            UIButton btn = StageBtnList[i];
            if (btn.name.Equals(go.name))
            {
                SelectStage(i);
                break;
            }
        }
    }

    private void SelectStage(int nIndex)
    {
        for (int i = 0; i != StageBtnList.Count; i++)
        {
            UIButton btn = StageBtnList[i];
            if (i == nIndex)
            {
                // Child order inside each stage button is fixed: 0 is the stage count, 1 the
                // per-stage amount, 2 the charge, and 3 the marker shown only on the chosen
                // button.
                UILabel label = btn.transform.GetChild(0).GetComponent<UILabel>();
                label.color = Util.BLACK;
                btn.transform.GetChild(1).GetComponent<UILabel>().color = Util.BLACK;
                btn.transform.GetChild(2).GetComponent<UILabel>().color = Util.BLACK;
                btn.transform.GetChild(3).gameObject.SetActive(true);
                // The summary label shows the chosen count followed by 期 (periods), for example
                // "12期".
                StageLabel.text = string.Format("{0}期",label.text);
                SelectedStage = label;
            }
            else
            {
                btn.transform.GetChild(0).GetComponent<UILabel>().color = Util.GRAY;
                btn.transform.GetChild(1).GetComponent<UILabel>().color = Util.GRAY;
                btn.transform.GetChild(2).GetComponent<UILabel>().color = Util.GRAY;
                btn.transform.GetChild(3).gameObject.SetActive(false);
            }
        }
        SelectedIndex = nIndex;
    }

    /// <summary>
    /// Static, so it can be registered as a handler. It posts a cancel for the bound order's id; a
    /// successful reply reloads the order list, which OnUpdate then picks up.
    /// </summary>
    public static void OnCancelBtnClick(GameObject go)
    {
        StringPairList sp = new StringPairList();
        sp.Add("id", BindParamSet.GetString("id"));

        HttpHelper.Post("order/orderCancellation.do", sp, OnOrderCancelCallback);
    }

    public static void OnConfirmBtnClick(GameObject go)
    {
        // Orders waiting for arrival confirmation open the return panel; every other status opens
        // the first staging step. The opened panels are raised one depth above this panel's first
        // panel.
        if ((eOrderStatus)BindParamSet.GetInt("orderStatus")
            == eOrderStatus.ConfirmArrival)
        {
            m_Instance.Return.gameObject.SetActive(true);
            if (m_Instance.PanelArr != null && m_Instance.Return.PanelArr != null)
            {
                foreach (UIPanel pnl in m_Instance.Return.PanelArr)
                {
                    pnl.depth = m_Instance.PanelArr[0].depth + 1;
                }
            }
        }
        else
        {
            m_Instance.Stage1.gameObject.SetActive(true);
            if (m_Instance.PanelArr != null && m_Instance.Stage1.PanelArr != null)
            {
                foreach (UIPanel pnl in m_Instance.Stage1.PanelArr)
                {
                    pnl.depth = m_Instance.PanelArr[0].depth + 1;
                }
            }
        }
        // A null sender sets the return panel to go back to the order list; a real button sends it
        // back to this detail panel.
        if (go == null)
        {
            m_Instance.Return.LastUI = MyOrderUI.m_OrderInstance;
        }
        else
        {
            m_Instance.Return.LastUI = OrderDetailUI.m_Instance;
        }
    }

    #region CALLBACK

    private static void OnOrderCancelCallback(StringPairList body, JsonData rtn)
    {
        if (rtn["resultCode"].ToString().Equals("0"))
        {
            Util.ReloadOrderList();
        }
        else
        {
            AlertDialog.Alert(rtn["resultMessage"].ToString());
        }
    }
    #endregion CALLBACK

    /// <summary>
    /// 手动数据同步
    /// </summary>
    protected override void OnUpdate()
    {
        base.OnUpdate();
        // Checks every frame but works only after more than 0.2 seconds have built up; the timer
        // then restarts from zero.
        fTime += Time.deltaTime;
        if (fTime > 0.2f)
        {
            fTime = 0;
            List<IParamSet> data = UserInfo.Instance.GetOrderList();
            foreach (IParamSet ps in data)
            {
                // Rebinding to the list entry with the same id means a reloaded order list
                // replaces the shown data without reopening the panel.
                if (ps.GetInt("id") == m_nId)
                {
                    BindParamSet = ps;
                    ResetData();
                    break;
                }
            }
        }
    }

    /// <summary>
    /// 重新设置数据
    /// </summary>
    private void ResetData()
    {
        m_nId = BindParamSet.GetInt("id");
        // Every widget is first restored to the stage-confirmation layout; the status checks below
        // then hide or change what other statuses do not use.
        UpMaxBtn.gameObject.SetActive(false);
        CancelBtn.gameObject.SetActive(true);
        ConfirmBtn.gameObject.SetActive(true);
        StageContainer.SetActive(true);
        ConfirmBtn.transform.localPosition = ConfirmBtnOrgPos;
        ConfirmBtn.transform.GetComponentInChildren<UILabel>().text = "确认分期";

        NumLabel.text = BindParamSet.GetString("orderName");
        NameLabel.text = BindParamSet.GetString("productName");
        TotalRMBLabel.text = BindParamSet.GetString("productPrice");
        AddressLabel.text = BindParamSet.GetString("shopName");
        TimeLabel.text = BindParamSet.GetString("createTime");
        StatusLabel.text = ConstData.OrderText[BindParamSet.GetInt("orderStatus")];
        // The remaining credit shown here comes from the user's data, not from the order.
        LeftLimitLabel.text = UserInfo.Instance.GetFloat("useSum").ToString();
        StagesRMBLabel.text = BindParamSet.GetString("useLimit");

        // Orders not waiting for stage confirmation hide the stage list. Arrival confirmation
        // keeps one centred return button (退货); other statuses show no buttons.
        if ((eOrderStatus)BindParamSet.GetInt("orderStatus")
            != eOrderStatus.ConfirmStages)
        {
            StageContainer.SetActive(false);
            if ((eOrderStatus)BindParamSet.GetInt("orderStatus")
                == eOrderStatus.ConfirmArrival)
            {
                CancelBtn.gameObject.SetActive(false);
                ConfirmBtn.transform.GetComponentInChildren<UILabel>().text = "退货";
                Vector3 pos = ConfirmBtn.transform.localPosition;
                ConfirmBtn.transform.localPosition = new Vector3(0, pos.y, pos.z);
                UIEventListener.Get(ConfirmBtn.gameObject).AddOnClick(OnConfirmBtnClick);
            }
            else
            {
                CancelBtn.gameObject.SetActive(false);
                ConfirmBtn.gameObject.SetActive(false);
            }
        }
    }
    /// <summary>
    /// 重设获取服务器的分期数据，初始化界面上的分期按钮
    /// </summary>
    private void ResetStage()
    {
        if ((eOrderStatus)BindParamSet.GetInt("orderStatus")
            == eOrderStatus.ConfirmStages)
        {
            // Only orders waiting for stage confirmation rebuild the stage list, and this needs
            // BindJsonData to hold the staging-rate reply with orderInfo.billStageList.
            JsonData billStageList = BindJsonData["orderInfo"]["billStageList"];
            StageBtnList.Clear();
            Transform t = DragPanel.transform;

            // Starts at index 1, so the drag panel's first child is kept and only earlier stage
            // buttons are destroyed.
            for (int i = 1; i < t.childCount; i++)
            {
                Destroy(t.GetChild(i).gameObject);
            }

            List<JsonData> lists = new List<JsonData>();
            for (int i = 0; i != billStageList.Count; i++)
            {
                lists.Add(billStageList[i]);
            }

            if (lists.Count > 1)
            {
                // An exchange sort into ascending numeric billNo. For example, billNo values 12,
                // 3, 6 end up ordered 3, 6, 12.
                for (int i = 0; i != lists.Count - 1; i++)
                {
                    for (int j = i + 1; j != lists.Count; j++)
                    {
                        if (int.Parse(lists[i]["billNo"].ToString()) > int.Parse(lists[j]["billNo"].ToString()))
                        {
                            JsonData d = lists[i];
                            lists[i] = lists[j];
                            lists[j] = d;
                        }
                    }
                }
            }

            #region INIT
            UIScrollView scroll = DragPanel.GetComponent<UIScrollView>();
            for (int i = 0; i != lists.Count; i++)
            {
                GameObject go = NGUITools.AddChild(DragPanel.gameObject, AtlasRef.Instance.MyOrderDetail_DragItem_Prefab);
                UIEventListener.Get(go).AddOnClick(OnStageBtnClick);
                StageBtnList.Add(go.GetComponent<UIButton>());
                t = go.transform;
                // Buttons are stacked 68 units apart from y=100: 100, 32, -36 and so on.
                t.localPosition = new Vector3(-205, 100 - i * 68, 0);
                UIDragScrollView drag = go.GetComponent<UIDragScrollView>();
                drag.scrollView = scroll;

                JsonData jData = lists[i];
                UIButton btn = StageBtnList[i];
                go.name = jData["billNo"].ToString();
                string billNoStr = jData["billNo"].ToString();
                int nBillNo = int.Parse(billNoStr);
                float fChargeAmount = float.Parse(jData["chargeAmount"].ToString());
                float fBaseAmount = float.Parse(jData["baseAmount"].ToString());
                // The per-stage amount is baseAmount divided by the stage count. For example,
                // baseAmount 1200 with billNo 12 shows 100.00 (two decimals). A billNo of 0 would
                // give an infinite or NaN value.
                float fAverage = fBaseAmount / nBillNo;
                btn.transform.GetChild(0).GetComponent<UILabel>().text = billNoStr;
                btn.transform.GetChild(1).GetComponent<UILabel>().text = fAverage.ToString("F2");
                btn.transform.GetChild(2).GetComponent<UILabel>().text = fChargeAmount.ToString();
            }
            #endregion INIT

            #region ADD EVENT
            // The cancel and confirm handlers are hooked up only for orders waiting for stage
            // confirmation.
            UIEventListener.Get(CancelBtn.gameObject).AddOnClick(OnCancelBtnClick);
            UIEventListener.Get(ConfirmBtn.gameObject).AddOnClick(OnConfirmBtnClick);
            #endregion ADD EVENT
        }
    }
}
