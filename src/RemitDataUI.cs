/*
 * Remittance details screen. Its remit button shows the remit panel one depth above the pay-select
 * panel.
 */
using UnityEngine;

public class RemitDataUI : ThirdUI {

    public UIButton RemitBtn;
    public UIButton CloseButton;
    public UILabel OrderLabel;
    public UILabel RemitOrderLabel;
    public UIPanel RemitPanel;
    public UIPanel SelectpayPanel;

    // Use this for initialization
    protected override void OnStart()
    {
        base.OnStart();
        UIEventListener.Get(RemitBtn.gameObject).AddOnClick(OnRemitBtnClick);
    }
        


	// Update is called once per frame

    void Update()
    {
        // Copies the order text every frame, so the remit panel always shows the current order
        // number.
        RemitOrderLabel.text = OrderLabel.text;
    }
        
    private void OnRemitBtnClick(GameObject go)
    {
        RemitPanel.gameObject.SetActive(true);
        RemitPanel.depth = SelectpayPanel.depth + 1;
    }

}
