/*
 * Handles the final recovery step. It checks the new password's minimum length, then posts the
 * password MD5-hashed along with the loginName stored by Step1UI, SMSButton's stored code, and the
 * ID number read from Step1's input through FindPasswordUI.Instance. Success shows an alert that
 * returns to login; failure shows the server's message.
 */
using UnityEngine;
using LitJson;

public class Step3UI : SecondUI {

    public UIButton SubmitBtn;
    public UIInput NewPasswordInput;

    protected override void OnStart ()
    {
        base.OnStart ();
        UIEventListener.Get (SubmitBtn.gameObject).AddOnClick (OnSubmitBtnClick);
    }

    void OnSubmitBtnClick(GameObject go)
    {
        if ( NewPasswordInput.value.Length < ConstData.Limit.MinPassWord )
        {
            AlertDialog.Alert ("密码必须为6-16位字符");
            return;
        }

        StringPairList list = new StringPairList ();
        list.Add ("passWord", Util.MD5Encrypt (NewPasswordInput.value));
        list.Add ("loginName", UserInfo.Instance.GetString("loginName"));
        // Sends the stored code, not a typed one; step 2 already required the two to match before
        // moving on.
        list.Add ("SMSCode", SMSButton.NewSMSCode);
        // Reads Step1's input field directly, so its value must still be in place when this step
        // submits.
        list.Add ("cardId", FindPasswordUI.Instance.Step1.IdNumInput.value);
        HttpHelper.Post ("customer/retrievePassword.do", list, OnRetrievePasswordCallback);
    }

    void OnRetrievePasswordCallback(StringPairList body, JsonData rtn)
    {
        if ( rtn["resultCode"].ToString ().Equals ("0") )
        {
            // The return to login runs only after the success alert is dismissed.
            AlertDialog.Alert (OnAlertCallback, "密码找回成功");
        }
        else
        {
            AlertDialog.Alert (rtn["resultMessage"].ToString ());
        }
    }

    void OnAlertCallback()
    {
        FindPasswordUI.Instance.ReturnToLogin ();
    }
}
