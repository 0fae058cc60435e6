/*
 * Fill registers Menu and Game, in that order, as SceneManager's scene list, the order Program
 * relies on when it loads 0 for the menu. The builders create objects through Go and give them
 * colliders through Box and animations through Clips. They attach scripts through Add, which fills
 * fields from name-value pairs through Set. Set and Value also serve Program's set command,
 * turning text into the member's type. Animal and floating-item prefabs are registered with
 * Resources under a path for spawners and the spawn command.
 */
using System;
using System.Linq;
using System.Reflection;
using TouchControls;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Builds the game's two scenes in code, as Unity would load them: the objects the scripts look up, with
/// their names, tags, layers, children, components and serialized fields.
/// </summary>
public static class Scenes
{
    public static void Fill()
    {
        SceneManager.scenes.Clear();
        SceneManager.scenes.Add(Menu);
        SceneManager.scenes.Add(Game);
    }

    /// <summary>Scene 0: the menu, with the SDK bridge, switches, logo, shop and ad objects.</summary>
    static void Menu()
    {
        // MoreGameButChanger exists before SDKManager's morGam field refers to it, and the panel
        // it controls starts inactive.
        GameObject sdk = Go("SDKManager"), moreGames = Go("MoreGameButChanger");
        Add<MoreGameButChanger>(moreGames, "moreGam", Go("MoreGamePanel", active: false));
        Add<SDKManager>(sdk, "morGam", moreGames);
        Add<LogoShowAndHide>(Go("LogoShowAndHide"), "imgPanel", Go("LogoPanel"));
        GameObject music = Go("Audio Source");
        Add<AudioSource>(music, "clip", new AudioClip("MenuMusic"));
        foreach (string name in new[] { "MusicSwitch", "SoundSwitch", "ShakeSwitch" })
        {
            GameObject s = Go(name);
            Add<SetMusicCtrl>(s, "offBut", Go("Off", parent: s), "onBut", Go("On", parent: s));
        }
        Add<DontDestroyOnLoad>(Go("DontDestroyOnLoad"), "DontDestroyObjects", new[] { music, sdk });
        Add<ExitGameXXX>(Go("ExitGameXXX"));
        GameObject ads = Go("DisplayAdsObject");
        Add<DisplayAdsObject>(ads, "Adsimgs", new[] { Go("AdsImage", parent: ads), Go("AdsButton", parent: ads) });
        GameObject shop = Go("BuyCloseGGButtonChange");
        // Add returns the component, so the Image and Text can be passed straight in as field
        // values; the Text sits on the shop object itself.
        Add<BuyCloseGGButtonChange>(shop, "tipsImg", Add<Image>(Go("TipsImage", parent: shop)), "quguanggaoText", Add<Text>(shop));
        GameObject reissue = Go("DaoJvBuFa");
        Add<AdsButtonCtrl>(reissue);
        Add<DaoJvBuFa>(reissue);
    }

    /// <summary>Scene 1: the sea, the raft with the player, the island with animals, chests and caves, and the UI.</summary>
    static void Game()
    {
        // The sea's box is 100 high and centered 50 down, so its top is at y = -50 + 50 = 0, the
        // water line.
        Box(Go("Sea", layer: 4), new Vector3(4000, 100, 4000), -50);
        // The raft starts as three blocks. Foundation spans y -0.1 to 0.1, and Foundation(1) at y
        // 0.2 spans 0.1 to 0.3, directly on top of it. The (n) suffixes are what SaveManager cuts
        // off to get a save key's base name.
        foreach (var (name, x, y) in new[] { ("Foundation", 0f, 0f), ("Foundation(1)", 0f, 0.2f), ("Foundation(2)", 5f, 0f) })
        {
            GameObject block = Go(name, x, y, 0, tag: "Foundation", layer: 9);
            Box(block, new Vector3(2, 0.2f, 2));
            // Kinematic bodies are not moved by the physics simulation, so the blocks stay where
            // they are placed.
            Add<Rigidbody>(block, "isKinematic", true);
            Add<FoundationHP>(block);
        }

        GameObject controller = Go("GameController", tag: "GameController");
        Add<Inventory>(controller);
        Add<SaveManager>(controller);
        Add<AudioSource>(controller);
        Add<AudiosManager>(controller, "clips", new[] { new AudioClip("Door") });

        GameObject ui = Go("Canvas");
        // The player stands at y 0.3, the top face of Foundation(1).
        GameObject player = Go("Player", 0, 0.3f, 0, tag: "Player");
        Box(Go("Body", parent: player, tag: "ItemAbserb"), new Vector3(0.6f, 2, 0.6f), 0.5f);
        // The camera is a child at eye height 1.6; CameraShake takes this local position as the
        // rest position it returns to after a shake.
        GameObject camera = Go("Camera", 0, 1.6f, 0, parent: player);
        Add<UICamera>(camera);
        Add<CameraShake>(camera);
        Add<PlayerStats>(player);
        // Idle comes first and so is the default clip; AnimationManager finds this Animation on
        // the same object.
        Clips(player, ("Idle", 1), ("Knife", 0.5f));
        Add<AnimationManager>(player);
        Add<FirstPersonController>(player);
        GameObject splat = Go("BloodSplat", tag: "BloodSplat", parent: ui);
        for (int i = 0; i < 4; i++)
            Add<Image>(Go("Splat" + i, parent: splat)).enabled = false;

        // The island is static, which NavMesh.SamplePosition requires of a collider. Its box is 10
        // high and centered at -4.5, so its top is at 0.5. That is the height Points gives every
        // spawn point, so the points lie exactly on the walkable surface, within CalculatePath's
        // 0.01 tolerance.
        GameObject island = Go("Island", 434, 0, 525, tag: "Island");
        island.isStatic = true;
        Box(island, new Vector3(120, 10, 120), -4.5f);
        Add<AnimalGenerator>(island, "spawnTimePause", 30f,
            "bearPrefab", Animal("Bear", 0, 200, 1, 3, 20, true),
            "boarPrefab", Animal("Boar", 1, 100, 1, 2.5f, 10, true),
            "rabbitPrefab", Animal("Rabbit", 2, 30, 1.5f, 3, 0, false),
            "stagPrefab", Animal("Stag", 3, 80, 1.5f, 3, 0, false),
            "wolfPrefab", new[] { Animal("Wolf", 4, 100, 1.5f, 3.5f, 15, true), Animal("GreyWolf", 4, 100, 1.5f, 3.5f, 15, true) },
            "bearSpawnPoint", Points("BearSpawn", 400, 500),
            "boarSpawnPoint", Points("BoarSpawn", 400, 550, 410, 560, 420, 545),
            "wolfSpawnPoint", Points("WolfSpawn", 480, 500, 470, 560),
            "frienlySpawnPoint", Points("FriendlySpawn", 455, 545, 465, 530, 450, 560));
        Box(Go("LockChest", 440, 0.9f, 480, tag: "LockChest"), Vector3.one);
        Box(Go("KeyChest", 444, 0.9f, 480, tag: "KeyChest"), Vector3.one);
        // Each door's Animation, holding one Open clip, goes to AnimalCraft's door1 to door4
        // below. The doors stand 4 apart along x, from 434 to 446, tagged Door1 to Door4.
        var doors = new Animation[4];
        for (int i = 0; i < 4; i++)
        {
            GameObject door = Go("Door" + (i + 1), 434 + 4 * i, 0.5f, 470, tag: "Door" + (i + 1));
            Box(door, new Vector3(2, 3, 0.5f), 1);
            doors[i] = Clips(door, ("Open", 1));
        }

        GameObject knife = Go("KnifeButton", parent: ui), unlocker = Go("UnlockerButton", parent: ui);
        Add<Image>(Go("Progress", parent: knife), "fillAmount", 0f);
        Add<Image>(Go("Progress", parent: unlocker), "fillAmount", 0f);
        Add<AnimalCraft>(player, "buttonEngine", Go("EngineButton", parent: ui), "buttonKey", Go("KeyButton", parent: ui),
            "buttonUnlocker", unlocker, "buttonKnife", knife, "raycast", Go("Raycast", parent: player).transform,
            "leftKnife", Go("LeftKnife", parent: player, active: false), "rightKnife", Go("RightKnife", parent: player, active: false),
            "door1", doors[0], "door2", doors[1], "door3", doors[2], "door4", doors[3],
            "engineEffect", Go("EngineEffect", 3, 0.5f, -3, active: false), "Cave1Eff", Go("Cave1Eff", 436, 1, 472),
            "Cave2Eff", Go("Cave2Eff", 440, 1, 472), "Cave3Eff", Go("Cave3Eff", 444, 1, 472));

        string[] floating = { "Plank", "PalmLeaf", "Barrel", "Rope", "ScrapMetal", "Stick", "Bottle", "Crate", "Bomb",
            "Coconut", "Potato", "Beet", "Seaweed", "Sail", "Stone" };
        // Every floating item but Hook goes to the spawner, and only Bomb is flagged; Hook is
        // registered on its own under Hook, not under FloatItems.
        Add<FloatItemSpawner>(Go("FloatItemSpawner"), "items", floating.Select(name => Floating(name, name == "Bomb", false)).ToArray());
        Floating("Hook", false, true);

        GameObject generator = Go("Generator", 3, 0.3f, 3);
        Clips(generator, ("Rotate", 2), ("Switcher", 0.5f));
        Add<AudioSource>(generator, "clip", new AudioClip("Generator"));
        Add<Generator>(generator);
        // SwitchButton carries the EventTrigger, so it is the object the touch command targets.
        Add<EventTrigger>(Go("SwitchButton", parent: Go("Switch", 3, 1, 2, tag: "Switch")));
        for (int i = 1; i <= 2; i++)
            Go("Lamp", parent: Go("Light" + i, 2 * i, 1.5f, -2, tag: "Light"));

        GameObject hoist = Go("Hoist", 5, 0, 0, tag: "Hoist");
        Box(hoist, new Vector3(2, 0.2f, 2), 0.15f);
        Clips(hoist, ("HoistMove", 1));
        // Add's return values feed other fields: platform is the hoist's own Rigidbody and
        // hoistSound its AudioSource holding the Hoist clip.
        Add<Hoist>(hoist, "platform", Add<Rigidbody>(hoist, "isKinematic", true), "upButton", Go("UpArrow", parent: ui),
            "downButton", Go("DownArrow", parent: ui), "raycast", Go("HoistRaycast", 0, 0.15f, 0, parent: hoist).transform,
            "hoistSound", Add<AudioSource>(hoist, "clip", new AudioClip("Hoist")));
        Add<HoistTrigger>(hoist);
        // Box returns the collider so it can be made a trigger inline; this trigger sits 2.5 above
        // the hoist's base.
        Box(Go("HoistFloor2", 5, 2.5f, 0, tag: "HoistTrigger", layer: 9), new Vector3(2, 0.5f, 2)).isTrigger = true;
        GameObject call = Go("HoistCall2", 5, 2.5f, 0);
        Add<HoistCall>(call, "raycast", call.transform, "callButton", Go("CallButton2", parent: ui, active: false));

        GameObject menu = Go("GameMenu"), fade = Go("ScreenFade", parent: ui);
        Add<Image>(fade).enabled = false;
        Add<Animator>(fade);
        string[] texts = { "inventoryHeader", "continueButton", "mainmenuButton", "scoresButton", "sensetivity", "craftsHeader",
            "detailsButton", "toolsButton", "raftupButton", "hookHeader", "autoHookText" };
        // SelectMany turns each name into the pair name, Text. The names flatten into Add's
        // layout: inventoryHeader and its Text, continueButton and its Text, and so on, before the
        // remaining pairs are appended.
        Add<GameMenu>(menu, texts.SelectMany(t => new object[] { t, Add<Text>(Go(t, parent: menu)) }).Concat(new object[] {
            "imageEffect", fade, "pausePanel", Go("PausePanel", parent: ui), "buttonsPanel", Go("ButtonsPanel", parent: ui),
            "hookAutoToggle", Add<Toggle>(Go("AutoHookToggle", parent: ui)) }).ToArray());

        GameObject tutorialPanel = Go("TutorialPanel", parent: ui, active: false);
        Add<Tutorial>(Go("Tutorial"), "tutPanel", tutorialPanel, "descriptionText", Add<Text>(Go("TutorialText", parent: tutorialPanel)),
            "images", Enumerable.Range(1, 9).Select(i => Go("TutorialImage" + i, parent: tutorialPanel, active: false)).ToArray());

        GameObject sounds = Go("GetSoundCtrl");
        Add<GetSoundCtrl>(sounds, "playerAuSo", Add<AudioSource>(Go("PlayerSound", parent: sounds)),
            "sharkBit", Add<AudioSource>(Go("SharkBite", parent: sounds)), "bgMusic", Add<AudioSource>(Go("GameMusic", parent: sounds)));
        GameObject spaced = Go("SpacedText", parent: ui);
        Text label = Add<Text>(spaced);
        Add<TextSpace>(spaced, "_textSpacing", 2f);
        label.text = "RAFT";
    }

    /// <summary>An animal prefab (Resources "Animals/NAME"): agent, clips, sound, box and AnimalAI.</summary>
    static GameObject Animal(string name, int animalClass, float health, float walk, float run, float damage, bool attacks)
    {
        // Each prefab is built as a live object at the origin and then registered. Boar (class 1,
        // health 100, speeds 1 and 2.5, damage 10, attacks) gets attackRadius 5, shakeEffect
        // false, the clips BoarAttack, BoarRun and BoarDeath, and the path Animals/Boar. Animals
        // that do not attack get attackRadius 0, and only Bear gets shakeEffect.
        GameObject animal = Go(name, tag: "Animal");
        Box(animal, new Vector3(1, 1, 1.5f), 0.4f);
        Add<NavMeshAgent>(animal);
        Clips(animal, ("Idle", 1), ("Walk", 1), ("Run", 1), ("Attack1", 1), ("Attack2", 1), ("Attack3", 1), ("GetHit", 0.5f), ("Death", 1.5f));
        Add<AudioSource>(animal);
        Add<AnimalAI>(animal, "animalClass", animalClass, "animalHealth", health, "walkSpeed", walk, "runSpeed", run,
            "damage", damage, "canAttack", attacks, "attackRadius", attacks ? 5f : 0f, "shakeEffect", name == "Bear",
            "attackSounds", new[] { new AudioClip(name + "Attack") }, "runSound", new AudioClip(name + "Run"), "deathSound", new AudioClip(name + "Death"));
        Resources.Add("Animals/" + name, animal);
        return animal;
    }

    /// <summary>A floating prefab (Resources "FloatItems/NAME", or "Hook"): box, body and Float.</summary>
    static GameObject Floating(string name, bool bomb, bool hook)
    {
        GameObject item = Go(name);
        // The hook gets a 0.3 cube and speed 0; every other item gets a flat 0.8 by 0.3 by 0.8 box
        // and speed 0.5.
        Box(item, hook ? new Vector3(0.3f, 0.3f, 0.3f) : new Vector3(0.8f, 0.3f, 0.8f));
        Add<Rigidbody>(item);
        Add<Float>(item, "speed", hook ? 0f : 0.5f, "itHook", hook, "itBomb", bomb);
        Resources.Add(hook ? name : "FloatItems/" + name, item);
        return item;
    }

    /// <summary>
    /// The numbers are read as x, z pairs, and every point goes at y 0.5. Points("WolfSpawn", 480,
    /// 500, 470, 560) makes WolfSpawn0 at (480, 0.5, 500) and WolfSpawn1 at (470, 0.5, 560); an odd
    /// last number is dropped by the integer division.
    /// </summary>
    static Transform[] Points(string name, params float[] xz) =>
        Enumerable.Range(0, xz.Length / 2).Select(i => Go(name + i, xz[2 * i], 0.5f, xz[2 * i + 1]).transform).ToArray();

    static GameObject Go(string name, float x = 0, float y = 0, float z = 0, GameObject parent = null, string tag = "Untagged", int layer = 0, bool active = true)
    {
        var go = new GameObject(name) { tag = tag, layer = layer };
        // Parenting comes before the position, so x, y and z are local to the parent; with no
        // parent they are world coordinates.
        go.transform.parent = parent?.transform;
        go.transform.localPosition = new Vector3(x, y, z);
        go.SetActive(active);
        return go;
    }

    static BoxCollider Box(GameObject go, Vector3 size, float centerY = 0)
    {
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.size = size;
        box.center = new Vector3(0, centerY, 0);
        return box;
    }

    /// <summary>An Animation with these clips; the first is its default clip.</summary>
    static Animation Clips(GameObject go, params (string name, float length)[] clips)
    {
        Animation animation = go.AddComponent<Animation>();
        foreach (var (name, length) in clips)
            animation.AddClip(new AnimationClip { name = name, length = length }, name);
        return animation;
    }

    /// <summary>Adds the component and sets its fields by name, as Unity's serializer would.</summary>
    static T Add<T>(GameObject go, params object[] fields) where T : Component
    {
        // Fields alternate name and value, so they must come in pairs with a string in each even
        // slot; pairs are applied in order, so a later pair for the same member overwrites an
        // earlier one.
        T component = go.AddComponent<T>();
        for (int i = 0; i < fields.Length; i += 2)
            Set(component, (string)fields[i], fields[i + 1]);
        return component;
    }

    /// <summary>Sets a field or property, public or not, of the object or its base types.</summary>
    public static void Set(object target, string member, object value)
    {
        // DeclaredOnly plus walking BaseType also finds private members of base classes, which a
        // lookup of inherited members would miss. The nearest declaring type wins, and within one
        // type a field wins over a property of the same name.
        const BindingFlags all = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        // A Type target stands for that type's static members, which are set with a null owner.
        for (Type t = target as Type ?? target.GetType(); t is not null; t = t.BaseType)
        {
            object owner = target is Type ? null : target;
            if (t.GetField(member, all) is FieldInfo f)
            {
                f.SetValue(owner, Value(value, f.FieldType));
                return;
            }
            if (t.GetProperty(member, all) is PropertyInfo p)
            {
                p.SetValue(owner, Value(value, p.PropertyType));
                return;
            }
        }
        throw new MissingMemberException(target.ToString(), member);
    }

    /// <summary>
    /// A string is converted to the member's type by Engine.Convert, which is how set's text values
    /// arrive. A non-string given to an enum member, such as an int, becomes that enum value.
    /// Anything else must already fit the member's type.
    /// </summary>
    static object Value(object value, Type type) =>
        value is string s && type != typeof(string) ? Engine.Convert(s, type) : type.IsEnum ? Enum.ToObject(type, value) : value;
}
