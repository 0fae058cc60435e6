/*
 * Drives the menu, settings and launch code of the game through xUnit tests: each test starts the
 * game with Game.Launch, acts through Input, SendMessage or direct method calls, lets time pass
 * with Engine.Frame or Engine.Run, and then checks scene objects, Time.timeScale, quality level,
 * audio volumes and ProtectedPrefs. Game.Load reloads a scene, so checks after it show what the
 * game rebuilds from saved prefs. AndroidActivity.Calls records calls to the Android side, and the
 * tests read its last entry or count entries to see which native call was made.
 */
using System.Linq;
using TouchControls;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// Looks the menu up anew on every call instead of caching it, so it still returns the live
    /// instance after a reload.
    /// </summary>
    static GameMenu Menu() => Game.Get<GameMenu>("GameMenu");

    static void Escape()
    {
        // One frame runs after the key press so the menu has handled Escape before the next
        // assertion.
        Input.Press(KeyCode.Escape);
        Engine.Frame();
    }

    [Fact]
    public void EscapePausesContinueResumesAndMainMenuLeaves()
    {
        Game.Launch(1);
        Assert.Equal("继续", Game.Get<Text>("continueButton").text);
        Assert.Equal("自动收钩", Game.Get<Text>("autoHookText").text);
        Escape();
        // Pausing shows PausePanel, removes ButtonsPanel and slows time to 0.001 rather than
        // stopping it.
        Assert.True(Menu().pause && Game.Find("PausePanel") != null && Game.Find("ButtonsPanel") == null);
        Assert.Equal(0.001f, Time.timeScale);
        Assert.Equal(2, ProtectedPrefs.GetInt("pauseAds"));
        Menu().ContinueGame();
        Assert.True(!Menu().pause && Game.Find("PausePanel") == null && Time.timeScale == 1);
        Escape();
        // MainMenuGo puts timeScale back to 1 at once, before the scene change; 0.04 s later
        // Player is gone and DaoJvBuFa exists.
        Menu().MainMenuGo();
        Assert.Equal(1, Time.timeScale);
        Engine.Run(0.04f);
        Assert.Null(Game.Find("Player"));
        Assert.NotNull(Game.Find("DaoJvBuFa"));
    }

    [Fact]
    public void EscapeWhilePausedCountsAnotherClickAndStaysPaused()
    {
        // Starting with ads at 2, a second Escape keeps the game paused and ends with a
        // ShowInsertGG(0) call on the Android side.
        Game.Launch(1, ads: 2);
        Escape();
        Escape();
        Assert.True(Menu().pause);
        Assert.Equal(0.001f, Time.timeScale);
        Assert.Equal("ShowInsertGG(0)", AndroidActivity.Calls.Last());
    }

    /// <summary>
    /// Each row is saved level then expected level: 1 to 2, 2 to 3, 3 wraps to 1, and 0 stays 0.
    /// </summary>
    [Theory]
    [InlineData(1, 2)]
    [InlineData(2, 3)]
    [InlineData(3, 1)]
    [InlineData(0, 0)]
    public void QualityCyclesOneTwoThreeAndIsSaved(int saved, int next)
    {
        Game.Launch();
        // The level is saved before Load(1) so the menu starts from it; QASetting then steps it
        // and writes the button text and the QA pref.
        ProtectedPrefs.SetInt("QA", saved);
        Game.Load(1);
        Menu().QASetting();
        Assert.Equal(next, QualitySettings.GetQualityLevel());
        Assert.Equal("画质 " + next, Game.Get<Text>("scoresButton").text);
        Assert.Equal(next, ProtectedPrefs.GetInt("QA"));
    }

    [Fact]
    public void TheAutoHookToggleIsSavedAndReadByLaterFloats()
    {
        Game.Launch(1);
        Game.Get<Toggle>("AutoHookToggle").isOn = true;
        // OnValueChanged is called explicitly after isOn changes; it writes AutoHook as 1, which a
        // hook spawned afterwards reads, taking it from z 10 to below 7 within 1.5 s.
        Menu().OnValueChanged();
        Assert.Equal(1, ProtectedPrefs.GetInt("AutoHook"));
        var hook = (GameObject)Object.Instantiate(Resources.Load("Hook"), new Vector3(0, 1, 10), Quaternion.identity);
        Engine.Run(1.5f);
        Assert.True(hook.transform.position.z < 7);
        Game.Load(1);
        Assert.True(Game.Get<Toggle>("AutoHookToggle").isOn);
    }

    [Fact]
    public void TheTutorialStepsThroughNineStepsOnTheFirstGameOnly()
    {
        Game.Launch(1);
        Tutorial tutorial = Game.Get<Tutorial>("Tutorial");
        Assert.Equal("敲响铃铛，开始你的海上求生", Game.Get<Text>("TutorialText").text);
        Assert.NotNull(Game.Find("TutorialImage1"));
        // Seven NextTask calls reach step 8 without saving; the eighth shows image 9 and sets
        // Tutorial to 1, two more close the panel, and later loads skip it.
        for (int i = 0; i < 7; i++)
            tutorial.NextTask();
        Assert.False(ProtectedPrefs.HasKey("Tutorial"));
        tutorial.NextTask();
        Assert.Equal("滑动屏幕转动视角", Game.Get<Text>("TutorialText").text);
        Assert.True(Game.Find("TutorialImage9") != null && Game.Find("TutorialImage8") == null);
        Assert.Equal(1, ProtectedPrefs.GetInt("Tutorial"));
        tutorial.NextTask();
        tutorial.NextTask();
        Assert.Null(Game.Find("TutorialPanel"));
        Game.Load(1);
        Assert.Null(Game.Find("TutorialPanel"));
        // TutGo restarts at image 1 even while the Tutorial key is saved.
        Game.Get<Tutorial>("Tutorial").TutGo();
        Assert.NotNull(Game.Find("TutorialImage1"));
    }

    [Fact]
    public void TheSwitchesSetTheVolumesAtOnceAndInTheGame()
    {
        Game.Launch();
        // The switches take the string "1"; music drops the Audio Source volume to 0 immediately
        // and activates child 0 of its switch.
        Game.Find("MusicSwitch").SendMessage("OnSwitchMusicChanged", "1");
        Assert.Equal(0, Game.Get<AudioSource>("Audio Source").volume);
        Assert.True(Game.Find("MusicSwitch").transform.GetChild(0).gameObject.activeSelf);
        Game.Find("SoundSwitch").SendMessage("OnSwitchSoundChanged", "1");
        Game.Find("ShakeSwitch").SendMessage("OnSwitchShardeChanged", "1");
        Assert.Equal("DeviceShake()", AndroidActivity.Calls.Last());
        Game.Load(1);
        // In the game scene music stays at 0 while PlayerSound and SharkBite play at volume 1.
        Assert.Equal(new[] { 0f, 1f, 1f }, new[] { "GameMusic", "PlayerSound", "SharkBite" }.Select(n => Game.Get<AudioSource>(n).volume));
        Game.Load(0);
        Assert.Equal(0, Game.Get<AudioSource>("Audio Source").volume);
        Assert.False(Game.Find("MusicSwitch").transform.GetChild(1).gameObject.activeSelf);
    }

    [Fact]
    public void TheLogoShowsOncePerLaunch()
    {
        Game.Launch();
        // The logo is still up at 1.4 s and gone by 1.6 s; loading scene 0 again in the same
        // launch does not show it again.
        Engine.Run(1.4f);
        Assert.NotNull(Game.Find("LogoPanel"));
        Engine.Run(0.2f);
        Assert.Null(Game.Find("LogoPanel"));
        Game.Load(0);
        Assert.Null(Game.Find("LogoPanel"));
        Application.Quit();
        Assert.False(ProtectedPrefs.HasKey("HealthyGame"));
    }

    [Fact]
    public void KeptObjectsSurviveLoadsWithoutCopies()
    {
        Game.Launch(1);
        Assert.NotNull(Game.Find("Audio Source"));
        Game.Load(0);
        // After returning to scene 0 there is exactly one kept Audio Source and one SDKManager,
        // matching _instance; GetAdNum ran once and MainAds is 2.
        Assert.Single(Object.FindObjectsOfType<AudioSource>(), s => s.name == "Audio Source");
        Assert.Single(Object.FindObjectsOfType<SDKManager>());
        Assert.Same(SDKManager._instance, Game.Get<SDKManager>("SDKManager"));
        Assert.Single(AndroidActivity.Calls, "GetAdNum()");
        Assert.Equal(2, ProtectedPrefs.GetInt("MainAds"));
    }

    [Fact]
    public void ExitQuitsDirectlyOrThroughTheAndroidSide()
    {
        Game.Launch();
        // ExitGGGame quits without writing MainAds, while OnExitGameChanger quits by way of
        // JavaExitGame.
        Game.Find("ExitGameXXX").SendMessage("ExitGGGame");
        Assert.True(Engine.Quitting);
        Assert.False(ProtectedPrefs.HasKey("MainAds"));
        Game.Launch();
        SDKManager._instance.OnExitGameChanger();
        Assert.Equal("JavaExitGame()", AndroidActivity.Calls.Last());
        Assert.True(Engine.Quitting);
    }

    [Fact]
    public void TextSpacingMovesGlyphKBySpacingTimesK()
    {
        Game.Launch(1);
        Text text = Game.Get<Text>("SpacedText");
        // Each glyph has four vertices and glyph k is shifted by 2k: glyph 2 spans 2 to 3
        // unshifted, plus 4 gives 6 to 7. Empty text yields no vertices, and with the component
        // disabled "AB" keeps its plain positions.
        Assert.Equal(new[] { 0f, 0, 1, 1, 3, 3, 4, 4, 6, 6, 7, 7, 9, 9, 10, 10 }, text.vertices.Select(v => v.x));
        text.text = "";
        Assert.Empty(text.vertices);
        Game.Get<TextSpace>("SpacedText").enabled = false;
        text.text = "AB";
        Assert.Equal(new[] { 0f, 0, 1, 1, 1, 1, 2, 2 }, text.vertices.Select(v => v.x));
    }

    [Fact]
    public void TheUiCameraTurnsScreenPointsIntoWorldPoints()
    {
        Game.Launch(1);
        // getCamera returns the scene's Camera, and the point (712, 720) is expected at x 1, y
        // 6.9.
        Assert.Same(Game.Get<Camera>("Camera"), UICamera.getCamera);
        Assert.Equal(new Vector2(1, 1.9f + 5), UICamera.ScreenToWorldPoint(new Vector2(712, 720)));
    }
}
