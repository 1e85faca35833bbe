/*
 * Handles the login screen. On start it asks the server for the current version and shows the
 * update hint panel when the server's version differs from the local label; the hint buttons
 * either open the download page or dismiss the panel. Entering the screen prefills the last login
 * name and clears any stored password. Logging in validates the fields, hashes the password with
 * Util.MD5Encrypt before posting, and on success fills UserInfo from the reply and switches to the
 * main panel.
 */
using UnityEngine;
using LitJson;

public class LoginUI : FirstUI {

    public UIButton LoginBtn;

    public UIInput PhoneNumInput;
    public UIInput PasswordInput;

    public UIPanel MainPanel;

    public UIPanel HintPanel;

    public UILabel Version;
    public UILabel showlabel;
    public UIButton EnSureBtn;
    public UIButton OnDoBtn;

    protected override void OnStart ()
    {
        base.OnStart ();
        StringPairList list = new StringPairList ();
        list.Add ("version", Version.text);
        HttpHelper.Post ("version/getVersion.do" ,list ,Hint);

        UIEventListener.Get (LoginBtn.gameObject).AddOnClick (OnLoginBtnClicked);
        UIEventListener.Get (EnSureBtn.gameObject).AddOnClick (EnSureBtnClick);
        UIEventListener.Get (OnDoBtn.gameObject).AddOnClick (OnDoBtnClick);
    }

    void Hint(StringPairList args, JsonData rtn)
    {
        // A non-zero result leaves the hint panel in whatever state it already had.
        if (rtn["resultCode"].Equals("0") )
        {
            // Plain string comparison, so any difference at all counts as needing an update.
            bool isActive = Version.text != rtn["version"].ToString ();
            HintPanel.gameObject.SetActive (isActive);
        }
    }

    void EnSureBtnClick(GameObject go)
    {
        string Url = "http://downloads.example/android.apk";
        Application.OpenURL(Url);

    }
    void OnDoBtnClick(GameObject go)
    {
        HintPanel.gameObject.SetActive (false);

    }
    

    public override void OnEnterUI ()
    {
        base.OnEnterUI ();
        if ( PlayerPrefs.HasKey ("loginName") )
        {
            PhoneNumInput.value = PlayerPrefs.GetString ("loginName");
        }
        
        if ( PlayerPrefs.HasKey ("passWord") )
        {
            // The stored password key is deleted and the field emptied, so only the login name is
            // remembered between sessions.
            PlayerPrefs.DeleteKey ("passWord");
            PasswordInput.value = string.Empty;
        }
    }

    void OnLoginBtnClicked(GameObject go)
    {
        if ( PhoneNumInput.value.Length <= 0 )
        {
            AlertDialog.Alert ("电话号码不能为空");
            return;
        }

        if ( PasswordInput.value.Length < ConstData.Limit.MinPassWord )
        {
            AlertDialog.Alert ("密码必须为6-16位字符");
            return;
        }
        // The plain password is kept in UserInfo, while the server receives only its hash.
        UserInfo.Instance.Set ("passWord", PasswordInput.value);
        StringPairList list = new StringPairList ();
        list.Add ("loginName", PhoneNumInput.value);
        list.Add ("passWord", Util.MD5Encrypt (PasswordInput.value));
        HttpHelper.Post ("customer/login.do", list, OnLoginCallback);
    }

    void OnLoginCallback(StringPairList list, JsonData rtn)
    {
        if ( rtn["resultCode"].Equals ("0") )
        {
            // UserInfo is filled before the main panel is activated, so components that read
            // UserInfo in OnEnable, such as CycleUI, see the new values.
            UserInfo.Instance.InitLogin (rtn);
            gameObject.SetActive (false);
            MainPanel.gameObject.SetActive (true);

            // The login name is saved only after a successful login.
            PlayerPrefs.SetString ("loginName", PhoneNumInput.value);
            PlayerPrefs.DeleteKey ("passWord");
        }
        else
        {
            AlertDialog.Alert (rtn["resultMessage"].ToString ());
        }
    }
}
