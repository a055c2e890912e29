// Stand-in for Unity's object model (UnityEngine.Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform): the members the game's scripts call, run by Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool destroyed;
        [NonSerialized] private string _name = "";

        public virtual string name { get { return _name; } set { _name = value; } }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object other) { return ReferenceEquals(this, other) || (other == null && destroyed); }
        public override int GetHashCode() { return base.GetHashCode(); }

        public static T Instantiate<T>(T original) where T : Object { return Engine.Instantiate(original, null, null); }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Engine.Instantiate(original, position, rotation);
        }

        public static void Destroy(Object obj, float t = 0f) { Engine.Destroy(obj, t); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? ((Component)target).gameObject;
            // Marks the root of the hierarchy, so a call on a child object keeps its whole
            // hierarchy; Unity applies DontDestroyOnLoad only to root objects and warns when given
            // a child.
            go.transform.root.gameObject.keepOnLoad = true;
        }
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal bool live;
        [NonSerialized] internal bool keepOnLoad;
        [NonSerialized] private bool _active = true;

        public string tag = "Untagged";
        public Transform transform { get; }

        public GameObject(string name = "GameObject") : this(name, true) { }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            transform = new Transform();
            transform.gameObject = this;
            components.Add(transform);
            if (inScene)
                Engine.roots.Add(this);
        }

        public bool activeSelf { get { return _active; } }

        public bool activeInHierarchy
        {
            get { return _active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (_active == value)
                return;
            bool was = activeInHierarchy;
            _active = value;
            if (was != activeInHierarchy)
                Engine.ActiveChanged(this);
        }

        /// <summary>
        /// Plain string comparison, so a tag that is not defined just gives false here, while Unity
        /// reports an error for it.
        /// </summary>
        public bool CompareTag(string value) { return tag == value; }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            // Only the first type of each RequireComponent is added; Unity also adds the second
            // and third types the attribute can name.
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (!components.Any(r.m_Type0.IsInstanceOfType))
                    AddComponent(r.m_Type0);
            }
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            Engine.FillDefaults(c, 0);
            if (live && activeInHierarchy && c is MonoBehaviour mb)
                Engine.Awaken(mb);
            return c;
        }

        public T GetComponent<T>() { return Components<T>(false).FirstOrDefault(); }
        public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>() { return Components<T>(true).ToArray(); }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                if (t.gameObject.activeInHierarchy)
                {
                    T found = t.gameObject.GetComponent<T>();
                    if (found != null)
                        return found;
                }
            }
            return default;
        }

        private IEnumerable<T> Components<T>(bool children)
        {
            if (children && !activeInHierarchy)
                yield break;
            foreach (Component c in components.ToArray())
            {
                if (c is T t && !c.destroyed)
                    yield return t;
            }
            if (children)
            {
                foreach (Transform child in transform.children.ToArray())
                {
                    foreach (T t in child.gameObject.Components<T>(true))
                        yield return t;
                }
            }
        }

        /// <summary>
        /// A tag that is not defined gives an empty array here; Unity throws for it.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Engine.SceneObjects().Where(go => go.activeInHierarchy && go.CompareTag(tag)).ToArray();
        }
    }

    public class Component : Object
    {
        [NonSerialized] private GameObject _gameObject;

        public GameObject gameObject { get { return _gameObject; } internal set { _gameObject = value; } }
        public Transform transform { get { return _gameObject.transform; } }
        public string tag { get { return _gameObject.tag; } set { _gameObject.tag = value; } }
        public override string name { get { return _gameObject.name; } set { _gameObject.name = value; } }

        public bool CompareTag(string value) { return _gameObject.CompareTag(value); }
        public T GetComponent<T>() { return _gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return _gameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return _gameObject.GetComponentsInChildren<T>(); }
        public T GetComponentInParent<T>() { return _gameObject.GetComponentInParent<T>(); }
    }

    public class Behaviour : Component
    {
        [NonSerialized] private bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set { _enabled = value; Refresh(); }
        }

        internal virtual void Refresh() { }

        public bool isActiveAndEnabled { get { return _enabled && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, started, sentEnable;

        internal override void Refresh()
        {
            bool now = awoken && enabled && !destroyed && gameObject.activeInHierarchy;
            if (now != sentEnable)
            {
                sentEnable = now;
                Engine.Send(this, now ? "OnEnable" : "OnDisable");
            }
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!", this);
                return null;
            }
            var c = new Coroutine { owner = this, routine = routine };
            Engine.coroutines.Add(c);
            Engine.Advance(c);
            return c;
        }

        public void StopAllCoroutines() { Engine.StopCoroutines(this); }

        public void Invoke(string methodName, float time)
        {
            Engine.invokes.Add(new Engine.Pending { target = this, method = methodName, time = Time.time + time, frame = Time.frameCount });
        }
    }

    public class Transform : Component
    {
        [NonSerialized] internal Transform parentT;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        internal Transform() { }

        public Transform parent { get { return parentT; } }
        public int childCount { get { return children.Count; } }
        public Transform root { get { return parentT == null ? this : parentT.root; } }
        public Transform GetChild(int index) { return children[index]; }

        public Vector3 position
        {
            get { return parentT == null ? localPosition : parentT.TransformPoint(localPosition); }
            set { localPosition = parentT == null ? value : parentT.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentT == null ? localRotation : parentT.rotation * localRotation; }
            set { localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
        }

        public Vector3 localEulerAngles
        {
            get { return localRotation.eulerAngles; }
            set { localRotation = Quaternion.Euler(value); }
        }

        public Vector3 lossyScale
        {
            get { return parentT == null ? localScale : Vector3.Scale(parentT.lossyScale, localScale); }
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 local = localPosition + localRotation * Vector3.Scale(localScale, point);
            return parentT == null ? local : parentT.TransformPoint(local);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 p = parentT == null ? point : parentT.InverseTransformPoint(point);
            p = Quaternion.Inverse(localRotation) * (p - localPosition);
            return new Vector3(p.x / localScale.x, p.y / localScale.y, p.z / localScale.z);
        }

        public void Rotate(Vector3 axis, float angle)
        {
            localRotation = localRotation * Quaternion.AngleAxis(angle, axis);
        }

        public void SetParent(Transform newParent) { SetParent(newParent, true); }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            bool wasActive = gameObject.activeInHierarchy;
            if (parentT != null)
                parentT.children.Remove(this);
            else
                Engine.roots.Remove(gameObject);
            parentT = newParent;
            if (newParent != null)
                newParent.children.Add(this);
            else if (!gameObject.destroyed)
                Engine.roots.Add(gameObject);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 p = newParent == null ? Vector3.one : newParent.lossyScale;
                localScale = new Vector3(scale.x / p.x, scale.y / p.y, scale.z / p.z);
            }
            if (wasActive != gameObject.activeInHierarchy)
                Engine.ActiveChanged(gameObject);
        }
    }
}
