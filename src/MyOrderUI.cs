/*
 * Drives the scrolling list of either orders or bills, chosen by BillType, with one instance of
 * each kept in a static field. Entering the screen rebuilds the rows from UserInfo's cached lists
 * and starts a network reload. The static ResetData can rebuild either list from anywhere, and the
 * tab buttons change the status filter m_nType and rebuild. Bill rows are joined to their orders
 * by id, so bills need the order list loaded too.
 */
using UnityEngine;
using LitJson;
using System.Collections.Generic;

public class MyOrderUI : SecondUI
{
    public UIPanel DragPanel;
    public eBillType BillType;
    public UIButton[] TypeBtnArr;
    /// <summary>
    /// Index of the tab shown as selected; tab 0 starts selected.
    /// </summary>
    private int m_nSelectedIndex = 0;
    /// <summary>
    /// Status filter passed to ResetData; -1 means no filter.
    /// </summary>
    public int m_nType = -1;

    public override string UILayer
    {
        get
        {
            if (BillType == eBillType.Order)
            {
                return "UI_Second";
            }
            else
            {
                return "UI";
            }
        }
    }

    /// <summary>
    /// Filled in OnAwake depending on BillType, so the static ResetData can find a list before that
    /// list is ever entered; before Awake it stays null and ResetData logs an error.
    /// </summary>
    public static MyOrderUI m_OrderInstance = null;
    public static MyOrderUI m_BillInstance = null;

    protected override void OnAwake()
    {
        base.OnAwake();
        if (BillType == eBillType.Order)
        {
            m_OrderInstance = this;
        }
        else
        {
            m_BillInstance = this;
        }
    }

	// Use this for initialization
    protected override void OnStart()
    {
        base.OnStart();
        foreach (UIButton btn in TypeBtnArr)
        {
            UIEventListener.Get(btn.gameObject).AddOnClick(OnTypeBtnClick);
        }
	}

    public override void OnEnterUI()
    {
        base.OnEnterUI();
        if (BillType == eBillType.Bill)
        {
            // The bill list also carries a FirstUI component on the same object, which is entered
            // here as well.
            GetComponent<FirstUI>().OnEnterUI();
        }

        // Rows are rebuilt at once from the cached data, then LoadData asks the server for fresh
        // lists.
        ResetData(BillType, m_nType);
        LoadData();
    }
    
    /// <summary>
    /// 重设数据
    /// </summary>
    /// <param name="billType">订单还是支付</param>
    /// <param name="nType">传-1则重载所有数据，否则重载对应状态的数据</param>
    public static void ResetData(eBillType billType, int nType)
    {
        MyOrderUI inst = billType == eBillType.Order ?
                         m_OrderInstance :
                         m_BillInstance;

        if (inst == null)
        {
            Debug.LogError(billType + "列表实例为空");
            return;
        }

        Transform t = inst.DragPanel.transform;
        // Every existing row under the drag panel is destroyed before new rows are added.
        for (int i = 0; i != t.childCount; i++)
        {
            Destroy(t.GetChild(i).gameObject);
        }

        UIPanel panel = inst.GetComponent<UIPanel>();
        if (inst.BillType == eBillType.Order)
        {
            // Puts the list's scroll position and clipping back to their starting values so a
            // rebuilt list starts at the top.
            t.localPosition = new Vector3(0, -110, 0);
            t.GetComponent<UIPanel>().clipOffset = new Vector2(0, 15.2f);
            List<IParamSet> data = UserInfo.Instance.GetOrderList();
            int nOrder = 0;
            for (int i = 0; i != data.Count; i++)
            {
                IParamSet ps = data[i];
                // With nType -1 every order gets a row; otherwise only orders whose status equals
                // nType.
                if (nType == -1 || ps.GetInt("orderStatus") == nType)
                {
                    BillInfo item = NGUITools.AddChild(inst.DragPanel.gameObject,
                                     AtlasRef.Instance.Page5_DragItem_Prefab)
                                     .GetComponent<BillInfo>();
                    item.BillType = inst.BillType;
                    item.BindOrderParamSet = ps;
                    t = item.transform;
                    Vector3 pos = t.localPosition;
                    // Rows are stacked 435 units apart from y=540: the first at 540, the second at
                    // 105, the third at -330.
                    t.localPosition = new Vector3(pos.x, 540 + nOrder++ * -435, pos.z);
                    // Rows draw one depth above the list panel.
                    item.GetComponent<UIPanel>().depth = panel.depth + 1;
                }
            }
        }
        else
        {
            t.localPosition = new Vector3(0, -108.5f, 0);
            t.GetComponent<UIPanel>().clipOffset = new Vector2(0, 75.2f);

            int nBill = 0;
            List<IParamSet> orders = UserInfo.Instance.GetOrderList();
            List<IParamSet> bills = UserInfo.Instance.GetBillList();
            foreach (IParamSet bill in bills)
            {
                // Bills are matched to orders by order id, so a bill with no matching order in the
                // cached order list gets no row.
                foreach(IParamSet order in orders)
                {
                    if (order.GetInt("id") == bill.GetInt("orderId"))
                    {
                        // The "no pay" filter also admits overdue bills, so a single tab lists
                        // everything still owed.
                        if (nType == -1||
                            bill.GetInt("billStatus") == nType ||
                            nType == (int)eBillStatus.NoPay &&
                            bill.GetInt("billStatus") == (int)eBillStatus.Overdue)
                        {
                            BillInfo item = NGUITools.AddChild(inst.DragPanel.gameObject,
                                                         AtlasRef.Instance.Page5_DragItem_Prefab)
                                                        .GetComponent<BillInfo>();
                            item.BillType = inst.BillType;
                            item.BindOrderParamSet = order;
                            item.BindBillParamSet = bill;
                            t = item.transform;
                            Vector3 pos = t.localPosition;
                            t.localPosition = new Vector3(pos.x, 540 + nBill++ * -435, pos.z);
                            item.GetComponent<UIPanel>().depth = panel.depth + 1;
                        }
                    }
                }
            }
        }
    }

    private void OnTypeBtnClick(GameObject go)
    {
        int nIndex = -1;
        // The clicked tab is found by comparing GameObject names, so tab names must be unique.
        for (int i = 0; i != TypeBtnArr.Length; i++)
        {
            if (TypeBtnArr[i].name.Equals(go.name))
            {
                nIndex = i;
                break;
            }
        }

        // Clicking the tab that is already selected, or an object that is not a tab, does nothing.
        if (nIndex != -1 && nIndex != m_nSelectedIndex)
        {
            // Tab 0, and any index past 2, shows everything. Tabs 1 and 2 pick a status that
            // depends on whether this is the order or the bill list.
            m_nType = -1;
            if (BillType == eBillType.Order)
            {
                switch (nIndex)
                {
                    case 1:
                        m_nType = (int)eOrderStatus.ConfirmStages;
                        break;
                    case 2:
                        m_nType = ConstData.OrderStatus.RETURNING;
                        break;
                }
            }
            else
            {
                switch (nIndex)
                {
                    case 1:
                        m_nType = (int)eBillStatus.NoPay;
                        break;
                    case 2:
                        m_nType = (int)eBillStatus.Paid;
                        break;
                }
            }
            
            #region UI SWIITCH
            TypeBtnArr[m_nSelectedIndex].GetComponentInChildren<UILabel>().color = Util.GRAY;
            TypeBtnArr[m_nSelectedIndex].transform.Find("SelectedTex").gameObject.SetActive(false);

            TypeBtnArr[nIndex].GetComponentInChildren<UILabel>().color = Util.YELLOW;
            TypeBtnArr[nIndex].transform.Find("SelectedTex").gameObject.SetActive(true);
            #endregion UI SWIITCH
            m_nSelectedIndex = nIndex;
            ResetData(BillType, m_nType);
        }
    }

    /// <summary>
    /// 从网络加载数据
    /// </summary>
    private void LoadData()
    {
        if (BillType == eBillType.Order)
        {
            // The order list is always reloaded. The bill list reloads the order list only if it
            // has never been loaded, because bill rows are joined to orders.
            Util.ReloadOrderList();
        }
        else
        {
			if(!UserInfo.Instance.IsOrderListInit) {
				Util.ReloadOrderList();
			}
			Util.ReloadBillList();
        }
    }
}
