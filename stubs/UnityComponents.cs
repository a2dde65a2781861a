// Stand-in for the Unity engine's built-in components: animator, renderers, audio, camera, 2D
// physics and input. It is not Unity: plain replacements with only what the game's scripts and the
// example call. Nothing is drawn or heard; audio and haptics print what they play.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Plays the clips its controller holds (host-built): a clip runs length/speed seconds, may leave
    /// the object at a position, then calls its end-event method on the object's scripts.
    /// </summary>
    public class Animator : Behaviour
    {
        public class Clip
        {
            public float length = 0.25f;
            public Vector3? position;
            public string endEvent;
        }

        public Dictionary<string, Clip> states = new Dictionary<string, Clip>();
        public Dictionary<string, string> triggers = new Dictionary<string, string>();
        public float speed = 1f;
        Clip playing;
        float elapsed;

        public void Play(string stateName)
        {
            states.TryGetValue(stateName, out playing);
            elapsed = 0;
        }

        public void SetTrigger(string name)
        {
            if (triggers.TryGetValue(name, out string state)) Play(state);
        }

        internal void Advance()
        {
            if (playing == null || !enabled) return;
            elapsed += Time.deltaTime;
            if (elapsed + 1e-5f < playing.length / speed) return;
            Clip done = playing;
            playing = null;
            if (done.position.HasValue) transform.position = done.position.Value;
            if (done.endEvent != null) EngineHost.SendToObject(gameObject, done.endEvent);
        }
    }

    public class Sprite : Object { }
    public class AudioClip : Object { }

    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class ParticleSystem : Component
    {
        Color color;
        public MainModule main { get { return new MainModule { system = this }; } }
        /// <summary>
        /// Play does nothing in this stub, unlike Unity, where it starts emitting particles.
        /// </summary>
        public void Play() { }

        public struct MainModule
        {
            internal ParticleSystem system;
            public Color startColor { get { return system.color; } set { system.color = value; } }
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public void PlayOneShot(AudioClip sound) { Console.WriteLine("[sound] " + (sound is null ? "none" : sound.name)); }
        public void Play() { Console.WriteLine("[music] " + (clip is null ? "none" : clip.name)); }
        /// <summary>
        /// Stop does nothing here, unlike Unity, where it stops the clip that is playing.
        /// </summary>
        public void Stop() { }
    }

    /// <summary>An orthographic camera centred on its position.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public Color backgroundColor;

        public static Camera main { get { return FindObjectsOfType<Camera>().FirstOrDefault(c => c.tag == "MainCamera"); } }
        public float aspect { get { return (float)Screen.width / Screen.height; } }
        float Unit { get { return 2f * orthographicSize / Screen.height; } }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * Unit, c.y + (p.y - Screen.height / 2f) * Unit, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            Vector3 c = transform.position;
            return new Vector3((w.x - c.x) / Unit + Screen.width / 2f, (w.y - c.y) / Unit + Screen.height / 2f, w.z - c.z);
        }
    }

    public struct ContactFilter2D
    {
        public bool useLayerMask;
        public LayerMask layerMask;
    }

    public class Collision2D
    {
        public GameObject gameObject;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Transform transform { get { return collider is null ? null : collider.transform; } }
    }

    public class Collider2D : Behaviour
    {
        public Vector2 size = new Vector2(1, 1);
        public Vector2 offset;

        internal bool Active { get { return enabled && !destroyed && gameObject.Live; } }
        Vector2 Center { get { return (Vector2)transform.position + offset; } }

        internal float Overlap(Collider2D other)
        {
            float w = (size.x + other.size.x) / 2 - Math.Abs(Center.x - other.Center.x);
            float h = (size.y + other.size.y) / 2 - Math.Abs(Center.y - other.Center.y);
            return w > 0 && h > 0 ? w * h : 0;
        }

        internal bool Holds(Vector2 p)
        {
            return Math.Abs(p.x - Center.x) <= size.x / 2 && Math.Abs(p.y - Center.y) <= size.y / 2;
        }

        /// <summary>The other boxes that overlap this one, most overlapped first, kept by the filter.</summary>
        public int OverlapCollider(ContactFilter2D filter, Collider2D[] results)
        {
            List<Collider2D> found = Physics2D.All()
                .Where(o => o != this && Overlap(o) > 0 && (!filter.useLayerMask || (filter.layerMask.value & (1 << o.gameObject.layer)) != 0))
                .OrderByDescending(o => Overlap(o)).Take(results.Length).ToList();
            for (int i = 0; i < found.Count; i++) results[i] = found[i];
            return found.Count;
        }
    }

    public class BoxCollider2D : Collider2D { }

    public static class Physics2D
    {
        internal static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        internal static List<Collider2D> All() { return Object.FindObjectsOfType<Collider2D>().Where(c => c.Active).ToList(); }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance)
        {
            // Direction and distance are ignored: the hit is the last active box that holds the
            // origin. Unity instead casts along the direction up to the distance.
            return new RaycastHit2D { collider = All().LastOrDefault(c => c.Holds(origin)) };
        }

        /// <summary>Sends OnCollisionEnter2D / OnCollisionExit2D to both sides as boxes start or stop overlapping.</summary>
        internal static void SendCollisions()
        {
            List<Collider2D> all = All();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                    if (all[i].Overlap(all[j]) > 0) now.Add((all[i], all[j]));
            foreach (var pair in now.Where(p => !touching.Contains(p)).ToList()) Notify(pair, "OnCollisionEnter2D");
            foreach (var pair in touching.Where(p => !now.Contains(p)).ToList()) Notify(pair, "OnCollisionExit2D");
            touching = now;
        }

        static void Notify((Collider2D a, Collider2D b) pair, string message)
        {
            if (!pair.a.destroyed) EngineHost.SendToObject(pair.a.gameObject, message, new Collision2D { gameObject = pair.b.gameObject });
            if (!pair.b.destroyed) EngineHost.SendToObject(pair.b.gameObject, message, new Collision2D { gameObject = pair.a.gameObject });
        }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    /// <summary>One finger or mouse; the host presses, moves and releases it between frames.</summary>
    public static class Input
    {
        static bool held, wasHeld;
        static Vector2 pointer, lastPointer;
        static Touch touch;
        public static Vector3 mousePosition;
        public static int touchCount;

        /// <summary>Host side: where the finger (or mouse) is and whether it is down.</summary>
        public static void SetPointer(bool down, Vector2 screenPosition)
        {
            held = down;
            pointer = screenPosition;
        }

        internal static void Release() { held = wasHeld = false; touchCount = 0; }

        internal static void NextFrame()
        {
            touchCount = held || wasHeld ? 1 : 0;
            touch.position = pointer;
            touch.phase = !wasHeld ? TouchPhase.Began : !held ? TouchPhase.Ended
                : Vector2.Distance(pointer, lastPointer) > 0 ? TouchPhase.Moved : TouchPhase.Stationary;
            mousePosition = pointer;
            mouseDown = held && !wasHeld;
            mouseUp = !held && wasHeld;
            wasHeld = held;
            lastPointer = pointer;
        }

        static bool mouseDown, mouseUp;
        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }
        /// <summary>
        /// The index is ignored and there is only one touch, unlike Unity, which keeps a separate
        /// touch for each finger.
        /// </summary>
        public static Touch GetTouch(int index) { return touch; }
    }
}
