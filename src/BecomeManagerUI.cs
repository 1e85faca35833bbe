/*
 * Screen where a member applies to be promoted. Entering it sets the confirm button from the
 * cached user type. A click checks the recommendation count locally and posts the application only
 * when there are at least five. The result hides this panel and shows either the success or the
 * failure result panel.
 */
using System;

using UnityEngine;

public class BecomeManagerUI : ThirdUI
{
    public UIButton ConfirmBtn;

    public ResultUI SuccessUI;
    public ResultUI FailedUI;

    protected override void OnStart()
    {
        base.OnStart();

        UIEventListener.Get(ConfirmBtn.gameObject).AddOnClick(OnConfirmBtnClick);
    }

    public override void OnEnterUI()
    {
        base.OnEnterUI();

        BoxCollider collider = ConfirmBtn.GetComponent<BoxCollider>();
        UILabel label = ConfirmBtn.GetComponentInChildren<UILabel>();

        int userType = UserInfo.Instance.GetInt("userType");
        // Only a MEMBER can apply; any other type sees a disabled button, so after a successful
        // application the next entry shows it as already passed.
        if (userType == ConstData.UserType.MEMBER)
        {
            collider.enabled = true;
            label.text = "立刻申请";
            ConfirmBtn.SetState(UIButtonColor.State.Normal, true);
        }
        else
        {
            collider.enabled = false;
            label.text = "已通过";
            ConfirmBtn.SetState(UIButtonColor.State.Disabled, true);
        }
    }

    void OnConfirmBtnClick(GameObject go)
    {
        int count = UserInfo.Instance.GetInt("recomNum");
        // With fewer than five recommendations no request is sent; for example recomNum 3 shows
        // the failure panel with Count 2.
        if (count < 5)
        {
            ShowResult(FailedUI);
            FailedUI.Count = 5 - count;
        }
        else
        {
            StringPairList body = new StringPairList();
            body.Add("userId", UserInfo.Instance.GetString("userId"));
            HttpHelper.Post("customer/applyAgent.do", body, OnApplyAgentCallback);
        }
    }

    void OnApplyAgentCallback(StringPairList body, LitJson.JsonData rtn)
    {
        if (rtn["resultCode"].ToString().Equals("0"))
        {
            ShowResult(SuccessUI);
            // Updating the local user type is what disables the button the next time this screen
            // is entered.
            UserInfo.Instance.Set("userType", ConstData.UserType.MANAGER);
        }
        else
        {
            AlertDialog.Alert(rtn["resultMessage"].ToString());
        }
    }

    void ShowResult(ResultUI ui)
    {
        gameObject.SetActive(false);
        ui.gameObject.SetActive(true);

        UIPanel panel = ui.GetComponent<UIPanel>();

        //层级更改
        int step = 1;
        if (panel != null && PanelArr != null)
        {
            // step starts at 1, so the result panel sits exactly one above this screen's first
            // panel.
            panel.depth = PanelArr[0].depth + step++;
        }
    }
}
