// Host part for the NGUI stand-in: taps (what UICamera's touch handling did).
namespace UnityEngine
{
    public static partial class Host
    {
        // Runs go's click handlers if go is active in the hierarchy and has no disabled BoxCollider; returns whether it ran them.
        public static bool Tap(GameObject go)
        {
            BoxCollider box = go.GetComponent<BoxCollider>();
            UIEventListener l = go.GetComponent<UIEventListener>();
            if (!go.activeInHierarchy || (box != null && !box.enabled) || l == null || l.onClick == null)
            {
                return false;
            }
            l.onClick(go);
            return true;
        }
    }
}
