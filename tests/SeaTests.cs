/*
 * Exercises the sea gameplay: floating item spawning and drift, hooks that pull items in,
 * foundation blocks losing health, the hoist, the generator switch and the buoyancy voxel setup.
 * Tests spawn prefabs from Resources, set static fields such as Float.hookSpeed and
 * SharkAI.isAttack through the class, and let time pass with Engine.Run before reading positions,
 * tags, layers and saved prefs.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class SeaTests
{
    /// <summary>
    /// Collects every live Float on each call, so destroyed items drop out of later results.
    /// </summary>
    static Float[] Floats() => Object.FindObjectsOfType<Float>();

    /// <summary>
    /// The cast requires the path to load a GameObject prefab; rotation is always identity.
    /// </summary>
    static GameObject Spawn(string path, float x, float y, float z) => (GameObject)Object.Instantiate(Resources.Load(path), new Vector3(x, y, z), Quaternion.identity);

    [Fact]
    public void ItemsAppearNearTheRaftEvery25SecondsFloatDriftAndExpire()
    {
        Game.Launch(1);
        // No item exists at 24.9 s and exactly one by 25.1 s, within 15 units of the origin in x
        // and z.
        Engine.Run(24.9f);
        Assert.Empty(Floats());
        Engine.Run(0.2f);
        Transform item = Floats().Single().transform;
        Vector3 start = item.position;
        Assert.True(Mathf.Abs(start.x) <= 15 && Mathf.Abs(start.z) <= 15);
        Engine.Run(5);
        Assert.InRange(item.position.y, -0.15f, 0.1f);
        Assert.True(item.position.x < start.x && item.position.z < start.z);
        // After 120 s in total the item is destroyed, which Unity's overloaded == reports as null.
        Engine.Run(115);
        Assert.True(item == null);
    }

    [Fact]
    public void NearTheIslandOnlyShoreItemsSpawnAndTheyStayPut()
    {
        Game.Launch(1);
        // With the player moved near the island and a 0.1 s spawn timer, every item spawned in 10
        // s is a Plank, Coconut or Stone clone.
        Game.Find("Player").transform.position = new Vector3(430, 0.5f, 480);
        Game.Get<FloatItemSpawner>("FloatItemSpawner").spawnTimer = 0.1f;
        Engine.Run(10);
        Assert.NotEmpty(Floats());
        Assert.All(Floats(), f => Assert.Contains(f.name, new[] { "Plank(Clone)", "Coconut(Clone)", "Stone(Clone)" }));
        var positions = Floats().ToDictionary(f => f, f => f.transform.position);
        Engine.Run(2);
        Assert.All(positions, p => Assert.Equal(p.Value.x, p.Key.transform.position.x));
        // Over two more seconds their x stays fixed and y sits at 0.65 to two decimals.
        Assert.All(positions, p => Assert.Equal(0.65f, p.Key.transform.position.y, 2));
    }

    [Fact]
    public void AnAutoHookComesBackWithTheItemItTouches()
    {
        Game.Launch(1);
        // AutoHook is saved before the hook spawns; the plank starts at z 6, 0.3 off the hook's
        // line at z 10.
        ProtectedPrefs.SetInt("AutoHook", 1);
        GameObject plank = Spawn("FloatItems/Plank", 0.3f, 0, 6), hook = Spawn("Hook", 0, 1, 10);
        Engine.Run(0.5f);
        Assert.Equal("Hook", hook.tag);
        Engine.Run(0.7f);
        // By 1.2 s the hook has parented the plank and disabled its Float; by 2.7 s both are
        // destroyed.
        Assert.Same(hook.transform, plank.transform.parent);
        Assert.False(plank.GetComponent<Float>().enabled);
        Engine.Run(1.5f);
        Assert.True(hook == null && plank == null);
    }

    [Fact]
    public void AManualHookMovesAtHookSpeed()
    {
        Game.Launch(1);
        GameObject hook = Spawn("Hook", 0, 1, 10);
        // With the default hookSpeed the hook stays at z 10; at speed 5 it travels from z 10 to z
        // 5 in one second.
        Engine.Run(2);
        Assert.Equal(10, hook.transform.position.z);
        Float.hookSpeed = 5;
        Engine.Run(1);
        Assert.Equal(5, hook.transform.position.z, 1);
    }

    [Fact]
    public void ABlockAtZeroHealthLeavesTheSaveAndLoosensTheBlockOnIt()
    {
        Game.Launch(1);
        // The save key is Foundation|x|y|z; one frame at HP 0 clears both attack flags, deletes
        // the key and the block, and frees the block at y 0.2 so it falls below 0 within 0.5 s.
        ProtectedPrefs.SetInt("Foundation|0|0|0", 1);
        SharkAI.isAttack = SharkHeadTrigger.canAttack = true;
        Game.Get<FoundationHP>("Foundation").HP = 0;
        Engine.Frame();
        Assert.False(SharkAI.isAttack || SharkHeadTrigger.canAttack);
        Assert.False(ProtectedPrefs.HasKey("Foundation|0|0|0"));
        Assert.Null(Game.Find("Foundation"));
        Rigidbody above = Game.Get<Rigidbody>("Foundation|0|0.2|0");
        Assert.False(above.isKinematic);
        Engine.Run(0.5f);
        Assert.True(above.position.y < 0);
    }

    static bool Shown(string name) => Game.Find(name) != null;

    [Fact]
    public void TheHoistMovesBetweenFloorsAndShowsItsArrows()
    {
        Game.Launch(1);
        GameObject hoist = Game.Find("Hoist"), floor = Game.Find("HoistFloor2");
        Assert.True(Shown("UpArrow") && !Shown("DownArrow") && Shown("CallButton2"));
        hoist.SendMessage("arrowUp");
        Engine.Run(1);
        // The hoist climbs at about 1.2 per second, so it is at 1.2 after 1 s and stops at 2.5 by
        // 2.1 s; HoistFloor2 is on layer 16 after the arrow trip but 9 after CallElevator.
        Assert.Equal(1.2f, hoist.transform.position.y, 2);
        Assert.True(hoist.GetComponent<AudioSource>().isPlaying);
        Engine.Run(1.1f);
        Assert.Equal(2.5f, hoist.transform.position.y);
        Assert.Equal(16, floor.layer);
        Assert.True(!Shown("UpArrow") && Shown("DownArrow"));
        hoist.SendMessage("arrowDown");
        Engine.Run(2.1f);
        Assert.Equal(0, hoist.transform.position.y);
        Assert.True(Shown("UpArrow") && !Shown("DownArrow"));
        // CallElevator hides CallButton2 at once, before the hoist moves.
        Game.Find("HoistCall2").SendMessage("CallElevator");
        Assert.False(Shown("CallButton2"));
        Engine.Run(2.1f);
        Assert.Equal(2.5f, hoist.transform.position.y);
        Assert.Equal(9, floor.layer);
    }

    [Fact]
    public void TheSwitchTurnsTheGeneratorAndLightsOnAndOffAndItIsSaved()
    {
        Game.Launch(1);
        var touch = new UnityEngine.EventSystems.PointerEventData();
        Assert.False(Shown("Lamp"));
        // The first press lights the child of two Light objects and starts the Generator sound and
        // Rotate animation; the state survives Load(1), and a second press turns everything off
        // and saves iLight as 0.
        Game.Get<UnityEngine.EventSystems.EventTrigger>("SwitchButton").OnPointerDown(touch);
        Assert.Equal(2, GameObject.FindGameObjectsWithTag("Light").Count(l => l.transform.GetChild(0).gameObject.activeSelf));
        Assert.True(Game.Get<AudioSource>("Generator").isPlaying && Game.Get<Animation>("Generator").IsPlaying("Rotate"));
        Game.Load(1);
        Assert.True(Shown("Lamp") && Game.Get<AudioSource>("Generator").isPlaying);
        Game.Get<UnityEngine.EventSystems.EventTrigger>("SwitchButton").OnPointerDown(touch);
        Assert.False(Shown("Lamp") || Game.Get<AudioSource>("Generator").isPlaying);
        Assert.Equal(0, ProtectedPrefs.GetInt("iLight"));
    }

    /// <summary>
    /// The voxel options are set before the first frame so Float's setup reads them; the private
    /// voxels list is then read through Game.Field.
    /// </summary>
    static List<Vector3> Voxels(int slices, int limit, bool concave, Vector3 size)
    {
        var go = new GameObject("Test");
        go.AddComponent<MeshCollider>().size = size;
        Float item = go.AddComponent<Float>();
        item.slicesPerAxis = slices;
        item.voxelsLimit = limit;
        item.isConcave = concave;
        Engine.Frame();
        return (List<Vector3>)Game.Field(item, "voxels");
    }

    [Fact]
    public void BuoyancyVoxelsAreCellCentresWeldedDownToTheLimit()
    {
        Game.Launch(1);
        // A grid of slices cubed gives 8 centres for 2 and 27 for 3; limit 16 welds 27 down to 16,
        // yet limit 1 leaves all 27.
        Assert.Equal(8, Voxels(2, 16, false, Vector3.one).Count);
        Assert.Equal(16, Voxels(3, 16, false, Vector3.one).Count);
        Assert.Equal(27, Voxels(3, 1, false, Vector3.one).Count);
        // A unit cube split in two has cells 0.5 wide, so centres sit at plus or minus 0.25; with
        // zero size all eight coincide and one zero point remains.
        Assert.Contains(new Vector3(0.25f, -0.25f, 0.25f), Voxels(2, 16, true, Vector3.one));
        Assert.Equal(new[] { Vector3.zero }, Voxels(2, 16, true, Vector3.zero));
    }
}
