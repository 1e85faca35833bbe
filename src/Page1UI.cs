/*
 * Each time the panel is entered, reloads the score and then sets the cycle's maximum and the
 * label to creditSum and the cycle's value to useSum.
 */
using UnityEngine;


/// <summary>
/// 第一张面板
/// </summary>
public class Page1UI : FirstUI
{
    public UILabel LimitLabel;
    public UIButton UpMaxBtn;
    public CycleUI Cycle;

    public override void OnEnterUI()
    {
        base.OnEnterUI();

        Util.ReloadScore(ReloadData);
    }

    public void ReloadData()
    {
        Cycle.MaxValue= UserInfo.Instance.GetFloat("creditSum");
        Cycle.Value= UserInfo.Instance.GetFloat("useSum");
        LimitLabel.text = UserInfo.Instance.GetFloat("creditSum").ToString();
    }
}
