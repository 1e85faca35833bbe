/*
 * Handles the second step. On entry it invokes the child SMSButton's click handler in code with a
 * null sender. Its next-button handler hands off to the base handler only when the typed code
 * equals SMSButton.NewSMSCode.
 */
using UnityEngine;

public class Step2UI : SecondUI {

    public UIInput SMSCodeInput;

    public override void OnEnterUI ()
    {
        base.OnEnterUI ();
        SMSButton btn = GetComponentInChildren<SMSButton> ();
        btn.OnBtnClick (null);
    }

    protected override void OnBtnClick (GameObject go)
    {
        if ( !SMSCodeInput.value.Equals (SMSButton.NewSMSCode) )
        {
            AlertDialog.Alert ("验证码有误");
            return;
        }
        base.OnBtnClick (go);
    }
}
