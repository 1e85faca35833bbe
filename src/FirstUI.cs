/*
 * Top-level page screen. Entering it also shows its bottom panel and sets that panel's depth to
 * this object's own UIPanel depth.
 */
using UnityEngine;

/// <summary>
/// 一级界面的每一个子界面UI脚本，子界面的逻辑主要在这里实现
/// 与二级界面不同的是，一级界面切换一级界面只是切换不同的界面的显示，而
/// 二级界面是隐藏原来的界面显示新的界面
/// </summary>
public class FirstUI : BaseUI
{
    public UIPanel BottomPanel;

	public FirstUI()
	{

	}

    public override void OnEnterUI()
    {
        base.OnEnterUI();

        if (BottomPanel != null)
        {
            BottomPanel.gameObject.SetActive(true);
            // Requires a UIPanel on this same GameObject.
            BottomPanel.depth = GetComponent<UIPanel>().depth;
        }
    }
}
