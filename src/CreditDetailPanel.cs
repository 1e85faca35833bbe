/*
 * Rebuilds the scrolling list of credit items each time the panel is entered. Checked auth records
 * from UserInfo are placed first, and each removes its type from the set 1 to 10. A placeholder
 * marked not checked is then added for every type left over, so each type from 1 to 10 appears at
 * least once. Leaving the panel deactivates its GameObject.
 */
using UnityEngine;
using System.Collections.Generic;

public class CreditDetailPanel : ThirdUI {

    public UILabel LimitLabel;

    public UIButton UpMaxBtn;

    public override void OnEnterUI ()
    {
        base.OnEnterUI ();

        LimitLabel.text = UserInfo.Instance.GetFloat ("creditSum").ToString ();

        GameObject go = transform.Find ("DragPanel").gameObject;
        UIPanel panel = go.GetComponent<UIPanel> ();

        Transform tf = go.transform;

        // Destroy is deferred to the end of the frame, so childCount stays fixed during this loop
        // and every old row is removed. The old rows still exist while the new ones below are
        // added.
        for ( int i = 0; i != tf.childCount; ++i )
        {
            Destroy (tf.GetChild (i).gameObject);
        }

        // Any type still in this list after the first pass gets a placeholder row.
        List<int> typeList = new List<int> ();
        typeList.Add (1);
        typeList.Add (2);
        typeList.Add (3);
        typeList.Add (4);
        typeList.Add (5);
        typeList.Add (6);
        typeList.Add (7);
        typeList.Add (8);
        typeList.Add (9);
        typeList.Add (10);

        int nItem = 0;
        List<IParamSet> list = UserInfo.Instance.GetAuthInfoList ();

        for ( int i = 0; i != list.Count; ++i )
        {
            IParamSet info = list[i];

            if ( info.GetInt ("verifyStatus") == ConstData.AuthInfo.STATUS_CHECKED )
            {
                CreditDetail_DragItem c = NGUITools.AddChild (go, AtlasRef.Instance.CreditDetail_DragItem_Prefab).GetComponent<CreditDetail_DragItem> ();
                c.BindParamSet = info;

                tf = c.transform;
                Vector3 v = tf.localPosition;
                // Rows step 145 units down from y = 343: the first sits at 343 and the third
                // (nItem 2) at 53. nItem keeps counting into the second loop, so placeholders
                // continue below the checked rows.
                tf.localPosition = new Vector3 (v.x, 343 + nItem++ * -145, v.z);

                // List.Remove drops only the first matching entry and does nothing for a type
                // outside 1 to 10 or one already removed.
                typeList.Remove (info.GetInt ("type"));
            }

        }

        for ( int i = 0; i != typeList.Count; ++i )
        {
            // Placeholders are built from scratch with only a type and a not-checked status.
            IParamSet set = new CParamSet ();
            set.RegisterInt ("type", typeList[i]);
            set.RegisterInt ("verifyStatus", ConstData.AuthInfo.STATUS_NOT_CHECKED);

            CreditDetail_DragItem c = NGUITools.AddChild (go, AtlasRef.Instance.CreditDetail_DragItem_Prefab).GetComponent<CreditDetail_DragItem> ();
            c.BindParamSet = set;
            tf = c.transform;
            Vector3 v = tf.localPosition;
            tf.localPosition = new Vector3 (v.x, 343 + nItem++ * -145, v.z);
        }
    }

    protected override void OnLeaveUI ()
    {
        base.OnLeaveUI ();
        // Deactivates the whole panel after the base leave logic has run.
        gameObject.SetActive (false);
    }
}
