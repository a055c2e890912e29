// Stand-in for Unity's player loop: scene, messages, coroutines, Invoke, Instantiate/Destroy,
// serializer defaults, trigger physics and level loading, stepped by Stubs.Host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Engine
    {
        internal class Pending
        {
            public object target;
            public string method;
            public float time;
            public int frame;
        }

        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Pending> invokes = new List<Pending>();
        internal static readonly List<Pending> destroys = new List<Pending>();
        internal static readonly Dictionary<string, Action> levels = new Dictionary<string, Action>();
        internal static readonly HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        internal static string levelToLoad, loadedLevel = "";
        private static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();
        private const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static IEnumerable<GameObject> SceneObjects()
        {
            foreach (GameObject root in roots.ToArray())
            {
                foreach (GameObject go in Tree(root))
                    yield return go;
            }
        }

        internal static IEnumerable<GameObject> Tree(GameObject go)
        {
            yield return go;
            foreach (Transform child in go.transform.children.ToArray())
            {
                foreach (GameObject g in Tree(child.gameObject))
                    yield return g;
            }
        }

        private static MonoBehaviour[] Behaviours()
        {
            return SceneObjects().Where(go => go.live).SelectMany(go => go.components.OfType<MonoBehaviour>()).ToArray();
        }

        // Messages

        private static MethodInfo Find(Type type, string name)
        {
            if (!_methods.TryGetValue((type, name), out MethodInfo found))
            {
                for (Type t = type; t != null && found == null; t = t.BaseType)
                    found = t.GetMethods(Declared).FirstOrDefault(m => m.Name == name);
                _methods[(type, name)] = found;
            }
            return found;
        }

        internal static void Send(object target, string name, object arg = null)
        {
            MethodInfo m = Find(target.GetType(), name);
            if (m == null)
                return;
            try
            {
                m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException, target as Object);
            }
        }

        internal static void Awaken(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Send(mb, "Awake");
            }
            mb.Refresh();
        }

        internal static void ActiveChanged(GameObject go)
        {
            foreach (GameObject g in Tree(go).Where(x => x.live))
            {
                bool active = g.activeInHierarchy;
                // Activation always sets particle systems playing, as if Play On Awake were on,
                // whereas Unity leaves a system without it stopped; deactivation stops them in
                // both.
                foreach (ParticleSystem p in g.components.OfType<ParticleSystem>())
                    p.isPlaying = active;
                foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToArray())
                {
                    if (active && g.activeInHierarchy)
                        Awaken(mb);
                    else if (!active && mb.awoken)
                        mb.Refresh();
                    if (!g.activeInHierarchy)
                        StopCoroutines(mb);
                }
            }
        }

        internal static void Load()
        {
            GameObject[] fresh = SceneObjects().Where(g => !g.live).ToArray();
            foreach (GameObject go in fresh)
                go.live = true;
            foreach (GameObject go in fresh)
            {
                foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToArray())
                {
                    if (!mb.awoken && go.activeInHierarchy)
                        Awaken(mb);
                }
            }
        }

        // Coroutines

        internal static void Advance(Coroutine c)
        {
            bool more;
            try
            {
                more = c.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e, c.owner);
                more = false;
            }
            if (c.done)
                return;
            if (!more)
            {
                c.done = true;
                coroutines.Remove(c);
                if (c.parent != null && !c.parent.done)
                    Advance(c.parent);
                return;
            }
            c.wait = c.routine.Current;
            c.frame = Time.frameCount;
            if (c.wait is IEnumerator nested)
            {
                var inner = new Coroutine { owner = c.owner, routine = nested, parent = c };
                c.wait = inner;
                coroutines.Add(inner);
                Advance(inner);
                return;
            }
            if (c.wait is WaitForSeconds w)
                c.resume = Time.time + w.seconds;
            if (c.wait is Coroutine child)
            {
                if (child.done)
                    c.wait = null;
                else
                    child.parent = c;
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in coroutines.Where(c => c.owner == (object)owner).ToArray())
            {
                c.done = true;
                coroutines.Remove(c);
            }
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done || (c.wait is WaitForEndOfFrame) != endOfFrame || c.wait is Coroutine)
                    continue;
                bool ready = endOfFrame || (c.frame < Time.frameCount && (!(c.wait is WaitForSeconds) || Time.time >= c.resume));
                if (ready)
                    Advance(c);
            }
        }

        // Frame

        internal static void Step(float dt)
        {
            Load();
            Time.frameCount++;
            Time.deltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;

            foreach (MonoBehaviour mb in Behaviours())
            {
                if (mb.sentEnable && !mb.started)
                {
                    mb.started = true;
                    Send(mb, "Start");
                }
            }
            // FixedUpdate and the physics pass run once per frame with that frame's deltaTime and
            // are skipped when it is zero; Unity runs them on a fixed timestep, zero or more times
            // per frame.
            if (Time.deltaTime > 0f)
            {
                Call("FixedUpdate");
                Physics();
            }
            Call("Update");
            foreach (Pending p in invokes.Where(p => Time.time >= p.time && Time.frameCount > p.frame).ToArray())
            {
                invokes.Remove(p);
                if ((Object)p.target != null)
                    Send(p.target, p.method);
            }
            RunCoroutines(false);
            Call("LateUpdate");
            RunCoroutines(true);
            foreach (Pending p in destroys.Where(p => Time.time >= p.time).ToArray())
            {
                destroys.Remove(p);
                DestroyNow((Object)p.target);
            }
            Input.mouseBefore = Input.mouseHeld;
            if (levelToLoad != null)
                LoadLevel();
        }

        private static void Call(string message)
        {
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (mb.started && mb.sentEnable)
                    Send(mb, message);
            }
        }

        private static void LoadLevel()
        {
            string name = levelToLoad;
            levelToLoad = null;
            GameObject[] kept = roots.Where(r => r.keepOnLoad).ToArray();
            // The old roots are destroyed and loadedLevel is set before the name is checked, so an
            // unknown name leaves only the kept objects and is reported as loaded; Unity logs the
            // same error but keeps the current scene.
            foreach (GameObject root in roots.ToArray().Except(kept))
                DestroyNow(root);
            loadedLevel = name;
            if (levels.TryGetValue(name, out Action build))
                build();
            else
                Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
            Load();
            int index = levels.Keys.ToList().IndexOf(name);
            foreach (MonoBehaviour mb in kept.SelectMany(Tree).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToArray())
                Send(mb, "OnLevelWasLoaded", index);
        }

        // Physics: rigidbody rotation and box triggers

        private static void Physics()
        {
            // Bodies here only turn, damped by angular drag; there is no gravity, linear velocity
            // or collision response as in Unity's physics.
            float dt = Time.deltaTime;
            GameObject[] active = SceneObjects().Where(g => g.live && g.activeInHierarchy).ToArray();
            foreach (Rigidbody body in active.SelectMany(g => g.components.OfType<Rigidbody>()))
            {
                if (body.isKinematic)
                    continue;
                body.angularVelocity *= 1f / (1f + dt * body.angularDrag);
                float speed = body.angularVelocity.magnitude;
                if (speed > 0f)
                    body.transform.rotation = Quaternion.AngleAxis(speed * dt * Mathf.Rad2Deg, body.angularVelocity / speed) * body.transform.rotation;
            }

            // Any two enabled Collider2D boxes on different objects count here, where Unity needs
            // a Rigidbody2D and a trigger collider, and only OnTriggerEnter2D is sent, once per
            // new overlap, whereas Unity also sends Stay and Exit.
            Collider2D[] boxes = active.SelectMany(g => g.components.OfType<Collider2D>()).Where(c => c.enabled).ToArray();
            for (int i = 0; i < boxes.Length; i++)
            {
                for (int j = i + 1; j < boxes.Length; j++)
                {
                    Collider2D a = boxes[i], b = boxes[j];
                    if (a.gameObject == b.gameObject)
                        continue;
                    var pair = RuntimeHelpers.GetHashCode(a) < RuntimeHelpers.GetHashCode(b) ? (a, b) : (b, a);
                    if (!a.Overlaps(b))
                        touching.Remove(pair);
                    else if (touching.Add(pair))
                    {
                        Message(a.gameObject, "OnTriggerEnter2D", b);
                        Message(b.gameObject, "OnTriggerEnter2D", a);
                    }
                }
            }
            touching.RemoveWhere(p => !boxes.Contains(p.Item1) || !boxes.Contains(p.Item2));

            // Every ordered pair is visited, so both objects of an overlap get OnTriggerStay each
            // physics frame with no Enter or Exit; Unity sends trigger messages only where a
            // trigger collider and a rigidbody take part.
            Collider[] solids = active.SelectMany(g => g.components.OfType<Collider>()).Where(c => c.enabled).ToArray();
            foreach (Collider a in solids)
            {
                foreach (Collider b in solids)
                {
                    if (a.gameObject != b.gameObject && a.Overlaps(b))
                        Message(a.gameObject, "OnTriggerStay", b);
                }
            }
        }

        private static void Message(GameObject go, string name, Object other)
        {
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().Where(m => m.awoken).ToArray())
                Send(mb, name, other);
        }

        // Destroy

        internal static void Destroy(Object obj, float t)
        {
            if (obj != null)
                destroys.Add(new Pending { target = obj, time = Time.time + t });
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null)
                return;
            if (obj is GameObject go)
            {
                go.transform.parent?.children.Remove(go.transform);
                go.transform.parentT = null;
                roots.Remove(go);
                foreach (GameObject g in Tree(go).ToArray())
                {
                    g.destroyed = true;
                    foreach (Component c in g.components)
                        Remove(c);
                }
            }
            else if (obj is Component c)
            {
                c.gameObject.components.Remove(c);
                Remove(c);
            }
        }

        private static void Remove(Component c)
        {
            c.destroyed = true;
            if (c is MonoBehaviour mb)
            {
                mb.Refresh();
                StopCoroutines(mb);
            }
        }

        // Instantiate: clones with their children, serialized values copied, inner references remapped

        internal static T Instantiate<T>(T original, Vector3? position, Quaternion? rotation) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject clone = CloneTree(source, map);
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component && !(pair.Key is Transform))
                    CopyFields(pair.Key, pair.Value, map);
            }
            clone.name = source.name + "(Clone)";
            if (position.HasValue)
            {
                clone.transform.position = position.Value;
                clone.transform.rotation = rotation.Value;
            }
            roots.Add(clone);
            foreach (GameObject g in Tree(clone))
                g.live = true;
            if (clone.activeInHierarchy)
                ActiveChanged(clone);
            return (T)map[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var clone = new GameObject(source.name, false) { tag = source.tag };
            clone.SetActive(source.activeSelf);
            clone.transform.localPosition = source.transform.localPosition;
            clone.transform.localRotation = source.transform.localRotation;
            clone.transform.localScale = source.transform.localScale;
            map[source] = clone;
            map[source.transform] = clone.transform;
            foreach (Component c in source.components.Skip(1))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.gameObject = clone;
                clone.components.Add(copy);
                map[c] = copy;
                if (c is Behaviour b)
                    ((Behaviour)copy).enabled = b.enabled;
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childClone = CloneTree(child.gameObject, map);
                childClone.transform.parentT = clone.transform;
                clone.transform.children.Add(childClone.transform);
            }
            return clone;
        }

        private static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(Declared))
                {
                    bool ours = t.Assembly == typeof(Engine).Assembly;
                    bool serialized = f.IsPublic || f.IsDefined(typeof(SerializeField));
                    if (!f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly && (ours || (serialized && Serializable(f.FieldType))))
                        yield return f;
                }
            }
        }

        private static bool Serializable(Type t)
        {
            if (typeof(Delegate).IsAssignableFrom(t))
                return false;
            // Arrays and lists nest to any depth here, jagged and multidimensional arrays
            // included; Unity's serializer skips multidimensional and jagged arrays and nested
            // containers.
            if (t.IsArray)
                return Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                return Serializable(t.GetGenericArguments()[0]);
            return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsDefined(typeof(SerializableAttribute), false);
        }

        private static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in Fields(from.GetType()))
                f.SetValue(to, Copy(f.GetValue(from), map));
        }

        private static object Copy(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out Object mapped) ? mapped : o;
                case Array a:
                    var array = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++)
                        array.SetValue(Copy(a.GetValue(i), map), i);
                    return array;
                case IList list when value.GetType().IsGenericType:
                    var copy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list)
                        copy.Add(Copy(item, map));
                    return copy;
            }
            Type type = value.GetType();
            if (type.IsValueType || type == typeof(string) || !Serializable(type))
                return value;
            object clone = New(type);
            CopyFields(value, clone, map);
            return clone;
        }

        private static object New(Type type)
        {
            return type.GetConstructor(Declared & ~BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true)
                : RuntimeHelpers.GetUninitializedObject(type);
        }

        // What Unity's serializer never leaves null: strings, arrays, lists, [Serializable] classes

        internal static void FillDefaults(object target, int depth)
        {
            if (depth > 7)
                return;
            foreach (FieldInfo f in Fields(target.GetType()))
            {
                if (f.DeclaringType.Assembly == typeof(Engine).Assembly)
                    continue;
                object value = f.GetValue(target) ?? Default(f.FieldType, depth);
                f.SetValue(target, value);
                if (value is Array a && Fillable(a.GetType().GetElementType()))
                {
                    for (int i = 0; i < a.Length; i++)
                        a.SetValue(a.GetValue(i) ?? Default(a.GetType().GetElementType(), depth), i);
                }
                if (value != null && Fillable(value.GetType()))
                    FillDefaults(value, depth + 1);
            }
        }

        private static bool Fillable(Type t)
        {
            return t.IsClass && !t.IsAbstract && t != typeof(string) && !typeof(Object).IsAssignableFrom(t) && Serializable(t) && !t.IsArray && !typeof(IList).IsAssignableFrom(t);
        }

        private static object Default(Type t, int depth)
        {
            if (t == typeof(string))
                return "";
            if (t.IsArray)
                return Array.CreateInstance(t.GetElementType(), 0);
            if (typeof(IList).IsAssignableFrom(t) && !t.IsAbstract)
                return Activator.CreateInstance(t);
            if (!Fillable(t))
                return null;
            object value = New(t);
            FillDefaults(value, depth + 1);
            return value;
        }

        internal static void Reset()
        {
            foreach (GameObject root in roots.ToArray())
                DestroyNow(root);
            roots.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroys.Clear();
            levels.Clear();
            touching.Clear();
            levelToLoad = null;
            loadedLevel = "";
        }
    }
}
