// Host part for the device and share stand-ins (AndroidJava, ShareSDK): their answers, settable by tests,
// back to the defaults on Host.Reset, and the runner that delivers answers in a later frame.
using System;
using System.Collections;
using System.Collections.Generic;
using cn.sharesdk.unity3d;

namespace UnityEngine
{
    public static partial class Host
    {
        // Phone side: "3" is the unpaid answer of alipay; nobody signs in to Taobao unless a test says so.
        public static string AlipayAnswer = "3";
        public static bool TaobaoLoginSucceeds;
        public static string TaobaoLoginInfo = "";
        public static bool WeChatInstalled;
        public static bool RenRenInstalled;
        // "method arg1 arg2" of every AndroidJavaObject.Call.
        public static List<string> JavaCalls = new List<string>();

        // ShareSDK: the state its callbacks get; what open/setCallbackObjectName/setPlatformConfig got;
        // every share/authorize call as "shareContent WeChat", "authorize SinaWeibo"; the last shared content.
        public static ResponseState ShareAnswer = ResponseState.Fail;
        public static string ShareAppKey;
        public static string ShareCallbackObjectName;
        public static Dictionary<int, Hashtable> SharePlatformConfigs = new Dictionary<int, Hashtable>();
        public static List<string> ShareCalls = new List<string>();
        public static Hashtable SharedContent;

        static partial void ResetServices()
        {
            AlipayAnswer = "3";
            TaobaoLoginSucceeds = false;
            TaobaoLoginInfo = "";
            WeChatInstalled = false;
            RenRenInstalled = false;
            JavaCalls.Clear();
            ShareAnswer = ResponseState.Fail;
            ShareAppKey = null;
            ShareCallbackObjectName = null;
            SharePlatformConfigs.Clear();
            ShareCalls.Clear();
            SharedContent = null;
        }

        private static ServiceRunner s_Runner;

        // Runs the action in a later frame, from a coroutine on an object of its own.
        internal static void Later(Action action)
        {
            if (s_Runner == null)
            {
                s_Runner = new GameObject("(device services)").AddComponent<ServiceRunner>();
            }
            s_Runner.StartCoroutine(ServiceRunner.After(action));
        }

        private class ServiceRunner : MonoBehaviour
        {
            public static IEnumerator After(Action action)
            {
                yield return null;
                action();
            }
        }
    }
}
