using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class HttpHelper : MonoBehaviour
{
	public string TargetUrl;
	/// <summary>
	/// Awake sets this field and OnDestroy clears it, so a later instance replaces an earlier one
	/// and destroying any instance leaves it null.
	/// </summary>
	public static HttpHelper m_Instance = null;
	
	/// <summary>
	/// The callback gets the same body that was sent, along with the parsed reply.
	/// </summary>
	public delegate void OnPostResponse(StringPairList body, JsonData rtn);
	public delegate void OnUploadPicCallback(string strFileName, JsonData rtn);

	void Awake()
	{
		m_Instance = this;

	}

	void OnDestroy()
	{
		m_Instance = null;
	}
	
	public static void Post(string strApi, StringPairList body, OnPostResponse callback)
	{
		if (m_Instance == null) {
			Debuger.LogError ("m_Instance == null");
			return;
		}
		m_Instance.InnerPost(strApi, body, callback);
	}
	
	//上传图片，strType类型，1意见反馈，2帖子图片，3昵称头像
	public static void UploadPic(WWW data, string strFileName, string strType, OnUploadPicCallback callback) {
		if (m_Instance == null) {
			Debuger.LogError("m_Instance == null");
			return;
		}
		m_Instance.InnerUploadPic(data, strFileName, strType, callback);
	}

	void InnerPost(string strApi, StringPairList body, OnPostResponse callback)
	{
		StartCoroutine(PostRequest_Async(strApi ,body, callback));
	}
	
	void InnerUploadPic(WWW data, string strFileName, string strType, OnUploadPicCallback callback)
	{
		StartCoroutine(UploadPic_Async(data, strFileName, strType, callback));
	}

	IEnumerator PostRequest_Async(string strApi, StringPairList body, OnPostResponse callback)
	{
		// The API path is joined to TargetUrl with no separator, so TargetUrl must end with '/'
		// when strApi has no leading one.
		string strUrl = string.Format("{0}{1}", TargetUrl, strApi);
		
		Dictionary<string, string> headers = new Dictionary<string, string>();
		headers.Add("apiVersion", "1.0");
		headers.Add("platform", "android");
		headers.Add("Client-Version", "1.0");
		headers.Add("resolution", "720P");
		headers.Add("channelCode", "Public");
		headers.Add("imei", SystemInfo.deviceUniqueIdentifier);
		// The login call uses the device identifier as userToken; every other call reads the
		// userToken stored in UserInfo.
		if (strApi.Equals("customer/login.do")) {
			string strAuth = "userToken=" + SystemInfo.deviceUniqueIdentifier + ";";
			strAuth += "timestamp=" + Util.GetCurrentTimeMillis() + ";";
			strAuth += "sign=123456";
			headers.Add("authentication", strAuth);
		} else {
			string strAuth = "userToken=" + UserInfo.Instance.GetString("userToken") + ";";
			strAuth += "timestamp=" + Util.GetCurrentTimeMillis() + ";";
			strAuth += "sign=123456";
			headers.Add("authentication", strAuth);
		}
		WWWForm form = new WWWForm();
		
		string strLog = "Url:" + strUrl + " 参数:";
		// Each pair becomes a UTF-8 form field and is also added to the log line.
		for (int i = 0; i != body.Count; ++i) {
			StringPair pair = body[i];
			form.AddField(pair.First, pair.Second, System.Text.Encoding.UTF8);
			strLog += pair.First;
			strLog += " ";
			strLog += pair.Second;
			strLog += " ";
		}
		
		// Passing post data with headers makes WWW send a POST, and the request starts as soon as
		// the object is built.
		WWW www = new WWW(strUrl, form.data, headers);
		Debuger.Log("发送消息:{0}", strLog);
		
		// The loading indicator stays up while the coroutine yields on www and is hidden when the
		// request ends, whether it succeeded or failed.
		AlertDialog.ShowLoading ();
		yield return www;
		AlertDialog.HideLoading ();
		
		if(www.error != null) {
			Debuger.LogError("收到返回消息报错:{0}", strUrl + " " + www.error);
		} else {
			Debuger.Log("收到返回消息:{0}", strUrl + " " + www.text);
		}

		// On error the callback is never called, so the caller gets no reply; only HandleError's
		// log and alert report the failure.
		if (www.error != null) {
			HandleError(www.url, www.error);
		} else if (callback != null) {
			callback(body, JsonMapper.ToObject(www.text));
		}
	}
	
	static string Boundary() {
		// Current tick count in hexadecimal, so each upload gets its own boundary string.
		return DateTime.Now.Ticks.ToString("x");
	}
	
	IEnumerator UploadPic_Async(WWW data, string strFileName, string strType, OnUploadPicCallback callback) {
		// The texture is re-encoded as JPEG whatever format the source image had.
		byte[] jpg = data.texture.EncodeToJPG();  //注意jpg

		string boundary = Boundary();
		Dictionary<string,string> headers = new Dictionary<string, string> ();
		headers.Add ("apiVersion", "1.0");
		headers.Add("platform", "android");
		headers.Add("Client-Version", "1.0");
		headers.Add("resolution", "720P");
		headers.Add("channelCode", "Public");
		headers.Add("imei", SystemInfo.deviceUniqueIdentifier);
		headers.Add ("authentication", "userToken=" + SystemInfo.deviceUniqueIdentifier + ";timestamp=" + Util.GetCurrentTimeMillis () + ";sign=123456");
		headers.Add ("type", strType);
		headers.Add ("userId", UserInfo.Instance.GetInt ("userId").ToString ());
		// The header holds the bare boundary, and the body lines use it with "--" in front, as
		// multipart requires; the last marker also ends in "--".
		headers.Add ("content-type", "multipart/form-data; boundary=" + boundary);
		boundary = "--" + boundary;
		
		string paramFormat = boundary + "\r\nContent-Disposition: form-data; name=\"{0}\";\r\n\r\n{1}\r\n";

		System.Collections.Specialized.NameValueCollection param = new System.Collections.Specialized.NameValueCollection();
		// The file name sent is a new GUID plus the original extension, for example "<guid>.png"
		// for "photo.png".
		param.Add("fname", Guid.NewGuid().ToString() + Path.GetExtension(strFileName));

		System.IO.Stream memStream = new MemoryStream();

		foreach (string key in param.Keys)
		{
			string formitem = string.Format(paramFormat, key, param[key]);
			byte[] formitembytes = System.Text.Encoding.UTF8.GetBytes(formitem);
			memStream.Write(formitembytes, 0, formitembytes.Length);
		}

		string dataFormat = boundary + "\r\nContent-Disposition: form-data; name=\"{0}\";filename=\"{1}\"\r\nContent-Type:application/octet-stream\r\n\r\n";
		string header = string.Format(dataFormat, "Filedata", Path.GetFileName(strFileName));
		byte[] headerbytes = System.Text.Encoding.UTF8.GetBytes(header);
		memStream.Write(headerbytes, 0, headerbytes.Length);
		memStream.Write(jpg, 0, jpg.Length);
		// Ends the body with an extra Upload field and then the closing boundary.
		byte[] boundarybytes = System.Text.Encoding.UTF8.GetBytes("\r\n\n" + boundary +
		                                                         		"\r\nContent-Disposition: form-data; name=\"Upload\"\r\n\n" +
		                                                         		"Submit Query\r\n" + boundary + "--");
		memStream.Write(boundarybytes, 0, boundarybytes.Length);
		// The length is taken after every part is written, so it covers the whole body.
		headers.Add("content-length", memStream.Length.ToString());

		// Rewinds the stream before copying it into the byte array that WWW takes.
		memStream.Position = 0;
		byte[] tempBuffer = new byte[memStream.Length];
		memStream.Read(tempBuffer, 0, tempBuffer.Length);
		memStream.Close();
		
		// Reads TargetUrl from m_Instance rather than from this object.
		string strUrl = string.Format ("{0}{1}", m_Instance.TargetUrl, "servlet/picSubmit");
		WWW www = new WWW (strUrl, tempBuffer, headers);
		
		yield return www;

		// Hides the loading indicator; this coroutine never shows one itself.
		AlertDialog.HideLoading ();
		
		// Errors show the raw WWW error text, not the fixed network message that HandleError uses.
		if (www.error == null) {
			callback(strFileName, JsonMapper.ToObject(www.text));
		} else {
			AlertDialog.Alert(www.error);
		}
	}
	
	void HandleError(string strUrl, string strError)
	{
		Debuger.LogError ("HandleError Url:{0} Error:{1}", strUrl, strError);
		AlertDialog.Alert("连接出错，请检查网络是否异常");
	}
	
	public string GetUrlApi(string strUrl)
	{
		// Returns the first path segment after TargetUrl: with TargetUrl "B/" and strUrl
		// "B/customer/login.do" the result is "customer". It cuts at TargetUrl.Length, not at
		// nIndex, so it treats the prefix as starting at position 0. A missing prefix, or a
		// remainder with no '/', returns an empty string.
		int nIndex = strUrl.IndexOf(TargetUrl);
		if (nIndex == -1) {
			Debuger.LogError("找不到{0}", TargetUrl);
		} else {
			string strTemp = strUrl.Substring(TargetUrl.Length);
			nIndex = strTemp.IndexOf('/');
			if (nIndex == -1) {
				Debuger.LogError("找不到'/'");
			} else {
				return strTemp.Substring(0, nIndex);
			}
		}
		return string.Empty;
	}
}
