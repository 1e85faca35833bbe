/*
 * Keeps the most recently awakened bottom button panel in a static field for global access.
 */
using UnityEngine;

/// <summary>
/// 一级界面的每一个子界面底部按键面板
/// </summary>
public class BottomUI : MonoBehaviour
{
    public static BottomUI Instance = null;

	public BottomUI()
	{
	}

    void Awake()
    {
        Instance = this;
    }
}
