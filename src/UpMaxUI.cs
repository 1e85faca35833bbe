/*
 * Credit-limit screen that opens over the previous screen with the bottom bar hidden. It shows the
 * cached credit sum and reloads the upgrade options. Going back also selects page 0 on the main
 * UI.
 */
using UnityEngine;

public class UpMaxUI : SecondUI
{
    public UILabel LimitLabel;      //  累计额度

    public SelectUpMaxUI SelectUpMax; //  立刻提升

    public override void OnBeforeEnterUI(BaseUI lastUI)
    {
        transform.parent.gameObject.SetActive(true);
        BottomUI.Instance.gameObject.SetActive(false);

        UIPanel panel = transform.parent.GetComponent<UIPanel>();

        if (lastUI.PanelArr != null)
        {
            // The parent panel goes one above the previous screen's first panel, and this screen's
            // panels then stack above it; e.g. 10 gives parent 11 and panels 12 and 13.
            panel.depth = lastUI.PanelArr[0].depth + 1;
        }

        //层级更改
        int step = 1;
        if (PanelArr != null)
        {
            foreach (UIPanel ui in PanelArr)
            {
                ui.depth = panel.depth + step++;
            }
        }
    }

    public override void OnEnterUI()
    {
        base.OnEnterUI();
        LimitLabel.text = UserInfo.Instance.GetFloat("creditSum").ToString();
        SelectUpMax.ReloadData();
    }

    protected override void OnBackBtnClick(GameObject go)
    {
        base.OnBackBtnClick(go);
        MainUI.Instance.SelectPage(0);
    }
}
