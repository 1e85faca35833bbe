using UnityEngine;

public class AboutUI : SecondUI
{

}
