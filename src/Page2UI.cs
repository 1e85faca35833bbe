using UnityEngine;

/// <summary>
/// 第二张界面
/// </summary>
public class Page2UI : FirstUI
{
    void Start()
    {
    }

    void Update()
    {
    }
}
