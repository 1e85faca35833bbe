/*
 * Handles the first step of password recovery. It requires an 11-character phone number and a 15-
 * or 18-character ID number, stores the phone as UserInfo's loginName, and only then hands off to
 * the base button handler. Step3UI later reads both values.
 */
using UnityEngine;

public class Step1UI : SecondUI {

    public UIInput PhoneNumInput;
    public UIInput IdNumInput;
	
    protected override void OnBtnClick (GameObject go)
    {
        if ( PhoneNumInput.value.Length != 11 )
        {
            AlertDialog.Alert ("手机号码有误");
            return;
        }
        if ( IdNumInput.value.Length != 15 && IdNumInput.value.Length != 18 )
        {
            AlertDialog.Alert ("身份证号码有误");
            return;
        }
        // Stored only after both checks pass.
        UserInfo.Instance.Set ("loginName", PhoneNumInput.value);
        base.OnBtnClick (go);
    }
}
