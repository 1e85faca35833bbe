/*
 * Exit confirmation dialog. Cancel restores the opening screen's layer and hides the dialog;
 * confirm quits the application.
 */
using UnityEngine;

public class QuitUI : SecondUI
{
    public UIButton CancelBtn;
    public UIButton ConfirmBtn;

	public QuitUI()
	{

	}

    protected override void OnStart()
    {
        base.OnStart();

        // Both buttons are used without a null check, so each must be assigned in the scene.
        UIEventListener.Get(CancelBtn.gameObject).AddOnClick(OnCancelBtnClick);
        UIEventListener.Get(ConfirmBtn.gameObject).AddOnClick(OnConfirmBtnClick);
    }

    private void OnCancelBtnClick(GameObject go)
    {
        Util.ToUILayer(LastUI.UILayer);
        gameObject.SetActive(false);
    }

    private void OnConfirmBtnClick(GameObject go)
    {
        Application.Quit();
    }
}
