/*
 * Confirmation screen whose single button simply runs the inherited back handling.
 */
using UnityEngine;



public class SubmitUI : ThirdUI
{
    public UIButton Btn;

    protected override void OnStart()
    {
        base.OnStart();
        UIEventListener.Get(Btn.gameObject).AddOnClick(OnBackBtnClick);
    }
}
