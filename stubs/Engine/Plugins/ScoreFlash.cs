// Stand-in for the ScoreFlash plug-in: each pushed message is drawn as a GUI label for two seconds (at its world point or mid-screen)
// and handed to Pushed, so that a host that looks later still sees it.
using System;
using System.Collections.Generic;
using NarayanaGames.ScoreFlashComponent;
using UnityEngine;

namespace NarayanaGames.ScoreFlashComponent
{
    public class ScoreMessage
    {
        internal string text;
        internal GUIStyle style;
        internal Rect rect;
        internal float until;
    }
}

public class ScoreFlash : MonoBehaviour
{
    public static Action<string> Pushed;
    readonly List<ScoreMessage> messages = new List<ScoreMessage>();

    public ScoreMessage PushLocal(object msg, GUIStyle style) => Push(msg, style, new Vector2(Screen.width / 2f, Screen.height / 3f));

    public ScoreMessage PushWorld(Vector3 worldPos, Vector2 screenOffset, object msg, GUIStyle style)
    {
        Camera cam = Camera.main;
        if (cam == null)
            return PushLocal(msg, style);
        Vector3 p = cam.WorldToScreenPoint(worldPos);
        return Push(msg, style, new Vector2(p.x + screenOffset.x, Screen.height - p.y + screenOffset.y));
    }

    ScoreMessage Push(object msg, GUIStyle style, Vector2 centre)
    {
        var m = new ScoreMessage { text = msg + "", style = style, rect = new Rect(centre.x - 150, centre.y - 20, 300, 40), until = Time.time + 2 };
        messages.Add(m);
        Pushed?.Invoke(m.text);
        return m;
    }

    void OnGUI()
    {
        messages.RemoveAll(m => Time.time > m.until);
        foreach (var m in messages)
            GUI.Label(m.rect, m.text, m.style ?? GUI.skin.label);
    }
}
