/*
 * Same invitation sharing as ShareUI, but on a FourthUI screen. OnStart composes the text from the
 * cached credit sum and the saved login name and keeps that name as the share code. The WeChat,
 * Weibo and QZone buttons send a ShareSDK content table, while RenRen is handed the text through
 * ThirdPart. Every ShareSDK outcome returns to ShareResultHandler: success alerts, error code
 * "106" alerts, other failures are logged, and cancel does nothing.
 */
using System;
using System.Collections;
using UnityEngine;



public class ShareUIFriend : FourthUI
{
    public UIButton WeChatTimeLine;      //  微信朋友圈
    public UIButton WeChatBtn;      //  微信好友
    public UIButton WeiBoBtn;       //   微博
    public UIButton RenRenBtn;        //  人人
    public UIButton QZoneBtn;       //   qq空间

    /// <summary>
    /// Built once in OnStart; later credit changes need OnStart to run again before they appear.
    /// </summary>
    public string message;
    /// <summary>
    /// Saved login name, appended as SharCode to each shared link.
    /// </summary>
    public string SharCode;

    protected override void OnStart()
    {
        base.OnStart();

        UIEventListener.Get(WeChatTimeLine.gameObject).AddOnClick(OnWeChatTimeLineBtnClick);
        UIEventListener.Get(WeChatBtn.gameObject).AddOnClick(OnWeChatBtnClick);
        UIEventListener.Get(WeiBoBtn.gameObject).AddOnClick(OnWeiBoBtnClick);
        UIEventListener.Get(RenRenBtn.gameObject).AddOnClick(OnRenRenBtnClick);
        UIEventListener.Get(QZoneBtn.gameObject).AddOnClick(OnQZoneBtnClick);

        message = string.Format(@"我在信分宝获得了{0}元的信用额度，不用卖肾就能买爱疯6啦，快来申请你的信用额度吧！下载地址：http://app.creditshare.example/?SharCode={1}", UserInfo.Instance.GetString("creditSum"), PlayerPrefs.GetString("loginName"));
        SharCode = PlayerPrefs.GetString("loginName");
    }

    //  微信朋友圈
    void OnWeChatTimeLineBtnClick(GameObject go)
    {
        // Without the WeChat client the user is told and nothing is shared.
        if (ThirdPart.IsWechatInstalled() == false)
        {
            AlertDialog.Alert("尚未安装微信客户端");
            return;
        }
        Hashtable content = new Hashtable();
        // Moments carries the invitation in the title only.
        content["title"] = message;
        content["type"] = Convert.ToString((int)cn.sharesdk.unity3d.ContentType.News);
        content["url"] = "http://app.creditshare.example/?SharCode=" + SharCode;
        content["image"] = "http://www.creditshare.example/icon/125.png";
        cn.sharesdk.unity3d.ShareResultEvent result = new cn.sharesdk.unity3d.ShareResultEvent(ShareResultHandler);
        cn.sharesdk.unity3d.ShareSDK.shareContent(cn.sharesdk.unity3d.PlatformType.WeChatMoments, content, result);
    }

    //微信好友
    void OnWeChatBtnClick(GameObject go)
    {
        if (ThirdPart.IsWechatInstalled() == false)
        {
            AlertDialog.Alert("尚未安装微信客户端");
            return;
        }
        Hashtable content = new Hashtable();
        // The friend share puts the invitation in content and uses a fixed title.
        content["content"] = message;
        content["title"] = "信分宝";
        content["type"] = Convert.ToString((int)cn.sharesdk.unity3d.ContentType.News);
        content["url"] = "http://app.creditshare.example/?SharCode=" + SharCode;
        content["image"] = "http://www.creditshare.example/icon/125.png";
        cn.sharesdk.unity3d.ShareResultEvent result = new cn.sharesdk.unity3d.ShareResultEvent(ShareResultHandler);
        cn.sharesdk.unity3d.ShareSDK.shareContent(cn.sharesdk.unity3d.PlatformType.WeChat, content, result);
    }

    //微博
    void OnWeiBoBtnClick(GameObject go)
    {
        Hashtable content = new Hashtable();
        content["content"] = message;
        content["type"] = Convert.ToString((int)cn.sharesdk.unity3d.ContentType.News);
        content["url"] = "http://app.creditshare.example/?SharCode=" + SharCode;
        content["image"] = "http://www.creditshare.example/icon/125.png";
        cn.sharesdk.unity3d.ShareResultEvent result = new cn.sharesdk.unity3d.ShareResultEvent(ShareResultHandler);
        // Weibo goes through the editable share view and has no title field.
        cn.sharesdk.unity3d.ShareSDK.showShareView(cn.sharesdk.unity3d.PlatformType.SinaWeibo, content, result);
    }

    //人人网
    void OnRenRenBtnClick(GameObject go)
    {
        // RenRen is checked for installation and then given only the message text.
        if (false == ThirdPart.IsRenRenInstalled())
        {
            AlertDialog.Alert("尚未安装人人客户端");
            return;
        }

        ThirdPart.RenRenShareContent(message);
    }

    //qq空间
    void OnQZoneBtnClick(GameObject go)
    {
        Hashtable content = new Hashtable();
        // QZone sends the same content, title, link and image as the WeChat friend share.
        content["content"] = message;
        content["title"] = "信分宝";
        content["type"] = Convert.ToString((int)cn.sharesdk.unity3d.ContentType.News);
        content["url"] = "http://app.creditshare.example/?SharCode=" + SharCode;
        content["image"] = "http://www.creditshare.example/icon/125.png";
        cn.sharesdk.unity3d.ShareResultEvent result = new cn.sharesdk.unity3d.ShareResultEvent(ShareResultHandler);
        cn.sharesdk.unity3d.ShareSDK.shareContent(cn.sharesdk.unity3d.PlatformType.QZone, content, result);
    }

    //分享回调函数
    void ShareResultHandler(cn.sharesdk.unity3d.ResponseState state, cn.sharesdk.unity3d.PlatformType type, Hashtable shareInfo, Hashtable error, bool end)
    {
        if (state == cn.sharesdk.unity3d.ResponseState.Success)
        {
            AlertDialog.Alert("分享成功");
        }
        else if (state == cn.sharesdk.unity3d.ResponseState.Fail)
        {
            // A missing error_code skips this alert because ContainsKey is tested before the
            // lookup.
            if (error.ContainsKey("error_code") && error["error_code"].Equals("106"))
            {
                AlertDialog.Alert("网络异常!");
            }
            else
            {

                string errorMsg = string.Empty;
                // Concatenates every error entry as "key value" lines for the log.
                foreach (DictionaryEntry item in error)
                {
                    errorMsg += item.Key + " " + item.Value + "\n";
                }
                Debug.Log(errorMsg);
                // With only a default case, every platform logs the same text again.
                switch (type)
                {
                    default:
                        string errorMsg2 = string.Empty;
                        foreach (DictionaryEntry item in error)
                        {
                            errorMsg2 += item.Key + " " + item.Value + "\n";
                        }
                        Debug.Log(errorMsg2);
                        break;
                }
            }

        }
        else if (state == cn.sharesdk.unity3d.ResponseState.Cancel)
        {
            //  取消    
        }
    }
}
