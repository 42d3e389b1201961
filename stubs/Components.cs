// Stand-in for the Unity engine: camera, 2D physics, art, sound, effects, animation, WWW, UI and
// pointer events. Art and sound are named blank placeholders; what a player would see or hear is printed.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;

namespace UnityEngine
{
    /// <summary>Orthographic, looking along +z.</summary>
    public class Camera : Behaviour
    {
        public static Camera main;
        public float orthographicSize = 5f;

        /// <summary>
        /// Camera.main here is simply the first Camera created, whatever its tag. In Unity it is
        /// the first enabled camera tagged MainCamera.
        /// </summary>
        public Camera() { if (main == null) main = this; }

        float HalfWidth => orthographicSize * Screen.width / Screen.height;

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x / Screen.width * 2 - 1) * HalfWidth, c.y + (p.y / Screen.height * 2 - 1) * orthographicSize, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(((p.x - c.x) / HalfWidth + 1) / 2 * Screen.width, ((p.y - c.y) / orthographicSize + 1) / 2 * Screen.height, p.z - c.z);
        }
    }

    public class Collider2D : Behaviour { }

    /// <summary>An axis-aligned box around the object's position plus offset, both scaled.</summary>
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1), offset;

        internal (Vector2 min, Vector2 max) Bounds()
        {
            Vector3 s = transform.lossyScale, p = transform.position;
            float cx = p.x + offset.x * s.x, cy = p.y + offset.y * s.y, hx = Math.Abs(size.x * s.x) / 2, hy = Math.Abs(size.y * s.y) / 2;
            return (new Vector2(cx - hx, cy - hy), new Vector2(cx + hx, cy + hy));
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
    }

    public static class Physics2D
    {
        /// <summary>With a zero direction the ray is a point: the collider nearest the camera wins.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask) =>
            RaycastAll(origin, direction, distance, layerMask).FirstOrDefault();

        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            var hits = new List<(float t, float z, Collider2D c)>();
            foreach (BoxCollider2D box in Host.objects.Where(o => o.activeInHierarchy && (layerMask & (1 << o.layer)) != 0)
                .SelectMany(o => o.components.OfType<BoxCollider2D>()).Where(b => b.enabled))
            {
                var (min, max) = box.Bounds();
                float enter = 0, exit = distance;
                bool miss = false;
                foreach (var (o, d, lo, hi) in new[] { (origin.x, direction.x, min.x, max.x), (origin.y, direction.y, min.y, max.y) })
                {
                    if (d == 0) { miss |= o < lo || o > hi; continue; }
                    float t1 = (lo - o) / d, t2 = (hi - o) / d;
                    enter = Math.Max(enter, Math.Min(t1, t2));
                    exit = Math.Min(exit, Math.Max(t1, t2));
                }
                if (!miss && enter <= exit) hits.Add((enter, box.transform.position.z, box));
            }
            return hits.OrderBy(h => h.t).ThenBy(h => h.z).Select(h => new RaycastHit2D { collider = h.c }).ToArray();
        }
    }

    public class Texture2D : Object
    {
        public int width, height;
    }

    public class Sprite : Object
    {
        public Texture2D texture;

        /// <summary>
        /// This stub ignores rect and pivot. Unity's Sprite.Create uses them to set the sprite's
        /// area and pivot.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) =>
            new Sprite { texture = texture, name = texture.name };
    }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
    }

    public class AudioClip : Object { }

    public static class AudioListener
    {
        public static float volume = 1f;
    }

    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip)
        {
            if (AudioListener.volume > 0f && clip != null) Console.WriteLine("sound: " + clip.name);
        }
    }

    /// <summary>Alive for duration seconds after Play; playOnAwake plays it when it wakes.</summary>
    public class ParticleSystem : Component
    {
        public bool playOnAwake;
        public float duration = 1f;
        float end = -1f;

        void Awake()
        {
            if (playOnAwake) Play();
        }

        public void Play()
        {
            end = Time.time + duration;
            Console.WriteLine("effect: " + gameObject.name);
        }

        public bool IsAlive() => Time.time < end;
    }

    /// <summary>A trigger listed in triggerEvents ends in that function, sent to the object as an animation event.</summary>
    public class Animator : Behaviour
    {
        public Dictionary<string, string> triggerEvents = new Dictionary<string, string>();

        /// <summary>
        /// The mapped function runs at once, inside this call. In Unity an animation event fires
        /// only when the playing animation reaches it, on a later frame.
        /// </summary>
        public void SetTrigger(string name)
        {
            if (triggerEvents.TryGetValue(name, out string function))
                foreach (MonoBehaviour b in gameObject.components.OfType<MonoBehaviour>().ToList()) Host.Call(b, function);
        }
    }

    public struct Keyframe
    {
        public float time, value;
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    /// <summary>Linear between keys, held flat before the first and after the last.</summary>
    public class AnimationCurve
    {
        public Keyframe[] keys;
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        /// <summary>
        /// Interpolates linearly between keys. Unity evaluates curves with each key's tangents, so
        /// its values between keys differ.
        /// </summary>
        public float Evaluate(float t)
        {
            if (t <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
                if (t <= keys[i].time)
                    return keys[i - 1].value + (keys[i].value - keys[i - 1].value) * (t - keys[i - 1].time) / (keys[i].time - keys[i - 1].time);
            return keys[keys.Length - 1].value;
        }
    }

    public class WaitForSeconds
    {
        public float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>A real HTTP GET, done by the time the object is made; a coroutine that yields it resumes next frame.</summary>
    public class WWW
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };
        public string text = string.Empty, error;
        public byte[] bytes = new byte[0];

        public WWW(string url)
        {
            try
            {
                // The request blocks here for up to five seconds. Unity's WWW returns at once and
                // downloads in the background.
                HttpResponseMessage reply = client.GetAsync(url).Result;
                bytes = reply.Content.ReadAsByteArrayAsync().Result;
                text = System.Text.Encoding.UTF8.GetString(bytes);
                if (!reply.IsSuccessStatusCode) error = (int)reply.StatusCode + " " + reply.ReasonPhrase;
            }
            catch (Exception e)
            {
                error = e.GetBaseException().Message;
            }
        }

        /// <summary>Sized from the PNG header.</summary>
        public Texture2D texture => new Texture2D
        {
            name = "downloaded image",
            width = bytes.Length >= 24 ? bytes[16] << 24 | bytes[17] << 16 | bytes[18] << 8 | bytes[19] : 0,
            height = bytes.Length >= 24 ? bytes[20] << 24 | bytes[21] << 16 | bytes[22] << 8 | bytes[23] : 0
        };
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = string.Empty;
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = new Color(1, 1, 1, 1);
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }
}
