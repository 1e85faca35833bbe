/*
 * Tests the login screen and the alert dialog: the update hint after the version check, input and
 * credential checks, the remembered phone number, timed alerts and the loading indicator. Login,
 * from AccountScene, builds the login screen, and Start runs the version request against the
 * server.
 */
using UnityEngine;
using Xunit;

public class LoginTests : AccountScene
{
    [Fact]
    public void ShowsTheUpdateHintWhenTheServerVersionDiffers()
    {
        LoginUI login = Login();
        HintUI hint = Screen<HintUI>(Root, "HintUI");
        hint.Version.text = "1.0";
        hint.HintPanel.gameObject.SetActive(false);
        Start();
        Assert.True(login.HintPanel.gameObject.activeSelf);
        Assert.True(hint.HintPanel.gameObject.activeSelf);
        // The confirm button on each screen opens its own download link, which the test reads from
        // the printed output.
        Assert.Contains("OpenURL: http://downloads.example/android.apk", Printed(() => Tap(login.EnSureBtn)));
        Assert.Contains("OpenURL: http://app.example/android.apk", Printed(() => Tap(hint.EnSureBtn)));
        Tap(login.OnDoBtn);
        Tap(hint.OnDoBtn);
        Assert.False(login.HintPanel.gameObject.activeSelf);
        Assert.False(hint.HintPanel.gameObject.activeSelf);
        // The hint keeps its own Version text and shows the server's version in ShowLabel.
        Assert.Equal("1.0 1.1", hint.Version.text + " " + hint.ShowLabel.text);
    }

    [Fact]
    public void HidesTheHintWhenTheVersionIsCurrent()
    {
        LoginUI login = Login();
        // With the version matching the server, both hint panels end up hidden, even though the
        // login one was shown beforehand.
        login.Version.text = "1.1";
        login.HintPanel.gameObject.SetActive(true);
        HintUI hint = Screen<HintUI>(Root, "HintUI");
        hint.Version.text = "1.1";
        hint.HintPanel.gameObject.SetActive(false);
        Start();
        Assert.False(login.HintPanel.gameObject.activeSelf);
        Assert.False(hint.HintPanel.gameObject.activeSelf);
    }

    [Fact]
    public void LogsInAndKeepsTheLoginName()
    {
        LoginUI login = Login();
        Start();
        LogIn(login, "13800000001", "123456");
        Assert.False(login.gameObject.activeSelf);
        Assert.True(login.MainPanel.gameObject.activeSelf);
        Assert.Equal(1, UserInfo.Instance.GetInt("userId"));
        Assert.Equal("张三", UserInfo.Instance.GetString("realName"));
        Assert.Empty(Host.Exceptions);
        Assert.False(PlayerPrefs.HasKey("passWord"));
        string prefs = Application.persistentDataPath;
        // A second scene on the same persistentDataPath behaves like a restart: the phone number
        // comes back, and the password is still not saved.
        using (LoginTests next = new LoginTests())
        {
            Application.persistentDataPath = prefs;
            LoginUI again = next.Login();
            next.Start();
            Assert.Equal("13800000001", again.PhoneNumInput.value);
            Assert.False(PlayerPrefs.HasKey("passWord"));
        }
    }

    [Fact]
    public void RefusesEmptyPhoneShortAndWrongPassword()
    {
        LoginUI login = Login();
        Start();
        Tap(login.LoginBtn);
        Assert.Equal("电话号码不能为空", AlertText);
        // A five-character password fails the 6–16 length check before any server call.
        LogIn(login, "13800000001", "12345");
        Assert.Equal("密码必须为6-16位字符", AlertText);
        LogIn(login, "13800000001", "654321");
        Assert.Equal("用户名或密码错误", AlertText);
        Assert.True(login.gameObject.activeSelf);
        Assert.False(login.MainPanel.gameObject.activeSelf);
    }

    [Fact]
    public void TimedAlertCallsBackAndGivesInputBack()
    {
        Start();
        Util.ToUILayer("UI_Second");
        int before = Util.UICamera.eventReceiverMask;
        bool called = false;
        // Shows the formatted text for 1 second, then runs the callback.
        AlertDialog.Alert(() => called = true, 1f, "{0}件", 3);
        Host.RunFor(0.9f);
        Assert.Equal("3件", AlertText);
        Assert.True(Alert.MainPanel.enabled);
        // While the alert is up, input is limited to the UI_Alert layer; once it closes, the
        // earlier mask returns.
        Assert.Equal(1 << LayerMask.NameToLayer("UI_Alert"), (int)Util.UICamera.eventReceiverMask);
        Assert.False(called);
        Host.RunFor(0.2f);
        Assert.True(called);
        Assert.Null(AlertText);
        Assert.False(Alert.MainPanel.enabled);
        Assert.Equal(before, (int)Util.UICamera.eventReceiverMask);
    }

    [Fact]
    public void ShowsLoadingWhileARequestIsPending()
    {
        LoginUI login = Login();
        Root.SetActive(true);
        // The server answers the version check only once the test lets go of its data.
        lock (Server.Data)
        {
            Host.RunFrame();
            Host.RunFrame();
            Assert.Equal("加载中...", AlertText);
            Assert.True(Alert.MainPanel.enabled);
        }
        // After the lock is released the version answer arrives, the loading text clears and the
        // hint shows.
        Host.RunUntilIdle();
        Assert.Null(AlertText);
        Assert.True(login.HintPanel.gameObject.activeSelf);
    }
}
