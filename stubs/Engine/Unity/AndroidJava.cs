// Stand-in for Unity's AndroidJavaClass/AndroidJavaObject (the phone's Java side); not Android: calls are
// printed, recorded in Host.JavaCalls and answered in a later frame by a message to the object "Camera".
using System;
using System.IO;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        protected string m_Name;

        public AndroidJavaObject(string name)
        {
            m_Name = name;
        }

        // Call("TakePhoto", action, arg): the activity's one entry point; action picks the device service.
        public void Call(string method, params object[] args)
        {
            string call = method + " " + string.Join(" ", args);
            Host.JavaCalls.Add(call);
            Console.WriteLine("Java {0}.{1}", m_Name, call);
            string action = args.Length > 0 ? args[0] as string : null;
            if (action == "takePhoto")
            {
                Host.Later(TakePhoto);
            }
            else if (action == "alipay")
            {
                string answer = Host.AlipayAnswer;
                Host.Later(() => Answer("OnAlipayCallback", answer));
            }
            else if (action == "TaoBaoLogin")
            {
                bool ok = Host.TaobaoLoginSucceeds;
                string info = Host.TaobaoLoginInfo;
                Host.Later(() => Answer(ok ? "OnTaobaoLoginSuccess" : "OnTaobaoLoginFailed", ok ? info : "no Taobao sign-in here"));
            }
            else if (action == "RenRenShare")
            {
                Host.Later(() => Answer("OnRenRenShareSuccess", null));
            }
        }

        // The camera: a blank 1x1 white BMP in persistentDataPath; its file name goes back in "messgae".
        private static void TakePhoto()
        {
            string name = "photo_" + DateTime.Now.ToString("yyyyMMdd_HHmmssfff") + ".bmp";
            Directory.CreateDirectory(Application.persistentDataPath);
            using (BinaryWriter w = new BinaryWriter(File.Create(Path.Combine(Application.persistentDataPath, name))))
            {
                w.Write((byte)'B');
                w.Write((byte)'M');
                w.Write(58);
                w.Write(0);
                w.Write(54);
                w.Write(40);
                w.Write(1);
                w.Write(1);
                w.Write((short)1);
                w.Write((short)24);
                w.Write(0);
                w.Write(4);
                w.Write(2835);
                w.Write(2835);
                w.Write(0);
                w.Write(0);
                w.Write(0x00FFFFFF);
            }
            Answer("messgae", name);
        }

        private static void Answer(string method, string value)
        {
            GameObject go = GameObject.Find("Camera");
            if (go == null)
            {
                Console.WriteLine("Java answer {0} lost: no object Camera", method);
                return;
            }
            go.SendMessage(method, value);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string name) : base(name)
        {
        }

        // Only "currentActivity" of UnityPlayer is read.
        public T GetStatic<T>(string field)
        {
            // Any field name gives a new object named class.field, whereas Unity reads the Java
            // static field.
            return (T)(object)new AndroidJavaObject(m_Name + "." + field);
        }

        public T CallStatic<T>(string method, params object[] args)
        {
            if (method == "IsWeChatInstalled")
            {
                return (T)(object)Host.WeChatInstalled;
            }
            if (method == "IsRenRenInstalled")
            {
                return (T)(object)Host.RenRenInstalled;
            }
            // Static methods other than these two throw here, where Unity would call the Java
            // method.
            throw new NotSupportedException(m_Name + "." + method);
        }
    }
}
