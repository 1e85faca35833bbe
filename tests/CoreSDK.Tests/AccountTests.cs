/*
 * Tests of the account screens: the SMS code button, registration, finding a lost password step by
 * step, and changing the password. AccountScene supplies the builders, which create each screen
 * under Root with Screen<T>, wire the parts the tests use, and hide what should start hidden.
 * Every test builds its screens before calling Start, then fills inputs, taps buttons, and checks
 * AlertText and the records Server keeps. Stored passwords are compared with Util.MD5Encrypt of
 * the plain text, so the server holds the hashed form.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>Builders shared by LoginTests and AccountTests.</summary>
public abstract class AccountScene : Scene
{
    protected LoginUI Login()
    {
        // Of this screen, the tests use only the phone and password inputs and the login button;
        // EditPassword builds it so it can sign in before the password form is filled.
        LoginUI login = Screen<LoginUI>(Root, "LoginUI");
        login.Version.text = "1.0";
        login.HintPanel.gameObject.SetActive(false);
        login.MainPanel.gameObject.SetActive(false);
        return login;
    }

    protected static void LogIn(LoginUI login, string phone, string password)
    {
        login.PhoneNumInput.value = phone;
        login.PasswordInput.value = password;
        Tap(login.LoginBtn);
    }

    /// <summary>The screen the tested one goes back to, hidden until then.</summary>
    protected BaseUI Previous()
    {
        // Register and FindPassword store this as LastUI, and the tests assert that it becomes
        // active once the tested screen closes after a success.
        BaseUI last = Screen<FirstUI>(Root, "PreviousUI");
        last.gameObject.SetActive(false);
        return last;
    }

    protected string StoredPassword(int userId)
    {
        // Reads passWord from the users record whose userId matches, so a test can see what the
        // server stored after a change.
        return (string)Record("users", userId, "userId")["passWord"];
    }
}

/// <summary>
/// Registration, password retrieval and password change, each driven through its own screen.
/// </summary>
public class AccountTests : AccountScene
{
    RegisterUI Register()
    {
        // RegistersAndGoesBack picks 朋友, the second of the three relation items added below, and
        // expects relationType 1.
        RegisterUI r = Screen<RegisterUI>(Root, "RegisterUI");
        r.SMSBtn.gameObject.AddComponent<SMSButton>();
        r.RelationPopList.items.AddRange(new[] { "亲属", "朋友", "同事" });
        r.PhoneNumInput.onChange.Add(r.OnPhoneNumChanged);
        r.LastUI = Previous();
        return r;
    }

    FindPasswordUI FindPassword(out UIButton next1, out UIButton next2)
    {
        // Step1's NextBtn is paired with Step2 and Step2's with Step3, at the same index of BtnArr
        // and UIArr. Steps 2 and 3 start hidden, so only step 1 shows. The next buttons are
        // returned through out parameters because the tests tap them directly.
        FindPasswordUI f = Screen<FindPasswordUI>(Root, "FindPasswordUI");
        f.LastUI = Previous();
        f.Step1 = Screen<Step1UI>(f.gameObject, "Step1");
        f.Step2 = Screen<Step2UI>(f.gameObject, "Step2");
        f.Step3 = Screen<Step3UI>(f.gameObject, "Step3");
        // Only step 2 gets an SMS button.
        Button(f.Step2.gameObject, "SMSBtn").gameObject.AddComponent<SMSButton>();
        f.Step1.BtnArr = new[] { next1 = Button(f.Step1.gameObject, "NextBtn") };
        f.Step1.UIArr = new BaseUI[] { f.Step2 };
        f.Step2.BtnArr = new[] { next2 = Button(f.Step2.gameObject, "NextBtn") };
        f.Step2.UIArr = new BaseUI[] { f.Step3 };
        f.Step2.gameObject.SetActive(false);
        f.Step3.gameObject.SetActive(false);
        return f;
    }

    EditPasswordUI EditPassword(string old, string password, string confirm)
    {
        // Signs user 1 in and fills the three password fields, leaving the submit tap to the test.
        EditPasswordUI edit = Screen<EditPasswordUI>(Root, "EditPasswordUI");
        LoginUI login = Login();
        Start();
        LogIn(login, "13800000001", "123456");
        edit.OldPassword.value = old;
        edit.NewPassword.value = password;
        edit.ConfirmPassword.value = confirm;
        return edit;
    }

    [Fact]
    public void SmsButtonTakesTheCodeAndCountsDown()
    {
        RegisterUI r = Register();
        Start();
        // Ten digits are refused; the eleven-digit number next is accepted.
        r.PhoneNumInput.value = "1390000000";
        Tap(r.SMSBtn);
        Assert.Equal("请输入正确的手机号码", AlertText);
        r.PhoneNumInput.value = "13900000009";
        Tap(r.SMSBtn);
        Assert.Equal("短信验证码已发送", AlertText);
        // The code the button keeps in SMSButton.NewSMSCode is the one the server issued for this
        // phone.
        Assert.Equal(Server.LastCode("13900000009"), SMSButton.NewSMSCode);
        Assert.Equal(UIButtonColor.State.Disabled, r.SMSBtn.state);
        BoxCollider box = r.SMSBtn.GetComponent<BoxCollider>();
        UILabel label = r.SMSBtn.GetComponentInChildren<UILabel>();
        // At 59.5 s the label still reads 重发（1） and the collider is off. By 62 s the button is
        // enabled again and reads 获取, so the countdown ends between the two.
        Host.RunFor(59.5f);
        Assert.Equal("重发（1）", label.text);
        Assert.False(box.enabled);
        Host.RunFor(2.5f);
        Assert.True(box.enabled);
        Assert.Equal(UIButtonColor.State.Normal, r.SMSBtn.state);
        Assert.Equal("获取", label.text);
    }

    [Fact]
    public void RegistersAndGoesBack()
    {
        RegisterUI r = Register();
        Start();
        r.PhoneNumInput.value = "13900000009";
        Tap(r.SMSBtn);
        // Every field gets a valid value, including the code the server issued, and the referee is
        // user 1's number.
        r.SMSInput.value = Server.LastCode("13900000009");
        r.PasswordInput.value = "654321";
        r.NameInput.value = "王五";
        r.IdInput.value = "110101199202021234";
        r.RefereeInput.value = "13800000001";
        r.RelationPopList.value = "朋友";
        Tap(r.RegisterBtn);
        Assert.Equal("注册成功!", AlertText);
        // The new password is not left in PlayerPrefs under passWord.
        Assert.False(UnityEngine.PlayerPrefs.HasKey("passWord"));
        // About two seconds after the success alert, the register screen closes and the previous
        // one shows.
        Host.RunFor(2.1f);
        Assert.False(r.gameObject.activeSelf);
        Assert.True(r.LastUI.gameObject.activeSelf);
        // The data starts with two users, so the new one gets userId 3, and the referee's recomNum
        // rises to 1.
        LitJson.JsonData user = Record("users", 3, "userId");
        Assert.Equal("13900000009", (string)user["loginName"]);
        Assert.Equal(Util.MD5Encrypt("654321"), (string)user["passWord"]);
        Assert.Equal(1, (int)user["relationType"]);
        Assert.Equal(1, (int)Record("users", 1, "userId")["recomNum"]);
    }

    [Fact]
    public void RegisterChecksEachFieldInOrder()
    {
        RegisterUI r = Register();
        Start();
        // fill[i] fixes the field that refusals[i] names, so each tap gets one check further. The
        // ID is first given 19 digits to draw the length refusal. The code "1" is refused until
        // the real code is fetched, and that step also unchecks the agreement box to reach the
        // next refusal.
        Action[] fill =
        {
            () => r.PhoneNumInput.value = "13900000009",
            () => r.SMSInput.value = "1",
            () => r.PasswordInput.value = "654321",
            () => { r.NameInput.value = "王五"; r.IdInput.value = "1101011992020212345"; },
            () => r.IdInput.value = "110101199202021234",
            () => { Tap(r.SMSBtn); r.SMSInput.value = SMSButton.NewSMSCode; r.AgreeToggle.value = false; },
            () => r.AgreeToggle.value = true,
            () => r.RefereeInput.value = "13800000099",
            () => r.RelationPopList.value = "同事",
        };
        string[] refusals =
        {
            "电话号码有误", "验证码不能为空", "密码必须为6-16位字符", "姓名不能为空", "身份证号码位数有误",
            "短信验证码错误", "请勾选同意用户协议", "请输入推荐人号", "请选择推荐人关系", "推荐人不存在",
        };
        for (int i = 0; i != refusals.Length; ++i)
        {
            Tap(r.RegisterBtn);
            Assert.Equal(refusals[i], AlertText);
            // refusals has one more entry than fill. After the ninth fill every field passes, and
            // the last tap ends on 推荐人不存在, the text the server's Register gives for an unknown
            // referee such as 13800000099.
            if (i < fill.Length)
            {
                fill[i]();
            }
        }
        // Nothing was registered and the screen is still open.
        Assert.Equal(2, Server.Data["users"].Count);
        Assert.True(r.gameObject.activeSelf);
    }

    [Fact]
    public void FindsThePasswordStepByStep()
    {
        FindPasswordUI f = FindPassword(out UIButton next1, out UIButton next2);
        Start();
        f.Step1.PhoneNumInput.value = "13800000001";
        f.Step1.IdNumInput.value = "110101199001011234";
        Tap(next1);
        Assert.True(f.Step2.gameObject.activeSelf);
        // Step 2 takes the code the server last issued for this phone.
        f.Step2.SMSCodeInput.value = Server.LastCode("13800000001");
        Tap(next2);
        f.Step3.NewPasswordInput.value = "654321";
        Tap(f.Step3.SubmitBtn);
        Assert.Equal("密码找回成功", AlertText);
        Assert.Equal(Util.MD5Encrypt("654321"), StoredPassword(1));
        // About two seconds after success, the screen closes back to the previous one and the
        // steps are reset so that step 1 is the one shown.
        Host.RunFor(2.1f);
        Assert.False(f.gameObject.activeSelf);
        Assert.True(f.LastUI.gameObject.activeSelf);
        Assert.True(f.Step1.gameObject.activeSelf);
        Assert.False(f.Step2.gameObject.activeSelf);
        Assert.False(f.Step3.gameObject.activeSelf);
    }

    [Fact]
    public void FindPasswordRefusesWrongEntries()
    {
        FindPasswordUI f = FindPassword(out UIButton next1, out UIButton next2);
        Start();
        // Step 1 refuses an empty phone, then a 19-digit ID.
        Tap(next1);
        Assert.Equal("手机号码有误", AlertText);
        f.Step1.PhoneNumInput.value = "13800000001";
        f.Step1.IdNumInput.value = "1101011990010112345";
        Tap(next1);
        Assert.Equal("身份证号码有误", AlertText);
        // An 18-digit ID that is not user 1's passes step 1. The mismatch only shows at the final
        // submit, as 身份证号码不符, the text the server's RetrievePassword gives.
        f.Step1.IdNumInput.value = "110101199001019999";
        Tap(next1);
        f.Step2.SMSCodeInput.value = "x";
        Tap(next2);
        Assert.Equal("验证码有误", AlertText);
        // A wrong code keeps step 3 hidden.
        Assert.False(f.Step3.gameObject.activeSelf);
        f.Step2.SMSCodeInput.value = Server.LastCode("13800000001");
        Tap(next2);
        // Five characters fall below the 6-16 range.
        f.Step3.NewPasswordInput.value = "12345";
        Tap(f.Step3.SubmitBtn);
        Assert.Equal("密码必须为6-16位字符", AlertText);
        f.Step3.NewPasswordInput.value = "654321";
        Tap(f.Step3.SubmitBtn);
        Assert.Equal("身份证号码不符", AlertText);
        // The stored password is still the hash of 123456.
        Assert.Equal(Util.MD5Encrypt("123456"), StoredPassword(1));
    }

    [Fact]
    public void ChangesThePassword()
    {
        EditPasswordUI edit = EditPassword("123456", "654321", "654321");
        Tap(edit.SubmitBtn);
        Assert.Equal("密码修改成功!", AlertText);
        Assert.Equal(Util.MD5Encrypt("654321"), StoredPassword(1));
        // The second change uses the first new password as the old one, showing the screen accepts
        // 654321 as current after the first change.
        edit.OldPassword.value = "654321";
        edit.NewPassword.value = edit.ConfirmPassword.value = "abc12345";
        Tap(edit.SubmitBtn);
        Assert.Equal(Util.MD5Encrypt("abc12345"), StoredPassword(1));
    }

    [Fact]
    public void ChangePasswordChecksEachField()
    {
        EditPasswordUI edit = EditPassword("12345", "654321", "654321");
        // The checks run in this order: length of the old password, length of the new one, a wrong
        // old password, then a mismatched confirmation.
        Tap(edit.SubmitBtn);
        Assert.Equal("密码必须为6-16位字符", AlertText);
        edit.OldPassword.value = "123456";
        edit.NewPassword.value = "12345";
        Tap(edit.SubmitBtn);
        Assert.Equal("密码必须为6-16位字符", AlertText);
        edit.NewPassword.value = "654321";
        edit.OldPassword.value = "123450";
        Tap(edit.SubmitBtn);
        // This text differs from 旧密码错误, the refusal the server's ChangeInfo returns.
        Assert.Equal("旧密码输入错误!", AlertText);
        edit.OldPassword.value = "123456";
        edit.ConfirmPassword.value = "654320";
        Tap(edit.SubmitBtn);
        Assert.Equal("两次输入密码不一致!", AlertText);
        edit.ConfirmPassword.value = "654321";
        // Once the stored hash is changed directly, 123456 gets past the earlier 旧密码输入错误! check
        // but is refused by ChangeInfo's comparison, and the record is left as it was.
        Record("users", 1, "userId")["passWord"] = Util.MD5Encrypt("000000");
        Tap(edit.SubmitBtn);
        Assert.Equal("旧密码错误", AlertText);
        Assert.Equal(Util.MD5Encrypt("000000"), StoredPassword(1));
    }
}
