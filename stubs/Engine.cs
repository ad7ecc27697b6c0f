// Stand-in for the Unity engine: the player's loop. It runs frames (Start, Update, coroutines, physics, OnGUI, then
// destruction and level loads), sends messages, clones objects and keeps the pointer and the GUI's record of a pass.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>A GUI control as it landed on the screen in the last pass.</summary>
        public record Control(string kind, string text, Rect rect);

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public int frame;
            public float until;
        }

        internal static List<GameObject> scene = new List<GameObject>();
        internal static List<GameObject> doomed = new List<GameObject>();
        static List<Routine> routines = new List<Routine>();
        static int frame;

        /// <summary>Builds scene i; the start sets it, and it runs again on Application.LoadLevel.</summary>
        public static Action<int> build;
        internal static int load = -1;
        public static bool quit;
        /// <summary>Exceptions that a script's callback or coroutine threw; each was logged and the frame went on.</summary>
        public static List<Exception> errors = new List<Exception>();
        public static List<Control> controls = new List<Control>();

        /// <summary>Pointer in screen pixels, origin top left, y down, as the GUI's rects.</summary>
        public static Vector2 pointer;
        public static bool down;
        /// <summary>The back key, for the next frame.</summary>
        public static bool escape;
        internal static bool released, clickTaken;
        internal static Vector2 pressAt;
        static bool wasDown;

        /// <summary>The live objects of the running scene.</summary>
        public static IEnumerable<GameObject> Objects => scene.Where(g => !g.destroyed);

        /// <summary>Takes the object and its children out of the running scene, as a template to clone (a prefab).</summary>
        public static GameObject Prefab(GameObject g)
        {
            scene.Remove(g);
            foreach (var c in g.transform.children) Prefab(c.gameObject);
            return g;
        }

        /// <summary>Clears the scene and builds scene i.</summary>
        public static void Load(int i)
        {
            foreach (var g in scene) g.destroyed = true;
            scene.Clear();
            routines.Clear();
            Physics2D.Reset();
            build(i);
        }

        internal static GameObject Clone(GameObject original, Vector3 position, Quaternion rotation)
        {
            var g = Copy(original, null);
            g.name = original.name + "(Clone)";
            g.transform.localPosition = position;
            g.transform.localRotation = rotation;
            return g;
        }

        static GameObject Copy(GameObject o, Transform parent)
        {
            var g = new GameObject(o.name, false) { tag = o.tag };
            foreach (var c in o.components) g.Add(c.Clone());
            g.transform = g.GetComponent<Transform>();
            g.transform.parent = parent;
            foreach (var child in o.transform.children.ToList()) Copy(child.gameObject, g.transform);
            return g;
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            var r = new Routine { owner = owner, body = body };
            routines.Add(r);
            Step(r);
        }

        static void Step(Routine r)
        {
            try
            {
                if (r.owner.Alive && r.body.MoveNext())
                {
                    r.frame = frame;
                    r.until = r.body.Current is WaitForSeconds w ? Time.time + w.seconds : float.MinValue;
                    return;
                }
            }
            catch (Exception e) { Log(e); }
            routines.Remove(r);
        }

        static void Log(Exception e)
        {
            errors.Add(e);
            Console.Error.WriteLine(e);
        }

        static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Calls the behaviour's method of that name, public or not, if it has one.</summary>
        internal static void Call(MonoBehaviour b, string name, object value = null)
        {
            var key = (b.GetType(), name);
            if (!methods.TryGetValue(key, out var m))
                methods[key] = m = b.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m == null) return;
            try
            {
                var result = m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { value });
                if (result is IEnumerator e) StartCoroutine(b, e);
            }
            catch (TargetInvocationException e) { Log(e.InnerException); }
        }

        /// <summary>The components of that type on the live objects of the running scene.</summary>
        internal static List<T> All<T>() where T : Component => Objects.SelectMany(g => g.components.OfType<T>()).ToList();
        static List<MonoBehaviour> Behaviours() => All<MonoBehaviour>();

        /// <summary>Start for each new behaviour, before its first Update or physics step.</summary>
        static void StartFresh()
        {
            for (var fresh = Behaviours().Where(b => !b.started).ToList(); fresh.Count > 0; fresh = Behaviours().Where(b => !b.started).ToList())
                foreach (var b in fresh)
                {
                    b.started = true;
                    Call(b, "Start");
                }
        }

        /// <summary>One frame of 1/60 s of scaled time.</summary>
        public static void Frame()
        {
            frame++;
            Time.deltaTime = Time.timeScale / 60f;
            Time.time += Time.deltaTime;
            if (down && !wasDown) pressAt = pointer;
            released = wasDown && !down;

            StartFresh();
            foreach (var b in Behaviours()) if (b.Alive) Call(b, "Update");
            foreach (var r in routines.ToList())
                if (r.frame < frame && Time.time >= r.until && routines.Contains(r)) Step(r);
            StartFresh();
            Physics2D.Step();

            controls.Clear();
            clickTaken = false;
            GUI.color = Color.white;
            foreach (var b in Behaviours())
            {
                GUIUtility.Reset();
                Call(b, "OnGUI");
            }

            foreach (var g in doomed.ToList()) Remove(g);
            doomed.Clear();
            if (load >= 0)
            {
                int i = load;
                load = -1;
                Load(i);
            }
            wasDown = down;
            escape = false;
        }

        static void Remove(GameObject g)
        {
            g.destroyed = true;
            scene.Remove(g);
            foreach (var c in g.transform.children) Remove(c.gameObject);
        }

        internal static Rect Draw(string kind, string text, Rect r)
        {
            var p = new[] { GUIUtility.Apply(r.x, r.y), GUIUtility.Apply(r.x + r.width, r.y + r.height) };
            float x = Math.Min(p[0].x, p[1].x), y = Math.Min(p[0].y, p[1].y);
            var landed = new Rect(x, y, Math.Max(p[0].x, p[1].x) - x, Math.Max(p[0].y, p[1].y) - y);
            controls.Add(new Control(kind, text, landed));
            return landed;
        }
    }
}
