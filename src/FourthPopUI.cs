/*
 * Order operation dialog base. It adds cancel and confirm wiring on top of the BaseUI buttons, and
 * forwards GameObject clicks to UIButton overloads that subclasses override.
 */
using UnityEngine;

/// <summary>
/// 订单操作的基础界面，包含取消按钮和
/// 操作按钮的基础逻辑事件绑定
/// </summary>
public class FourthPopUI : FourthUI
{
    public UIButton CancelBtn;
    public UIButton ConfirmBtn;

	public FourthPopUI(){}

    protected override void OnStart()
    {
        base.OnStart();

        if (CancelBtn != null)
        {
            UIEventListener.Get(CancelBtn.gameObject).AddOnClick(OnCancelBtnClick);
        }

        if (ConfirmBtn != null)
        {
            UIEventListener.Get(ConfirmBtn.gameObject).AddOnClick(OnConfirmBtnClick);
        }
    }

    protected void OnCancelBtnClick(GameObject go)
    {
        // The argument's type is UIButton, so this call goes to the virtual UIButton overload
        // rather than back into this method.
        OnCancelBtnClick(CancelBtn);
    }

    private void OnConfirmBtnClick(GameObject go)
    {
        OnConfirmBtnClick(ConfirmBtn);
    }

    protected virtual void OnCancelBtnClick(UIButton cancelBtn)
    {
        // Restores the layer of the screen that opened this dialog, so LastUI must be set before
        // cancel is used.
        Util.ToUILayer(LastUI.UILayer);
        gameObject.SetActive(false);
    }

    protected virtual void OnConfirmBtnClick(UIButton confirmBtn)
    {
    }
}
