// Stand-in for ShareSDK's Unity plugin (cn.sharesdk.unity3d); not ShareSDK: no share platform is here, so
// share and authorize calls are printed and answered in a later frame with Host.ShareAnswer (default Fail).
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

namespace cn.sharesdk.unity3d
{
    public enum PlatformType { SinaWeibo, QZone, Renren, WeChat, WeChatMoments }

    // News is 2, the web-page share type the share screens send as "type".
    public enum ContentType { News = 2 }

    public enum ResponseState { Success, Fail, Cancel }

    public delegate void ShareResultEvent(ResponseState state, PlatformType type, Hashtable shareInfo, Hashtable error, bool end);

    public delegate void AuthResultEvent(ResponseState state, PlatformType type, Hashtable error);

    public static class ShareSDK
    {
        public static void open(string appKey)
        {
            // This stub only stores the key, whereas the plugin starts the SDK with it.
            Host.ShareAppKey = appKey;
        }

        public static void setCallbackObjectName(string name)
        {
            Host.ShareCallbackObjectName = name;
        }

        public static void setPlatformConfig(int platform, Hashtable conf)
        {
            Host.SharePlatformConfigs[platform] = conf;
        }

        public static void shareContent(PlatformType type, Hashtable content, ShareResultEvent evt)
        {
            Share("shareContent", type, content, evt);
        }

        public static void showShareView(PlatformType type, Hashtable content, ShareResultEvent evt)
        {
            Share("showShareView", type, content, evt);
        }

        public static void authorize(PlatformType type, AuthResultEvent evt)
        {
            Record("authorize " + type, null);
            ResponseState state = Host.ShareAnswer;
            // The answer state is read at call time, so setting Host.ShareAnswer afterwards does
            // not change a callback that is still pending.
            Host.Later(() => evt(state, type, Error(state)));
        }

        private static void Share(string call, PlatformType type, Hashtable content, ShareResultEvent evt)
        {
            Host.SharedContent = content;
            Record(call + " " + type, string.Join(", ", content.Keys.Cast<object>().Select(k => k + "=" + content[k]).OrderBy(s => s)));
            ResponseState state = Host.ShareAnswer;
            Host.Later(() => evt(state, type, content, Error(state), true));
        }

        private static void Record(string call, string content)
        {
            Host.ShareCalls.Add(call);
            Console.WriteLine(content == null ? "ShareSDK " + call : "ShareSDK " + call + ": " + content);
        }

        private static Hashtable Error(ResponseState state)
        {
            Hashtable error = new Hashtable();
            if (state == ResponseState.Fail)
            {
                error["error_msg"] = "no share platform here";
            }
            return error;
        }
    }
}
