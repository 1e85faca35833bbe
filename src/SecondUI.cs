/*
 * Second-level screen base; the only change is the input layer "UI_Second".
 */
using UnityEngine;

/// <summary>
/// 二级界面基础脚本
/// </summary>
public class SecondUI : BaseUI
{
	public SecondUI()
	{
	}

    public override string UILayer
    {
        get
        {
            return "UI_Second";
        }
    }
}
