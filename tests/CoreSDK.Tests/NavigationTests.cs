/*
 * Tests screen navigation and platform wiring: opening a screen above another with its depth and
 * input layer, going back, escape handling and the quit dialog. It also covers the share setup,
 * photo capture, payment, login and share callbacks, and per-frame helpers. Main builds a root
 * screen at depth 3, and Next adds one button-and-screen pair, so button i opens UIArr[i].
 */
using System.Collections.Generic;
using System.IO;
using cn.sharesdk.unity3d;
using UnityEngine;
using Xunit;

public class NavigationTests : Scene
{
    /// <summary>
    /// Depth 3 is the base that opened screens stack above; there is no back button, and the arrays
    /// start empty for Next to grow.
    /// </summary>
    BaseUI Main()
    {
        BaseUI main = Screen<BaseUI>(Root, "Main");
        main.BackBtn = null;
        main.GetComponent<UIPanel>().depth = 3;
        main.BtnArr = new UIButton[0];
        main.UIArr = new BaseUI[0];
        return main;
    }

    // A screen opened by a new button of main; made after main, so main gets Update first.
    T Next<T>(BaseUI main) where T : BaseUI
    {
        T next = Screen<T>(Root, typeof(T).Name);
        next.gameObject.SetActive(false);
        main.BtnArr = new List<UIButton>(main.BtnArr) { Add<UIButton>(main.gameObject, typeof(T).Name + "Btn") }.ToArray();
        main.UIArr = new List<BaseUI>(main.UIArr) { next }.ToArray();
        return next;
    }

    /// <summary>
    /// Layer bitmask the UI camera currently accepts input on.
    /// </summary>
    int InputMask => Root.transform.Find("Camera").GetComponent<UICamera>().eventReceiverMask;

    static int Layer(string name) => 1 << LayerMask.NameToLayer(name);

    /// <summary>
    /// Escape takes effect only when the next frame runs.
    /// </summary>
    static void Escape()
    {
        Host.PressEscape();
        Host.RunFrame();
    }

    [Fact]
    public void OpensAScreenAboveAndGoesBack()
    {
        BaseUI main = Main();
        ProtocolUI protocol = Next<ProtocolUI>(main);
        UIPanel drag = Add<UIPanel>(protocol.gameObject, "DragPanel");
        GameObject bottom = Add<BottomUI>(Root, "BottomUI").gameObject;
        Start();
        Tap(main.BtnArr[0]);
        Assert.True(protocol.gameObject.activeSelf);
        Assert.Same(main, protocol.LastUI);
        // Opening from depth 3 puts the screen at 4 and its DragPanel at 5; the drag panel is
        // moved down 20 and its clip offset set to -50.
        Assert.Equal(4, protocol.GetComponent<UIPanel>().depth);
        Assert.Equal(5, drag.depth);
        Assert.Equal(new Vector3(0, -20, 0), drag.transform.localPosition);
        Assert.Equal(new Vector2(0, -50), drag.clipOffset);
        Assert.Equal(Layer("UI_Third"), InputMask);
        Assert.False(bottom.activeSelf);
        Tap(protocol.BackBtn);
        Assert.False(protocol.gameObject.activeSelf);
        // Going back leaves main at depth 5, not 3, and returns input to the UI layer.
        Assert.Equal(5, main.GetComponent<UIPanel>().depth);
        Assert.Equal(Layer("UI"), InputMask);
    }

    [Fact]
    public void SubmitAndResultButtonsGoBack()
    {
        BaseUI main = Main();
        SubmitUI submit = Next<SubmitUI>(main);
        ResultUI result = Next<ResultUI>(main);
        Start();
        Tap(main.BtnArr[0]);
        Tap(submit.Btn);
        Assert.False(submit.gameObject.activeSelf);
        Assert.Equal(Layer("UI"), InputMask);
        Tap(main.BtnArr[1]);
        // Setting Count rebuilds the info text with the number in red.
        result.Count = 2;
        Assert.Equal("[bababa]您还需推荐[ff0000]2[bababa]名用户成功注册后，方可申请！", result.InfoLabel.text);
        Tap(result.ReturnBtn);
        Assert.False(result.gameObject.activeSelf);
        Assert.Equal(Layer("UI"), InputMask);
    }

    [Fact]
    public void EscapeGoesBackOrAsksToQuit()
    {
        BaseUI main = Main();
        SubmitUI submit = Next<SubmitUI>(main);
        QuitUI quit = Android.Quit;
        Start();
        Tap(main.BtnArr[0]);
        Escape();
        Assert.False(submit.gameObject.activeSelf);
        Assert.False(quit.gameObject.activeSelf);
        Assert.Equal(Layer("UI"), InputMask);
        // The first escape closes the open screen; the second, on main, opens the quit dialog on
        // the UI_Second layer.
        Escape();
        Assert.True(quit.gameObject.activeSelf);
        Assert.Same(main, quit.LastUI);
        Assert.Equal(Layer("UI_Second"), InputMask);
        Host.RunFrame();
        Tap(quit.CancelBtn);
        Assert.False(quit.gameObject.activeSelf);
        Assert.Equal(Layer("UI"), InputMask);
        Escape();
        Tap(quit.ConfirmBtn);
        Assert.True(Host.QuitRequested);
    }

    [Fact]
    public void SetsUpShareSdkAndHandsThePhotoOn()
    {
        Start();
        Assert.Equal("Camera", Host.ShareCallbackObjectName);
        Assert.Equal("YOUR_SHARESDK_APP_KEY", Host.ShareAppKey);
        // Five platform configs are registered, and WeChat and Moments share one config object.
        Assert.Equal(5, Host.SharePlatformConfigs.Count);
        Assert.Equal("YOUR_RENREN_SECRET_KEY", Host.SharePlatformConfigs[(int)PlatformType.Renren]["secret_key"]);
        Assert.Same(Host.SharePlatformConfigs[(int)PlatformType.WeChat], Host.SharePlatformConfigs[(int)PlatformType.WeChatMoments]);
        WWW photo = null;
        // The callback gets the saved photo file's bytes, and the same image is loaded into
        // Android.texture.
        ThirdPart.TakePhotoCamera(w => photo = w);
        Host.RunUntilIdle();
        byte[] file = File.ReadAllBytes(Directory.GetFiles(Application.persistentDataPath, "photo_*")[0]);
        Assert.Null(photo.error);
        Assert.Equal(file, photo.bytes);
        Assert.Equal(file, ((Texture2D)Android.texture.mainTexture).EncodeToJPG());
    }

    [Fact]
    public void PassesAlipayTaobaoAndRenrenAnswersOn()
    {
        Start();
        string paid = null;
        TestAndroid.AlipayCallback = r => paid = r;
        Host.AlipayAnswer = "9000";
        ThirdPart.OpenAliPay("order=1");
        Host.RunUntilIdle();
        Assert.Equal("9000", paid);
        List<string> logins = new List<string>();
        ThirdPart.TaoBaoLoginCallback login = (ok, info) => logins.Add(ok + " " + info);
        // The first login fails; the second, after the flags are set, succeeds with the nick.
        ThirdPart.TaoBaoLogin(login);
        Host.RunUntilIdle();
        Host.TaobaoLoginSucceeds = true;
        Host.TaobaoLoginInfo = "nick";
        ThirdPart.TaoBaoLogin(login);
        Host.RunUntilIdle();
        Assert.Equal(new[] { "False no Taobao sign-in here", "True nick" }, logins);
        ThirdPart.RenRenShareContent("hi");
        // The share alert appears only after the pending callback runs.
        Assert.Null(AlertText);
        Host.RunUntilIdle();
        Assert.Equal("分享成功", AlertText);
        Assert.Equal("TakePhoto RenRenShare hi", Host.JavaCalls[^1]);
    }

    [Fact]
    public void FrameHelpersWorkEachFrame()
    {
        Camera source = Add<Camera>(Root, "Main Camera");
        GameObject go = Child(Root, "Helpers");
        CustomSpriteAnimation anim = go.AddComponent<CustomSpriteAnimation>();
        anim.Sprite = Add<UISprite>(go, "Sprite");
        anim.SpriteName = "load";
        anim.FrameInterval = 0.1f;
        anim.MaxFrame = 3;
        Test test = go.AddComponent<Test>();
        test.Tex = Add<UITexture>(go, "Tex");
        test.Tex.material = new Material();
        test.Progress = 0.5f;
        Camera cam = go.AddComponent<Camera>();
        UIViewport viewport = go.AddComponent<UIViewport>();
        // The corners (72,640) and (432,256) give a rect at x 72, y 256, width 360 and height 384
        // in pixels, divided by the screen size.
        viewport.topLeft = Child(go, "TL").transform;
        viewport.bottomRight = Child(go, "BR").transform;
        viewport.topLeft.localPosition = new Vector3(72, 640, 0);
        viewport.bottomRight.localPosition = new Vector3(432, 256, 0);
        viewport.fullSize = 2;
        AtlasRef atlas = go.AddComponent<AtlasRef>();
        Start();
        Assert.Same(atlas, AtlasRef.Instance);
        Assert.Same(source, viewport.sourceCamera);
        Assert.Equal(new Rect(72f / UnityEngine.Screen.width, 256f / UnityEngine.Screen.height, 360f / UnityEngine.Screen.width, 384f / UnityEngine.Screen.height), cam.rect);
        // The orthographic size is fullSize 2 times the rect's normalized height.
        Assert.Equal(2 * cam.rect.height, cam.orthographicSize);
        Assert.Equal(0.5f, test.Tex.material.GetFloat("_Progress"));
        test.Progress = 0.25f;
        List<string> sprites = new List<string>();
        for (int i = 0; i != 3; ++i)
        {
            Host.RunFor(0.1f);
            sprites.Add(anim.Sprite.spriteName);
        }
        // Frames cycle 1–3 every 0.1 s, starting past frame 1 and wrapping back to load1.
        Assert.Equal(new[] { "load2", "load3", "load1" }, sprites);
        Assert.Equal(0.25f, test.Tex.material.GetFloat("_Progress"));
    }

    [Fact]
    public void SampleInfoOpensTheLinkOnClick()
    {
        Add<SampleInfo>(Root, "SampleInfo");
        Start();
        const string link = "http://itween.pixelplacement.com";
        Assert.Contains(link, Host.GuiTexts);
        // Nothing is printed until the GUI button is clicked; the URL opens on the following
        // frame.
        Assert.Equal("", Printed(Host.RunFrame));
        Assert.True(Host.ClickGuiButton(link));
        Assert.Equal("OpenURL: " + link + System.Environment.NewLine, Printed(() => Host.RunFor(0.1f)));
    }
}
