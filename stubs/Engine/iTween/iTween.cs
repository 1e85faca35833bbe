// Stand-in for iTween (ValueTo only); not iTween: a linear tween over game time that sends onupdate each
// frame with the float value, then `to` and oncomplete.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    private Hashtable m_Args;
    private float m_From;
    private float m_To;
    private float m_Time;
    private float m_Elapsed;

    // Keys (any case): from, to, time (default 1), onupdate, onupdatetarget, oncomplete, oncompletetarget.
    public static void ValueTo(GameObject target, Hashtable args)
    {
        iTween t = target.AddComponent<iTween>();
        t.m_Args = new Hashtable(StringComparer.OrdinalIgnoreCase);
        foreach (DictionaryEntry e in args)
        {
            t.m_Args[e.Key] = e.Value;
        }
        t.m_From = Convert.ToSingle(t.m_Args["from"]);
        t.m_To = Convert.ToSingle(t.m_Args["to"]);
        t.m_Time = t.m_Args.ContainsKey("time") ? Convert.ToSingle(t.m_Args["time"]) : 1f;
    }

    void Update()
    {
        m_Elapsed += Time.deltaTime;
        if (m_Elapsed < m_Time)
        {
            Send("onupdate", m_From + (m_To - m_From) * m_Elapsed / m_Time);
            return;
        }
        Send("onupdate", m_To);
        Send("oncomplete", null);
        Destroy(this);
    }

    private void Send(string key, object value)
    {
        string method = m_Args[key] as string;
        GameObject target = m_Args[key + "target"] as GameObject ?? gameObject;
        if (method == null)
        {
            return;
        }
        target.SendMessage(method, value);
    }
}
