// Test helper: the host's part for the tests. A fresh engine scene with the objects every screen
// looks up (UI Root with its UICamera, "Camera" with TestAndroid and QuitUI, AlertDialog,
// HttpHelper), the server replacement started in-process on a free port, and builders for screens.
using System;
using System.IO;
using System.Reflection;
using LitJson;
using StubServer;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Scene : IDisposable
{
    public readonly AppServer Server;
    public readonly GameObject Root;
    public readonly AlertDialog Alert;
    public readonly TestAndroid Android;

    public Scene()
    {
        Host.Reset();
        Application.persistentDataPath = Directory.CreateTempSubdirectory("CoreSDK-test").FullName;
        UserInfo.Instance.Clear();
        Server = new AppServer();
        string url = Server.Start();

        Root = new GameObject("UI Root");
        Root.SetActive(false);
        Transform camera = Child(Root, "Camera").transform;
        // The camera Util.ToUILayer finds and keeps, as the first screen's OnEnable leaves it.
        Util.UICamera = camera.gameObject.AddComponent<UICamera>();
        Android = camera.gameObject.AddComponent<TestAndroid>();
        Android.texture = Add<UITexture>(camera.gameObject, "Texture");
        Android.Quit = Screen<QuitUI>(Root, "QuitUI");
        Android.Quit.gameObject.SetActive(false);

        Alert = Add<AlertDialog>(Root, "AlertDialog");
        Alert.enabled = false;
        Fill(Alert);
        Alert.MainPanel.enabled = false;
        Add<HttpHelper>(Root, "HttpHelper").TargetUrl = url;
    }

    public void Dispose()
    {
        Server.Stop();
        Assert.Empty(Host.Exceptions);
    }

    /// <summary>Activates the root, as a scene load does, and waits for the requests it sends.</summary>
    public void Start()
    {
        Root.SetActive(true);
        Host.RunUntilIdle();
    }

    public static GameObject Child(GameObject parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent.transform;
        return go;
    }

    public static T Add<T>(GameObject parent, string name) where T : Component
    {
        return Child(parent, name).AddComponent<T>();
    }

    /// <summary>
    /// A screen object with a UIPanel, each null widget field filled by a child of the field's name;
    /// other fields are the test's.
    /// </summary>
    public static T Screen<T>(GameObject parent, string name) where T : Component
    {
        T screen = Add<T>(parent, name);
        if (screen.GetComponent<UIPanel>() == null)
        {
            screen.gameObject.AddComponent<UIPanel>();
        }
        Fill(screen);
        return screen;
    }

    public static void Fill(Component c)
    {
        foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            if (f.GetValue(c) == null && typeof(MonoBehaviour).IsAssignableFrom(f.FieldType)
                && f.FieldType.Namespace == null && f.FieldType.Name.StartsWith("UI"))
            {
                f.SetValue(c, f.FieldType == typeof(UIButton) ? Button(c.gameObject, f.Name)
                    : Child(c.gameObject, f.Name).AddComponent(f.FieldType));
            }
        }
    }

    /// <summary>A button as the scenes hold them: with a BoxCollider and a child label.</summary>
    public static UIButton Button(GameObject parent, string name)
    {
        UIButton b = Add<UIButton>(parent, name);
        b.gameObject.AddComponent<BoxCollider>();
        Add<UILabel>(b.gameObject, "Label");
        return b;
    }

    /// <summary>What the action writes to standard output and error.</summary>
    public static string Printed(Action action)
    {
        StringWriter text = new StringWriter();
        TextWriter output = Console.Out, error = Console.Error;
        Console.SetOut(text);
        Console.SetError(text);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(output);
            Console.SetError(error);
        }
        return text.ToString();
    }

    /// <summary>Taps the object, which must take the tap, and waits for the requests it sends.</summary>
    public static void Tap(Component c)
    {
        Assert.True(Host.Tap(c.gameObject), c.name + " took no tap");
        Host.RunUntilIdle();
    }

    public string AlertText
    {
        get { return Alert.enabled ? Alert.InfoLabel.text : null; }
    }

    /// <summary>Logs the data file's user in as LoginUI's callback does, and loads the score.</summary>
    public void LogIn(string loginName = "13800000001")
    {
        StringPairList list = new StringPairList();
        list.Add("loginName", loginName);
        list.Add("passWord", Util.MD5Encrypt("123456"));
        HttpHelper.Post("customer/login.do", list, (args, rtn) => UserInfo.Instance.InitLogin(rtn));
        Host.RunUntilIdle();
        Util.ReloadScore(() => { });
        Host.RunUntilIdle();
    }

    /// <summary>The server's record in list (users, orders, bills) whose key holds id.</summary>
    public JsonData Record(string list, int id, string key = "id")
    {
        JsonData items = Server.Data[list];
        for (int i = 0; i != items.Count; ++i)
        {
            if ((int)items[i][key] == id)
            {
                return items[i];
            }
        }
        return null;
    }
}
