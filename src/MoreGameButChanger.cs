/*
 * While SDKManager reports MoregameNum 1, each click toggles moreGam; with any other value a click
 * only hides it.
 */
using UnityEngine;

public class MoreGameButChanger : MonoBehaviour
{
    public GameObject moreGam;
    public void ShowButClick()
    {
        if (SDKManager._instance.MoregameNum == 1)
        {
            if (moreGam.activeInHierarchy)
            {
                moreGam.SetActive(false);
            }
            else
            {
                moreGam.SetActive(true);
            }
        }
        else
        {
            moreGam.SetActive(false);
        }
    }

}
