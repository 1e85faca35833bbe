/*
 * Hides RemitPanel when the close button is clicked; the handler is registered once in OnStart,
 * after the base setup.
 */
using UnityEngine;

/// <summary>
/// 赚大钱界面
/// </summary>
public class RemitUI : FourthUI
{
    public UIButton CloseButton;
    public UIPanel RemitPanel;

    protected override void OnStart()
    {
        base.OnStart();

        UIEventListener.Get(CloseButton.gameObject).AddOnClick(OnCloseBtnClick);

    }
    void OnCloseBtnClick(GameObject go)
    {
        RemitPanel.gameObject.SetActive(false);
    }
}
