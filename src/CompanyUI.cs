/*
 * Collects a company's name, type, phone number and address, and posts them to the credit
 * auth-info endpoint with type code 2. A successful reply reloads the score, then shows a
 * confirmation alert. Dismissing that alert goes back through the inherited back-button handler. A
 * failed reply shows the server's resultMessage instead.
 */
using UnityEngine;
using LitJson;

public class CompanyUI : ThirdUI {
    public UIButton SubmitBtn;
    public UIInput CompanyNameInput;
    public UIPopupList TypePopupList;
    public UIInput PhoneNumInput;
    public UIInput AddressInput;

    protected override void OnStart ()
    {
        base.OnStart ();
        // Shows prompt text in the popup until the user picks a company type.
        TypePopupList.value = "请选择公司性质";
        UIEventListener.Get (SubmitBtn.gameObject).AddOnClick (OnSubmitBtnClick);
    }

    void OnSubmitBtnClick(GameObject go)
    {
        // Checks run in form order and stop at the first empty field, so each click shows at most
        // one alert.
        if ( CompanyNameInput.value.Length <= 0 )
        {
            AlertDialog.Alert ("公司名称不能为空");
            return;
        }
        if ( TypePopupList.SelectedIndex < 0 )
        {
            AlertDialog.Alert ("公司性质不能为空");
            return;
        }
        if ( PhoneNumInput.value.Length <= 0 )
        {
            AlertDialog.Alert ("公司电话不能为空");
            return;
        }
        if ( AddressInput.value.Length <= 0 )
        {
            AlertDialog.Alert ("单位地址不能为空");
            return;
        }

        StringPairList list = new StringPairList ();
        list.Add ("userId", UserInfo.Instance.GetInt ("userId").ToString () );
        list.Add ("type", "2");
        list.Add ("companyAddress", AddressInput.value);
        // The popup's zero-based index is sent as the company type, so reordering the popup items
        // changes the values the server receives.
        list.Add ("companyType", TypePopupList.SelectedIndex.ToString () );
        list.Add ("companyName", CompanyNameInput.value);
        list.Add ("companyTelnum", PhoneNumInput.value);
        HttpHelper.Post ("creditModel/userAuthinfo.do", list, OnUserAuthInfoCallback);
    }

    void OnUserAuthInfoCallback(StringPairList body, LitJson.JsonData rtn)
    {
        // Only resultCode "0" counts as success. Success starts the chain: score reload, then
        // alert, then leaving the screen.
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
