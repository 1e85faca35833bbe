/*
 * Lets the user change the login password. Each entry clears the three inputs. Submit checks
 * lengths, compares the old password with the one stored in UserInfo and checks that the new
 * password and its confirmation match, before posting MD5 hashes of both to the server. A
 * successful reply stores the new plain password so the next local check compares against it.
 */
using UnityEngine;
using LitJson;

public class EditPasswordUI : SecondUI {
    public UIButton SubmitBtn;
    public UIInput OldPassword;
    public UIInput NewPassword;
    public UIInput ConfirmPassword;

	// Use this for initialization
    protected override void OnStart()
    {
        base.OnStart();
        UIEventListener.Get(SubmitBtn.gameObject).AddOnClick(OnSubmitBtnClick);
	}

    public override void OnEnterUI()
    {
        base.OnEnterUI();
        // Cleared on every entry so earlier input never remains when the screen is shown again.
        OldPassword.value = string.Empty;
        NewPassword.value = string.Empty;
        ConfirmPassword.value = string.Empty;
    }

    private void OnSubmitBtnClick(GameObject go)
    {
        // Only the minimum length is checked here, for the old and then the new password; nothing
        // here enforces the upper bound given in the message.
        if(OldPassword.value.Length<ConstData.Limit.MinPassWord){
            AlertDialog.Alert("密码必须为6-16位字符");
            return;
        }
        if(NewPassword.value.Length<ConstData.Limit.MinPassWord){
            AlertDialog.Alert("密码必须为6-16位字符");
            return;
        }
        // The old password is checked locally against the plain value kept in UserInfo before any
        // request is sent.
        if(!OldPassword.value.Equals(UserInfo.Instance.GetString("passWord")))
        {
            AlertDialog.Alert("旧密码输入错误!");
            return;
        }
        if(!NewPassword.value.Equals(ConfirmPassword.value)){
           AlertDialog.Alert("两次输入密码不一致!");
           return;
        }

        StringPairList sp = new StringPairList();
        sp.Add("loginName", UserInfo.Instance.GetString("loginName"));
        // Both passwords are sent as MD5 hashes, never as plain text.
        sp.Add("passWord", Util.MD5Encrypt(NewPassword.value));
        sp.Add("oldPassword", Util.MD5Encrypt(OldPassword.value));

        HttpHelper.Post("customer/changeInfo.do", sp,
            OnChangePasswordCallback);
    }

    private void OnChangePasswordCallback(StringPairList body, JsonData rtn)
    {
        // A resultCode of "0" means success; any other code shows the server's resultMessage.
        if(rtn["resultCode"].ToString().Equals("0"))
        {
            AlertDialog.Alert("密码修改成功!");
            // Keeps the local copy in step with the server, so the next old-password check here
            // uses the new value.
            UserInfo.Instance.Set("passWord", NewPassword.value);
        }
        else
        {
            AlertDialog.Alert(rtn["resultMessage"].ToString());
        }
    }
}
