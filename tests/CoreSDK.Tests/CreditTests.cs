/*
 * Tests the credit-raising flow against the in-process server: the paged selector of
 * authentication kinds, the per-kind submission forms and the credit detail list. Each test builds
 * its screens under Root and hides them, then runs Start and LogIn, so a screen reads the
 * logged-in user only when it is later activated. The form tests share one sequence: Form builds a
 * hidden form, Open shows it for a frame, and Checks taps submit to walk through each validation
 * alert. Submitted then completes the submission and compares the new upload files and the server
 * record, which Auth reads straight from the server's authInfos list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using LitJson;
using StubServer;
using UnityEngine;
using Xunit;

public class CreditTests : Scene
{
    /// <summary>
    /// Screen that every form built by Form returns to; Submitted checks that it is active again
    /// after a submission.
    /// </summary>
    readonly FirstUI Home;

    public CreditTests()
    {
        Home = Screen<FirstUI>(Root, "Home");
    }

    /// <summary>
    /// Builds the selector with ten descriptions, two ten-texture arrays and ten form slots, where
    /// only the indexes in forms get a hidden screen and the rest stay null. The panel stays
    /// inactive through Start and LogIn and is shown only afterwards, so its activation sees the
    /// logged-in user; RunUntilIdle then lets its requests finish.
    /// </summary>
    SelectUpMaxUI UpMax(string user, params int[] forms)
    {
        UpMaxUI up = Screen<UpMaxUI>(Add<UIPanel>(Root, "UpMaxPanel").gameObject, "UpMaxUI");
        up.GetComponent<UIPanel>().depth = 10;
        SelectUpMaxUI sel = up.SelectUpMax = Add<SelectUpMaxUI>(up.gameObject, "SelectUpMax");
        Fill(sel);
        sel.DescArr = Enumerable.Range(0, 10).Select(i => "绑定" + i).ToArray();
        // Page 1 gets a two-line prompt instead of its generated text; the unbound-id test expects
        // exactly this text.
        sel.DescArr[0] = "点击绑定身份证\n提升信用额度";
        sel.UnauthenticedTexArr = Enumerable.Range(0, 10).Select(i => new Texture()).ToArray();
        sel.AuthenticedTexArr = Enumerable.Range(0, 10).Select(i => new Texture()).ToArray();
        sel.SubUIArr = new BaseUI[10];
        foreach (int i in forms)
        {
            sel.SubUIArr[i] = Screen<ThirdUI>(Root, "Form" + i);
            sel.SubUIArr[i].gameObject.SetActive(false);
        }
        up.gameObject.SetActive(false);
        Start();
        LogIn(user);
        up.gameObject.SetActive(true);
        Host.RunUntilIdle();
        return sel;
    }

    /// <summary>
    /// Page numbers are 1-based: page 7 expects label "7/10" and texture tex[6]. The left button
    /// must be visible only after page 1.
    /// </summary>
    static void Page(SelectUpMaxUI sel, int page, string desc, Texture[] tex)
    {
        Assert.Equal(page + "/10", sel.PageLabel.text);
        Assert.Equal(desc, sel.DescLabel.text);
        Assert.Same(tex[page - 1], sel.BGTex.mainTexture);
        Assert.Equal(page > 1, sel.LeftBtn.gameObject.activeSelf);
    }

    static void Right(SelectUpMaxUI sel, int times)
    {
        for (int i = 0; i != times; ++i)
        {
            Tap(sel.RightBtn);
        }
    }

    [Fact]
    public void RaiseCreditPagesThroughTheAuthKindsAndOpensTheirForms()
    {
        // User 1 with forms in slots 0, 1 and 6. Select on pages 1 and 2 opens no form, because
        // those kinds are already reviewed or under review. Page 7 opens slot 6 at depth 11, one
        // above the depth of 10 that UpMax gave the panel. Three more taps reach page 10, where
        // the right button hides.
        SelectUpMaxUI sel = UpMax("13800000001", 0, 1, 6);
        Assert.Equal("5000", sel.transform.parent.GetComponent<UpMaxUI>().LimitLabel.text);
        Page(sel, 1, "身份证认证已审核", sel.AuthenticedTexArr);
        Assert.True(sel.OtherLabel.gameObject.activeSelf);
        Tap(sel.SelectBtn);
        Right(sel, 1);
        Page(sel, 2, "职业认证审核中", sel.UnauthenticedTexArr);
        Assert.True(sel.SecondLabel.gameObject.activeSelf);
        Tap(sel.SelectBtn);
        Assert.False(sel.SubUIArr[0].gameObject.activeSelf || sel.SubUIArr[1].gameObject.activeSelf);
        Right(sel, 5);
        Page(sel, 7, "学信网认证未通过审核", sel.UnauthenticedTexArr);
        Tap(sel.SelectBtn);
        Assert.True(sel.SubUIArr[6].gameObject.activeSelf);
        Assert.Equal(11, sel.SubUIArr[6].GetComponent<UIPanel>().depth);
        Right(sel, 3);
        Page(sel, 10, "绑定9", sel.UnauthenticedTexArr);
        Assert.False(sel.RightBtn.gameObject.activeSelf);
        Tap(sel.LeftBtn);
        Page(sel, 9, "绑定8", sel.UnauthenticedTexArr);
    }

    [Fact]
    public void RaiseCreditStaysOnTheIdPageUntilItIsBound()
    {
        // User 2 has no bound id, so the selector keeps the right button hidden and stays on page
        // 1; select opens slot 0.
        SelectUpMaxUI sel = UpMax("13800000002", 0);
        Assert.Equal("点击绑定身份证\n提升信用额度", sel.DescLabel.text);
        Assert.False(sel.RightBtn.gameObject.activeSelf);
        Assert.True(sel.FirstLabel.gameObject.activeSelf);
        Tap(sel.SelectBtn);
        Assert.True(sel.SubUIArr[0].gameObject.activeSelf);
    }

    [Fact]
    public void BindingsGoThroughTheStandIns()
    {
        // Seven right taps reach page 8. The first select, with the default share answer, binds
        // nothing and shows no alert; after a Success answer a type 8 record for user 1 appears
        // with verifyStatus 0. Page 9 goes through a Java login call. Page 10 shows an alert
        // without a third share call, so the count stays at 2.
        SelectUpMaxUI sel = UpMax("13800000001");
        Right(sel, 7);
        Tap(sel.SelectBtn);
        Assert.Equal(new[] { "authorize SinaWeibo" }, Host.ShareCalls);
        Assert.Null(AlertText);
        Assert.Null(Auth(8, 1));
        Host.ShareAnswer = cn.sharesdk.unity3d.ResponseState.Success;
        Tap(sel.SelectBtn);
        Assert.Equal("绑定成功", AlertText);
        Assert.Equal(0, (int)Auth(8, 1)["verifyStatus"]);
        Assert.Equal(" 审核中", sel.DescLabel.text);
        Right(sel, 1);
        Tap(sel.SelectBtn);
        Assert.Equal("TakePhoto TaoBaoLogin ", Host.JavaCalls.Last());
        Assert.Null(Auth(9, 1));
        Host.TaobaoLoginSucceeds = true;
        Tap(sel.SelectBtn);
        Assert.NotNull(Auth(9, 1));
        Right(sel, 1);
        Tap(sel.SelectBtn);
        Assert.Equal("尚未安装微信客户端", AlertText);
        Assert.Equal(2, Host.ShareCalls.Count);
    }

    /// <summary>
    /// Linear scan for the first record matching both userId and type; it returns null when there
    /// is none. The default user 2 is the one Ready logs in.
    /// </summary>
    JsonData Auth(int type, int user = 2)
    {
        JsonData list = Server.Data["authInfos"];
        for (int i = 0; i != list.Count; ++i)
        {
            if ((int)list[i]["userId"] == user && (int)list[i]["type"] == type)
            {
                return list[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Every public field whose name starts with CameraBtn gets a child named Texture, which Photo
    /// looks up afterwards. The form starts hidden so that Open's activation runs its setup after
    /// login.
    /// </summary>
    T Form<T>() where T : BaseUI
    {
        T form = Screen<T>(Root, typeof(T).Name);
        form.LastUI = Home;
        foreach (FieldInfo f in typeof(T).GetFields().Where(f => f.Name.StartsWith("CameraBtn")))
        {
            Add<UITexture>(((UIButton)f.GetValue(form)).gameObject, "Texture");
        }
        form.gameObject.SetActive(false);
        return form;
    }

    void Ready()
    {
        Start();
        LogIn("13800000002");
    }

    /// <summary>
    /// One frame after activation lets the screen's enable and start logic run.
    /// </summary>
    static void Open(BaseUI form)
    {
        form.gameObject.SetActive(true);
        Host.RunFrame();
    }

    /// <summary>
    /// Pixels are compared through JPG encoding because the form's texture and Android.texture are
    /// different objects. Depth 99 keeps the photo above the button.
    /// </summary>
    void Photo(UIButton camera)
    {
        Tap(camera);
        Assert.Equal("TakePhoto takePhoto ", Host.JavaCalls.Last());
        UITexture tex = camera.transform.Find("Texture").GetComponent<UITexture>();
        Assert.Equal(99, tex.depth);
        Assert.Equal(((Texture2D)Android.texture.mainTexture).EncodeToJPG(), ((Texture2D)tex.mainTexture).EncodeToJPG());
    }

    /// <summary>
    /// Steps run in order: a string means tap submit and expect that alert; any other step is cast
    /// to Delegate and invoked. For ("A", fill, "B"), the test expects A, runs fill, then expects
    /// B.
    /// </summary>
    void Checks(UIButton submit, params object[] steps)
    {
        foreach (object step in steps)
        {
            if (step is string alert)
            {
                Tap(submit);
                Assert.Equal(alert, AlertText);
            }
            else
            {
                ((Delegate)step).DynamicInvoke();
            }
        }
    }

    // Submits, sees the score reloaded and the form go back after the notice; gives the server's record and the uploads.
    JsonData Submitted(BaseUI form, UIButton submit, int type, int uploads)
    {
        // The folder is created first so GetFiles succeeds before any upload, and the snapshot
        // lets the test count only the files this submission adds.
        Directory.CreateDirectory(AppServer.UploadDir);
        string[] before = Directory.GetFiles(AppServer.UploadDir);
        Tap(submit);
        Assert.Equal("数据提交中", AlertText);
        // The local auth list must already hold the type right after the tap, before the notice
        // delay.
        Assert.Contains(UserInfo.Instance.GetAuthInfoList(), a => a.GetInt("type") == type);
        // 2.1 seconds covers the notice shown before the form closes and returns to LastUI.
        Host.RunFor(2.1f);
        Assert.False(form.gameObject.activeSelf);
        Assert.True(form.LastUI.gameObject.activeSelf);
        string[] added = Directory.GetFiles(AppServer.UploadDir).Except(before).ToArray();
        Assert.Equal(uploads, added.Length);
        // Every new upload must equal the first photo file byte for byte; when uploads is 0 the
        // check passes with nothing to compare.
        Assert.All(added, f => Assert.Equal(File.ReadAllBytes(Directory.GetFiles(Application.persistentDataPath, "photo_*")[0]), File.ReadAllBytes(f)));
        return Auth(type);
    }

    // While the server knows no such user it refuses the uploads: the form stops at the first.
    void UploadFails(UIButton submit, string file)
    {
        // The record returned is the server's live data, so changing userId here changes what the
        // server sees; it is restored to 2 after the failure.
        JsonData user = Record("users", 2, "userId");
        user["userId"] = 0;
        Tap(submit);
        Assert.Equal("图片上传失败:" + file + "_13800000002.jpg", AlertText);
        user["userId"] = 2;
    }

    [Fact]
    public void IdFormUploadsItsThreePhotosAndRecordsTheIdNumber()
    {
        IdUI id = Form<IdUI>();
        // A four-digit number is stored before login, so after all three photos the check stops at
        // the digit count.
        Record("users", 2, "userId")["cardId"] = "1234";
        Ready();
        Open(id);
        Assert.Equal("李四", id.NameLabel.text);
        Checks(id.SubmitBtn, "身份证正面照不能为空", () => Photo(id.CameraBtn1),
            "身份证背面照不能为空", () => Photo(id.CameraBtn2),
            "手持身份证照不能为空", () => Photo(id.CameraBtn3), "身份证号码位数有误");
        Record("users", 2, "userId")["cardId"] = "110101198502023456";
        // Logging in again and reopening makes the form read the 18-digit number.
        LogIn("13800000002");
        id.gameObject.SetActive(false);
        Open(id);
        UploadFails(id.SubmitBtn, "IdFront");
        Assert.Equal("110101198502023456", (string)Submitted(id, id.SubmitBtn, 1, 3)["IDNumber"]);
    }

    [Fact]
    public void JobFormNeedsThreePhotosForAStudentCard()
    {
        JobUI job = Form<JobUI>();
        // Certificate type "资格证" needs one photo and records cardType "82".
        job.PopList.items = new List<string> { "学生证", "资格证" };
        Ready();
        Open(job);
        Checks(job.SubmitBtn, "请选择证件类型", () => job.PopList.value = "资格证", "第一张证件照片不能为空");
        Photo(job.CameraBtn);
        Assert.Equal("82", (string)Submitted(job, job.SubmitBtn, 3, 1)["cardType"]);
        Open(job);
        // Only CameraBtn1 and CameraBtn2 are photographed on this round, yet three uploads succeed
        // as cardType "81", so the CameraBtn photo from the first round still counts.
        Checks(job.SubmitBtn, () => job.PopList.value = "学生证", "三张学生证照片不能为空",
            () => Photo(job.CameraBtn1), "三张学生证照片不能为空", () => Photo(job.CameraBtn2));
        UploadFails(job.SubmitBtn, "First");
        Assert.Equal("81", (string)Submitted(job, job.SubmitBtn, 3, 3)["cardType"]);
    }

    [Fact]
    public void DriveAndMarryFormsUploadTheirPhoto()
    {
        DriveUI drive = Form<DriveUI>();
        MarryUI marry = Form<MarryUI>();
        Ready();
        // Each tuple gives a form, its empty-photo alert, its server type (4 or 5) and the file
        // prefix of the rejected upload.
        foreach ((BaseUI form, UIButton submit, UIButton camera, string alert, int type, string file) in new[] {
            ((BaseUI)drive, drive.SubmitBtn, drive.CameraBtn, "驾驶证照片不能为空", 4, "Drive"),
            (marry, marry.SubmitBtn, marry.CameraBtn, "结婚证照片不能为空!", 5, "Marry") })
        {
            Open(form);
            Checks(submit, alert, () => Photo(camera));
            UploadFails(submit, file);
            Assert.NotNull(Submitted(form, submit, type, 1));
        }
    }

    [Fact]
    public void InputFormsCheckTheirFieldsThenRecordThem()
    {
        CompanyUI company = Form<CompanyUI>();
        company.TypePopupList.items = new List<string> { "国企", "私企" };
        CreditEmailUI email = Form<CreditEmailUI>();
        XueXinWangUI xue = Form<XueXinWangUI>();
        Ready();
        Open(company);
        Checks(company.SubmitBtn, "公司名称不能为空", () => company.CompanyNameInput.value = "信分宝",
            "公司性质不能为空", () => company.TypePopupList.value = "私企",
            "公司电话不能为空", () => company.PhoneNumInput.value = "01012345678",
            "单位地址不能为空", () => company.AddressInput.value = "人民路1号");
        JsonData a = Submitted(company, company.SubmitBtn, 2, 0);
        // companyType is recorded as "1" for "私企", the item at index 1 of the popup list.
        Assert.Equal("信分宝 1 01012345678 人民路1号", $"{a["companyName"]} {a["companyType"]} {a["companyTelnum"]} {a["companyAddress"]}");
        Open(email);
        Checks(email.SubmitBtn, "邮箱格式错误", () => email.EmailInput.value = "li@example.com",
            "密码必须为6-16位字符", () => email.PasswordInput.value = "123456");
        a = Submitted(email, email.SubmitBtn, 6, 0);
        Assert.Equal("li@example.com 123456", $"{a["cardEmail"]} {a["cardPassword"]}");
        Open(xue);
        Checks(xue.SubmitBtn, "姓名不能为空", () => xue.NameInput.value = "李四",
            "证书编号不能为空", () => xue.IdInput.value = "A001",
            "毕业年份不能为空", () => xue.DateInput.value = "2008");
        a = Submitted(xue, xue.SubmitBtn, 7, 0);
        Assert.Equal("李四 A001 2008", $"{a["certName"]} {a["certNo"]} {a["certYear"]}");
    }

    [Fact]
    public void CreditDetailListsEveryKindWithItsStatus()
    {
        // An inactive template with a drag-scroll component, registered through AtlasRef so the
        // panel can clone one item per kind.
        GameObject prefab = new GameObject("CreditDetail_DragItem");
        prefab.SetActive(false);
        prefab.AddComponent<UIDragScrollView>();
        Fill(prefab.AddComponent<CreditDetail_DragItem>());
        Add<AtlasRef>(Root, "AtlasRef").CreditDetail_DragItem_Prefab = prefab;
        CreditDetailPanel panel = Screen<CreditDetailPanel>(Root, "CreditDetailPanel");
        UIScrollView drag = Add<UIScrollView>(panel.gameObject, "DragPanel");
        drag.gameObject.AddComponent<UIPanel>();
        panel.gameObject.SetActive(false);
        Start();
        LogIn();
        // Opening the panel twice checks that a reopen still gives exactly ten items in order,
        // with no duplicates.
        for (int n = 0; n != 2; ++n)
        {
            panel.gameObject.SetActive(false);
            Open(panel);
            CreditDetail_DragItem[] items = drag.GetComponentsInChildren<CreditDetail_DragItem>();
            Assert.Equal("身份证 职业认证 职业资格证 驾驶证 结婚证 信用卡邮箱 学信网 新浪微博 淘宝 微信", string.Join(" ", items.Select(i => i.TypeLabel.text)));
            // Items are 145 apart going down from 343: item 1 is at 343 - 145 = 198, and item 9 is
            // at 343 - 9 × 145 = -962.
            Assert.Equal(new[] { 343f, 198f, -962f }, new[] { 0, 1, 9 }.Select(i => items[i].transform.localPosition.y));
            Assert.Equal(new[] { true, false, false }, new[] { 0, 1, 6 }.Select(i => items[i].IsVerfiyTex.gameObject.activeSelf));
            Assert.Equal("2026-09-01 12:00:00", items[0].DateLabel.text);
            // Each cloned item's drag-scroll is bound to the panel's scroll view.
            Assert.Same(drag, items[9].GetComponent<UIDragScrollView>().scrollView);
        }
        Assert.Equal("5000", panel.LimitLabel.text);
    }
}
