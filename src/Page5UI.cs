/*
 * First-level account page: each entry fills the title from realName and the phone label from
 * loginName, and clears the name label. The exit button quits the application.
 */
using UnityEngine;

public class Page5UI : FirstUI {

	/// <summary>
    /// 账户名
    /// </summary>
    public UILabel NameLabel;

    /// <summary>
    /// 电话号码
    /// </summary>
    public UILabel PhoneNumLabel;

    /// <summary>
    /// 退出系统按钮
    /// </summary>
    public UIButton ExitBtn;

    /// <summary>
    /// 抬头标题
    /// </summary>
    public UILabel TitleLabel;

	// Use this for initialization
    protected override void OnStart()
    {
        base.OnStart();
        UIEventListener.Get(ExitBtn.gameObject).AddOnClick(OnExitBtnClick);
	}

    public override void OnEnterUI()
    {
        base.OnEnterUI();
        // The account name label is always left empty, and the login name is shown in the phone
        // number label.
        NameLabel.text = string.Empty;
        PhoneNumLabel.text = UserInfo.Instance.GetString("loginName");
        TitleLabel.text = UserInfo.Instance.GetString("realName");
    }
    
    private void OnExitBtnClick(GameObject go)
    {
        Application.Quit();
    }
}
