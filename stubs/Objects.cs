// Stand-in for the Unity engine: objects, components, behaviours, transforms and the small components the scripts use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal virtual bool Alive => true;

        /// <summary>A destroyed object compares equal to null, as in Unity.</summary>
        public static bool operator ==(Object a, Object b)
        {
            bool an = a is null || !a.Alive, bn = b is null || !b.Alive;
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => base.GetHashCode();

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) => Engine.Clone(original, position, rotation);
        /// <summary>Removes the object at the end of the frame.</summary>
        public static void Destroy(GameObject obj) => Engine.doomed.Add(obj);
    }

    public sealed class GameObject : Object
    {
        public string tag = "Untagged";
        public Transform transform;
        internal List<Component> components = new List<Component>();
        internal bool destroyed;

        public GameObject(string name) : this(name, true) { }
        internal GameObject(string name, bool withTransform)
        {
            this.name = name;
            if (withTransform) transform = AddComponent<Transform>();
            Engine.scene.Add(this);
        }

        internal override bool Alive => !destroyed;
        public GameObject gameObject => this;

        public T AddComponent<T>() where T : Component, new() => (T)Add(new T());
        internal Component Add(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            return c;
        }
        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
        public T GetComponent<T>() where T : Component => GetComponent(typeof(T)) as T;
        /// <summary>
        /// A name with a slash is matched literally here, whereas Unity reads it as a path through
        /// the hierarchy.
        /// </summary>
        public static GameObject Find(string name) => Engine.scene.FirstOrDefault(g => !g.destroyed && g.name == name);
        /// <summary>Calls the method on every behaviour of this object that has it; one that returns IEnumerator runs as a coroutine.</summary>
        public void SendMessage(string method, object value = null)
        {
            // An object with no behaviour that has the method gets no error here, unlike Unity,
            // whose default for SendMessage logs one.
            foreach (var b in components.OfType<MonoBehaviour>().ToList()) Engine.Call(b, method, value);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        internal override bool Alive => gameObject is not null && !gameObject.destroyed;
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public Component GetComponent(Type type) => gameObject.GetComponent(type);
        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
        public void SendMessage(string method, object value = null) => gameObject.SendMessage(method, value);
        /// <summary>A copy with the fields as they are; the engine resets its own state.</summary>
        internal virtual Component Clone() => (Component)MemberwiseClone();
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// Only Physics2D reads this, for colliders. The frame loop still calls Update and OnGUI on
        /// a disabled behaviour, which Unity does not.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
        internal override Component Clone() { var c = (MonoBehaviour)base.Clone(); c.started = false; return c; }
        /// <summary>Runs the coroutine to its first yield at once, then on later frames.</summary>
        public void StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
        /// <summary>
        /// Writes to standard error here rather than to Unity's log.
        /// </summary>
        public static void print(object message) => Console.Error.WriteLine(message);
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;
        Transform parentT;
        internal List<Transform> children = new List<Transform>();

        internal override Component Clone() { var t = (Transform)base.Clone(); t.children = new List<Transform>(); t.parentT = null; return t; }

        public Transform parent
        {
            get => parentT;
            set { parentT?.children.Remove(this); parentT = value; value?.children.Add(this); }
        }
        /// <summary>
        /// Only z turns are composed here, so rotation ignores any x or y turn, unlike Unity's full
        /// 3D rotation.
        /// </summary>
        float angle => (parentT == null ? 0 : parentT.angle) + localRotation.eulerAngles.z;
        public Vector3 lossyScale => parentT == null ? localScale : Mul(parentT.lossyScale, localScale, 1);
        public Quaternion rotation => Quaternion.Euler(0, 0, angle);
        public Vector3 right => new Vector3((float)Math.Cos(angle * Mathf.PI / 180), (float)Math.Sin(angle * Mathf.PI / 180), 0);

        public Vector3 position
        {
            get => parentT == null ? localPosition : parentT.TransformPoint(localPosition);
            set
            {
                if (parentT == null) { localPosition = value; return; }
                var s = parentT.lossyScale;
                var d = Turn(value - parentT.position, -parentT.angle);
                localPosition = new Vector3(d.x / s.x, d.y / s.y, value.z - parentT.position.z);
            }
        }

        /// <summary>A point of this object's space in the world.</summary>
        public Vector3 TransformPoint(Vector3 p) => position + Turn(Mul(p, lossyScale, 0), angle) + new Vector3(0, 0, p.z);

        /// <summary>
        /// Only direct children with that exact name are found here; Unity's Find also takes a
        /// slash path.
        /// </summary>
        public Transform Find(string name) => children.FirstOrDefault(c => c.gameObject.name == name);

        static Vector3 Mul(Vector3 a, Vector3 b, float z) => new Vector3(a.x * b.x, a.y * b.y, z == 0 ? 0 : a.z * b.z);
        internal static Vector3 Turn(Vector3 v, float degrees)
        {
            double a = degrees * Math.PI / 180, c = Math.Cos(a), s = Math.Sin(a);
            return new Vector3((float)(v.x * c - v.y * s), (float)(v.x * s + v.y * c), 0);
        }
    }

    public class SpriteRenderer : Component
    {
        public Color color = Color.white;
    }

    /// <summary>Plays nothing.</summary>
    public class AudioSource : Behaviour
    {
        public void Play() { }
    }

    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5;

        /// <summary>The first live camera tagged "MainCamera".</summary>
        public static Camera main => Engine.scene.Where(g => !g.destroyed && g.tag == "MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);

        float unit => 2 * orthographicSize / Screen.height;
        public Vector3 ScreenToWorldPoint(Vector3 p) =>
            new Vector3(transform.position.x + (p.x - Screen.width / 2f) * unit, transform.position.y + (p.y - Screen.height / 2f) * unit, p.z);
        public Vector3 WorldToScreenPoint(Vector3 p) =>
            new Vector3(Screen.width / 2f + (p.x - transform.position.x) / unit, Screen.height / 2f + (p.y - transform.position.y) / unit, p.z - transform.position.z);
    }

    /// <summary>Blank: the art is not part of this build.</summary>
    public class Texture : Object { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
}
