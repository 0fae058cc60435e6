/*
 * Keeps one persistent SDKManager that bridges the game and the Android activity. It fetches the
 * activity through UnityPlayer, asks it for an ad strategy value, and shows interstitials either
 * directly or after a per-key count of calls. Other scripts reach it through the static _instance.
 * The strategy value (AdsNum), the bought flag (IsBuy) and the stored showAds flag decide whether
 * ads run. Counters live in ProtectedPrefs under keys such as MainAds and are deleted on quit, so
 * counting restarts each session.
 */
using UnityEngine;

public class SDKManager : MonoBehaviour
{

    /// <summary>
    /// Set by the first Awake and read by the button and settings scripts.
    /// </summary>
    public static SDKManager _instance;
    /// <summary>
    /// Holds the last count NumTimer read or wrote for the key it handled.
    /// </summary>
    private int clickIndex;
    private int adsNum;
    /// <summary>
    /// "-1" means no value has been supplied; DaoJvBuFa skips its call while this value stands.
    /// </summary>
    private string buChangNum = "-1";
    /// <summary>
    /// True when the stored buyAds flag is 1. It blocks counted and type-0 interstitials, but not
    /// DirectCallAds(1).
    /// </summary>
    private bool isBuy;

    AndroidJavaObject jo;
    public GameObject morGam;
    /// <summary>
    /// 1 shows the more-games button; it is 0 whenever jo is null.
    /// </summary>
    private int moregameNum;
    public int ClickIndex { get => clickIndex; set => clickIndex = value; }
    public int AdsNum { get => adsNum; set => adsNum = value; }
    public string BuChangNum { get => buChangNum; set => buChangNum = value; }
    public bool IsBuy { get => isBuy; set => isBuy = value; }
    public int MoregameNum { get => moregameNum; }

    private void Awake()
    {
        // The first instance wins; a later copy (the menu loaded again) hands its more-games button to it
        // and is destroyed before it calls the Android side.
        if (_instance == null)
        {
            _instance = this;
        }
        else
        {
            _instance.morGam = morGam;
            _instance.MoreGameJudge();
            Destroy(gameObject);
            return;
        }
        // A missing buyAds key leaves IsBuy false.
        if (ProtectedPrefs.HasKey("buyAds"))
        {
            if (ProtectedPrefs.GetInt("buyAds") == 1)
            {
                IsBuy = true;
                print("购买了服务不能播放插屏");
            }
        }

        // Order matters: GetAdsNum assigns jo on Android before MoreGameJudge calls through it; off
        // Android jo stays null, and MoreGameJudge and the ad calls skip it.
        GetAdsNum();
        MoreGameJudge();
        DontDestroyOnLoad(gameObject);

    }
    /// <summary>
    /// On Android, stores the current activity in jo and calls its GetAdNum. A failure is logged
    /// and rethrown, which ends Awake before MoreGameJudge and DontDestroyOnLoad run. Off Android
    /// it applies strategy 1 directly.
    /// </summary>
    public void GetAdsNum()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            try
            {
                AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                jo.Call("GetAdNum");
            }
            catch (System.Exception e)
            {
                Debug.Log(e.Message);
                throw;
            }
        }
        else
        {
            GetJudgmentNumberAds("1");
        }
    }

    /// <summary>
    /// Stores str unchanged under payForAds.
    /// </summary>
    public void ReplacementOfProps(string str)
    {
        ProtectedPrefs.SetString("payForAds", str);
    }

    /// <summary>
    /// Takes the strategy value as text, and int.Parse throws on non-numeric input. It first counts
    /// or shows an ad for MainAds, then writes showAds: 0 for strategy 0 or 1, and 1 for any other
    /// value.
    /// </summary>
    public void GetJudgmentNumberAds(string num)
    {
        AdsNum = int.Parse(num);
        SetJudgmentNumberAds("MainAds");
        if (AdsNum == 1 || adsNum == 0)
        {
            ProtectedPrefs.SetInt("showAds", 0);
            print("得到安卓给的数值判断【隐藏】广告策略值为 " + num);
        }
        else
        {
            print("true得到安卓给的数值判断【显示】广告策略值为 " + num);
            ProtectedPrefs.SetInt("showAds", 1);
        }
    }
    public void MoreGameJudge()
    {

        // With jo null, the ?? yields 0, so off Android the button is always hidden. The print
        // queries the activity a second time.
        moregameNum = jo?.Call<int>("HasMoreGameNum") ?? 0;
        print("moregameNum " + moregameNum + "==HasMoreGameNum" + jo?.Call<int>("HasMoreGameNum"));
        if (MoregameNum == 1)
        {
            morGam.SetActive(true);
        }
        else
        {
            morGam.SetActive(false);
        }
    }
    public void MoreGameVieo()
    {
        jo?.Call("MoreGame");
    }
    /// <summary>
    /// num 0 shows a type-0 interstitial unless the service is bought, num 1 shows type 1 even when
    /// it is bought, and any other value only logs.
    /// </summary>
    public void DirectCallAds(int num)
    {
        print("插屏广告");
        if (!IsBuy && num == 0)
        {
            jo?.Call("ShowInsertGG", 0);
        }
        else if (num == 1)
        {
            jo?.Call("ShowInsertGG", 1);
        }
    }
    public void AndriodVibrator()
    {

        jo?.Call("DeviceShake");
    }

    /// <summary>
    /// If bought, nothing happens. Strategy 3 shows an ad on every call. Strategy 2 counts to 3 for
    /// the shop, build, pack and task keys, counts to 2 for SetAds, pauseAds and MainAds, and
    /// ignores other keys. Strategy 1 counts to 3 for any key except NONE. NONE shows an ad at once
    /// unless the strategy is 0, 2 or 3.
    /// </summary>
    public void SetJudgmentNumberAds(string keyName)
    {
        if (IsBuy)
        {
            return;
        }
        if (AdsNum == 3)
        {
            jo?.Call("ShowInsertGG", 0);
        }
        else if (AdsNum == 2)
        {
            switch (keyName)
            {
                case "shopAds":
                    NumTimer(keyName, 3);
                    break;
                case "builAds":
                    NumTimer(keyName, 3);
                    break;
                case "packAds":
                    NumTimer(keyName, 3);
                    break;
                case "taskAds":
                    NumTimer(keyName, 3);
                    break;
                case "SetAds":
                    NumTimer(keyName, 2);
                    break;
                case "pauseAds":
                    NumTimer(keyName, 2);
                    break;
                case "MainAds":
                    NumTimer(keyName, 2);
                    break;
            }
        }
        else if (adsNum == 1 && keyName != "NONE")
        {
            NumTimer(keyName, 3);
        }
        else if (AdsNum != 0 && keyName == "NONE")
        {
            jo?.Call("ShowInsertGG", 0);
        }
    }
    /// <summary>
    /// Counts calls per key and shows an ad when the stored count reaches num. With num 2: the
    /// first call, with no key, stores 2; the second reads 2, shows the ad and ends at 1; the third
    /// stores 2, so an ad appears every second call. With num 3 the stored value goes 2, then 3,
    /// and the third call shows the ad and resets, so one appears every third call.
    /// </summary>
    void NumTimer(string keyName, int num)
    {
        if (ProtectedPrefs.HasKey(keyName))
        {
            ClickIndex = ProtectedPrefs.GetInt(keyName);
            if (ClickIndex == num)
            {
                // Only the ad call is limited to Android; the count still advances and wraps on
                // other platforms.
                if (Application.platform == RuntimePlatform.Android)
                {
                    print("到次数播放广告");
                    jo.Call("ShowInsertGG", 0);
                }

                ProtectedPrefs.SetInt(keyName, 1);
            }
        }
        else
        {
            ClickIndex = 1;
            ProtectedPrefs.SetInt(keyName, 1);
        }
        print(ClickIndex + " 当前次数");
        // Increments after logging, and a result above num wraps back to 1.
        ProtectedPrefs.SetInt(keyName, ClickIndex += 1);
        if (ClickIndex > num)
        {
            print("数值溢出等于广告值");
            ProtectedPrefs.SetInt(keyName, 1);
            clickIndex = 1;
        }
    }
    /// <summary>
    /// Stores the value DaoJvBuFa reads.
    /// </summary>
    public void JiFeiBuChangNum(string num)
    {
        BuChangNum = num;
    }

    /// <summary>
    /// Maps indices 11, 12 and 13 to types 0, 1 and 2, each with a float and a label; other indices
    /// do nothing. It needs jo, which only GetAdsNum sets, and only on Android.
    /// </summary>
    public void JiFeiMoneyAds(int index)
    {

        switch (index)
        {
            case 11:
                jo.Call("GetJifeitTypeNum", 0, 10f, "资源大礼包");
                break;
            case 12:
                jo.Call("GetJifeitTypeNum", 1, 10f, "温暖的家");
                break;
            case 13:
                jo.Call("GetJifeitTypeNum", 2, 12f, "上岛礼包");
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Calls AddBuffState only when showAds is stored as nonzero.
    /// </summary>
    public void SetJudgmentAds()
    {
        if (ProtectedPrefs.GetInt("showAds") != 0)
        {

            jo?.Call("AddBuffState");
        }
    }

    /// <summary>
    /// Off Android this method only logs.
    /// </summary>
    public void OnExitGameChanger()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            jo.Call("JavaExitGame");
        }
        print("退游戏");
    }
    /// <summary>
    /// Deletes the seven counter keys named in SetJudgmentNumberAds, so counts start fresh on the
    /// next launch.
    /// </summary>
    private void OnApplicationQuit()
    {
        print("OnApplicationQuit");
        ProtectedPrefs.DeleteKey("MainAds");
        ProtectedPrefs.DeleteKey("SetAds");
        ProtectedPrefs.DeleteKey("shopAds");
        ProtectedPrefs.DeleteKey("builAds");
        ProtectedPrefs.DeleteKey("packAds");
        ProtectedPrefs.DeleteKey("taskAds");
        ProtectedPrefs.DeleteKey("pauseAds");
    }
}
