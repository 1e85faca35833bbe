/*
 * Pages through credit-raising authentication cards one at a time, with left and right arrows, a
 * page label such as "3/10", and a background showing whether the current card is verified.
 * DescArr, StatusArr, the texture arrays and SubUIArr are all indexed by m_nIndex. ReloadData runs
 * after each score reload and copies the user's auth records into StatusArr and DescArr. Selecting
 * a card starts a third-party login for cards 7 to 9 or opens its sub screen, unless the card is
 * checked or being checked.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

/// <summary>
/// 选择提升额度界面
/// </summary>
public class SelectUpMaxUI : MonoBehaviour
{
    public UITexture BGTex;
    public UIButton LeftBtn;
    public UIButton RightBtn;
    public UIButton SelectBtn;
    public UILabel DescLabel;
    public UILabel PageLabel;
    public UILabel AttLabel;

    /// <summary>
    /// Per-card backgrounds indexed by m_nIndex. StatusArr takes its length from
    /// UnauthenticedTexArr, so both arrays must cover every index that DescArr allows.
    /// </summary>
    public Texture[] UnauthenticedTexArr;
    public Texture[] AuthenticedTexArr;

    /// <summary>
    /// Per-card text whose length sets the page count; ReloadData overwrites entries with status
    /// messages.
    /// </summary>
    public string[] DescArr;
    public BaseUI[] SubUIArr;

    /// <summary>
    /// Server verifyStatus per card, -1 until reported; created on the first ReloadData call.
    /// </summary>
    private int[] StatusArr;
    private int m_nIndex;
    public string label;
    /// <summary>
    /// The arrow handlers and OnEnable keep one of these active. FirstLabel is for card 0 when it
    /// is not checked and SecondLabel for card 1 when it is not checked. OtherLabel is for a
    /// checked card 0 or 1 and for every later card.
    /// </summary>
    public UILabel FirstLabel;
    public UILabel SecondLabel;
    public UILabel OtherLabel;
    /// <summary>
    /// Card names indexed by type - 1 and joined with a status suffix in ReloadData; indexes 7 to 9
    /// are single spaces.
    /// </summary>
    public string[] AttStrings= new string[]{"身份证认证","职业认证","职业资格证认证","驾驶证认证" ,"结婚证认证", "邮箱认证", "学信网认证", " "," "," "};


    // Use this for initialization
    void Start()
    {
        UIEventListener.Get(SelectBtn.gameObject).AddOnClick(OnSelectBtnClick);
        UIEventListener.Get(LeftBtn.gameObject).AddOnClick(OnLeftBtnClick);
        UIEventListener.Get(RightBtn.gameObject).AddOnClick(OnRightBtnClick);
    }

    /// <summary>
    /// On each enable, returns to the first card with the left arrow hidden and the page label at
    /// "1/N". It then requests a score reload whose callback, ReloadData, refreshes the text and
    /// background.
    /// </summary>
    void OnEnable()
    {
        LeftBtn.gameObject.SetActive(false);
        RightBtn.gameObject.SetActive(true);
        m_nIndex = 0;

        PageLabel.text = string.Format("{0}/{1}", m_nIndex + 1, DescArr.Length);
        DescLabel.text = DescArr[m_nIndex];

        Util.ReloadScore(ReloadData);

        // Hides the right arrow while the first card shows one of these texts; m_nIndex was just
        // set to 0, so the index part of the test always holds here.
        bool bType = DescLabel.text.Trim() == "点击绑定身份证\n提升信用额度" || DescLabel.text.Trim() == "点击绑定公司\n提升信用额度" || DescLabel.text.Trim() == "身份证认证未通过审核";

        bool bLabel = bType && (m_nIndex == 0 || m_nIndex == 1);

        RightBtn.gameObject.SetActive(!bLabel);
        
        if (m_nIndex == 0)
        {
            //在未认证情况下，如果显示的是已认证字样，则激活已认证框。
            if (DescLabel.text.Trim() == "身份证认证已审核")
            {
                OtherLabel.gameObject.SetActive(true);
                FirstLabel.gameObject.SetActive(false);
                SecondLabel.gameObject.SetActive(false);
            }
            //未认证情况下，显示第一人称
            else
            {
                FirstLabel.gameObject.SetActive(true);
                SecondLabel.gameObject.SetActive(false);
                OtherLabel.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Copies each auth record's verifyStatus into StatusArr at type - 1 and rewrites that card's
    /// text as its name plus a checking, checked or not-passed suffix; other status values leave
    /// the text unchanged. Example: type 1 with STATUS_CHECKED makes card 0 read AttStrings[0] plus
    /// the checked suffix, which is exactly the text OnEnable and OnLeftBtnClick test to show
    /// OtherLabel.
    /// </summary>
    public void ReloadData()
    {
        if (StatusArr == null)
        {
            StatusArr = new int[UnauthenticedTexArr.Length];
            for (int i = 0; i != StatusArr.Length; ++i)
            {
                StatusArr[i] = -1;
            }
        }

        List<IParamSet> lst = UserInfo.Instance.GetAuthInfoList();
        for (int i = 0; i != lst.Count; ++i)
        {
            IParamSet info = lst[i];
            // Types are one-based, so every reported type must lie between 1 and StatusArr.Length.
            int type = info.GetInt("type") - 1;
            StatusArr[type] = info.GetInt("verifyStatus");

            switch (StatusArr[type])
            {
                case ConstData.AuthInfo.STATUS_CHECKING:
                    DescArr[type] = AttStrings[type] + "审核中";
                    break;
                case ConstData.AuthInfo.STATUS_CHECKED:
                    DescArr[type] = AttStrings[type] + "已审核";
                    break;
                case ConstData.AuthInfo.STATUS_NOT_CHECKED:
                    DescArr[type] = AttStrings[type] + "未通过审核";
                    break;
            }
        }

        DescLabel.text = DescArr[m_nIndex];


        bool bType = DescLabel.text.Trim() == "点击绑定身份证\n提升信用额度" || DescLabel.text.Trim() == "点击绑定公司\n提升信用额度" || DescLabel.text.Trim() == "职业认证未通过审核" || DescLabel.text.Trim() == "推荐好友提升额度";


        bool bLabel = bType && (m_nIndex == 0 || m_nIndex == 1 || m_nIndex == 10);

        RightBtn.gameObject.SetActive(!bLabel);


        // The authenticated texture is used only for STATUS_CHECKED; every other value, including
        // -1, gets the unauthenticated one.
        if (StatusArr[m_nIndex] == ConstData.AuthInfo.STATUS_CHECKED)
        {
            BGTex.mainTexture = AuthenticedTexArr[m_nIndex];
        }
        else
        {
            BGTex.mainTexture = UnauthenticedTexArr[m_nIndex];
        }
    }

    /// <summary>
    /// 选择被按下
    /// </summary>
    /// <param name="go"></param>
    void OnSelectBtnClick(GameObject go)
    {
        // Cards 7 to 9 authenticate by third-party login instead of a sub screen. Card 7 uses
        // ShareSDK for Sina Weibo, card 8 the Taobao login, and card 9 ShareSDK for WeChat after
        // the installed-client check. Nothing happens if the card is already checked or being
        // checked.
        if (m_nIndex == 7 || m_nIndex == 8 || m_nIndex == 9)
        {
            if (StatusArr[m_nIndex] == ConstData.AuthInfo.STATUS_CHECKED || StatusArr[m_nIndex] == ConstData.AuthInfo.STATUS_CHECKING)
            {
                return;
            }
            switch (m_nIndex)
            {
                case 7:
                    cn.sharesdk.unity3d.ShareSDK.authorize(cn.sharesdk.unity3d.PlatformType.SinaWeibo, AuthResultHandler);
                    break;
                case 8:
                    ThirdPart.TaoBaoLogin(OnTaobaoLoginCallback);
                    break;
                case 9:
                    if (!ThirdPart.IsWechatInstalled())
                    {
                        AlertDialog.Alert("尚未安装微信客户端");
                        return;
                    }
                    cn.sharesdk.unity3d.ShareSDK.authorize(cn.sharesdk.unity3d.PlatformType.WeChat, AuthResultHandler);
                    break;
            }
            return;
        }

        if (SubUIArr[m_nIndex] == null)
        {
            Debug.LogError(string.Format("UIArr[{0}] == null", m_nIndex));
            return;
        }
        // Cards that are checked or in review cannot be reopened; not-passed and unreported (-1)
        // cards can.
        if (StatusArr[m_nIndex] == ConstData.AuthInfo.STATUS_CHECKED
            || StatusArr[m_nIndex] == ConstData.AuthInfo.STATUS_CHECKING)
        {
            return;
        }

        // Sets every panel of the sub screen one depth above the first panel of the parent's
        // BaseUI. This needs the parent to carry a BaseUI with at least one panel.
        UIPanel[] parentArr = transform.parent.GetComponent<BaseUI>().PanelArr;
        UIPanel[] panelArr = SubUIArr[m_nIndex].GetComponents<UIPanel>();

        SubUIArr[m_nIndex].gameObject.SetActive(true);

        if (parentArr != null && panelArr != null)
        {
            foreach (UIPanel panel in panelArr)
            {
                panel.depth = parentArr[0].depth + 1;
            }
        }
    }

    void OnLeftBtnClick(GameObject go)
    {
        // Ignores clicks on the first card. Otherwise it steps back and refreshes the background,
        // text, arrows and page label like OnRightBtnClick, then chooses which person label to
        // show.
        if (m_nIndex <= 0)
        {
            return;
        }
        --m_nIndex;

        if (StatusArr[m_nIndex] == ConstData.AuthInfo.STATUS_CHECKED)
        {
            BGTex.mainTexture = AuthenticedTexArr[m_nIndex];
        }
        else
        {
            BGTex.mainTexture = UnauthenticedTexArr[m_nIndex];
        }

        DescLabel.text = DescArr[m_nIndex];

        LeftBtn.gameObject.SetActive(m_nIndex > 0);
        RightBtn.gameObject.SetActive(m_nIndex < DescArr.Length - 1);

        PageLabel.text = string.Format("{0}/{1}", m_nIndex + 1, DescArr.Length);


        // On card 1 the right arrow stays hidden while the text is the company prompt or the bare
        // not-passed text.
        if (m_nIndex == 1)
        {
            if (DescLabel.text.Trim() == "点击绑定公司\n提升信用额度" || DescLabel.text.Trim() == "未通过审核")
            {
                RightBtn.gameObject.SetActive(false);
            }

        }
            //点击左键时若是第二张面板认证内容为已通过则激活第三人称→改变UILabel可视性
        if (m_nIndex == 1)
        {
            if (DescLabel.text.Trim() == "职业认证已审核")
            {
                OtherLabel.gameObject.SetActive(true);
                SecondLabel.gameObject.SetActive(false);
                FirstLabel.gameObject.SetActive(false);
            }
            //点击左键时若是第二张面板认证内容为未通过则激活第二人称→改变UILabel可视性
            else
            {
                SecondLabel.gameObject.SetActive(true);
                FirstLabel.gameObject.SetActive(false);
                OtherLabel.gameObject.SetActive(false);
            }
        }
        //点击左键时若是不为第一第二张面板则直接激活第三人称
        else if(m_nIndex != 0 && m_nIndex != 1)
        {
            OtherLabel.gameObject.SetActive(true);
            SecondLabel.gameObject.SetActive(false);
            FirstLabel.gameObject.SetActive(false);
        }
        //点击左键时若是第一张面板认证内容已通过则激活第三人称
        if(m_nIndex == 0)
        {
            if (DescLabel.text.Trim() == "身份证认证已审核")
            {
                OtherLabel.gameObject.SetActive(true);
                FirstLabel.gameObject.SetActive(false);
                SecondLabel.gameObject.SetActive(false);
            }
            //点击左键时若是为第一张认证内容为未通过则激活第一人称
            else
            {
                FirstLabel.gameObject.SetActive(true);
                SecondLabel.gameObject.SetActive(false);
                OtherLabel.gameObject.SetActive(false);
            }
        }
        else if (m_nIndex != 0 && m_nIndex != 1)
        {
            OtherLabel.gameObject.SetActive(true);
            SecondLabel.gameObject.SetActive(false);
            FirstLabel.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Mirror of OnLeftBtnClick moving forward; it can never land on card 0, so only the card 1 and
    /// later-card label rules apply.
    /// </summary>
    void OnRightBtnClick(GameObject go)
    {
        if (m_nIndex >= DescArr.Length - 1)
        {
            return;
        }
        ++m_nIndex;

        if (StatusArr[m_nIndex] == ConstData.AuthInfo.STATUS_CHECKED)
        {
            BGTex.mainTexture = AuthenticedTexArr[m_nIndex];
        }
        else
        {
            BGTex.mainTexture = UnauthenticedTexArr[m_nIndex];
        }

        DescLabel.text = DescArr[m_nIndex];



        LeftBtn.gameObject.SetActive(m_nIndex > 0);
        RightBtn.gameObject.SetActive(m_nIndex < DescArr.Length - 1);

        PageLabel.text = string.Format("{0}/{1}", m_nIndex + 1, DescArr.Length);

        if (m_nIndex == 1)
        {
            if (DescLabel.text.Trim() == "点击绑定公司\n提升信用额度" || DescLabel.text.Trim() == "未通过审核")
            {
                RightBtn.gameObject.SetActive(false);
            }
            if (DescLabel.text.Trim() == "职业认证已审核")
            {
                OtherLabel.gameObject.SetActive(true);
                SecondLabel.gameObject.SetActive(false);
                FirstLabel.gameObject.SetActive(false);
            }
                //点击右键时激活第二人称
            else
            {
                SecondLabel.gameObject.SetActive(true);
                FirstLabel.gameObject.SetActive(false);
                OtherLabel.gameObject.SetActive(false);
            }
        }
        else if (m_nIndex != 0 && m_nIndex != 1)
        {
            OtherLabel.gameObject.SetActive(true);
            SecondLabel.gameObject.SetActive(false);
            FirstLabel.gameObject.SetActive(false);
        }
        
    }

    /// <summary>
    /// On success, posts the user id with type 8 for Weibo or 10 for WeChat, the only platforms
    /// authorized with this handler. On failure, alerts only for error_code "106"; other failures
    /// and cancels do nothing.
    /// </summary>
    void AuthResultHandler(cn.sharesdk.unity3d.ResponseState state, cn.sharesdk.unity3d.PlatformType type, Hashtable error)
    {
        if (state == cn.sharesdk.unity3d.ResponseState.Success)
        {
            StringPairList body = new StringPairList();
            body.Add("userId", UserInfo.Instance.GetInt("userId").ToString());
            switch (type)
            {
                case cn.sharesdk.unity3d.PlatformType.SinaWeibo:
                    body.Add("type", "8");
                    break;
                case cn.sharesdk.unity3d.PlatformType.WeChat:
                    body.Add("type", "10");
                    break;
            }

            HttpHelper.Post("creditModel/userAuthinfo.do", body, OnUserAuthInfoCallback);
        }
        else if (state == cn.sharesdk.unity3d.ResponseState.Fail)
        {
            if (error.ContainsKey("error_code") && error["error_code"].Equals("106"))
            {
                AlertDialog.Alert("网络异常!");
                return;
            }
        }
        else if (state == cn.sharesdk.unity3d.ResponseState.Cancel)
        {
        }
    }

    /// <summary>
    /// A successful Taobao login posts type 9; a failed one is ignored.
    /// </summary>
    void OnTaobaoLoginCallback(bool bSuccess, string strInfo)
    {
        if (bSuccess)
        {
            StringPairList body = new StringPairList();
            body.Add("userId", UserInfo.Instance.GetInt("userId").ToString());
            body.Add("type", "9");

            HttpHelper.Post("creditModel/userAuthinfo.do", body, OnUserAuthInfoCallback);
        }
    }

    /// <summary>
    /// A successful post reloads the score, and OnReloadScoreCallback then alerts and calls
    /// ReloadData so the bound card shows its new status; a failure shows resultMessage.
    /// </summary>
    private void OnUserAuthInfoCallback(StringPairList body, LitJson.JsonData rtn)
    {
        if (rtn["resultCode"].Equals("0"))
        {
            Util.ReloadScore(OnReloadScoreCallback);
        }
        else
        {
            AlertDialog.Alert(rtn["resultMessage"].ToString());
        }
    }

    void OnReloadScoreCallback()
    {
        AlertDialog.Alert("绑定成功");
        ReloadData();
    }
}
