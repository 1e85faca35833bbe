/*
 * Takes one photo with the camera and uploads it under a name built from the stored login name,
 * with the fixed argument "71". It then posts an authentication record of type 5 for the user.
 * Submit requires m_Pic to be non-null. A successful post reloads the score and shows an alert
 * whose callback leaves the screen through the back-button handler. A non-zero resultCode at
 * either step stops with an alert.
 */
using System;
using System.Text;
using UnityEngine;
using LitJson;

public class MarryUI : ThirdUI
{
    public UIButton SubmitBtn;
    public UIButton CameraBtn;

    private WWW m_Pic;

    protected override void OnStart()
    {
        base.OnStart();
        UIEventListener.Get(SubmitBtn.gameObject).AddOnClick(OnSubmitBtnClick);
        UIEventListener.Get(CameraBtn.gameObject).AddOnClick(OnCameraBtnClick);
    }

    void OnSubmitBtnClick(GameObject go)
    {
        if (m_Pic == null)
        {
            AlertDialog.Alert("结婚证照片不能为空!");
            return;
        }
        HttpHelper.UploadPic(m_Pic, string.Format("Marry_{0}.jpg", UserInfo.Instance.GetString("loginName")), "71", OnUploadPicCallback);
    }

    private void OnCameraBtnClick(GameObject go)
    {
        ThirdPart.TakePhotoCamera(OnCameraTakePhoto);
    }

    private void OnCameraTakePhoto(WWW data)
    {
        // Previews the shot on the button's Texture child at depth 99 and keeps it for upload; a
        // retake replaces it.
        UITexture tex = CameraBtn.transform.Find("Texture").GetComponent<UITexture>();
        tex.depth = 99;
        tex.mainTexture = data.texture;

        m_Pic = data;
    }

    private void OnUploadPicCallback(string strFileName, JsonData rtn)
    {
        if (!rtn["resultCode"].ToString().Equals("0"))
        {
            AlertDialog.Alert("图片上传失败:" + strFileName);
            return;
        }
        StringPairList body = new StringPairList();
        body.Add("userId", UserInfo.Instance.GetInt("userId").ToString());
        body.Add("type", "5");

        HttpHelper.Post("creditModel/userAuthinfo.do", body, OnUserAuthInfoCallback);
    }

    private void OnUserAuthInfoCallback(StringPairList body, JsonData rtn)
    {
        if (rtn["resultCode"].Equals("0"))
        {
            Util.ReloadScore(OnReloadScoreCallback);
        }
        else
        {
            AlertDialog.Alert(rtn["resultMessage"].ToString());
        }
    }

    private void OnReloadScoreCallback()
    {
        AlertDialog.Alert(OnAlertCallback,"数据提交中");
    }

    private void OnAlertCallback()
    {
        OnBackBtnClick(BackBtn.gameObject);
    }
}
