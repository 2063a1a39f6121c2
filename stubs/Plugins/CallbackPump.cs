// Stand-in helper shared by the SDK stand-ins: runs posted callbacks on the next frame, as the native side's messages arrive.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>Runs posted callbacks on the next frame (a callback posted while running waits for the frame after).</summary>
internal class CallbackPump : MonoBehaviour
{
    static CallbackPump instance;
    static readonly List<Action> pending = new List<Action>();

    internal static void Post(Action callback)
    {
        if (instance == null)
        {
            var go = new GameObject("CallbackPump");
            instance = go.AddComponent<CallbackPump>();
            DontDestroyOnLoad(go);
        }
        pending.Add(callback);
    }

    void Update()
    {
        var now = pending.ToArray();
        pending.Clear();
        foreach (var callback in now) callback();
    }

    void OnDestroy() { pending.Clear(); }
}
