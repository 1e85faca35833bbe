// Stand-in for NGUI's UIEventListener and NGUITools; not NGUI: clicks come from Host.Tap.
using UnityEngine;

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);

    public VoidDelegate onClick;

    public static UIEventListener Get(GameObject go)
    {
        UIEventListener l = go.GetComponent<UIEventListener>();
        return l != null ? l : go.AddComponent<UIEventListener>();
    }

    // Adds the handler once: the same handler (method and target) again changes nothing.
    public void AddOnClick(VoidDelegate handler)
    {
        if (onClick != null && System.Array.IndexOf(onClick.GetInvocationList(), handler) >= 0)
        {
            return;
        }
        onClick += handler;
    }
}

public static class NGUITools
{
    // An active copy of the prefab (a template kept inactive) under parent, at its origin, on parent's layer.
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = Object.Instantiate(prefab);
        go.transform.SetParent(parent.transform);
        go.transform.localPosition = new Vector3(0, 0, 0);
        go.layer = parent.layer;
        go.SetActive(true);
        return go;
    }
}
