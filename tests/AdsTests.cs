/*
 * Checks the ad, purchase and more-games rules of SDKManager against the policy numbers that
 * Game.Launch gives AndroidActivity. Each test starts a fresh launch, calls SDKManager methods
 * through the current instance, and then reads the log of calls in AndroidActivity.Calls, the
 * values saved in ProtectedPrefs and the objects found in the scene. The Rhythm helper turns a run
 * of ad requests into a string of shown and skipped interstitials.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AdsTests
{
    /// <summary>
    /// This is read on every use rather than cached, because each Game.Launch clears static fields
    /// and creates a new manager.
    /// </summary>
    static SDKManager Sdk => SDKManager._instance;

    /// <summary>One character a call: x where the call showed an interstitial.</summary>
    static string Rhythm(string key, int calls) => string.Concat(Enumerable.Range(0, calls).Select(_ =>
    {
        // The ShowInsertGG entries are counted before and after each call, so a call that logs one
        // gives 'x'. For example, "..x" means only the third of three calls showed an
        // interstitial.
        int before = AndroidActivity.Calls.Count(c => c.StartsWith("ShowInsertGG"));
        Sdk.SetJudgmentNumberAds(key);
        return AndroidActivity.Calls.Count(c => c.StartsWith("ShowInsertGG")) > before ? 'x' : '.';
    }));

    [Theory]
    [InlineData(0, 0)]
    [InlineData(1, 0)]
    [InlineData(2, 1)]
    public void ThePolicyTheAndroidSideAnswersSetsTheAdObjects(int policy, int showAds)
    {
        // Policies 0 and 1 save showAds as 0 and leave no AdsImage, while policy 2 saves 1 and
        // creates it.
        Game.Launch(ads: policy);
        Assert.Equal(policy, Sdk.AdsNum);
        Assert.Equal(showAds, ProtectedPrefs.GetInt("showAds"));
        Assert.Equal(showAds == 1, Game.Find("AdsImage") != null);
    }

    [Fact]
    public void OffAndroidPolicyOneIsAppliedAndNoMoreGamesAreShown()
    {
        // The platform is set in the saved callback, so it is already in place when the menu
        // loads. Loading scene 1 and then returning to the menu logs no Android call at all.
        Game.Launch(1, saved: () => Application.platform = RuntimePlatform.WindowsEditor);
        Assert.Equal(1, Sdk.AdsNum);
        Assert.Equal(0, ProtectedPrefs.GetInt("showAds"));
        Assert.Same(Sdk, Game.Get<SDKManager>("SDKManager"));
        Game.Load(0);
        Assert.Null(Game.Find("MoreGameButChanger"));
        Assert.Empty(AndroidActivity.Calls);
    }

    [Fact]
    public void ABoughtAdRemovalStopsEveryInterstitialButTheForcedOne()
    {
        // With buyAds saved as 1, keyed requests show nothing and DirectCallAds(0) is skipped, but
        // DirectCallAds(1) still shows.
        Game.Launch(ads: 3, saved: () => ProtectedPrefs.SetInt("buyAds", 1));
        Assert.True(Sdk.IsBuy);
        Assert.Equal("...", Rhythm("shopAds", 3));
        Sdk.DirectCallAds(0);
        Assert.DoesNotContain("ShowInsertGG(0)", AndroidActivity.Calls);
        Sdk.DirectCallAds(1);
        Assert.Equal("ShowInsertGG(1)", AndroidActivity.Calls.Last());
    }

    [Fact]
    public void InterstitialsFollowTheCountersOfEachPolicy()
    {
        Game.Launch(ads: 3);
        // Under policy 3, every shopAds request shows an interstitial.
        Assert.Equal("xxx", Rhythm("shopAds", 3));
        Sdk.DirectCallAds(0);
        Assert.Equal("ShowInsertGG(0)", AndroidActivity.Calls.Last());
        Game.Launch(ads: 2);
        // Under policy 2, shopAds shows on every third call and pauseAds on every second, while an
        // unknown key never shows and saves nothing.
        Assert.Equal("..x..x", Rhythm("shopAds", 6));
        Assert.Equal(".x.x", Rhythm("pauseAds", 4));
        Assert.Equal("....", Rhythm("otherAds", 4));
        Assert.False(ProtectedPrefs.HasKey("otherAds"));
        // The builAds count survives the packAds calls in between, so the fifth call overall is
        // builAds' third and shows.
        Assert.Equal(".." + ".." + "x", Rhythm("builAds", 2) + Rhythm("packAds", 2) + Rhythm("builAds", 1));
        Game.Launch(ads: 1);
        Assert.Equal("..x..x", Rhythm("SetAds", 6));
        Assert.Equal("..", Rhythm("taskAds", 2));
        // After quitting, no taskAds value is saved.
        Application.Quit();
        Assert.False(ProtectedPrefs.HasKey("taskAds"));
    }

    [Fact]
    public void TheBuffIsAskedForOnlyWhenAdsAreShown()
    {
        Game.Launch(ads: 1);
        Sdk.SetJudgmentAds();
        Assert.DoesNotContain("AddBuffState()", AndroidActivity.Calls);
        Game.Launch(ads: 2);
        Sdk.SetJudgmentAds();
        Assert.Equal("AddBuffState()", AndroidActivity.Calls.Last());
    }

    [Theory]
    [InlineData(1)]
    [InlineData(0)]
    public void TheMoreGamesButtonShowsAndTogglesOnlyWhenThereAreMoreGames(int moreGames)
    {
        // The button exists only when moreGames is 1, and only then does the first click show
        // moreGam. The second click always leaves it hidden, and MoreGame() is logged in both
        // cases.
        Game.Launch(moreGames: moreGames);
        Assert.Equal(moreGames == 1, Game.Find("MoreGameButChanger") != null);
        MoreGameButChanger button = Sdk.morGam.GetComponent<MoreGameButChanger>();
        button.ShowButClick();
        Assert.Equal(moreGames == 1, button.moreGam.activeSelf);
        button.ShowButClick();
        Assert.False(button.moreGam.activeSelf);
        Sdk.MoreGameVieo();
        Assert.Equal("MoreGame()", AndroidActivity.Calls.Last());
        Game.Load(1);
        Game.Load(0);
        Assert.Equal(moreGames == 1, Game.Find("MoreGameButChanger") != null);
    }

    [Theory]
    [InlineData(1, "棕榈叶X80 废金属X80 绳子X80 木棍X80 木桩X80")]
    [InlineData(2, "棕榈叶X80 废金属X80 绳子X80 木棍X80 木桩X80 去除广告")]
    public void TheShopOffersPacksThatTheAndroidSideLeavesUnpaid(int policy, string label)
    {
        Game.Launch(ads: policy);
        // The label gains the last item only under policy 2.
        Assert.Equal(label, Game.Get<Text>("BuyCloseGGButtonChange").text);
        foreach (int pack in new[] { 11, 12, 13, 14 })
            Sdk.JiFeiMoneyAds(pack);
        Assert.Equal(new[] { "GetJifeitTypeNum(0, 10, 资源大礼包)", "GetJifeitTypeNum(1, 10, 温暖的家)", "GetJifeitTypeNum(2, 12, 上岛礼包)" },
            AndroidActivity.Calls.Where(c => c.StartsWith("GetJifeitTypeNum")));
        Engine.Run(1);
        Assert.Equal("-1", Sdk.BuChangNum);
        Assert.Equal(0, ProtectedPrefs.GetInt("Rope"));
        Sdk.ReplacementOfProps("1");
        Assert.Equal("1", ProtectedPrefs.GetString("payForAds"));
    }

    [Fact]
    public void AnUndeliveredResourcePackIsDeliveredOnceWhenTheShopStarts()
    {
        Game.Launch(ads: 2);
        // Pack 0 is marked as undelivered and the menu is loaded twice. Each resource ends at 80,
        // not 160, so it is delivered once, and BuChangNum returns to "-1".
        Sdk.JiFeiBuChangNum("0");
        Game.Load(0);
        Game.Load(0);
        Assert.Equal(new[] { 80, 80, 80, 80, 80 }, new[] { "PalmLeaf", "ScrapMetal", "Rope", "Stick", "Stake" }.Select(ProtectedPrefs.GetInt));
        Assert.True(Sdk.IsBuy);
        // Under policy 2, pack 0 also buys ad removal, but under policy 1 it does not.
        Assert.Equal(1, ProtectedPrefs.GetInt("buyAds"));
        Assert.Equal("-1", Sdk.BuChangNum);
        Game.Launch(ads: 1);
        Sdk.JiFeiBuChangNum("0");
        Game.Load(0);
        Assert.Equal(80, ProtectedPrefs.GetInt("Rope"));
        Assert.False(Sdk.IsBuy);
        // Pack 2 gives no Rope, yet its mark is still cleared.
        Sdk.JiFeiBuChangNum("2");
        Game.Load(0);
        Assert.Equal(80, ProtectedPrefs.GetInt("Rope"));
        Assert.Equal("-1", Sdk.BuChangNum);
    }
}
