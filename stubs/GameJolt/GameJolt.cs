// Stand-in for the Game Jolt API (sign-in, leaderboards, trophies, data store), a service: plain and in
// memory. Sign-in takes the user named by the environment variable GAMEJOLT_USER; what is sent is kept
// and logged, and succeeds only while a user is signed in.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GameJolt.API.Core
{
    public class MonoSingleton<T> where T : class, new()
    {
        static T instance;

        public static T Instance
        {
            get { return instance ?? (instance = new T()); }
        }
    }
}

namespace GameJolt.API.Objects
{
    public class User
    {
        public User(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }
}

namespace GameJolt.API
{
    public class Manager : Core.MonoSingleton<Manager>
    {
        public Objects.User CurrentUser { get; internal set; }

        internal static void Send(List<string> kept, string what, Action<bool> callback)
        {
            bool signedIn = Instance.CurrentUser != null;
            kept.Add(what);
            Debug.Log("Game Jolt: " + what + (signedIn ? "" : " (not signed in)"));
            if (callback != null)
            {
                callback(signedIn);
            }
        }
    }

    public static class Scores
    {
        public static readonly List<string> Sent = new List<string>();

        public static void Add(int value, string text, int tableID, string extraData, Action<bool> callback)
        {
            Manager.Send(Sent, "score " + value + " \"" + text + "\" to table " + tableID + " (" + extraData + ")", callback);
        }
    }

    public static class Trophies
    {
        public static readonly List<string> Sent = new List<string>();

        public static void Unlock(int id, Action<bool> callback)
        {
            Manager.Send(Sent, "trophy " + id + " unlocked", callback);
        }
    }

    public static class DataStore
    {
        public static readonly List<string> Sent = new List<string>();

        public static void Set(string key, string value, bool global, Action<bool> callback)
        {
            Manager.Send(Sent, "data " + key + " = " + value, callback);
        }
    }
}

namespace GameJolt.UI
{
    public class Manager : API.Core.MonoSingleton<Manager>
    {
        /// <summary>
        /// Opens the sign-in; on the next frame it closes, signed in as GAMEJOLT_USER when that is set,
        /// else as it was.
        /// </summary>
        public void ShowSignIn(Action<bool> callback)
        {
            Host.Later(() =>
            {
                string user = Environment.GetEnvironmentVariable("GAMEJOLT_USER");
                if (!string.IsNullOrEmpty(user))
                {
                    API.Manager.Instance.CurrentUser = new API.Objects.User(user);
                }
                callback(API.Manager.Instance.CurrentUser != null);
            });
        }
    }
}
