/*
 * Fills one row of the credit verification list from its bound parameter set. It links the row's
 * drag component to the parent scroll view, maps the type code to a display name, and shows the
 * submit time and a verified mark.
 */
using UnityEngine;

/// <summary>
/// 信用认证-认证详情滑动列表条目脚本
/// </summary>
public class CreditDetail_DragItem : MonoBehaviour
{
    public UISprite InfoSp;
    public UILabel TypeLabel;
    public UILabel DateLabel;
    public UITexture IsVerfiyTex;

    /// <summary>
    /// Must be assigned before Start runs, because Start reads every field from it.
    /// </summary>
    public IParamSet BindParamSet;

    public CreditDetail_DragItem()
	{
       
	}

    void Start()
    {
        UIDragScrollView ds = transform.GetComponent<UIDragScrollView>();
        // The row must be a direct child of the object holding the UIScrollView, otherwise
        // dragging it will not scroll the list.
        UIScrollView sv = transform.parent.GetComponent<UIScrollView>();
        ds.scrollView = sv;

        // A type code missing from this switch leaves TypeLabel with whatever text it already had.
        switch (BindParamSet.GetString("type"))
        {
            case "8":
                TypeLabel.text = "新浪微博";
                break;
            case "10":
                TypeLabel.text = "微信";
                break;
            case "9":
                TypeLabel.text = "淘宝";
                break;
            case "1":
                TypeLabel.text = "身份证";
                break;
            case "7":
                TypeLabel.text = "学信网";
                break;
            case "6":
                TypeLabel.text = "信用卡邮箱";
                break;
            case "5":
                TypeLabel.text = "结婚证";
                break;
            case "3":
                TypeLabel.text = "职业资格证";
                break;
            case "4":
                TypeLabel.text = "驾驶证";
                break;
            case "2":
                TypeLabel.text = "职业认证";
                break;
        }

        DateLabel.text = BindParamSet.GetString("submitTime");
        // The verified texture shows only when verifyStatus equals STATUS_CHECKED; any other
        // status hides it.
        IsVerfiyTex.gameObject.SetActive(BindParamSet.GetInt("verifyStatus") == ConstData.AuthInfo.STATUS_CHECKED);        
    }
}
