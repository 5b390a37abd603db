// Stand-in for the game engine (namespaces UnityEngine, UnityEngine.UI, UnityEngine.Events): the
// camera, 2D bodies and colliders, display and sound parts that only hold data, the immediate GUI
// that DialogBox draws, web requests (WWW over real HTTP, with GAME_SERVER replacing the scheme
// and host of the code's URLs) and the UI widgets.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;

namespace UnityEngine
{
    /// <summary>A plain orthographic mapping: the screen centre shows the camera position.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public static Camera main { get { GameObject go = GameObject.FindWithTag("MainCamera"); return go == null ? null : go.GetComponent<Camera>(); } }
        float PixelsPerUnit { get { return Screen.height / (2 * orthographicSize); } }
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) / PixelsPerUnit, c.y + (p.y - Screen.height / 2f) / PixelsPerUnit, c.z + p.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) * PixelsPerUnit + Screen.width / 2f, (p.y - c.y) * PixelsPerUnit + Screen.height / 2f, p.z - c.z);
        }
    }

    public class Rigidbody2D : Component
    {
        public float mass = 1;
        public bool isKinematic;
        public Vector2 velocity { get; set; }
        internal Vector2 force;
        public Vector2 position { get { return transform.position; } set { transform.position = new Vector3(value.x, value.y, transform.position.z); } }
        public void AddForce(Vector2 f) { force += f; }
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        internal abstract Vector2 HalfExtents { get; }
        internal virtual bool IsCircle { get { return false; } }
        internal bool Overlaps(Collider2D other)
        {
            Vector2 a = transform.position, b = other.transform.position;
            if (IsCircle && other.IsCircle) return Vector2.Distance(a, b) < HalfExtents.x + other.HalfExtents.x;
            if (IsCircle || other.IsCircle)
            {
                Collider2D circle = IsCircle ? this : other, box = IsCircle ? other : this;
                Vector2 c = circle.transform.position, bc = box.transform.position, h = box.HalfExtents;
                Vector2 nearest = new Vector2(Math.Max(bc.x - h.x, Math.Min(c.x, bc.x + h.x)), Math.Max(bc.y - h.y, Math.Min(c.y, bc.y + h.y)));
                return Vector2.Distance(c, nearest) < circle.HalfExtents.x;
            }
            return Math.Abs(a.x - b.x) < HalfExtents.x + other.HalfExtents.x && Math.Abs(a.y - b.y) < HalfExtents.y + other.HalfExtents.y;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override Vector2 HalfExtents { get { return size / 2; } }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override Vector2 HalfExtents { get { return new Vector2(radius, radius); } }
        internal override bool IsCircle { get { return true; } }
    }

    public class Material
    {
        public Color color = Color.white;
        Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public Material() { }
        public Material(Material source) { color = source.color; colors = new Dictionary<string, Color>(source.colors); }
        /// <summary>
        /// In this stub SetColor only stores the value and never changes color, unlike Unity, where
        /// setting the main colour property also changes Material.color.
        /// </summary>
        public void SetColor(string property, Color value) { colors[property] = value; }
    }

    /// <summary>material gives this renderer its own copy of the shared material, as the engine does.</summary>
    public class Renderer : Component
    {
        public Material sharedMaterial;
        Material instance;
        public Material material
        {
            get { if (instance == null) instance = sharedMaterial == null ? new Material() : new Material(sharedMaterial); return instance; }
            set { sharedMaterial = instance = value; }
        }
    }

    public class TrailRenderer : Renderer { }
    public class Mesh : Object { }
    public class SkinnedMeshRenderer : Renderer { public Mesh sharedMesh; }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class Texture2D : Object
    {
        public int width = 1, height = 1;
    }

    public class Sprite : Object
    {
        public Texture2D texture;
        /// <summary>
        /// This stub ignores rect and pivot and only keeps the texture and its name, unlike Unity,
        /// which cuts the sprite from that rectangle around that pivot.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture, name = texture.name }; }
    }

    /// <summary>Loads placeholder images from the Resources folder beside the program.</summary>
    public static class Resources
    {
        /// <summary>
        /// This stub returns a Texture2D with only a name and the width and height read from the
        /// file, with no pixel data, unlike Unity, which loads the asset from a Resources folder as
        /// its own type.
        /// </summary>
        public static Object Load(string path)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".png");
            if (!File.Exists(file)) return null;
            byte[] png = File.ReadAllBytes(file);
            return new Texture2D { name = path, width = png[16] << 24 | png[17] << 16 | png[18] << 8 | png[19], height = png[20] << 24 | png[21] << 16 | png[22] << 8 | png[23] };
        }
    }

    public class Animator : Behaviour
    {
        public float speed = 1;
        List<string> setTriggers = new List<string>();
        public List<string> triggers { get { return setTriggers; } }
        /// <summary>
        /// This stub only appends the name to the list, unlike Unity, which sets the trigger
        /// parameter on the animation controller.
        /// </summary>
        public void SetTrigger(string name) { setTriggers.Add(name); }
    }

    public class AudioSource : Behaviour
    {
        public int playCount;
        /// <summary>
        /// This stub only counts calls and plays no sound, unlike Unity.
        /// </summary>
        public void Play() { playCount++; }
    }

    public static class AudioListener
    {
        public static float volume = 1;
    }

    public static class Handheld
    {
        /// <summary>
        /// This stub does nothing, unlike Unity, which vibrates a handheld device.
        /// </summary>
        public static void Vibrate() { }
    }

    public static class Gizmos
    {
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }

    /// <summary>Immediate GUI: Box and Label texts are remembered for the pass; Button returns true in the pass after the host clicked that text.</summary>
    public static class GUI
    {
        public static List<string> drawn = new List<string>();
        internal static string clicked;
        public static void Click(string buttonText) { clicked = buttonText; }
        public static void Box(Rect position, string text) { drawn.Add(text); }
        public static void Label(Rect position, string text) { drawn.Add(text); }
        /// <summary>
        /// This stub returns true on every pass until Click names another text, unlike Unity, which
        /// returns true only in the pass where the mouse is released over the button.
        /// </summary>
        public static bool Button(Rect position, string text) { return text == clicked; }
    }

    public class WWWForm
    {
        internal List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string name, string value) { fields.Add(new KeyValuePair<string, string>(name, value)); }
        public void AddField(string name, int value) { AddField(name, value.ToString()); }
    }

    /// <summary>A request that is done when constructed: a POST with the form's fields, else a GET.</summary>
    public class WWW
    {
        static HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };
        public string text = "";
        public string error;
        /// <summary>
        /// This stub's request finishes inside the constructor, so isDone is always true, unlike
        /// Unity's WWW, which loads in the background and reports false until it finishes.
        /// </summary>
        public bool isDone { get { return true; } }

        public WWW(string url) : this(url, null) { }
        public WWW(string url, WWWForm form)
        {
            try
            {
                HttpRequestMessage request = new HttpRequestMessage(form == null ? HttpMethod.Get : HttpMethod.Post, Address(url));
                if (form != null) request.Content = new FormUrlEncodedContent(form.fields);
                using (HttpResponseMessage response = client.Send(request))
                {
                    text = new StreamReader(response.Content.ReadAsStream()).ReadToEnd();
                    if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e) { error = e.Message; }
        }

        static string Address(string url)
        {
            string server = Environment.GetEnvironmentVariable("GAME_SERVER");
            return string.IsNullOrEmpty(server) ? url : server.TrimEnd('/') + new Uri(url).PathAndQuery;
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void RemoveAllListeners() { listeners.Clear(); }
        public void Invoke() { foreach (UnityAction a in listeners.ToList()) a(); }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public struct ColorBlock
    {
        public Color normalColor, disabledColor;
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
        public ColorBlock colors = new ColorBlock { normalColor = Color.white, disabledColor = Color.gray };
    }

    public class Toggle : Selectable { public bool isOn; }
    public class InputField : Selectable { public string text = ""; }
    public class Scrollbar : Selectable { public float value; }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEngine.Events.UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }
}
