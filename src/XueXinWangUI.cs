/*
 * Form for submitting a graduation certificate. Name, certificate number and year are checked for
 * emptiness and posted as an auth record of type 7 for the user. On success the score is reloaded,
 * a notice is shown and the screen is left.
 */
using UnityEngine;

public class XueXinWangUI : ThirdUI
{
    public UIButton SubmitBtn;

    public UIInput NameInput;

    public UIInput IdInput;

    public UIInput DateInput;

    protected override void OnStart()
    {
        base.OnStart();
        UIEventListener.Get(SubmitBtn.gameObject).AddOnClick(OnSubmitBtnClick);
    }
    void OnSubmitBtnClick(GameObject go)
    {
        // Checked in order; the first empty field is reported and nothing is posted.
        if (NameInput.value.Length <= 0)
        {
            AlertDialog.Alert("姓名不能为空");
            return;
        }
        if (IdInput.value.Length <= 0)
        {
            AlertDialog.Alert("证书编号不能为空");
            return;
        }
        if (DateInput.value.Length <= 0)
        {
            AlertDialog.Alert("毕业年份不能为空");
            return;
        }
        StringPairList body = new StringPairList();
        body.Add("userId", UserInfo.Instance.GetInt("userId").ToString());
        body.Add("type", "7");
        body.Add("certName", NameInput.value);
        body.Add("certNo", IdInput.value);
        body.Add("certYear", DateInput.value);
        HttpHelper.Post("creditModel/userAuthinfo.do", body, OnUserAuthInfoCallback);
    }
    void OnUserAuthInfoCallback(StringPairList body, LitJson.JsonData rtn)
    {
        if (rtn["resultCode"].Equals("0"))
        {
            // Success chains a score reload, then the alert, and OnAlertCallback then returns to
            // the previous screen.
            Util.ReloadScore(OnReloadScoreCallback);
        }
        else
        {
            // On failure the server's message is shown and the form stays open.
            AlertDialog.Alert(rtn["resultMessage"].ToString());
        }
    }
    void OnReloadScoreCallback()
    {
        AlertDialog.Alert(OnAlertCallback, "数据提交中");
    }
    void OnAlertCallback()
    {
        base.OnBackBtnClick(BackBtn.gameObject);
    }
}
