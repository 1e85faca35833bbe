/*
 * On start, wires both buttons and posts the local version label's text to the server. The reply
 * sets ShowLabel to the server's version. One button hands a download address to
 * Application.OpenURL; the other hides the hint panel.
 */
using UnityEngine;

public class HintUI : MonoBehaviour {
    public UIButton EnSureBtn;
    public UIButton OnDoBtn;
    public UIPanel HintPanel;
    public UILabel Version;
    public UILabel ShowLabel;

    void Start()
    {
        UIEventListener.Get(EnSureBtn.gameObject).AddOnClick(EnSureBtnClick);
        UIEventListener.Get(OnDoBtn.gameObject).AddOnClick(OnDoBtnClick);
        StringPairList args = new StringPairList();
        args.Add("version", Version.text);
        HttpHelper.Post("version/getVersion.do", args, Hint);
    }

    void OnEnable()
    {

    }

    void Hint(StringPairList args, LitJson.JsonData rtn)
    {
        // When this Equals check against "0" fails, neither the label nor the panel changes.
        if (rtn["resultCode"].Equals("0"))
        {
            bool isActive = Version.text != rtn["version"].ToString();
            // Shows the server version on the hint and the panel only when it differs; the local
            // version label stays as it is.
            ShowLabel.text = rtn["version"].ToString();
            HintPanel.gameObject.SetActive(isActive);
        }
    }

    void EnSureBtnClick(GameObject go)
    {
        string url = "http://app.example/android.apk";
        Application.OpenURL(url);
    }

    void OnDoBtnClick(GameObject go)
    {
        HintPanel.gameObject.SetActive(false);
    }
}
