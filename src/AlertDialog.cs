/*
 * Shows one timed message popup or a blocking loading overlay through static calls on the single
 * live instance. Enabling the component starts the display and moves UI input to the alert layer,
 * and disabling it ends the display and restores the previous input mask. Timed alerts count down
 * in Update and then fire an optional callback, while the loading overlay stays up until
 * HideLoading.
 */
using UnityEngine;

public class AlertDialog : MonoBehaviour
{
    public UITexture Mask;
    public UIPanel MainPanel;
    public UILabel InfoLabel;

    private bool m_bIsLoading = false;
    private float m_fTime = 0;
    private float m_fTotalTime = 0;
    /// <summary>
    /// Set in Awake and cleared in OnDestroy; every static call returns early while it is null.
    /// </summary>
    private static AlertDialog m_Instance = null;
    private static int m_nAlertWidth = 535;
    private static int m_nAlertHeight = 215;
    private static int m_nLoadingWidth = 1300;
    private static int m_nLoadingHeight = 2200;
    private Util.VoidDelegate m_Callback;
    private LayerMask m_LastMask;

    void Awake()
    {
        m_Instance = this;
    }

    void OnDestroy()
    {
        m_Instance = null;
    }

    void OnEnable()
    {
        MainPanel.enabled = true;
        // Unity calls OnEnable only when the component goes from disabled to enabled, so
        // re-showing an alert that is already up keeps the mask saved the first time.
        m_LastMask = Util.UICamera.eventReceiverMask;
        Util.ToUILayer("UI_Alert");
    }

    void OnDisable()
    {
        MainPanel.enabled = false;

        Util.ToUILayer(m_LastMask);
    }
    void Update()
    {
        if(m_bIsLoading)
        {
            //不做处理
        }
        else
        {
            m_fTime += Time.deltaTime;
            if (m_fTime >= m_fTotalTime)
            {
                // Disabling runs OnDisable at once, so the layer mask is already restored when the
                // callback runs, and the callback may open a new alert. For example, with fTime 2
                // at 60 frames per second this branch is reached after about 120 frames.
                this.enabled = false;

                //回调提示结束
                if (m_Callback != null)
                {
                    m_Callback();
                }
            }
        }
    }

    public static void Alert(Util.VoidDelegate cb, float fTime, string strFormat, params object[] args)
    {
        if(m_Instance == null || fTime <= 0)
        {
            return;
        }

        m_Instance.m_Callback = cb;
        m_Instance.m_fTime = 0;
        m_Instance.m_fTotalTime = fTime;
        m_Instance.Mask.width = m_nAlertWidth;
        m_Instance.Mask.height = m_nAlertHeight;
        m_Instance.InfoLabel.text = string.Format(strFormat, args);
        m_Instance.enabled = true;
    }

    public static void Alert(string strFormat, params object[] args)
    {
        Alert(null, 2.0f, strFormat, args);
    }

    public static void Alert(Util.VoidDelegate cb, string strFormat, params object[] args)
    {
        Alert(cb, 2.0f, strFormat, args);
    }

    /// <summary>
    /// 特定需求，单纯输入一个字符串，因前端服务器返回的数据方式不固定，
    /// 且可能为空值，导致格式化字符串时报错，所以加上次方法，直接输入字
    /// 符串。
    /// </summary>
    /// <param name="str"></param>
    public static void Alert(string str)
    {
        if (m_Instance == null)
        {
            return;
        }

        m_Instance.m_Callback = null;
        m_Instance.m_fTime = 0;
        m_Instance.m_fTotalTime = 2.0f;
        m_Instance.Mask.width = m_nAlertWidth;
        m_Instance.Mask.height = m_nAlertHeight;
        m_Instance.InfoLabel.text = str;
        m_Instance.enabled = true;
    }

    public static void ShowLoading()
    {
        if (m_Instance == null)
        {
            Debuger.LogError("m_Instance == null || m_Instance.m_bIsLoading");
            return;
        }

        if (m_Instance.m_bIsLoading)
        {
            return;
        }

        m_Instance.enabled = true;
        m_Instance.m_bIsLoading = true;
        m_Instance.Mask.width = m_nLoadingWidth;
        m_Instance.Mask.height = m_nLoadingHeight;
        m_Instance.InfoLabel.text = "加载中...";
    }

    public static void HideLoading()
    {
        if (m_Instance == null)
        {
            Debuger.LogError("m_Instance == null || m_Instance.m_bIsLoading");
            return;
        }

        if (!m_Instance.m_bIsLoading)
        {
            return;
        }

        m_Instance.enabled = false;
        m_Instance.m_bIsLoading = false;
    }
}
