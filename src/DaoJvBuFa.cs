/*
 * On Android, at start, passes SDKManager's BuChangNum to the AdsButtonCtrl on this same object,
 * unless it still holds "-1".
 */
using UnityEngine;
using UnityEngine.UI;
public class DaoJvBuFa : MonoBehaviour
{
    void Start()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            if(SDKManager._instance.BuChangNum != "-1")
            {
                this.GetComponent<AdsButtonCtrl>().OnJIFeiReissueAds(SDKManager._instance.BuChangNum);
            }
        }


    }

}
