using UnityEngine;

/// <summary>
/// Delivers a purchase the Android side reports as not yet delivered (SDKManager.JiFeiBuChangNum).
/// </summary>
public class AdsButtonCtrl : MonoBehaviour
{
    /// <summary>
    /// The counts of the five resources the resource pack's label names.
    /// </summary>
    static readonly string[] resourcePackKeys = { "PalmLeaf", "ScrapMetal", "Rope", "Stick", "Stake" };

    /// <summary>
    /// Pack "0" is the resource pack of SDKManager.JiFeiMoneyAds(11): 80 of each resource, and the ad
    /// removal its label offers at ad policy 2 or more. Other packs name no contents in the game and
    /// deliver nothing.
    /// </summary>
    public void OnJIFeiReissueAds(string num)
    {
        if (num == "0")
        {
            foreach (string key in resourcePackKeys)
            {
                ProtectedPrefs.SetInt(key, ProtectedPrefs.GetInt(key) + 80);
            }
            if (SDKManager._instance.AdsNum >= 2)
            {
                ProtectedPrefs.SetInt("buyAds", 1);
                SDKManager._instance.IsBuy = true;
            }
        }
        SDKManager._instance.BuChangNum = "-1";
    }
}
