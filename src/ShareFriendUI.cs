/*
 * Shows the login name saved in PlayerPrefs on a label. Clicking the share button activates the
 * share panel and sets its depth one above ShareFriendPanel, so it draws in front of that panel.
 */
using System.Text;
using UnityEngine;

/// <summary>
/// 分享好友页面管理
/// </summary>
public class ShareFriendUI : ThirdUI
{
    public UIButton ShareFriendBtn;
    public UIPanel ShareFriendUiPanel;
    public UIPanel ShareFriendPanel;

    public UILabel PhoneNumLabel;

    protected override void OnStart()
    {
        base.OnStart();

        UIEventListener.Get(ShareFriendBtn.gameObject).AddOnClick(OnShowShareUI);
        PhoneNumLabel.text = PlayerPrefs.GetString("loginName");
    }

    void OnShowShareUI(GameObject go)
    {
        ShareFriendUiPanel.gameObject.SetActive(true);
        ShareFriendUiPanel.depth = ShareFriendPanel.depth + 1;
    }
}
