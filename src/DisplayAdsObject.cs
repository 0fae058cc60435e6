/*
 * At start, shows or hides every object in Adsimgs according to the stored showAds flag, which
 * SDKManager.GetJudgmentNumberAds writes.
 */
using UnityEngine;
using UnityEngine.UI;
public class DisplayAdsObject : MonoBehaviour
{
    //判断是否需要显示sdk后台ptivtors广告构件
    //将需要显示或者隐藏的广告都拖拽到数组数据
    public GameObject[] Adsimgs; //隐藏图片数组
    void Start()
    {
        // Any nonzero value shows them. A 0 or a missing key hides them, so they stay hidden until
        // a strategy value has been stored.
        if (ProtectedPrefs.HasKey("showAds"))
        {
            if (ProtectedPrefs.GetInt("showAds") == 0)
            {
                ShowOrHideAdsImg(false);
            }
            else
            {
                ShowOrHideAdsImg(true);
            }
        }
        else
        {
            ShowOrHideAdsImg(false);
        }
    }

    private void ShowOrHideAdsImg(bool isShow)
    {
        if (isShow)
        {
            for (int i = 0; i < Adsimgs.Length; i++)
            {
                Adsimgs[i].SetActive(true);
            }
        }
        else
        {
            for (int i = 0; i < Adsimgs.Length; i++)
            {
                Adsimgs[i].SetActive(false);
            }
        }

    }

}
