// The start: does the host's part for the app's first screens (the objects a scene would hold),
// then reads commands from standard input: type PATH TEXT, tap PATH, escape, wait SECONDS.
using System;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        // The first argument, when given, is the server address passed to HttpHelper.TargetUrl;
        // otherwise the local default written here is used. Build returns the tree still inactive.
        GameObject root = Build(args.Length > 0 ? args[0] : "http://127.0.0.1:8080/");
        // Switching UI Root on wakes the whole tree in one pass, parents before children, after
        // every field above is set. Objects Build left inactive, such as QuitUI, HintPanel and
        // MainPanel, get their Awake only when first shown.
        root.SetActive(true);
        Host.RunUntilIdle();

        string line;
        // Reading stops at the end of standard input, or once Host.QuitRequested is true when the
        // next line is due.
        while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
        {
            // The line is split into at most three parts, so the text of a type command keeps its
            // spaces: "type LoginUI/PasswordInput ab cd" gives words[2] = "ab cd". A blank line
            // gives one empty word and matches no branch.
            string[] words = line.Trim().Split(' ', 3);
            // Paths start below UI Root and may pass through inactive objects.
            // "MainPanel/Page5UI/ExitBtn" goes through the MainUI object, which is named
            // MainPanel, while AlertDialog's panel is reached only as "AlertDialog/MainPanel".
            Transform target = words.Length > 1 ? root.transform.Find(words[1]) : null;
            if (words[0] == "escape")
            {
                Host.PressEscape();
                Host.RunFrame();
            }
            else if (words[0] == "wait" && words.Length == 2)
            {
                // Needs exactly one argument, as in "wait 2.5". A number float.Parse cannot read
                // throws and ends the program, and "wait" alone falls through to the
                // unknown-command branch.
                Host.RunFor(float.Parse(words[1]));
            }
            else if ((words[0] == "type" || words[0] == "tap") && target == null && words.Length > 1)
            {
                Console.WriteLine("unknown path: " + words[1]);
            }
            else if (words[0] == "type")
            {
                // A type line with no text empties the field. UIInput runs its onChange callbacks
                // only when the new text differs from the old.
                target.GetComponent<UIInput>().value = words.Length > 2 ? words[2] : string.Empty;
            }
            else if (words[0] == "tap")
            {
                // The result of Host.Tap is dropped, so a tap on a hidden object, one with a
                // disabled collider or one with no handler prints nothing.
                Host.Tap(target.gameObject);
            }
            else if (words[0].Length > 0)
            {
                Console.WriteLine("unknown command: " + line);
            }
            // This runs after every line, unknown commands included, so work a command started can
            // run before the next line is read.
            Host.RunUntilIdle();
        }
    }

    // Builds "UI Root" inactive, so that every script gets its fields before Awake, as in a scene.
    static GameObject Build(string strUrl)
    {
        GameObject root = new GameObject("UI Root");
        // The root is switched off before any child exists, so AddComponent below sends no Awake
        // or OnEnable. A component wakes only once its object is active in the hierarchy.
        root.SetActive(false);

        Transform camera = Child(root.transform, "Camera");
        camera.gameObject.AddComponent<UICamera>();
        TestAndroid android = camera.gameObject.AddComponent<TestAndroid>();
        android.texture = Add<UITexture>(camera, "Texture");

        AlertDialog alert = Add<AlertDialog>(root.transform, "AlertDialog");
        // The AlertDialog script starts disabled, so when UI Root turns on it gets Awake but not
        // OnEnable.
        alert.enabled = false;
        alert.Mask = Add<UITexture>(alert.transform, "Mask");
        alert.MainPanel = Add<UIPanel>(alert.transform, "MainPanel");
        alert.MainPanel.enabled = false;
        alert.InfoLabel = Add<UILabel>(alert.transform, "InfoLabel");

        Add<HttpHelper>(root.transform, "HttpHelper").TargetUrl = strUrl;
        Add<BottomUI>(root.transform, "BottomUI");

        QuitUI quit = Add<QuitUI>(root.transform, "QuitUI");
        quit.gameObject.AddComponent<UIPanel>();
        quit.CancelBtn = Add<UIButton>(quit.transform, "CancelBtn");
        quit.ConfirmBtn = Add<UIButton>(quit.transform, "ConfirmBtn");
        // QuitUI is hidden after its buttons are added. android.Quit then holds a direct
        // reference, which GameObject.Find could not give while the object is inactive.
        quit.gameObject.SetActive(false);
        android.Quit = quit;

        LoginUI login = Add<LoginUI>(root.transform, "LoginUI");
        login.gameObject.AddComponent<UIPanel>();
        login.PhoneNumInput = Add<UIInput>(login.transform, "PhoneNumInput");
        login.PasswordInput = Add<UIInput>(login.transform, "PasswordInput");
        login.LoginBtn = Add<UIButton>(login.transform, "LoginBtn");
        login.Version = Add<UILabel>(login.transform, "Version");
        // UILabel prints every text change, even on an inactive object, so this line prints before
        // UI Root is active.
        login.Version.text = "1.0";
        login.showlabel = Add<UILabel>(login.transform, "showlabel");
        login.HintPanel = Add<UIPanel>(login.transform, "HintPanel");
        login.EnSureBtn = Add<UIButton>(login.HintPanel.transform, "EnSureBtn");
        login.OnDoBtn = Add<UIButton>(login.HintPanel.transform, "OnDoBtn");
        login.HintPanel.gameObject.SetActive(false);

        MainUI main = Add<MainUI>(root.transform, "MainPanel");
        // login.MainPanel is the panel on the MainUI object, named MainPanel, not the one under
        // AlertDialog.
        login.MainPanel = main.gameObject.AddComponent<UIPanel>();
        main.MessageSp = Add<UISprite>(main.transform, "MessageSp");
        main.MessageSp.gameObject.SetActive(false);

        Page1UI page1 = Add<Page1UI>(main.transform, "Page1UI");
        page1.LimitLabel = Add<UILabel>(page1.transform, "LimitLabel");
        page1.UpMaxBtn = Add<UIButton>(page1.transform, "UpMaxBtn");
        CycleUI cycle = Add<CycleUI>(page1.transform, "Cycle");
        cycle.BGTex = Add<UITexture>(cycle.transform, "BGTex");
        cycle.BGTex.height = 200;
        cycle.MaskTex = Add<UITexture>(cycle.transform, "MaskTex");
        cycle.WaveSp = Add<UISprite>(cycle.transform, "WaveSp");
        cycle.LeftLabel = Add<UILabel>(cycle.transform, "LeftLabel");
        cycle.LeftPercentLabel = Add<UILabel>(cycle.transform, "LeftPercentLabel");
        page1.Cycle = cycle;

        Page2UI page2 = Add<Page2UI>(main.transform, "Page2UI");

        Page5UI page5 = Add<Page5UI>(main.transform, "Page5UI");
        page5.NameLabel = Add<UILabel>(page5.transform, "NameLabel");
        page5.PhoneNumLabel = Add<UILabel>(page5.transform, "PhoneNumLabel");
        page5.ExitBtn = Add<UIButton>(page5.transform, "ExitBtn");
        page5.TitleLabel = Add<UILabel>(page5.transform, "TitleLabel");

        // Pages 3 and 4 are other screens, not built here: their buttons flash MessageSp.
        FirstUI[] pages = { page1, page2, null, null, page5 };
        main.PageArr = new UIPanel[pages.Length];
        main.PageBtnArr = new UIButton[pages.Length];
        for (int i = 0; i != pages.Length; ++i)
        {
            if (pages[i] != null)
            {
                main.PageArr[i] = pages[i].gameObject.AddComponent<UIPanel>();
                // Only the first page starts active; for example, i = 4 leaves Page5UI hidden.
                pages[i].gameObject.SetActive(i == 0);
            }
            // Every index, the empty pages included, gets a button named Page1Btn to Page5Btn,
            // each with a child Label.
            main.PageBtnArr[i] = Add<UIButton>(main.transform, "Page" + (i + 1) + "Btn");
            Add<UILabel>(main.PageBtnArr[i].transform, "Label");
        }
        // The main screen is turned off last, after all pages and buttons are attached, so it and
        // its pages wake only when it is first shown.
        main.gameObject.SetActive(false);

        return root;
    }

    static Transform Child(Transform parent, string strName)
    {
        GameObject go = new GameObject(strName);
        go.transform.parent = parent;
        return go.transform;
    }

    static T Add<T>(Transform parent, string strName) where T : Component
    {
        // The new object is placed under parent before the component is added, so it takes on the
        // inactive parent's state and the component does not wake yet.
        return Child(parent, strName).gameObject.AddComponent<T>();
    }
}
