/*
 * First step of an order instalment. Entering reads the selected bill stage from OrderDetailUI's
 * JSON and shows the amount, instalment count, per-instalment amount and first payment. Confirm
 * hides this step and shows Stage2 above it.
 */
using UnityEngine;
using LitJson;

/// <summary>
/// 订单分期界面第一阶段
/// </summary>
public class Stage1UI : FourthPopUI
{
    public Stage2UI Stage2;

    public UILabel StageAmountLabel;
    public UILabel StageCountLabel;
    public UILabel StagePerLabel;
    public UILabel StageFirstPay;

    public override void OnEnterUI()
    {
        base.OnEnterUI();

        // Uses OrderDetailUI.SelectedIndex into billStageList, so the selection must be made
        // before this screen opens.
        JsonData stageObj = OrderDetailUI.BindJsonData["orderInfo"]["billStageList"][OrderDetailUI.SelectedIndex];
        int count = int.Parse(stageObj["billNo"].ToString());
        float amount = float.Parse(stageObj["baseAmount"].ToString());
        // Float division. For example, baseAmount 1000 over billNo 3 gives 333.333…, shown as
        // "333.33". A count of 0 gives Infinity rather than an exception.
        float per = amount / count;

        StageAmountLabel.text = "￥" + amount.ToString();
        StageCountLabel.text = OrderDetailUI.SelectedStage.text;
        StagePerLabel.text = "￥" + per.ToString("F2");
        StageFirstPay.text = stageObj["chargeAmount"].ToString();
    }

    protected override void OnConfirmBtnClick(UIButton confirmBtn)
    {
        base.OnConfirmBtnClick(confirmBtn);

        gameObject.SetActive(false);
        Stage2.gameObject.SetActive(true);

        if (PanelArr != null && Stage2.PanelArr != null)
        {
            foreach (UIPanel panel in Stage2.PanelArr)
            {
                // Every Stage2 panel is set one above this screen's first panel.
                panel.depth = PanelArr[0].depth + 1;
            }
        }
    }
}
