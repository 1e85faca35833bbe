/*
 * Pay-method chooser whose back button hides the pay-select panel that it references.
 */
using UnityEngine;

public class PaySelectUI : MonoBehaviour {
	
	public UIButton BackBtn;

    public UIPanel SelelcpayPanel;

	void Start () {
        UIEventListener.Get(BackBtn.gameObject).AddOnClick(OnBackBtnClick);
	}
	
	// Update is called once per frame

	void Update () {
	
	}

    private void OnBackBtnClick(GameObject go)
    {
       
        SelelcpayPanel.gameObject.SetActive(false);
    }
       
}
