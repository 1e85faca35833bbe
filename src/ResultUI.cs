/*
 * Result screen whose Count setter writes a message, with NGUI colour tags around the number,
 * telling how many more users must register before applying. The return button acts like back.
 */
using UnityEngine;

public class ResultUI : ThirdUI {
    public UIButton ReturnBtn;


    public UILabel InfoLabel;

    public int Count
    {
        set
        {
            InfoLabel.text = string.Format
                ("[bababa]您还需推荐[ff0000]{0}[bababa]名用户成功注册后，方可申请！",value);
        }
    }

    protected override void OnStart()
    {
        base.OnStart();
        UIEventListener.Get(ReturnBtn.gameObject).AddOnClick(OnReturnBtnClick);
    }

    protected void OnReturnBtnClick(GameObject go)
    {
        // Goes back through the base back handling, as the back button does.
        base.OnBackBtnClick(BackBtn.gameObject);
    }
}
