/*
 * Password-recovery screen that publishes itself as a static instance on awake. Returning to login
 * resets the three step panels to the first one, then runs the back-button handler.
 */
using UnityEngine;

public class FindPasswordUI : SecondUI
{
    public static FindPasswordUI Instance = null;
    protected override void OnAwake()
    {
        base.OnAwake();
        Instance = this;
    }

    public Step1UI Step1;
    public Step2UI Step2;
    public Step3UI Step3;

    public void ReturnToLogin()
    {
        Step1.gameObject.SetActive(true);
        Step2.gameObject.SetActive(false);
        Step3.gameObject.SetActive(false);

        OnBackBtnClick(BackBtn.gameObject);

    }

}
