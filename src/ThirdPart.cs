/*
 * Static bridge to Android native code. Most calls fetch the current activity through UnityPlayer
 * and call its TakePhoto method, with an action name as the first argument and a parameter as the
 * second. Photo and Taobao login callbacks are stored in TestAndroid's static fields before the
 * action starts, and TestAndroid invokes them when results come back. The two install checks call
 * static bool methods on a Java Util class.
 */
using UnityEngine;

public class ThirdPart
{
    /// <summary>
    /// Receives the loader for the captured photo.
    /// </summary>
    public delegate void TakePhotoCallback(WWW data);
	/// <summary>
	/// Receives whether the login succeeded, plus the accompanying info string.
	/// </summary>
	public delegate void TaoBaoLoginCallback(bool bSuccess, string strInfo);

	public ThirdPart()
	{
	}


	/// <summary>
    /// 这是一个PC上为了工作出来的库，不过时间短没法改了，就直接拿来
    /// 接口切换系统不一样
    /// 调用JAVA接口
    /// </summary>
    /// <param name="strText">文字</param>
    public static void RenRenShareContent(string strText)
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");//1.实例化UnityPlayer类
        AndroidJavaObject jo = jc.GetStatic < AndroidJavaObject>("currentActivity");//2.获取当前activity
        // A single Java method dispatches on its first argument; here the action is "RenRenShare"
        // with the text to share.
        jo.Call("TakePhoto", "RenRenShare", strText);
    }

    public static void OpenAliPay(string strParam)
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");//1.实例化UnityPlayer类
        AndroidJavaObject jo = jc.GetStatic < AndroidJavaObject>("currentActivity");//2.获取当前activity
        // Same entry point with the "alipay" action and the caller's parameter string.
        jo.Call("TakePhoto", "alipay", strParam);//3.调用 Android 里 activity 下的方法名。方法名写I不写activity报错找不到方法
    }

    public static void TakePhotoCamera(TakePhotoCallback cb)
    {
        // Stored before the native call so TestAndroid.LoadTexture has a target when the photo
        // name comes back.
        TestAndroid.cb = cb;
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");//1.实例化UnityPlayer类
        AndroidJavaObject jo = jc.GetStatic < AndroidJavaObject>("currentActivity");//2.获取当前activity
        jo.Call("TakePhoto", "takePhoto", string.Empty);//3.调用 Android 里 activity 下的方法名。方法名写I不写activity报错找不到方法
    }

    public static void TaoBaoLogin(TaoBaoLoginCallback evt)
    {
        // Stored before the native call so the login result handlers can report back.
        TestAndroid.TaobaoLoginCallback = evt;
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");//1.实例化UnityPlayer类
        AndroidJavaObject jo = jc.GetStatic < AndroidJavaObject>("currentActivity");//2.获取当前activity
        jo.Call("TakePhoto", "TaoBaoLogin", string.Empty);//3.调用 Android 里 activity 下的方法名。方法名写I不写activity报错找不到方法
    }

    public static bool IsWechatInstalled()
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.valtavio.xinfenbao.Util");
        // Returns the Java method's bool result directly.
        return jc.CallStatic<bool>("IsWeChatInstalled");
    }

    public static bool IsRenRenInstalled()
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.valtavio.xinfenbao.Util");
        return jc.CallStatic<bool>("IsRenRenInstalled");
    }
}
