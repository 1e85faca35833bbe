using UnityEngine;

/// <summary>
/// 只在订单系统使用
/// 二级界面上的界面，
/// 进入到界面就不会在退出
/// </summary>
public class FourthUI : ThirdUI
{
    public FourthUI()
	{
	}


    /// <summary>
    /// Order popups get their own layer, so Escape and input reach only this level while it is
    /// active.
    /// </summary>
    public override string UILayer
    {
        get
        {
            return "UI_Fourth";
        }
    }
}
