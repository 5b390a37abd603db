/*
 * Drives the game from text commands, one per line. StartServer starts a GameServer seeded with
 * the perma level ids of the first level pack and publishes its URL in the GAME_SERVER environment
 * variable; LoadMenu registers the scenes on its first call and loads "Menu". Do parses a line and
 * dispatches it: presses reach components by reflection, dialog clicks go to GUI, waits advance
 * engine frames, and screen reads back the visible texts. After a successful press or a dialog
 * click, FrameAndLoad advances the engine so the next command already sees any scene that action
 * loaded.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays the player's part: starts the game server stand-in, loads the menu and runs one action
/// per line (press, dialog, wait, screen).
/// </summary>
public static class Play
{
    /// <summary>
    /// Set on the first LoadMenu, so the scenes are registered only once however often the menu is
    /// loaded.
    /// </summary>
    private static bool registered;

    public static GameServer StartServer()
    {
        // Sets both the default for new threads and the current thread, so formatting and parsing
        // do not depend on the machine's locale.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        // Takes level pack 0, so at least one pack must exist or the index throws.
        int[] tutorialLevels = LevelManager.getInstance().getLevelPacks()[0].getLevelInformations()
            .Select(li => li.getPermaLevelId()).ToArray();
        GameServer server = new GameServer(NetworkConfig.CLIENT_SECRET, tutorialLevels);
        string url = server.Start();
        // Code that reads GAME_SERVER finds this server; the caller owns the server and must
        // dispose of it.
        Environment.SetEnvironmentVariable("GAME_SERVER", url);
        return server;
    }

    public static void LoadMenu()
    {
        if (!registered)
        {
            Scenes.RegisterAll();
            registered = true;
        }
        Application.LoadLevel("Menu");
        // Two frames run after the load request so the menu scene is in place before the first
        // command is read.
        EngineHost.Frame();
        EngineHost.Frame();
    }

    /// <summary>Runs one player action and returns what to print ("" if nothing).</summary>
    public static string Do(string line)
    {
        if (line == null) return "";
        line = line.Trim();
        // Null, blank and '#' lines return "", which Main prints as nothing.
        if (line.Length == 0 || line.StartsWith("#")) return "";
        // The line is non-empty after Trim, so words[0] always exists.
        string[] words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
        switch (words[0])
        {
            case "press":
                if (words.Length < 3) return "usage: press <object> <Component.method> [argument]";
                // Words after the third are joined with single spaces, e.g. "press Name
                // InputField.x  Bob   Smith" gives the argument "Bob Smith".
                string argument = words.Length > 3 ? string.Join(" ", words.Skip(3)) : null;
                return Press(words[1], words[2], argument);
            case "dialog":
                if (words.Length < 2) return "usage: dialog <Yes|No|OK>";
                GUI.Click(words[1]);
                FrameAndLoad();
                return "";
            case "wait":
                float seconds;
                if (words.Length < 2 || !float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
                    return "usage: wait <seconds>";
                // Seconds are rounded to whole frames; with a frame time of 0.02, "wait 0.5" runs
                // 25 frames, and the loop stops early once quit is requested.
                int frames = (int)Math.Round(seconds / EngineHost.FrameTime);
                for (int i = 0; i < frames && !EngineHost.QuitRequested; i++) EngineHost.Frame();
                return "";
            case "screen":
                return ScreenText();
            default:
                return "unknown command";
        }
    }

    /// <summary>
    /// One frame, plus one more when that frame loaded a scene, so the new scene's objects exist
    /// for the next command.
    /// </summary>
    private static void FrameAndLoad()
    {
        EngineHost.Frame();
        if (EngineHost.SceneLoadedInLastFrame) EngineHost.Frame();
    }

    private static string Press(string objectName, string member, string argument)
    {
        GameObject go = GameObject.Find(objectName);
        // GameObject.Find returns only active objects, hence the wording.
        if (go == null) return "no active object " + objectName;
        int dot = member.LastIndexOf('.');
        // A dot at position 0 or at the end leaves an empty type or method name; "Button.onClick"
        // splits into "Button" and "onClick".
        if (dot <= 0 || dot == member.Length - 1) return "expected <Component.method>, got " + member;
        string typeName = member.Substring(0, dot), memberName = member.Substring(dot + 1);

        Toggle toggle = go.GetComponent<Toggle>();
        if (toggle != null)
        {
            if (!toggle.interactable) return objectName + " is not interactable";
            // The toggle flips before the method runs, as a click would; a non-interactable toggle
            // stops the press before anything changes.
            toggle.isOn = !toggle.isOn;
        }
        InputField input = go.GetComponent<InputField>();
        // The field gets its text before the call, so the named method reads the new value.
        if (input != null && argument != null) input.text = argument;

        // Matches by short type name on the pressed object first, skipping null entries; if none
        // matches, any active component of that type anywhere in the scene is used.
        Component component = go.GetComponents<Component>().FirstOrDefault(c => c != null && c.GetType().Name == typeName);
        if (component == null)
        {
            Type type = FindComponentType(typeName);
            if (type == null) return "no component type " + typeName;
            component = UnityEngine.Object.FindObjectOfType(type) as Component;
            if (component == null) return "no active " + typeName + " in the scene";
        }

        bool called;
        string error = Invoke(component, memberName, argument, out called);
        // Nothing ran, so no frame advances; if the member threw, frames still advance and its
        // error is returned.
        if (!called) return error;
        FrameAndLoad();
        return error ?? "";
    }

    private static Type FindComponentType(string name)
    {
        foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
        {
            Type[] types;
            try { types = assembly.GetTypes(); }
            catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
            foreach (Type t in types)
                if (t.Name == name && typeof(Component).IsAssignableFrom(t)) return t;
        }
        return null;
    }

    /// <summary>Calls the method or invokes the event-like member; returns null or a one-line error.</summary>
    private static string Invoke(Component component, string memberName, string argument, out bool called)
    {
        called = false;
        Type type = component.GetType();
        string where = type.Name + "." + memberName;
        // DeclaredOnly plus the walk up the base chain finds private members of base classes too,
        // derived types first.
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        try
        {
            List<MethodInfo> methods = new List<MethodInfo>();
            for (Type t = type; t != null; t = t.BaseType)
                methods.AddRange(t.GetMethods(flags).Where(m => m.Name == memberName && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition));
            if (methods.Count > 0)
            {
                // Prefers the overload whose arity matches whether an argument was given, else the
                // first candidate; with no argument and only f(int), Convert supplies 0.
                MethodInfo method = methods.FirstOrDefault(m => m.GetParameters().Length == (argument != null ? 1 : 0)) ?? methods[0];
                ParameterInfo[] parameters = method.GetParameters();
                object[] args = new object[parameters.Length];
                // Convert runs before called is set, so an argument that fails to parse returns
                // its error without advancing frames.
                if (parameters.Length == 1) args[0] = Convert(argument, parameters[0]);
                called = true;
                method.Invoke(component, args);
                return null;
            }
            object value = null;
            bool found = false;
            // With no method, a field or non-indexed property is read instead; its value must have
            // a public parameterless Invoke(), as a delegate or a UnityEvent such as
            // Button.onClick does.
            for (Type t = type; t != null && !found; t = t.BaseType)
            {
                FieldInfo field = t.GetField(memberName, flags);
                if (field != null) { value = field.GetValue(component); found = true; break; }
                PropertyInfo property = t.GetProperty(memberName, flags);
                if (property != null && property.GetIndexParameters().Length == 0) { value = property.GetValue(component); found = true; }
            }
            if (!found) return "no member " + where;
            if (value == null) return where + " is null";
            MethodInfo invoke = value.GetType().GetMethod("Invoke", BindingFlags.Instance | BindingFlags.Public, null, Type.EmptyTypes, null);
            if (invoke == null) return "no parameterless Invoke() on " + where;
            called = true;
            invoke.Invoke(value, null);
            return null;
        }
        catch (TargetInvocationException e)
        {
            // Unwraps the reflection wrapper so the message names the member's own exception.
            Exception inner = e.InnerException ?? e;
            return OneLine(where + ": " + inner.GetType().Name + ": " + inner.Message);
        }
        catch (Exception e)
        {
            return OneLine(where + ": " + e.GetType().Name + ": " + e.Message);
        }
    }

    private static object Convert(string argument, ParameterInfo parameter)
    {
        Type type = parameter.ParameterType;
        if (argument == null)
        {
            // Without an argument: the parameter's default value, else zero for value types and
            // null for reference types.
            if (parameter.HasDefaultValue) return parameter.DefaultValue;
            return type.IsValueType ? Activator.CreateInstance(type) : null;
        }
        if (type == typeof(string)) return argument;
        // bool.Parse accepts "true" or "false" in any case; enums are parsed ignoring case;
        // anything else goes through ChangeType.
        if (type == typeof(bool)) return bool.Parse(argument);
        if (type == typeof(int)) return int.Parse(argument, CultureInfo.InvariantCulture);
        if (type == typeof(float)) return float.Parse(argument, CultureInfo.InvariantCulture);
        if (type.IsEnum) return Enum.Parse(type, argument, true);
        return System.Convert.ChangeType(argument, type, CultureInfo.InvariantCulture);
    }

    private static string OneLine(string text)
    {
        // "\r\n" is replaced first, so "a\r\nb" becomes "a | b" rather than getting two
        // separators.
        return (text ?? "").Replace("\r\n", " | ").Replace("\n", " | ").Replace("\r", " | ");
    }

    /// <summary>The visible texts of the active scene objects, then the dialog texts.</summary>
    private static string ScreenText()
    {
        List<string> lines = new List<string>();
        // For each active object, prefixes "Parent/Name: " and adds its Text, InputField, TextMesh
        // and playing EffectManager texts in that order; dialog texts follow, and all lines are
        // joined with "\n".
        foreach (GameObject go in EngineHost.SceneObjects())
        {
            if (go == null || !go.activeInHierarchy) continue;
            Transform parent = go.transform.parent;
            string prefix = (parent != null ? parent.gameObject.name + "/" : "") + go.name + ": ";
            Text text = go.GetComponent<Text>();
            if (text != null && !string.IsNullOrEmpty(text.text)) lines.Add(prefix + OneLine(text.text));
            InputField input = go.GetComponent<InputField>();
            if (input != null && !string.IsNullOrEmpty(input.text)) lines.Add(prefix + OneLine(input.text));
            TextMesh mesh = go.GetComponent<TextMesh>();
            if (mesh != null && !string.IsNullOrEmpty(mesh.text)) lines.Add(prefix + OneLine(mesh.text));
            EffectManager effect = go.GetComponent<EffectManager>();
            if (effect != null && effect.Playing && !string.IsNullOrEmpty(effect.Text)) lines.Add(prefix + OneLine(effect.Text));
        }
        if (GUI.drawn != null)
            foreach (string drawn in GUI.drawn)
                if (!string.IsNullOrEmpty(drawn)) lines.Add("dialog: " + OneLine(drawn));
        return string.Join("\n", lines);
    }
}
