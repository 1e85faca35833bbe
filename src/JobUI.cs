/*
 * Uploads up to three document photos for the card type picked in PopList, then registers the
 * authentication and leaves the screen. Each camera button stores its shot in its own WWW field
 * and previews it on the button. Submit starts a callback chain: first photo, optional second,
 * optional third, the userAuthinfo post, a score reload, and an alert whose callback goes back.
 * Any step whose resultCode is not "0" stops the chain with an alert.
 */
using System;
using System.Text;
using UnityEngine;
using LitJson;

public class JobUI : ThirdUI
{
    public UIButton SubmitBtn;
    public UIPopupList PopList;
    public UIButton CameraBtn;
    public UIButton CameraBtn1;
    public UIButton CameraBtn2;

    /// <summary>
    /// Shots from CameraBtn, CameraBtn1 and CameraBtn2 in that order; each stays null until a photo
    /// is taken, which is what the submit checks test.
    /// </summary>
    private WWW m_Pic;
    private WWW m_pic1;
    private WWW m_pic2;

	protected override void OnStart ()
    {
        base.OnStart();
	    
        PopList.value = "请选择证件类型";
        UIEventListener.Get(SubmitBtn.gameObject).AddOnClick(OnSubmitBtnClick);
        UIEventListener.Get(CameraBtn.gameObject).AddOnClick(OnCameraBtnClick);
        UIEventListener.Get(CameraBtn1.gameObject).AddOnClick(OnCameraBtn1Click);
        UIEventListener.Get(CameraBtn2.gameObject).AddOnClick(OnCameraBtn2Click);

	}

    private void OnSubmitBtnClick(GameObject go)
    {
        // The popup index is offset by 81, so the first entry gives 81 and the third gives 83; the
        // value is computed before the negative-index check but used only after it.
        int cardtype = PopList.SelectedIndex + 81;

        if (PopList.SelectedIndex < 0)
        {
            AlertDialog.Alert("请选择证件类型");
        }
        else
        {
            // Card type 81 needs all three photos; any other type needs only the first, though a
            // second or third shot that was taken is still uploaded by the chain.
            if (cardtype == 81)
            {
                if (m_Pic == null)
                {
                    AlertDialog.Alert("三张学生证照片不能为空");
                    return;
                }
                else if (m_pic1 == null)
                {
                    AlertDialog.Alert("三张学生证照片不能为空");
                    return;
                }
                else if (m_pic2 == null)
                {
                    AlertDialog.Alert("三张学生证照片不能为空");
                    return;
                }
                else
                {
                    HttpHelper.UploadPic(m_Pic, string.Format("First_{0}.jpg", UserInfo.Instance.GetString("loginName")), cardtype.ToString(), OnUploadSecondPic);
                }
            }

            else
            {
                if (m_Pic == null)
                {
                    AlertDialog.Alert("第一张证件照片不能为空");
                    return;
                }
                else
                {
                    HttpHelper.UploadPic(m_Pic, string.Format("First_{0}.jpg", UserInfo.Instance.GetString("loginName")), cardtype.ToString(), OnUploadSecondPic);
                }
            }
        }
    }

    private void OnCameraBtnClick(GameObject go)
    {
        ThirdPart.TakePhotoCamera(OnCameraTakePhoto);
    }

    private void OnCameraTakePhoto(WWW data)
    {
        // Shows the shot on the button's child named Texture at depth 99 and keeps the WWW for
        // upload; a retake replaces both.
        UITexture tex = CameraBtn.transform.Find("Texture").GetComponent<UITexture>();
        tex.depth = 99;
        tex.mainTexture = data.texture;

        m_Pic = data;
    }

    private void OnCameraBtn1Click(GameObject go)
    {
        ThirdPart.TakePhotoCamera(OnCamera1TakePhoto);
    }

    private void OnCamera1TakePhoto(WWW data)
    {
        UITexture tex = CameraBtn1.transform.Find("Texture").GetComponent<UITexture>();
        tex.depth = 99;
        tex.mainTexture = data.texture;

        m_pic1 = data;
    }


    private void OnCameraBtn2Click(GameObject go)
    {
        ThirdPart.TakePhotoCamera(OnCamera2TakePhoto);
    }

    private void OnCamera2TakePhoto(WWW data)
    {
        UITexture tex = CameraBtn2.transform.Find("Texture").GetComponent<UITexture>();
        tex.depth = 99;
        tex.mainTexture = data.texture;

        m_pic2 = data;
    }

    /// <summary>
    /// After a successful first upload, sends the second photo if one was taken; otherwise it
    /// passes the same successful reply straight to OnUploadPicCallback, so that method's
    /// resultCode check passes.
    /// </summary>
    private void OnUploadSecondPic(string strFileName, JsonData rtn)
    {
        if (!rtn["resultCode"].ToString().Equals("0"))
        {
            AlertDialog.Alert("图片上传失败:" + strFileName);
            return;
        }
        int cardtype = PopList.SelectedIndex + 81;

        if (m_pic1 != null)
        {
            HttpHelper.UploadPic(m_pic1, string.Format("Second_{0}.jpg", UserInfo.Instance.GetString("loginName")), cardtype.ToString(), OnUploadThirdPic);
        }
        else
        {
            OnUploadPicCallback(strFileName, rtn);
        }
    }

    /// <summary>
    /// Same step one photo later: uploads the third photo, or goes directly to the final post.
    /// </summary>
    void OnUploadThirdPic(string strFileName, JsonData rtn)
    {
        if (!rtn["resultCode"].ToString().Equals("0"))
        {
            AlertDialog.Alert("图片上传失败:" + strFileName);
            return;
        }
        int cardtype = PopList.SelectedIndex + 81;
        if (m_pic2 != null)
        {
            HttpHelper.UploadPic(m_pic2, string.Format("Third_{0}.jpg", UserInfo.Instance.GetString("loginName")), cardtype.ToString(), OnUploadPicCallback);
        }
        else
        {
            OnUploadPicCallback(strFileName, rtn);
        }
    }

    private void OnUploadPicCallback(string strFileName, JsonData rtn)
    {
        if (rtn["resultCode"].ToString().Equals("0"))
        {
            int cardtype = PopList.SelectedIndex + 81;

            // Type 3 record for this user with the card type; OnUserAuthInfoCallback handles the
            // reply.
            StringPairList body = new StringPairList();
            body.Add("userId", UserInfo.Instance.GetInt("userId").ToString());
            body.Add("type","3");
            body.Add("cardType", cardtype.ToString());


            HttpHelper.Post("creditModel/userAuthinfo.do", body, OnUserAuthInfoCallback);
        }
        else
        {
            AlertDialog.Alert("图片上传失败:" + strFileName);
        }
    }

    /// <summary>
    /// Success reloads the score before the closing alert; failure shows the server's resultMessage
    /// and keeps the screen open.
    /// </summary>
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
        // OnAlertCallback is handed to the alert and leaves the screen through the back-button
        // handler.
        AlertDialog.Alert(OnAlertCallback,"数据提交中");
    }
    private void OnAlertCallback()
    {
        OnBackBtnClick(BackBtn.gameObject);   
    }
}
