// Helper for the plug-in stand-ins (no counterpart of its own): runs their answers on the next EngineHost.Tick, as the device would call back later.
using System;
using System.Collections.Generic;
using UnityEngine;

internal static class PluginQueue
{
    static readonly List<Action> queue = new List<Action>();

    internal static void Later(Action action)
    {
        queue.Add(action);
        EngineHost.Tick -= Run;
        EngineHost.Tick += Run;
    }

    static void Run()
    {
        EngineHost.Tick -= Run;
        var now = queue.ToArray();
        queue.Clear();
        foreach (var action in now)
        {
            try { action(); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }
}
