/*
 * Shares a promotional text containing the user's credit sum to social platforms, one button each.
 * OnStart registers the handlers and builds message, which every share uses. WeChat, Moments and
 * QZone go through ShareSDK.shareContent, and Weibo through ShareSDK.showShareView; all four
 * report to ShareResultHandler. RenRen goes through ThirdPart instead. The WeChat, Moments and
 * RenRen buttons first check that the client is installed and alert if it is not.
 */
using System;
using System.Collections;
using System.Text;
using UnityEngine;

/// <summary>
/// 分享好友界面管理
/// </summary>
public class ShareFriend : ThirdUI
{
    public UIButton WeChatTimeLine;
    public UIButton WeChatBtn;
    public UIButton WeiBoBtn;
    public UIButton RenRenBtn;
    public UIButton QZoneBtn;

    /// <summary>
    /// Public, so it can be set in the Inspector, but OnStart always overwrites it before any
    /// button can use it.
    /// </summary>
    public string message;


    protected override void OnStart()
    {

        base.OnStart();

        UIEventListener.Get(WeChatTimeLine.gameObject).AddOnClick(OnWeChatTimeLineBtnClick);
        UIEventListener.Get(WeChatBtn.gameObject).AddOnClick(OnWeChatBtnClick);
        UIEventListener.Get(WeiBoBtn.gameObject).AddOnClick(OnWeiBoBtnClick);
        UIEventListener.Get(RenRenBtn.gameObject).AddOnClick(OnRenRenBtnClick);
        UIEventListener.Get(QZoneBtn.gameObject).AddOnClick(OnQZoneBtnClick);
        // Fills {0} with creditSum read as a string and {1} with the login name saved in
        // PlayerPrefs, not the one held by UserInfo.
        message = string.Format("我在信分宝获得了{0}元的信用额度，不用卖肾就能买爱疯6啦，快来申请你的信用额度吧！下载地址：http://app.creditshare.example?Tim={1}", UserInfo.Instance.GetString("creditSum"), PlayerPrefs.GetString("loginName"));

    }

    void OnWeChatTimeLineBtnClick(GameObject go)
    {
        if (!ThirdPart.IsWechatInstalled())
        {
            AlertDialog.Alert("尚未安装微信客户端");
            return;
        }
        Hashtable content = new Hashtable();

        // Moments puts the message in the title field and sets no content field, unlike the WeChat
        // and QZone shares.
        content["title"] = message;
        content["type"] = Convert.ToString((int)cn.sharesdk.unity3d.ContentType.News);//分享类型为网页分享
        content["url"] = "http://app.creditshare.example";
        content["image"] = "http://www.creditshare.example/icon/125.png";


        cn.sharesdk.unity3d.ShareResultEvent result = new cn.sharesdk.unity3d.ShareResultEvent(ShareResultHandler);
        cn.sharesdk.unity3d.ShareSDK.shareContent(cn.sharesdk.unity3d.PlatformType.WeChatMoments, content, result);
    }

    void OnWeChatBtnClick(GameObject go)
    {
        if (!ThirdPart.IsWechatInstalled())
        {
            AlertDialog.Alert("尚未安装微信客户端");
            return;
        }

        Hashtable content = new Hashtable();
        // The WeChat chat share sends the message as content with a fixed title.
        content["content"] = message;
        content["title"] = "melmefen";


        content["type"] = Convert.ToString((int)cn.sharesdk.unity3d.ContentType.News);//分享类型为网页分享
        content["url"] = "http://app.creditshare.example";
        content["image"] = "http://www.creditshare.example/icon/125.png";

        cn.sharesdk.unity3d.ShareResultEvent result = new cn.sharesdk.unity3d.ShareResultEvent(ShareResultHandler);
        cn.sharesdk.unity3d.ShareSDK.shareContent(cn.sharesdk.unity3d.PlatformType.WeChat, content, result);
    }

    /// <summary>
    /// Weibo opens ShareSDK's share view instead of sharing directly, and has no installed-client
    /// check and no title.
    /// </summary>
    void OnWeiBoBtnClick(GameObject go)
    {
        Hashtable content = new Hashtable();
        content["content"] = message;
        content["type"] = Convert.ToString((int)cn.sharesdk.unity3d.ContentType.News);//分享类型为网页分享
        content["url"] = "http://app.creditshare.example";
        content["image"] = "http://www.creditshare.example/icon/125.png";

        cn.sharesdk.unity3d.ShareResultEvent result = new cn.sharesdk.unity3d.ShareResultEvent(ShareResultHandler);
        cn.sharesdk.unity3d.ShareSDK.showShareView(cn.sharesdk.unity3d.PlatformType.SinaWeibo, content, result);
    }

    /// <summary>
    /// RenRen receives only the message text, through ThirdPart, so ShareResultHandler is never
    /// called for it.
    /// </summary>
    void OnRenRenBtnClick(GameObject go)
    {
        if (!ThirdPart.IsRenRenInstalled())
        {
            AlertDialog.Alert("尚未安装人人客户端");
            return;
        }
        ThirdPart.RenRenShareContent(message);
    }

    void OnQZoneBtnClick(GameObject go)
    {
        Hashtable content = new Hashtable();
        content["content"] = message;
        content["title"] = "melmefen";


        content["type"] = Convert.ToString((int)cn.sharesdk.unity3d.ContentType.News);//分享类型为网页分享
        content["url"] = "http://app.creditshare.example";
        content["image"] = "http://www.creditshare.example/icon/125.png";

        cn.sharesdk.unity3d.ShareResultEvent result = new cn.sharesdk.unity3d.ShareResultEvent(ShareResultHandler);
        cn.sharesdk.unity3d.ShareSDK.shareContent(cn.sharesdk.unity3d.PlatformType.QZone, content, result);
    }
    /// <summary>
    /// Success alerts. A failure with error_code "106" shows a network alert and returns. Any other
    /// failure logs the error entries one per line, "key value", and QZone failures log them a
    /// second time. A cancel does nothing.
    /// </summary>
    void ShareResultHandler(cn.sharesdk.unity3d.ResponseState state, cn.sharesdk.unity3d.PlatformType type, Hashtable shareInfo, Hashtable error, bool end)
    {
        if (state == cn.sharesdk.unity3d.ResponseState.Success)
        {
            AlertDialog.Alert("分享成功");
        }
        else if (state == cn.sharesdk.unity3d.ResponseState.Fail)
        {
            if (error.ContainsKey("error_code") && error["error_code"].Equals("106"))
            {
                AlertDialog.Alert("网络异常!");
                return;
            }
            string text = string.Empty;
            foreach (DictionaryEntry de in error)
            {
                text += (de.Key.ToString() + " " + de.Value.ToString() + "\n");
            }
            Debug.Log(text);

            switch (type)
            {
                case cn.sharesdk.unity3d.PlatformType.QZone:
                    string textq = string.Empty;
                    foreach (DictionaryEntry de in error)
                    {
                        textq += (de.Key.ToString() + " " + de.Value.ToString() + "\n");
                    }
                    Debug.Log(textq);
                    break;
            }
        }
        else if (state == cn.sharesdk.unity3d.ResponseState.Cancel)
        {
        }
    }
}
