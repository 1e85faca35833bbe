/*
 * Tests the share screens. Each screen is built hidden, the user logs in, and Show then enables it
 * and runs a frame. Host stands in for the share and platform calls: flags mark which clients are
 * installed, ShareCalls and JavaCalls record what the screens send, SharedContent holds the last
 * content, and ShareAnswer sets the reply. A tap for a client that is not installed only raises an
 * alert; once it is installed, the shared text carries the user's credit and login name.
 */
using cn.sharesdk.unity3d;
using UnityEngine;
using Xunit;

public class ShareTests : Scene
{
    T Hidden<T>(string name) where T : Component
    {
        // Screen fills the widget fields; deactivating the screen holds back its start-up until
        // Show, after login.
        T screen = Screen<T>(Root, name);
        screen.gameObject.SetActive(false);
        return screen;
    }

    static void Show(Component screen)
    {
        screen.gameObject.SetActive(true);
        // The frame lets the newly enabled screen run Start before any tap.
        Host.RunFrame();
    }

    [Fact]
    public void SharesTheCreditAndCodeOnceTheClientIsInstalled()
    {
        ShareUI share = Hidden<ShareUI>("ShareUI");
        Shop.LogIn(this);
        Show(share);
        Tap(share.WeChatBtn);
        Assert.Equal("尚未安装微信客户端", AlertText);
        Tap(share.RenRenBtn);
        Assert.Equal("尚未安装人人客户端", AlertText);
        Assert.Empty(Host.ShareCalls);
        Assert.Empty(Host.JavaCalls);
        // Two seconds of host time pass before the clients are marked installed.
        Host.RunFor(2.1f);

        Host.WeChatInstalled = Host.RenRenInstalled = true;
        Tap(share.WeChatBtn);
        Assert.Equal(new[] { "shareContent WeChat" }, Host.ShareCalls);
        string message = (string)Host.SharedContent["content"];
        Assert.Contains("获得了5000元的信用额度", message);
        Assert.EndsWith("?SharCode=13800000001", message);
        Assert.Equal("http://app.creditshare.example/?SharCode=13800000001", Host.SharedContent["url"]);
        Assert.Null(AlertText);
        Tap(share.RenRenBtn);
        Assert.Equal("TakePhoto RenRenShare " + message, Assert.Single(Host.JavaCalls));
        // The success alert appears only once ShareAnswer is Success.
        Host.ShareAnswer = ResponseState.Success;
        Tap(share.WeiBoBtn);
        Assert.Equal("showShareView SinaWeibo", Host.ShareCalls[1]);
        Assert.Equal("分享成功", AlertText);
    }

    [Fact]
    public void SharesFromTheFriendScreens()
    {
        ShareFriendUI friends = Hidden<ShareFriendUI>("ShareFriendUI");
        ShareUIFriend share = Hidden<ShareUIFriend>("ShareUIFriend");
        // Gives the friend screen its own panel and the share screen's panel, so tapping
        // ShareFriendBtn can show the share screen.
        friends.ShareFriendPanel = friends.GetComponent<UIPanel>();
        friends.ShareFriendUiPanel = share.GetComponent<UIPanel>();
        ShareFriend other = Hidden<ShareFriend>("ShareFriend");
        Shop.LogIn(this);
        Show(friends);
        Assert.Equal("13800000001", friends.PhoneNumLabel.text);
        Tap(friends.ShareFriendBtn);
        Assert.True(share.gameObject.activeSelf);
        Host.RunFrame();
        Host.WeChatInstalled = true;
        Tap(share.WeChatTimeLine);
        Assert.Equal("shareContent WeChatMoments", Assert.Single(Host.ShareCalls));
        Assert.Contains("获得了5000元", (string)Host.SharedContent["title"]);
        // This share puts its text in the title and leaves content unset.
        Assert.False(Host.SharedContent.ContainsKey("content"));

        Show(other);
        Tap(other.QZoneBtn);
        // ShareFriend appends the login name under another query key and shares an address with no
        // query.
        Assert.EndsWith("?Tim=13800000001", (string)Host.SharedContent["content"]);
        Assert.Equal("http://app.creditshare.example", Host.SharedContent["url"]);
    }
}
