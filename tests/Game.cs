using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A fresh launch of the game on the stand-in engine, and a few ways to look inside it.</summary>
public static class Game
{
    /// <summary>Loads the menu, as the program does, and then the game scene if asked; saved runs first, as a saved game.</summary>
    public static void Launch(int scene = 0, int ads = 1, int moreGames = 1, Action saved = null)
    {
        Engine.Reset();
        saved?.Invoke();
        foreach (FieldInfo f in typeof(SDKManager).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters)
            .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)).Where(f => !f.IsInitOnly && !f.IsLiteral))
        {
            if (f.GetValue(null) is IList list && list is not Array)
                list.Clear();
            else
                f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
        }
        AndroidActivity.AdPolicy = ads;
        AndroidActivity.MoreGames = moreGames;
        Scenes.Fill();
        Load(0);
        if (scene != 0)
            Load(scene);
    }

    public static void Load(int scene)
    {
        SceneManager.LoadScene(scene);
        Engine.Run(2 * Engine.FrameSeconds);
    }

    public static GameObject Find(string name) => GameObject.Find(name);
    public static T Get<T>(string name) => GameObject.Find(name).GetComponent<T>();

    public static object Field(object target, string name)
    {
        for (Type t = target.GetType(); t != null; t = t.BaseType)
            if (t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly) is FieldInfo f)
                return f.GetValue(target);
        throw new MissingFieldException(name);
    }

    /// <summary>The player turns to look at the target, standing at that point.</summary>
    public static void LookAt(string target, Vector3 from)
    {
        Transform player = Find("Player").transform;
        player.position = from;
        player.rotation = Quaternion.LookRotation(Find(target).transform.position - from, Vector3.up);
    }
}
