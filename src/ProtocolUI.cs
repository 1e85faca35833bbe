/*
 * On each entry, places the scrolling DragPanel one depth above this screen's panel so its content
 * draws on top, and resets its position and clip offset to fixed values.
 */
using UnityEngine;

public class ProtocolUI : ThirdUI {
    public override void OnEnterUI ()
    {
        base.OnEnterUI ();
        Transform dragTf = transform.Find ("DragPanel");
        UIPanel dragCom = dragTf.GetComponent<UIPanel>();
        dragCom.depth = GetComponent<UIPanel> ().depth + 1;

        dragTf.localPosition = new Vector3 (0, -20, 0);
        dragCom.clipOffset = new Vector2 (0, -50);
    }
}
