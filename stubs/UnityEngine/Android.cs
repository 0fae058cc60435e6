// Stand-in of the Unity engine's Android bridge (not the real one), and of the game's Android activity with its
// ad and billing services: it writes each call to standard output, keeps a list of them, answers the ad policy
// and the more-games flag from its two settings, and answers every purchase unpaid.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        public virtual void Call(string methodName, params object[] args) { }
        public virtual T Call<T>(string methodName, params object[] args) => default;
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        readonly string className;
        public AndroidJavaClass(string className) { this.className = className; }

        /// <summary>UnityPlayer's currentActivity is the stand-in activity.</summary>
        public T GetStatic<T>(string fieldName) =>
            className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity" ? (T)(object)AndroidActivity.current : default;
    }

    public sealed class AndroidActivity : AndroidJavaObject
    {
        internal static readonly AndroidActivity current = new AndroidActivity();
        /// <summary>The ad policy GetAdNum answers (--ads N) and the more-games flag (--more-games N).</summary>
        public static int AdPolicy = 1, MoreGames = 1;
        public static readonly List<string> Calls = new List<string>();

        public override void Call(string methodName, params object[] args) => Answer(methodName, args);
        public override T Call<T>(string methodName, params object[] args) => Answer(methodName, args) is T t ? t : default;

        object Answer(string method, object[] args)
        {
            string call = method + "(" + string.Join(", ", args.Select(a => Convert.ToString(a, CultureInfo.InvariantCulture))) + ")";
            Calls.Add(call);
            Console.WriteLine("[android] " + call);
            switch (method)
            {
                case "GetAdNum":
                    string policy = AdPolicy.ToString(CultureInfo.InvariantCulture);
                    Engine.Post(() => UnitySendMessage("SDKManager", "GetJudgmentNumberAds", policy));
                    return null;
                case "HasMoreGameNum":
                    return MoreGames;
                case "JavaExitGame":
                    Application.Quit();
                    return null;
                default:
                    // GetJifeitTypeNum is a purchase: it stays unpaid, so nothing is delivered.
                    return null;
            }
        }

        static void UnitySendMessage(string objectName, string method, string arg) => GameObject.Find(objectName)?.SendMessage(method, arg);
    }
}
