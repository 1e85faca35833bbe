/*
 * Validates an email address and password, then posts them with type code 6 to the auth-info
 * endpoint. On success it reloads the score, shows a confirmation and goes back. On failure it
 * shows the server's resultMessage.
 */
using UnityEngine;
using LitJson;

public class CreditEmailUI : ThirdUI {
    public UIButton SubmitBtn; 
    public UIInput EmailInput;
    public UIInput PasswordInput;
    protected override void OnStart ()
    {
        base.OnStart ();
        UIEventListener.Get (SubmitBtn.gameObject).AddOnClick (OnSubmitBtnClick);
    }

    void OnSubmitBtnClick(GameObject go)
    {
        if ( !Util.CheckValidEmailAddress (EmailInput.value) )
        {
            AlertDialog.Alert ("邮箱格式错误");
            return;
        }
        // Only the lower bound ConstData.Limit.MinPassWord is compared here. The email check above
        // runs first, so at most one alert appears.
        if ( PasswordInput.value.Length < ConstData.Limit.MinPassWord )
        {
            AlertDialog.Alert ("密码必须为6-16位字符");
            return;
        }

        StringPairList list = new StringPairList ();
        list.Add ("userId", UserInfo.Instance.GetInt ("userId").ToString ());
        list.Add ("type", "6");
        list.Add ("cardEmail", EmailInput.value);
        list.Add ("cardPassword", PasswordInput.value);
        HttpHelper.Post ("creditModel/userAuthinfo.do", list, OnUserAuthInfoCallback);
    }

    void OnUserAuthInfoCallback(StringPairList body, LitJson.JsonData rtn)
    {
        // A result of "0" starts the reload, confirm and go-back chain through the two callbacks
        // below.
        if ( rtn["resultCode"].Equals ("0") )
        {
            Util.ReloadScore (OnReloadScoreCallback);
        }
        else
        {
            AlertDialog.Alert (rtn["resultMessage"].ToString ());
        }
    }

    void OnReloadScoreCallback()
    {
        AlertDialog.Alert (OnAlertCallback, "数据提交中");
    }
    void OnAlertCallback()
    {
        OnBackBtnClick (BackBtn.gameObject);
    }
}
