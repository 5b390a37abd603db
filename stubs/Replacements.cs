// Small working replacements for three pieces of outside code the game uses, written from their
// callers: JSONObject (a JSON reader, parsing through System.Text.Json), CrossPlatformInputManager
// (the touch buttons' and axes' state) and EffectManager (a text animation: playing for a short while
// after its delay).
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

public class JSONObject
{
    JsonElement element;

    public JSONObject(string text) : this(JsonDocument.Parse(text).RootElement) { }
    JSONObject(JsonElement element) { this.element = element; }

    public float n { get { return element.ValueKind == JsonValueKind.Number ? element.GetSingle() : 0; } }
    public string str { get { return element.ValueKind == JsonValueKind.String ? element.GetString() : null; } }
    public int Count { get { return element.ValueKind == JsonValueKind.Array ? element.GetArrayLength() : 0; } }
    public JSONObject this[int index] { get { return new JSONObject(element[index]); } }

    public JSONObject GetField(string name)
    {
        JsonElement field;
        return element.ValueKind == JsonValueKind.Object && element.TryGetProperty(name, out field) ? new JSONObject(field) : null;
    }
}

namespace UnitySampleAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        static Dictionary<string, float> axes = new Dictionary<string, float>();
        static HashSet<string> buttons = new HashSet<string>();

        public static void SetButtonDown(string name) { buttons.Add(name); }
        public static void SetButtonUp(string name) { buttons.Remove(name); }
        public static void SetAxisPositive(string name) { axes[name] = 1; }
        public static void SetAxisZero(string name) { axes[name] = 0; }
        public static void SetAxisNegative(string name) { axes[name] = -1; }
        public static float GetAxis(string name) { float v; return axes.TryGetValue(name, out v) ? v : 0; }
        public static bool GetButton(string name) { return buttons.Contains(name); }
    }
}

public class EffectManager : MonoBehaviour
{
    public string Text = "";
    public float duration = 2f;
    float startsAt = float.MaxValue;

    public void PlayAnimation(float delay) { startsAt = Time.time + delay; }
    public bool Playing { get { return Time.time < startsAt + duration && startsAt != float.MaxValue; } }
}
