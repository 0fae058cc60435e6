/*
 * On Android, Awake asks the current activity to run JiFeiChangerAds, and Start picks one of two
 * fixed labels for quguanggaoText from SDKManager's AdsNum.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuyCloseGGButtonChange : MonoBehaviour
{
    private AndroidJavaObject jo;
    public Image tipsImg;
    public Text quguanggaoText;
    private void Awake()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            jo.Call("JiFeiChangerAds");
        }

    }
    void Start()
    {
        // An AdsNum of 2 or more selects the longer label; SDKManager._instance must be set before
        // this Start runs.
        if (SDKManager._instance.AdsNum >= 2)
        {
            quguanggaoText.text = "棕榈叶X80 废金属X80 绳子X80 木棍X80 木桩X80 去除广告";
        }
        else
        {
            quguanggaoText.text = "棕榈叶X80 废金属X80 绳子X80 木棍X80 木桩X80";
        }
             
    }

}
