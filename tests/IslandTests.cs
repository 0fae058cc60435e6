/*
 * Plays the island scene on a fresh launch for each test and checks the results. The areas covered
 * are animal spawning, chasing and biting, wounds and deaths, skinning, chests, cave doors, the
 * engine quest, the inventory, and the check on saved values. Time moves only through Engine.Run
 * and Engine.Frame, so each test waits a set number of seconds before it reads anything. The
 * results are read from objects found by name, from private fields through Game.Field, from
 * ProtectedPrefs, from MessageArray.message and from the AndroidActivity log.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class IslandTests
{
    [Fact]
    public void AnimalsLiveOnTheIslandOneSecondAfterTheGameStarts()
    {
        Game.Launch(1);
        Assert.Empty(GameObject.FindGameObjectsWithTag("Animal"));
        Engine.Run(1.1f);
        // GreyWolf clones are counted with Wolf, so the expected counts are 1 bear, 7 boars, 5
        // rabbits, 5 stags and 2 wolves, all standing at height 0.5.
        var animals = GameObject.FindGameObjectsWithTag("Animal").GroupBy(a => a.name.Replace("GreyWolf", "Wolf")).ToDictionary(g => g.Key, g => g.Count());
        Assert.Equal(new[] { 1, 7, 5, 5, 2 }, new[] { "Bear", "Boar", "Rabbit", "Stag", "Wolf" }.Select(n => animals[n + "(Clone)"]));
        Assert.All(GameObject.FindGameObjectsWithTag("Animal"), a => Assert.Equal(0.5f, a.transform.position.y));
    }

    /// <summary>
    /// After 2.5 seconds of play, this puts the player 4 units from the bear along z and dy units
    /// above it.
    /// </summary>
    static GameObject BearWithPlayer(float dy)
    {
        Game.Launch(1);
        Engine.Run(2.5f);
        GameObject bear = Game.Find("Bear(Clone)");
        Game.Find("Player").transform.position = bear.transform.position + new Vector3(0, dy, 4);
        return bear;
    }

    [Fact]
    public void AnAnimalChasesAndBitesThePlayerWithinItsRadius()
    {
        GameObject bear = BearWithPlayer(0);
        Transform camera = Game.Find("Camera").transform;
        bool shaken = false;
        // Frames run until the health drops below 100 or 150 frames have passed, and any nonzero
        // camera x during that time counts as a shake.
        for (int i = 0; i < 150 && Game.Get<PlayerStats>("Player").currentHealth == 100; i++, Engine.Frame())
            shaken |= camera.localPosition.x != 0;
        Engine.Frame();
        // One bite takes 20 health, stops the agent, shows the first splat, and plays the run
        // sound and then the attack sound.
        Assert.Equal(80, Game.Get<PlayerStats>("Player").currentHealth);
        Assert.True(shaken && Game.Get<Image>("Splat0").enabled);
        Assert.Equal(0, bear.GetComponent<UnityEngine.AI.NavMeshAgent>().speed);
        Assert.Equal(new[] { "BearRun", "BearAttack" }, bear.GetComponent<AudioSource>().oneShots.Select(c => c.name));
        // About 0.8 seconds later, the first splat is gone and the fourth splat is showing.
        Engine.Run(0.8f);
        Assert.False(Game.Get<Image>("Splat0").enabled);
        Assert.True(Game.Get<Image>("Splat3").enabled);
    }

    [Fact]
    public void APlayerMoreThanOneUnitAboveIsNotChased()
    {
        // A player 1.5 units above the bear draws no sound and takes no damage for 3 seconds.
        GameObject bear = BearWithPlayer(1.5f);
        Engine.Run(3);
        Assert.Empty(bear.GetComponent<AudioSource>().oneShots);
        Assert.Equal(100, Game.Get<PlayerStats>("Player").currentHealth);
    }

    [Fact]
    public void AWoundWidensTheChaseAndAKillIsReplacedThenGone()
    {
        Game.Launch(1);
        Engine.Run(2);
        GameObject boar = Game.Find("Boar(Clone)");
        boar.SendMessage("SetDamage", 10);
        // A wound raises the attack range to 25, and after 7 seconds it is back to 5.
        Assert.Equal(25f, Game.Field(boar.GetComponent<AnimalAI>(), "currentAttackRange"));
        Engine.Run(7);
        Assert.Equal(5f, Game.Field(boar.GetComponent<AnimalAI>(), "currentAttackRange"));
        boar.SendMessage("SetDamage", 100);
        Assert.Equal("EnemyDeath", boar.tag);
        Assert.True(boar.GetComponent<Animation>().IsPlaying("Death"));
        Assert.False(boar.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled);
        Engine.Run(30.1f);
        // The dead boar is retagged, so it is not counted among the 7 boars here. This shows that
        // a new boar replaced it within 30.1 seconds.
        Assert.Equal(7, GameObject.FindGameObjectsWithTag("Animal").Count(a => a.name == "Boar(Clone)"));
        Engine.Run(240);
        // A destroyed object compares equal to null under Unity's rules, so this shows the carcass
        // was removed within 240 more seconds.
        Assert.True(boar == null);
    }

    [Fact]
    public void SkinningACarcassGivesMeatAndSkin()
    {
        Game.Launch(1);
        Engine.Run(2);
        GameObject bear = Game.Find("Bear(Clone)");
        // Using the knife on a live bear, before the player faces it, leaves the progress bar at
        // 0.
        Game.Find("Player").SendMessage("UseKnife");
        Assert.Equal(0, Game.Get<Image>("Progress").fillAmount);
        bear.SendMessage("SetDamage", 500);
        Game.LookAt("Bear(Clone)", bear.transform.position + new Vector3(3, 0, 3));
        Game.Find("Player").SendMessage("UseKnife");
        Assert.False(Game.Get<FirstPersonController>("Player").enabled);
        // Skinning takes between 3.5 and 4.1 seconds. The controller stays disabled until it ends,
        // and then 2 meat (item 72) and 2 skins (item 74) are given.
        Engine.Run(3.5f);
        Assert.Equal(0, ProtectedPrefs.GetInt("AnimalMeat"));
        Engine.Run(0.6f);
        Assert.Equal(new[] { "+2 生肉", "+2 兽皮" }, MessageArray.message);
        Assert.Equal(2, ProtectedPrefs.GetInt("AnimalSkin"));
        Assert.Equal("72 x2, 74 x2", string.Join(", ", Game.Get<Inventory>("GameController").itemsPanel));
        Assert.True(Game.Get<FirstPersonController>("Player").enabled);
        Assert.Null(Game.Find("KnifeButton"));
        Engine.Run(1);
        Assert.True(bear == null);
    }

    /// <summary>
    /// The player stands 5 units off along z and 0.4 below the chest, uses the unlocker, and waits
    /// 4.5 seconds.
    /// </summary>
    static void Unlock(string chest)
    {
        Game.LookAt(chest, Game.Find(chest).transform.position + new Vector3(0, -0.4f, 5));
        Game.Find("Player").SendMessage("UseUnlocker");
        Engine.Run(4.5f);
    }

    [Fact]
    public void AnUnlockerOpensChestsAndAKeyChestGivesTheOldKey()
    {
        Game.Launch(1);
        // With no unlockers, opening a chest gives nothing.
        Unlock("KeyChest");
        Assert.Equal(0, ProtectedPrefs.GetInt("OldKey"));
        ProtectedPrefs.SetInt("Unlocker", 2);
        Unlock("KeyChest");
        Assert.Equal(1, ProtectedPrefs.GetInt("OldKey"));
        Assert.Equal(new[] { "+1 旧钥匙" }, MessageArray.message);
        Assert.Single(Game.Get<Inventory>("GameController").itemsPanel);
        // The second chest is empty. Both unlockers are used up, and both chests are removed.
        Unlock("LockChest");
        Assert.Equal(new[] { "+1 旧钥匙", "箱子是空的" }, MessageArray.message);
        Assert.Equal(0, ProtectedPrefs.GetInt("Unlocker"));
        Assert.Null(Game.Find("KeyChest"));
        Assert.Null(Game.Find("LockChest"));
    }

    /// <summary>
    /// The player stands 5 units off along z, facing the door.
    /// </summary>
    static void Open(string door)
    {
        Game.LookAt(door, Game.Find(door).transform.position + new Vector3(0, 0, 5));
        Game.Find("Player").SendMessage("OpenDoor");
    }

    [Fact]
    public void TheKeyOpensTheCaveDoorsInOrderAndTheyStayOpen()
    {
        Game.Launch(1);
        ProtectedPrefs.SetInt("OldKey", 1);
        // The scene is reloaded so that it starts with the saved key.
        Game.Load(1);
        Open("Door1");
        Assert.Equal(0, ProtectedPrefs.GetInt("OldKey"));
        Assert.Empty(Game.Get<Inventory>("GameController").itemsPanel);
        Assert.False(Game.Get<Collider>("Door1").enabled);
        Assert.True(Game.Get<Animation>("Door1").IsPlaying("Open"));
        Assert.Equal("Door", Game.Get<AudioSource>("GameController").oneShots.Single().name);
        // After Door1 opens, Cave2Eff is gone while Cave3Eff remains. After a reload Door1 stays
        // open and Cave1Eff is absent.
        Assert.Null(Game.Find("Cave2Eff"));
        Assert.NotNull(Game.Find("Cave3Eff"));
        Game.Load(1);
        Assert.False(Game.Get<Collider>("Door1").enabled);
        Assert.Null(Game.Find("Cave1Eff"));
    }

    [Fact]
    public void ADoorOutOfOrderOrAlreadyOpenSaysNoKeyAndKeepsTheKey()
    {
        Game.Launch(1);
        ProtectedPrefs.SetInt("OldKey", 1);
        Open("Door3");
        // Door1 is saved as already open, so Door3 is out of order and Door1 is refused as well.
        // The key is kept, and Door2 opens next.
        ProtectedPrefs.SetInt("Door1", 1);
        Open("Door1");
        Assert.Equal(new[] { "钥匙打不开这扇门", "钥匙打不开这扇门" }, MessageArray.message);
        Assert.Equal(1, ProtectedPrefs.GetInt("OldKey"));
        Assert.True(Game.Get<Collider>("Door3").enabled);
        Open("Door2");
        Assert.False(Game.Get<Collider>("Door2").enabled);
    }

    [Fact]
    public void TheEngineStartsOnlyAtQuest27()
    {
        Game.Launch(1);
        Game.Find("Player").SendMessage("EngineStart");
        Assert.Null(Game.Find("EngineEffect"));
        ProtectedPrefs.SetInt("Quest", 27);
        // At quest 27, starting the engine shows an interstitial, moves Quest to 28 and NeedQuest
        // to 29, and removes the button. The effect appears after a reload.
        Game.Find("Player").SendMessage("EngineStart");
        Assert.Equal("ShowInsertGG(0)", AndroidActivity.Calls.Last());
        Assert.Equal(new[] { 28, 29 }, new[] { ProtectedPrefs.GetInt("Quest"), ProtectedPrefs.GetInt("NeedQuest") });
        Assert.Null(Game.Find("EngineButton"));
        Game.Load(1);
        Assert.NotNull(Game.Find("EngineEffect"));
    }

    [Fact]
    public void TheInventoryFillsThePanelFirstDropsEmptySlotsAndRebuildsFromSavedCounts()
    {
        Game.Launch(1);
        Inventory inventory = Game.Get<Inventory>("GameController");
        ProtectedPrefs.SetInt("AnimalSkin", 5);
        for (int i = 0; i < 6; i++)
            inventory.AddNewToItemsPanel(74, 1);
        ProtectedPrefs.SetInt("Unlocker", 1);
        Unlock("KeyChest");
        Assert.Equal("109 x1", string.Join(", ", inventory.inventory));
        Assert.All(inventory.itemsPanel, slot => Assert.Equal(5, slot.count));
        ProtectedPrefs.SetInt("OldKey", 0);
        // Once OldKey is saved as 0, dHandlerUpdate removes the key from the inventory.
        inventory.dHandlerUpdate();
        Assert.Empty(inventory.inventory);
        ProtectedPrefs.SetInt("AnimalMeat", 3);
        ProtectedPrefs.SetInt("OldKey", 1);
        Game.Load(1);
        // A reload rebuilds the panel from the saved counts, in item order.
        Assert.Equal("72 x3, 74 x5, 109 x1", string.Join(", ", Game.Get<Inventory>("GameController").itemsPanel));
    }

    [Fact]
    public void ASavedValueChangedOutsideTheGameReadsAsUnset()
    {
        Game.Launch();
        ProtectedPrefs.SetInt("Quest", 27);
        ProtectedPrefs.SetFloat("BgMusic", 1);
        PlayerPrefs.SetInt("Quest", 28);
        PlayerPrefs.SetFloat("BgMusic", 0.5f);
        // A value changed through PlayerPrefs reads as unset, whether it is an int or a float.
        // Writing back the value that ProtectedPrefs saved makes it readable again.
        Assert.Equal(0, ProtectedPrefs.GetInt("Quest"));
        Assert.Equal(0f, ProtectedPrefs.GetFloat("BgMusic"));
        PlayerPrefs.SetInt("Quest", 27);
        Assert.Equal(27, ProtectedPrefs.GetInt("Quest"));
    }
}
