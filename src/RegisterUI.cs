/*
 * Handles the registration form. It validates the phone, SMS code, password, name, ID number,
 * agreement, referrer and relation, then posts them to the registration endpoint with the password
 * MD5-hashed. On success it remembers the phone number as the login name, removes any stored
 * password, and shows an alert whose dismissal goes back. The agreement toggle is ticked again on
 * every entry.
 */
using UnityEngine;
using LitJson;

public class RegisterUI : SecondUI {

    public UIInput PhoneNumInput;
    public UIInput SMSInput;
    public UIInput PasswordInput;
    public UIInput NameInput;
    public UIInput IdInput;
    public UIInput RefereeInput;
    public UIPopupList RelationPopList;

    public UIButton SMSBtn;
    public UIButton RegisterBtn;

    public UIToggle AgreeToggle;

    protected override void OnStart ()
    {
        base.OnStart ();
        // Shows prompt text in the relation popup until the user picks one.
        RelationPopList.value = "请选择推荐人关系";
        UIEventListener.Get (SMSBtn.gameObject).AddOnClick (OnSMSBtnClick);
        UIEventListener.Get (RegisterBtn.gameObject).AddOnClick (OnRegisterBtnClick);
    }

    public override void OnEnterUI ()
    {
        base.OnEnterUI ();
        AgreeToggle.value = true;
    }

    void OnSMSBtnClick(GameObject go)
    {
    }

    void OnRegisterBtnClick(GameObject go)
    {
        // The phone number must be exactly 11 characters.
        if ( PhoneNumInput.value.Length != 11 )
        {
            AlertDialog.Alert ("电话号码有误");
            return;
        }
        if ( SMSInput.value.Length <= 0 )
        {
            AlertDialog.Alert ("验证码不能为空");
            return;
        }

        if ( PasswordInput.value.Length < ConstData.Limit.MinPassWord )
        {
            AlertDialog.Alert ("密码必须为6-16位字符");
            return;
        }

        if ( NameInput.value.Length <= 0 )
        {
            AlertDialog.Alert ("姓名不能为空");
            return;
        }

        if ( IdInput.value.Length != 15 && IdInput.value.Length != 18 )
        {
            AlertDialog.Alert ("身份证号码位数有误");
            return;
        }

        // The SMS code is compared locally against SMSButton.NewSMSCode after the format checks,
        // and it is also sent to the server.
        if ( !SMSInput.value.Equals (SMSButton.NewSMSCode) )
        {
            AlertDialog.Alert ("短信验证码错误");
            return;
        }

        if ( !AgreeToggle.value )
        {
            AlertDialog.Alert ("请勾选同意用户协议");
            return;
        }
        // A referrer code is required, not optional.
        if ( RefereeInput.value.Length <= 0 )
        {
            AlertDialog.Alert ("请输入推荐人号");
            return;
        }
        if ( RelationPopList.SelectedIndex < 0 )
        {
            AlertDialog.Alert ("请选择推荐人关系");
            return;
        }

        StringPairList list = new StringPairList ();
        list.Add ("loginName", PhoneNumInput.value);
        list.Add ("passWord", Util.MD5Encrypt (PasswordInput.value));
        list.Add ("cardId", IdInput.value);
        list.Add ("recomCode", RefereeInput.value);
        list.Add ("SMSCode", SMSInput.value);
        list.Add ("realName", NameInput.value);
        // The popup's zero-based index is sent as the relation type, so reordering the items
        // changes the values sent.
        list.Add ("relationType", RelationPopList.SelectedIndex.ToString ());
        HttpHelper.Post ("customer/registration.do", list, OnRegisterCallback);
    }

    void OnRegisterCallback(StringPairList args, JsonData rtn)
    {
        if ( rtn["resultCode"].Equals ("0") )
        {
            // The alert is shown first and the preferences are saved in the same call; BackToMain
            // runs only when the alert is dismissed.
            AlertDialog.Alert (BackToMain, "注册成功!");
            PlayerPrefs.SetString ("loginName", PhoneNumInput.value);
            PlayerPrefs.DeleteKey ("passWord");
        }
        else
        {
            AlertDialog.Alert (rtn["resultMessage"].ToString ());    
        }
    }

    void BackToMain()
    {
        OnBackBtnClick (BackBtn.gameObject);
    }

    /// <summary>
    /// Copies the current number into UserInfo's loginName, the key that Step3UI later reads.
    /// </summary>
    public void OnPhoneNumChanged()
    {
        UserInfo.Instance.Set ("loginName", PhoneNumInput.value);
    }
}
