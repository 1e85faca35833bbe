/*
 * Collects three ID card photos and submits them with the name and ID number that UserInfo already
 * holds. Submitting first checks every input. It then uploads the front, back and hand-held photos
 * one after another, with each upload's callback starting the next. After the third upload
 * succeeds, it posts the auth-info record with type code 1. A failed upload stops the chain with
 * an alert naming the file, and later steps never run.
 */
using UnityEngine;
using LitJson;

public class IdUI : ThirdUI {

    public UIButton SubmitBtn;

    public UIButton CameraBtn1;
    public UIButton CameraBtn2;
    public UIButton CameraBtn3;

    public UILabel NameLabel;
    public UILabel IdLabel;

    /// <summary>
    /// Each photo is set by its camera callback and stays null until taken; a new photo replaces
    /// the previous one.
    /// </summary>
    private WWW m_FrontPic;
    private WWW m_BackPic;
    private WWW m_HandlePic;
    protected override void OnStart ()
    {
        base.OnStart ();
        UIEventListener.Get (SubmitBtn.gameObject).AddOnClick (OnSubmitBtnClick);

        UIEventListener.Get (CameraBtn1.gameObject).AddOnClick (OnCameraBtn1Click);
        UIEventListener.Get (CameraBtn2.gameObject).AddOnClick (OnCameraBtn2Click);
        UIEventListener.Get (CameraBtn3.gameObject).AddOnClick (OnCameraBtn3Click);
    }

    /// <summary>
    /// The labels are filled from UserInfo on every entry, so the checks below test stored values
    /// rather than typed ones.
    /// </summary>
    public override void OnEnterUI ()
    {
        base.OnEnterUI ();
        NameLabel.text = UserInfo.Instance.GetString ("realName");
        IdLabel.text = UserInfo.Instance.GetString ("cardId");
    }

    void OnSubmitBtnClick(GameObject go)
    {
        if ( m_FrontPic == null )
        {
            AlertDialog.Alert ("身份证正面照不能为空");
            return;
        }
        if ( m_BackPic == null )
        {
            AlertDialog.Alert ("身份证背面照不能为空");
            return;
        }
        if ( m_HandlePic == null )
        {
            AlertDialog.Alert ("手持身份证照不能为空");
            return;
        }

        // Photo checks come first, then name and ID, stopping at the first failure.
        if ( NameLabel.text.Length <= 0 )
        {
            AlertDialog.Alert ("姓名不能为空");
            return;
        }
        // Only the length is checked: 15 or 18 characters pass, and any other length, including
        // empty, fails.
        if ( IdLabel.text.Length != 15 && IdLabel.text.Length != 18 )
        {
            AlertDialog.Alert ("身份证号码位数有误");
            return;
        }

        // File names embed the login name, so a repeat submission by the same user reuses the same
        // names.
        HttpHelper.UploadPic (m_FrontPic,
                              string.Format ("IdFront_{0}.jpg", UserInfo.Instance.GetString ("loginName")), "41", OnUploadFrontPicCallback);
    }

    void OnCameraBtn1Click(GameObject go)
    {
        ThirdPart.TakePhotoCamera (OnCamera1TakePhoto);
    }

    void OnCamera1TakePhoto(WWW data)
    {
        UITexture tex = CameraBtn1.transform.Find ("Texture").GetComponent<UITexture> ();
        // Draws the preview above the button's other widgets.
        tex.depth = 99;
        tex.mainTexture = data.texture;

        // Keeps the WWW so its data can be uploaded later at submit time.
        m_FrontPic = data;
    }

    void OnCameraBtn2Click(GameObject go)
    {
        ThirdPart.TakePhotoCamera (OnCamera2TakePhoto);
    }

    void OnCamera2TakePhoto(WWW data)
    {
        UITexture tex = CameraBtn2.transform.Find ("Texture").GetComponent<UITexture> ();
        tex.depth = 99;
        tex.mainTexture = data.texture;
        m_BackPic = data;
    }

    void OnCameraBtn3Click(GameObject go)
    {
        ThirdPart.TakePhotoCamera (OnCamera3TakePhoto);
    }

    void OnCamera3TakePhoto(WWW data)
    {
        UITexture tex = CameraBtn3.transform.Find ("Texture").GetComponent<UITexture> ();
        tex.depth = 99;
        tex.mainTexture = data.texture;
        m_HandlePic = data;
    }

    void OnUploadFrontPicCallback(string strFileName, JsonData rtn)
    {
        // A non-zero code aborts the chain before the back photo is uploaded.
        if ( !rtn["resultCode"].ToString ().Equals ("0") )
        {
            AlertDialog.Alert ("图片上传失败:" + strFileName);
            return;
        }
        // The next upload starts only from this callback, so the three uploads run in order, never
        // at the same time.
        HttpHelper.UploadPic (m_BackPic,
                              string.Format ("IdBack_{0}.jpg", UserInfo.Instance.GetString ("loginName")), "42", OnUploadBackPicCallback);
    }

    void OnUploadBackPicCallback(string strFileName, JsonData rtn)
    {
        if ( !rtn["resultCode"].ToString ().Equals ("0") )
        {
            AlertDialog.Alert ("图片上传失败:" + strFileName);
            return;
        }
        HttpHelper.UploadPic (m_HandlePic,
                              string.Format ("IdHandle_{0}.jpg", UserInfo.Instance.GetString ("loginName")), "43", OnUploadHandlePicCallback);
    }

    void OnUploadHandlePicCallback(string strFileName, JsonData rtn)
    {
        if ( !rtn["resultCode"].ToString ().Equals ("0") )
        {
            AlertDialog.Alert ("图片上传失败:" + strFileName);
            return;
        }
        StringPairList list = new StringPairList ();
        list.Add ("userId", UserInfo.Instance.GetInt("userId").ToString());
        list.Add ("type", "1");
        // The ID number comes from the label, which holds UserInfo's cardId.
        list.Add ("IDNumber", IdLabel.text);
        HttpHelper.Post ("creditModel/userAuthinfo.do", list, OnUserAuthInfoCallback);
    }

    void OnUserAuthInfoCallback(StringPairList body, LitJson.JsonData rtn)
    {
        // A result of "0" starts the reload, confirm and go-back chain.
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
