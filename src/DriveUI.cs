/*
 * Takes a photo of a driving licence and previews it on the camera button. Submitting uploads the
 * photo under a name built from the login name. Only after the upload succeeds does it post an
 * auth-info record with type code 4. A successful post reloads the score, shows a confirmation and
 * goes back.
 */
using UnityEngine;
using LitJson;

public class DriveUI : ThirdUI {

    public UIButton SubmitBtn;
    public UIButton CameraBtn;

    /// <summary>
    /// The last captured photo; it stays null until the camera callback runs, and while null it
    /// blocks submitting.
    /// </summary>
    private WWW m_Pic;

    protected override void OnStart ()
    {
        base.OnStart ();
        UIEventListener.Get (SubmitBtn.gameObject).AddOnClick (OnSubmitBtnClick);
        UIEventListener.Get (CameraBtn.gameObject).AddOnClick (OnCameraBtnClick);
    }

    void OnSubmitBtnClick(GameObject go)
    {
        if ( m_Pic == null )
        {
            AlertDialog.Alert ("驾驶证照片不能为空");
            return;
        }
        HttpHelper.UploadPic (m_Pic,
                              string.Format ("Drive_{0}.jpg", UserInfo.Instance.GetString ("loginName")), "91", OnUploadPicCallback);
    }

    void OnCameraBtnClick(GameObject go)
    {
        ThirdPart.TakePhotoCamera (OnCameraTakePhoto);
    }

    void OnCameraTakePhoto(WWW data)
    {
        UITexture tex = CameraBtn.transform.Find ("Texture").GetComponent<UITexture> ();
        // Depth 99 draws the preview above the button's other widgets.
        tex.depth = 99;
        tex.mainTexture = data.texture;
        m_Pic = data;
    }

    void OnUploadPicCallback(string strFileName, JsonData rtn)
    {
        // The result code is converted to a string before comparing. A non-zero code stops the
        // flow here, so the auth-info post is never sent.
        if ( !rtn["resultCode"].ToString ().Equals ("0") )
        {
            AlertDialog.Alert ("图片上传失败:" + strFileName);
            return;
        }
        StringPairList list = new StringPairList ();
        list.Add ("userId", UserInfo.Instance.GetInt ("userId").ToString ());
        // This post carries only the user id and type; the photo reaches the server only through
        // the upload.
        list.Add ("type", "4");
        HttpHelper.Post ("creditModel/userAuthinfo.do", list, OnUserAuthInfoCallback);
    }

    void OnUserAuthInfoCallback(StringPairList body, LitJson.JsonData rtn)
    {
        if ( rtn["resultCode"].Equals ("0") )
        {
            Util.ReloadScore (OnReloadScoreCallback);
        }
        else
        {
            AlertDialog.Alert (rtn["resultMessage"].ToString ());
        }
    }

    void OnReloadScoreCallback()
    {
        AlertDialog.Alert (OnAlertCallback, "数据提交中");
    }
    void OnAlertCallback()
    {
        OnBackBtnClick (BackBtn.gameObject);
    }
}
