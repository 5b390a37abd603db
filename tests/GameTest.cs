using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a fresh game, as a new run of the start would: every static field of the
/// game, the stand-ins and the start goes back to its first value, a new game server runs on a free
/// port, and the menu is loaded. Tests then play with the same actions a player types.
/// </summary>
public abstract class GameTest : IDisposable
{
    static List<KeyValuePair<FieldInfo, object>> firstValues;
    protected readonly GameServer server;

    protected GameTest()
    {
        RestoreStatics();
        server = Play.StartServer();
        Play.LoadMenu();
    }

    public void Dispose() { server.Dispose(); }

    protected static string Do(params string[] actions)
    {
        return string.Join("\n", actions.Select(Play.Do).Where(s => s != ""));
    }

    protected static string Screen() { return Play.Do("screen"); }

    protected static T Find<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T>(); }

    /// <summary>Online, then a tap on a level of the chooser: the game joins or creates its room.</summary>
    protected static void QueueOnline(string level = "Pack1Level1")
    {
        Do("press Online Online.OnClick", "wait 0.2", "press PopupClose Button.onClick", "press " + level + " LevelHandler.startLevel", "wait 0.2");
    }

    /// <summary>Saves a best time for the levels and starts the menu again, as after races in an earlier run.</summary>
    protected static void BestTimes(float time, params string[] scenes)
    {
        foreach (string scene in scenes) PlayerPrefs.SetFloat("li_" + scene, time);
        Application.LoadLevel("Menu");
        EngineHost.Frame();
        LevelManager.reload();
        EngineHost.Frame();
    }

    /// <summary>Closes the pop-ups one at a time and returns their messages.</summary>
    protected static List<string> ClosePopups()
    {
        List<string> shown = new List<string>();
        UnityEngine.UI.Text message = Find<GameEventViewer>().message;
        for (Do("wait 0.1"); message.text != "" && shown.Count < 30; Do("press PopupClose Button.onClick", "wait 0.1")) shown.Add(message.text);
        return shown;
    }

    /// <summary>Runs right, jumps over the death zone and reaches the goal of a level's layout.</summary>
    protected static void RunToGoal()
    {
        Do("press Right ButtonHandler.SetAxisPositiveState Horizontal", "wait 1.5", "press Jump ButtonHandler.SetDownState Jump",
            "wait 0.3", "press Jump ButtonHandler.SetUpState Jump", "wait 1.5", "press Right ButtonHandler.SetAxisNeutralState Horizontal");
    }

    static void RestoreStatics()
    {
        IEnumerable<FieldInfo> fields = new[] { typeof(LevelManager), typeof(EngineHost), typeof(Play) }
            .SelectMany(a => a.Assembly.GetTypes()).Where(t => !t.ContainsGenericParameters)
            .SelectMany(t => { RuntimeHelpers.RunClassConstructor(t.TypeHandle); return t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic); })
            .Where(f => !f.IsLiteral && !f.IsInitOnly);
        if (firstValues == null) firstValues = fields.Select(f => new KeyValuePair<FieldInfo, object>(f, f.GetValue(null))).ToList();
        foreach (KeyValuePair<FieldInfo, object> first in firstValues)
        {
            // Collections start empty again; other values go back to what they were.
            object value = first.Value is ICollection || first.Value is IEnumerable && first.Value.GetType().IsGenericType
                ? Activator.CreateInstance(first.Value.GetType()) : first.Value;
            first.Key.SetValue(null, value);
        }
    }
}
