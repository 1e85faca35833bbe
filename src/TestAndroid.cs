/*
 * Receives results from native Android calls and sets up ShareSDK platforms at start. Awake stores
 * the instance statically, so other scripts reach its quit dialog, as BaseUI does on Escape.
 * Handlers taking strings forward results to static callbacks that ThirdPart stores before
 * starting each native action. A photo name arrives through messgae and is loaded from persistent
 * data in a coroutine. The image is then shown on the texture and the loader is handed to cb.
 */
using UnityEngine;
using System.Collections;
using cn.sharesdk.unity3d;

public class TestAndroid : MonoBehaviour
{
    public static TestAndroid Instance = null;
    public UITexture texture;

    public QuitUI Quit;

    /// <summary>
    /// Set by ThirdPart.TakePhotoCamera; LoadTexture invokes it.
    /// </summary>
    public static ThirdPart.TakePhotoCallback cb;
    public static Util.StringDelegate AlipayCallback;
    /// <summary>
    /// Set by ThirdPart.TaoBaoLogin; the success and failure handlers call it with true or false.
    /// </summary>
    public static ThirdPart.TaoBaoLoginCallback TaobaoLoginCallback;

	public GUISkin demoSkin;

	void Awake()
	{
	    Instance = this;
	}

    /// <summary>
    /// 接受安卓拍照返回的图片路径
    /// </summary>
    /// <param name="str"></param>
    void messgae(string str)
    {
        StartCoroutine(LoadTexture(str));
    }

    void OnAlipayCallback(string result)
    {
        // Invoked without a null check, so the delegate must be assigned before a result arrives.
        AlipayCallback(result);
    }

    void OnTaobaoLoginSuccess(string strInfo)
    {
        TaobaoLoginCallback(true, strInfo);
    }

    void OnTaobaoLoginFailed(string strInfo)
    {
        TaobaoLoginCallback(false, strInfo);
    }

    void OnRenRenShareSuccess()
    {
        AlertDialog.Alert("分享成功");
    }

	private void ShowAlert(string str)
    {
		AlertDialog.Alert(str);
	}

	/// <summary>
	/// 读取相机拍的原生图片
	/// </summary>
	/// <param name="name"></param>
	/// <returns></returns>
	IEnumerator LoadTexture(string name)
	{
	    // Builds a file URL from the persistent data path and the name received from native code.
	    string path = "file:///" + Application.persistentDataPath + "/" + name;

	    Debug.Log("加载图片:" + path);
		WWW www = new WWW(path);
		yield return www;
		// Even when loading fails, the texture is assigned and cb still runs, so cb receives the
		// WWW and can inspect its error.
		if (www.error != null)
		{
			Debug.Log(www.error);
		}
	    else
	    {
	        Debug.Log("加载成功!");
	    }
        texture.mainTexture = www.texture;

        cb(www);
	}

    void Start()
    {
        // 开启ShareSDK
        ShareSDK.setCallbackObjectName("Camera");
        ShareSDK.open("YOUR_SHARESDK_APP_KEY");

        // 设置新浪微博平台配置信息
        Hashtable SinaWeiboConf = new Hashtable();
        SinaWeiboConf.Add("app_key", "YOUR_WEIBO_APP_KEY");
        SinaWeiboConf.Add("app_secret", "YOUR_WEIBO_APP_SECRET");
        SinaWeiboConf.Add("redirect_uri", "https://api.weibo.com/oauth2/default.html");
        ShareSDK.setPlatformConfig((int)PlatformType.SinaWeibo, SinaWeiboConf);

        // 设置QQ空间平台配置信息
        Hashtable QQConf = new Hashtable();
        QQConf.Add("app_id", "YOUR_QQ_APP_ID");
        QQConf.Add("app_key", "YOUR_QQ_APP_KEY");
        ShareSDK.setPlatformConfig((int)PlatformType.QZone, QQConf);

        //设置微信平台配置信息
        Hashtable conf = new Hashtable();
        conf.Add("app_id", "YOUR_WECHAT_APP_ID");
        conf.Add("app_secret", "YOUR_WECHAT_APP_SECRET");
        ShareSDK.setPlatformConfig((int)PlatformType.WeChat, conf);
        // WeChat and WeChat Moments are configured with the same table.
        ShareSDK.setPlatformConfig((int)PlatformType.WeChatMoments, conf);

        //设置人人网平台配置信息
        Hashtable RenrenConf = new Hashtable();
        RenrenConf.Add("app_id", "YOUR_RENREN_APP_ID");
        RenrenConf.Add("app_key", "YOUR_RENREN_APP_KEY");
        RenrenConf.Add("secret_key", "YOUR_RENREN_SECRET_KEY");
        ShareSDK.setPlatformConfig((int)PlatformType.Renren, RenrenConf);
    }
}
