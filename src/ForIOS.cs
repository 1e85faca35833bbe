/*
 * Component whose Start and Update are empty; it has no behaviour.
 */
using UnityEngine;

public class ForIOS : MonoBehaviour
{
	public ForIOS()
	{
	}

    void Start()
    {

    }

    void Update()
    {

    }
}
