/*
 * Button that requests an SMS verification code for the logged-in phone and then locks itself for
 * a countdown. A click validates the number, starts the countdown and posts the request. Update
 * ticks once a second, refreshing the label, and calls Reset when the count reaches zero. The
 * static NewSMSCode holds the value other screens compare typed codes against; it is randomized on
 * enable and replaced by the server reply.
 */
using UnityEngine;
using LitJson;

/// <summary>
/// 发送短信验证码按键
/// </summary>
public class SMSButton : MonoBehaviour
{
    /// <summary>
    /// 短信验证码重发
    /// </summary>
    public static string NewSMSCode = string.Empty;
    /// <summary>
    /// 发送短信验证码等待的秒数
    /// </summary>
    public int WaitSecs = 60;
    /// <summary>
    /// 剩余等待秒数
    /// </summary>
    public int LeftSecs = 0;

    /// <summary>
    /// Frame time accumulated toward the next one-second tick.
    /// </summary>
    private float m_fTime = 0F;
    private UIButton m_Btn;

	public SMSButton()
	{

	}

    void OnEnable()
    {
        // Each enable replaces any earlier code with a random unsigned 32-bit value in decimal, up
        // to 10 digits.
        byte[] bytes = new byte[4];
        new System.Security.Cryptography.RNGCryptoServiceProvider().GetBytes(bytes);
        NewSMSCode = System.BitConverter.ToUInt32(bytes, 0).ToString();
    }

    void Start()
    {
        if (m_Btn == null)
        {
            m_Btn = GetComponent<UIButton>();
        }

        if (m_Btn != null)
        {
            UIEventListener.Get(m_Btn.gameObject).AddOnClick(OnBtnClick);
        }
        else
        {
            Debug.LogError(string.Format("{0} 找不到UIButton组件", gameObject.name));
        }
    }

    public void OnBtnClick(GameObject go)
    {
        string phone = UserInfo.Instance.GetString("loginName");
        // Only the length is checked: exactly 11 characters passes.
        if (phone.Length != 11)
        {
            AlertDialog.Alert("请输入正确的手机号码");
            return;
        }
        if (m_Btn == null)
        {
            m_Btn = GetComponent<UIButton>();
        }

        // Clicks during a running countdown are ignored. The go argument is never used, so callers
        // may pass null.
        if (LeftSecs > 0)
            return;

        LeftSecs = WaitSecs;
        // Requires a BoxCollider on the button; disabling it blocks further clicks.
        m_Btn.GetComponent<BoxCollider>().enabled = false;
        m_Btn.SetState(UIButtonColor.State.Disabled, true);

        StringPairList stringPairs = new StringPairList();
        stringPairs.Add("userPhone", phone);
        HttpHelper.Post("customer/handleVerifCode.do", stringPairs,
            OnSMSCallback);
    }

    void OnSMSCallback(StringPairList body, JsonData rtn)
    {
        if (rtn["resultCode"].ToString().Equals("0"))
        {
            // The reply's customerID becomes the code that typed input is compared against.
            NewSMSCode = rtn["customerID"].ToString();
            AlertDialog.Alert(null, 1F, "短信验证码已发送");
        }
        else
        {
            AlertDialog.Alert(rtn["resultMessage"].ToString());
        }
    }

    /// <summary>
    /// Restores the idle state: countdown cleared, collider and button enabled, and the label set
    /// back to "获取".
    /// </summary>
    public void Reset()
    {
        if (m_Btn == null)
        {
            m_Btn = GetComponent<UIButton>();
        }
        LeftSecs = 0;
        m_Btn.GetComponent<BoxCollider>().enabled = true;
        m_Btn.SetState(UIButtonColor.State.Normal, true);
        m_Btn.GetComponentInChildren<UILabel>().text = "获取";
    }

    void Update()
    {
        m_fTime += Time.deltaTime;
        if (m_fTime >= 1F)
        {
            m_fTime = 0F;

            UILabel label = m_Btn.GetComponentInChildren<UILabel>();
            if (LeftSecs > 0)
            {
                // The count is decremented before display. With WaitSecs 60, the first tick shows
                // 59, the 60th tick shows 0, and the 61st tick calls Reset.
                label.text = string.Format("重发（{0}）", --LeftSecs);
                m_Btn.GetComponent<BoxCollider>().enabled = false;
                m_Btn.SetState(UIButtonColor.State.Disabled, true);
            }
            else
            {                
                // Also runs every second while idle, repeatedly restoring the normal state.
                Reset();
            }
        }
    }
}
