/*
 * Tabbed main screen in which each button in PageBtnArr selects the panel at the same index in
 * PageArr, matched by GameObject name on click. SelectPage shows the new panel and gives its
 * button the pressed sprite and label colour, then hides the previous panel and greys its button.
 * m_nLastIndex starts at -1, so the first selection has nothing to hide. A null panel or button at
 * the index shows MessageSp for one second instead.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class MainUI : MonoBehaviour
{
	public UIPanel[] PageArr;
	public UIButton[] PageBtnArr;
	public UISprite MessageSp;
    public static MainUI Instance = null;
    private int m_nLastIndex = -1;
    static Color btnTextColor
    {
        get
        {
            return new Color(0.7294118f, 0.7294118f, 0.7294118f);
        }
    }

	void Start ()
	{
        Instance = this;
		foreach(UIButton ub in PageBtnArr)
		{
			UIEventListener.Get(ub.gameObject).AddOnClick(OnPageBtnClick);
		}
        SelectPage(0);
    }

	void OnPageBtnClick (GameObject go)
	{
		for (int i = 0; i != PageBtnArr.Length; ++i)
		{
			// Buttons are matched by name, so when two buttons share a name, both select the first
			// one's page.
			if(go.name.Equals(PageBtnArr[i].name))
			{
				SelectPage(i);
				break;
			}
		}
    }

	public void SelectPage(int nIndex)
	{
        if (nIndex < 0 || nIndex >= PageArr.Length)
        {
            Debug.LogError("nIndex < 0 || nIndex >= PageArr.Length");
            return;
        }

        if (nIndex >= PageBtnArr.Length)
        {
            Debug.LogError("nIndex >= PageBtnArr.Length");
            return;
        }

        //点的同一个按钮
        if (nIndex == m_nLastIndex)
        {
            return;
        }

        UIPanel up = PageArr[nIndex];
        UIButton ub = PageBtnArr[nIndex];
        if (up == null || ub == null)
        {
            StartCoroutine(ShowMessage());
            return;
        }
        
        //显示当前选中界面，前景色
        up.gameObject.SetActive(true);
        ub.normalSprite = ub.pressedSprite;
        ub.GetComponentInChildren<UILabel>().color = ub.pressed;    //设置按钮上文字颜色

        if (m_nLastIndex != -1)
        {
            //隐藏上一个界面，后景色
            up = PageArr[m_nLastIndex];
            ub = PageBtnArr[m_nLastIndex];
            up.gameObject.SetActive(false);
            ub.normalSprite = ub.disabledSprite;
            ub.GetComponentInChildren<UILabel>().color = btnTextColor;  //设置字体的颜色
        }

        m_nLastIndex = nIndex;
	}

	IEnumerator ShowMessage()
	{
		MessageSp.gameObject.SetActive(true);
		yield return new WaitForSeconds(1.0f);
		MessageSp.gameObject.SetActive(false);
	}

}
