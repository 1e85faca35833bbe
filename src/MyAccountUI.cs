/*
 * Shows the logged-in user's account details from UserInfo. It also sets the manager button's
 * caption to "apply" (申请) for plain members and to "applied successfully" (已成功申请) otherwise.
 */
using UnityEngine;

public class MyAccountUI : SecondUI {
    public UILabel MyAccountLabel;
    public UILabel NameLabel;
    public UILabel IdLabel;
    public UILabel EMailLabel;
    public UILabel FriendLabel;
    public UILabel MyNumLabel;
    public UIButton ManagerBtn;

    // Use this for initialization
    protected override void OnStart()
    {
        // These labels are filled once at start; changes to UserInfo later are not shown until the
        // object starts again.
        base.OnStart();
        EMailLabel.text = string.Empty;
        MyAccountLabel.text = UserInfo.Instance.GetString("loginName");
        NameLabel.text = UserInfo.Instance.GetString("realName");
        IdLabel.text = UserInfo.Instance.GetString("cardId");
        FriendLabel.text = UserInfo.Instance.GetString("recomUser");
        MyNumLabel.text = UserInfo.Instance.GetString("recomCode");
	}

    public override void OnEnterUI()
    {
        base.OnEnterUI();
        // The caption label is taken as the button's third child, so the prefab must keep that
        // child order.
        UILabel label = ManagerBtn.transform.GetChild(2).GetComponent<UILabel>();
        if(UserInfo.Instance.GetInt("userType").Equals(ConstData.UserType.MEMBER))
        {
            label.text = "申请";
        }else
        {
            label.text = "已成功申请";
        }
        
    }
}
