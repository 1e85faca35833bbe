using UnityEngine;
using Xunit;

public class LoginTests : Scene
{
    LoginUI Login()
    {
        LoginUI login = Screen<LoginUI>(Root, "LoginUI");
        login.Version.text = "1.0";
        login.HintPanel.gameObject.SetActive(false);
        login.MainPanel.gameObject.SetActive(false);
        return login;
    }

    [Fact]
    public void LogsInAndKeepsTheLoginName()
    {
        LoginUI login = Login();
        Start();
        Assert.True(login.HintPanel.gameObject.activeSelf);
        login.PhoneNumInput.value = "13800000001";
        login.PasswordInput.value = "123456";
        Tap(login.LoginBtn);
        Assert.False(login.gameObject.activeSelf);
        Assert.True(login.MainPanel.gameObject.activeSelf);
        Assert.Equal(1, UserInfo.Instance.GetInt("userId"));
        Assert.Equal("13800000001", PlayerPrefs.GetString("loginName"));
    }
}
