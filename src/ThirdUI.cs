/*
 * Third-level screen base; it sets the input layer to "UI_Third", and FourthUI derives from it.
 */
using UnityEngine;

/// <summary>
/// 三级界面基础脚本
/// 订单系统全局的界面都在这里
/// </summary>
public class ThirdUI : SecondUI
{    
    public ThirdUI()
	{

	}

    public override string UILayer
    {
        get
        {
            return "UI_Third";
        }
    }
}
