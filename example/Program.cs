/*
 * Main fixes the process culture and reads option pairs into AndroidActivity's static settings. It
 * then registers the scenes, loads scene 0 and lets two frames pass before reading input. Each
 * line is split into tokens, echoed and handed to Run, which dispatches on the first token. An
 * exception from a command is printed and the loop carries on. After each command the queued
 * messages are printed and cleared, so each appears once, after the command that queued it.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

/// <summary>
/// Starts the game on the stand-in engine: loads the menu, then runs one command a line from standard input
/// (the engine's and the player's part) until "quit" or the end of input, printing the screen's messages.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        // Setting both cultures makes float.Parse and the printing of numbers behave the same on
        // every machine; under a decimal-comma culture "0.5" would not read as one half.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        // Options are read as name-value pairs; an unknown name is skipped together with its
        // value, and a lone trailing argument is ignored because i + 1 must stay inside the array.
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--ads")
                AndroidActivity.AdPolicy = int.Parse(args[i + 1]);
            else if (args[i] == "--more-games")
                AndroidActivity.MoreGames = int.Parse(args[i + 1]);
        }
        Scenes.Fill();
        SceneManager.LoadScene(0);
        Engine.Run(2 * Engine.FrameSeconds);
        string line;
        while (!Engine.Quitting && (line = Console.ReadLine()) != null)
        {
            // A token is either a double-quoted run, kept whole with its quotes trimmed, or a run
            // of non-blank characters: press "Buy Button" OnClick gives the three tokens press,
            // Buy Button and OnClick.
            string[] a = Regex.Matches(line, "\"[^\"]*\"|\\S+").Select(m => m.Value.Trim('"')).ToArray();
            // Blank lines and lines whose first token starts with # are skipped without being
            // echoed.
            if (a.Length == 0 || a[0].StartsWith("#"))
                continue;
            Console.WriteLine("> " + line);
            try
            {
                Run(a);
            }
            catch (Exception e)
            {
                // Missing arguments are reported here too, as an IndexOutOfRangeException from the
                // command's a[n].
                Console.WriteLine("error: " + e.GetType().Name + ": " + e.Message);
            }
            foreach (string message in MessageArray.message)
                Console.WriteLine("message: " + message);
            MessageArray.message.Clear();
        }
        return 0;
    }

    static void Run(string[] a)
    {
        switch (a[0])
        {
            case "wait":
                Engine.Run(float.Parse(a[1]));
                break;
            case "press":
                // press OBJECT METHOD [ARG] passes the optional fourth token as the method's only
                // argument, or null when there is none.
                Find(a[1]).SendMessage(a[2], a.Length > 3 ? a[3] : null);
                break;
            case "touch":
                // An object without an EventTrigger makes GetComponent return null, so the call
                // fails and the loop reports it.
                Find(a[1]).GetComponent<EventTrigger>().OnPointerDown(new PointerEventData());
                break;
            case "key":
                Input.Press(Enum.Parse<KeyCode>(a[1]));
                break;
            case "put":
                Find(a[1]).transform.position = Position(a);
                break;
            case "face":
                Transform t = Find(a[1]).transform;
                t.rotation = Quaternion.LookRotation(Find(a[2]).transform.position - t.position, Vector3.up);
                break;
            case "set":
                Set(a[1], a[2], a[3]);
                break;
            case "spawn":
                Console.WriteLine("spawned " + UnityEngine.Object.Instantiate(Resources.Load(a[1]), Position(a), Quaternion.identity).name);
                break;
            case "pref":
                if (a.Length > 2)
                    ProtectedPrefs.SetInt(a[1], int.Parse(a[2]));
                // The value is tried as a string, then as a float, then as an int, because
                // ProtectedPrefs hashes the type name with the value. An int stored as 5 reads as
                // "" from GetString and 0 from GetFloat, so the int branch prints 5; a float equal
                // to 0 falls through to the int branch and prints 0.
                Console.WriteLine(a[1] + " = " + (!ProtectedPrefs.HasKey(a[1]) ? "(unset)" : ProtectedPrefs.GetString(a[1]) != "" ? ProtectedPrefs.GetString(a[1])
                    : ProtectedPrefs.GetFloat(a[1]) != 0 ? Show(ProtectedPrefs.GetFloat(a[1])) : Show(ProtectedPrefs.GetInt(a[1]))));
                break;
            case "show":
                Show(Find(a[1]));
                break;
            case "load":
                SceneManager.LoadScene(int.Parse(a[1]));
                Engine.Run(2 * Engine.FrameSeconds); // the scene loads at the end of a frame, its Starts run in the next
                break;
            case "quit":
                Application.Quit();
                break;
            default:
                Console.WriteLine("unknown command: " + a[0]);
                break;
        }
    }

    /// <summary>
    /// GameObject.Find sees only active objects; a miss becomes an exception naming the object
    /// instead of a null that would fail later.
    /// </summary>
    static GameObject Find(string name) => GameObject.Find(name) ?? throw new ArgumentException("no active object named " + name);

    static Vector3 Position(string[] a) => new Vector3(float.Parse(a[2]), float.Parse(a[3]), float.Parse(a[4]));

    /// <summary>The Inspector: OBJECT COMPONENT.MEMBER VALUE; a static member needs no component on the object.</summary>
    static void Set(string objectName, string path, string value)
    {
        string[] p = path.Split('.');
        // The type is looked up by simple name across the engine's and the game's assemblies; the
        // first match wins, and no match throws from First.
        Type type = typeof(GameObject).Assembly.GetTypes().Concat(typeof(SDKManager).Assembly.GetTypes()).First(x => x.Name == p[0]);
        // If any static member of that name exists, public or not, the object name is never looked
        // up and the value goes to the type itself.
        bool isStatic = type.GetMember(p[1], BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Length > 0;
        GameObject go = isStatic ? null : Find(objectName);
        object target = isStatic ? type : type == typeof(GameObject) ? go : go.GetComponent(type);
        Scenes.Set(target ?? throw new ArgumentException(objectName + " has no " + p[0]), p[1], value);
    }

    static void Show(GameObject go)
    {
        Console.WriteLine(go.name + ": active " + go.activeSelf + ", tag " + go.tag + ", layer " + go.layer + ", position " + go.transform.position);
        foreach (Component c in go.GetComponents<Component>())
        {
            var members = new System.Collections.Generic.List<string>();
            for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
            {
                // The game's own fields, serialized or not; of the engine's types, only what is public.
                BindingFlags flags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.DeclaredOnly
                    | (t.Assembly == typeof(GameObject).Assembly ? 0 : BindingFlags.NonPublic);
                members.AddRange(t.GetFields(flags).Where(f => !f.Name.Contains('<')).Select(f => f.Name + " " + Show(f.GetValue(f.IsStatic ? null : c))));
                members.AddRange(t.GetProperties(flags & ~BindingFlags.NonPublic).Where(p => p.GetIndexParameters().Length == 0 && p.GetMethod is not null)
                    .Select(p => p.Name + " " + Show(p.GetValue(p.GetMethod.IsStatic ? null : c))));
            }
            Console.WriteLine("  " + c.GetType().Name + ": " + string.Join(", ", members));
        }
    }

    /// <summary>
    /// Case order matters. A destroyed UnityEngine.Object compares equal to null and prints null.
    /// String comes before IEnumerable because a string is a sequence of chars, and IDictionary
    /// comes before IEnumerable so keys and values print as pairs. For example, new[] { 1, 2 }
    /// prints [1, 2].
    /// </summary>
    static string Show(object value) => value switch
    {
        null => "null",
        UnityEngine.Object o => o == null ? "null" : o.name,
        string s => s,
        IDictionary d => "{" + string.Join(", ", d.Keys.Cast<object>().Select(k => Show(k) + " " + Show(d[k]))) + "}",
        IEnumerable e => "[" + string.Join(", ", e.Cast<object>().Select(Show)) + "]",
        Delegate d => d.Method.Name,
        _ => Convert.ToString(value, CultureInfo.InvariantCulture)
    };
}
