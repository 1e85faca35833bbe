/*
 * Drives a gauge display. A wave sprite is animated by cycling numbered frames, and whenever Value
 * changes, iTween animates the wave's height and the remaining-amount labels. OnEnable loads the
 * limit and used amount from UserInfo into MaxValue and Value. Update detects a change by
 * comparing Value with the last value it applied.
 */
using UnityEngine;
using System.Collections;

public class CycleUI : MonoBehaviour {

    public UITexture BGTex;
    public UITexture MaskTex;
    public UISprite WaveSp;

    public UILabel LeftLabel;
    public UILabel LeftPercentLabel;

    public string WaveName = "首页-水面";
    public int WaveTotalFrame = 4;
    public float WaveInterval = 0.25f;

    public float MaxValue = 5000;
    public float Value;
    public float iTweenTime = 1;

    /// <summary>
    /// Time accumulated since the last wave frame switch.
    /// </summary>
    private float m_fTotalTime;

    private int m_nFrame = 1;
    /// <summary>
    /// Starts at 0, so the first Update after enabling tweens the labels up from zero to the loaded
    /// value.
    /// </summary>
    private float m_fLastValue;

    void OnEnable()
    {
        MaxValue = UserInfo.Instance.GetFloat ("creditSum");
        Value = UserInfo.Instance.GetFloat ("useSum");
    }

    void Update()
    {
        m_fTotalTime += Time.deltaTime;
        if ( m_fTotalTime >= WaveInterval )
        {
            m_fTotalTime = 0;
            // Frames run from 1 to WaveTotalFrame and then wrap. With the defaults of 4 frames and
            // 0.25 s, one full cycle takes a second and sprite names end in 1 through 4.
            if ( ++m_nFrame > WaveTotalFrame )
            {
                m_nFrame = 1;
            }
            WaveSp.spriteName = string.Format ("{0}{1}", WaveName, m_nFrame);
        }

        if ( m_fLastValue != Value )
        {
            int height = BGTex.height;
            float v = Value / MaxValue;
            // Maps the fraction onto the background's height, centred at zero. For example, height
            // 400 with Value/MaxValue 0.25 gives 100 - 200 = -100; empty sits at the bottom edge
            // and full at the top edge.
            float target = height * v - (height / 2);
            Vector3 source = WaveSp.transform.localPosition;
            Hashtable ht = new Hashtable ();
            ht.Add ("from", source.y);
            ht.Add ("to", target);
            ht.Add ("Time", iTweenTime);
            ht.Add ("onupdate", "OnPositionChanged");
            iTween.ValueTo (gameObject, ht);
            // The same table is cleared and reused for the label tween.
            ht.Clear ();

            ht.Add ("from", m_fLastValue);
            ht.Add ("to", Value);
            ht.Add ("Time", iTweenTime);
            ht.Add ("onupdate", "OnValueChanged");
            ht.Add ("oncomplete", "OnValueChangedComplete");
            ht.Add ("oncompletetarget", gameObject);
            iTween.ValueTo (gameObject, ht);

            // Recorded right away, so each change starts the tweens only once.
            m_fLastValue = Value;
        }
    }

    void OnPositionChanged(float fVal)
    {
        Vector3 source = WaveSp.transform.localPosition;
        WaveSp.transform.localPosition = new Vector3 (source.x, fVal, source.z);
    }

    void OnValueChanged(float fVal)
    {
        int nVal = (int)fVal;
        LeftLabel.text = nVal.ToString ("N0");
        // nVal is an int but MaxValue is a float, so this is float division.
        float percent = (nVal / MaxValue) * 100;
        // Rounds half up: 37.4 shows as 37%, 37.5 as 38%.
        if ( percent - (int)percent < 0.5 )
        {
            nVal = (int)percent;
        }
        else
        {
            nVal = (int)percent + 1;
        }
        LeftPercentLabel.text = string.Format ("{0}%", nVal);
    }

    void OnValueChangedComplete()
    {
        // The final value is written without the N0 grouping used during the tween.
        LeftLabel.text = Value.ToString ();
    }
}
