/*
 * Base component for app screens. Unity's Awake, Start, OnEnable, OnDisable and Update messages
 * are forwarded to virtual hooks that subclasses override. OnAwake collects the screen's panels,
 * and OnStart wires the back button and every BtnArr button to click handlers. A BtnArr click
 * opens the UIArr screen at the same index, records this screen as its LastUI and stacks its panel
 * depths above this one. The back button reverses that: it hides this screen and redraws LastUI
 * above it. UILayer gives each screen level its own layer, and the Escape key is handled only by
 * the screen whose layer matches the UI camera's event mask.
 */
using UnityEngine;

/// <summary>
/// 基础界面脚本，功能：
/// 1.绑定基础按键（UIButton）事件
/// 2.基础按键列表
/// 3.面板UIChildLayerPanel深度赋值
/// 4.绑定基础Esc键行为
/// </summary>
public class BaseUI : MonoBehaviour
{
    /// <summary>
    /// 上一Panel，方便回退
    /// </summary>
    public BaseUI LastUI;

    /// <summary>
    /// Optional. When set, both its click and the Escape key run OnBackBtnClick; when null, Escape
    /// opens the quit dialog instead.
    /// </summary>
    public UIButton BackBtn;

    /// <summary>
    ///  界面涉及到的基础按键
    /// </summary>
    public UIButton[] BtnArr;
    /// <summary>
    /// 按键随之影响的界面列表
    /// </summary>
    public BaseUI[] UIArr;
    /// <summary>
    /// 界面含有的Panel列表
    /// </summary>
    public UIPanel[] PanelArr;

	public BaseUI()
	{

	}

    /// <summary>
    /// Layer name for this screen level. Subclasses return "UI_Second", "UI_Third" or "UI_Fourth",
    /// and OnEnterUI and the Escape check both read it.
    /// </summary>
    public virtual string UILayer
    {
        get { return "UI"; }
    }

    void Start()
    {
        OnStart();
    }

    /// <summary>
    /// Runs on every activation, so each SetActive(true) on a screen triggers its OnEnterUI.
    /// </summary>
    void OnEnable()
    {
        OnEnterUI();
    }

    void OnDisable()
    {
        OnLeaveUI();
    }

    void Awake()
    {
        OnAwake();
    }

    protected virtual void OnAwake()
    {
        // Collects the panels on this object and its children. Element 0 serves elsewhere as this
        // screen's base depth when depths are stacked.
        PanelArr = GetComponentsInChildren<UIPanel>();
    }

    /// <summary>
    /// Handlers are attached once here, so buttons added to BtnArr after Start receive no click
    /// handler.
    /// </summary>
    protected virtual void OnStart()
    {
        if (BackBtn != null)
        {
            UIEventListener.Get(BackBtn.gameObject).AddOnClick(OnBackBtnClick);
        }
        if (BtnArr != null)
            foreach (UIButton btn in BtnArr)
            {
                UIEventListener.Get(btn.gameObject).AddOnClick(OnBtnClick);
            }
    }

    /// <summary>
    /// 绑定返回按键
    /// </summary>
    protected virtual void OnBackBtnClick(GameObject go)
    {
        if (LastUI != null)
        {
            OnLeaveUI();
            gameObject.SetActive(false);

            if (PanelArr != null && LastUI.PanelArr != null)
                foreach (UIPanel panel in LastUI.PanelArr)
                {
                    // Every panel of the previous screen gets the same depth, one above this
                    // screen's first panel. For example, a first panel at depth 5 puts all LastUI
                    // panels at 6, so the returning screen draws on top.
                    panel.depth = PanelArr[0].depth + 1;
                }

            LastUI.gameObject.SetActive(true);
            LastUI.OnEnterUI();
        }
    }

    /// <summary>
    /// 统一处理每个按键对应的界面
    /// 注意：UIArr中的UI与BtnArr中的按键一一对应
    /// </summary>
    /// <param name="go"></param>
    protected virtual void OnBtnClick(GameObject go)
    {
        // Buttons are matched by GameObject name, not by reference, and the first match wins.
        // Names in BtnArr must differ, and UIArr must have an entry at every index used.
        for (int i = 0; i != BtnArr.Length; i++)
        {
            if (BtnArr[i].name.Equals(go.name))
            {
                if (UIArr[i] != null)
                {
                    // Switches to the target's layer before the target is shown.
                    Util.ToUILayer(UIArr[i].UILayer);

                    OnLeaveUI();
                    // For this one pair, UpMaxUI keeps whatever LastUI it already had, so going
                    // back from it does not return to the credit detail panel.
                    if (!(this is CreditDetailPanel && UIArr[i] is UpMaxUI))
                    {
                        UIArr[i].LastUI = this;
                    }                    

                    if (BottomUI.Instance != null)
                    {
                        BottomUI.Instance.gameObject.SetActive(false);
                    }

                    // Activation fires the target's OnEnable, and so its OnEnterUI, before
                    // OnBeforeEnterUI assigns its depths.
                    UIArr[i].gameObject.SetActive(true);
                    UIArr[i].OnBeforeEnterUI(this);
                }
                else
                {

                    // A null UIArr entry is allowed only for this button on Page5UI, which
                    // switches the main UI to page 3 instead of opening a screen.
                    if (this is Page5UI && go.name.Equals("MyBillBtn"))
                    {
                        MainUI.Instance.PageArr[3].GetComponent<FirstUI>().OnEnterUI();
                        MainUI.Instance.SelectPage(3);
                    }
                    else
                    {
                        Debug.LogError(string.Format("{0} Panel == null", go.name));    
                    }
                }

                break;
            }
        }
    }

    /// <summary>
    /// 进入界面前的处理，包括Panel深度值的计算
    /// </summary>
    /// <param name="lastUI"></param>
    public virtual void OnBeforeEnterUI(BaseUI lastUI)
    {
        // Target panels get consecutive depths above the previous screen's first panel, keeping
        // their relative order. For example, a base of 3 with three panels gives 4, 5 and 6.
        int addon = 1;
        if (lastUI.PanelArr != null && PanelArr != null)
            foreach (UIPanel panel in PanelArr)
            {
                panel.depth = lastUI.PanelArr[0].depth + (addon++);
            }
    }

    /// <summary>
    /// 对应到界面调用相应的变换
    /// </summary>
    public virtual void OnEnterUI()
    {
        Util.ToUILayer(UILayer);
    }

    protected virtual void OnLeaveUI()
    {
    }

    protected virtual void OnUpdate()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            Debug.Log(this.GetType());
            // Builds a one-bit mask from the layer index; layer 9 gives 512. The equality test
            // below passes only when the camera receives events on this layer alone.
            LayerMask mask = 1 << LayerMask.NameToLayer(UILayer);

            // Every active screen runs this check. Only the one whose layer currently receives UI
            // events reacts, so one Escape press closes one screen.
            if (Util.UICamera.eventReceiverMask == mask)
            {
                if (BackBtn != null)
                {
                    OnBackBtnClick(BackBtn.gameObject);
                }
                else if (!TestAndroid.Instance.Quit.gameObject.activeSelf)
                {
                    // The quit dialog records this screen as its LastUI, so cancelling it restores
                    // this screen's layer.
                    TestAndroid.Instance.Quit.LastUI = this;
                    TestAndroid.Instance.Quit.gameObject.SetActive(true);                   
                }
            }
        }
    }

    void Update()
    {
        OnUpdate();
    }
}
