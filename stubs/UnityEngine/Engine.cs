// Stand-in for the Unity player's runtime (Unity is not available here): the frame loop, messages, coroutines, scenes and placeholders.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>What the Unity player does for the game: one call of Frame() is one frame of a fixed time step.</summary>
    public static class Engine
    {
        /// <summary>
        /// Each Frame passes this to Time.Advance and calls FixedUpdate exactly once, whereas in
        /// Unity the frame time varies and FixedUpdate runs zero or more times per frame on a step
        /// of its own.
        /// </summary>
        public const float Step = 1f / 30f;

        /// <summary>The scenes the player knows, by name: each builds the root objects and components the scene holds that no code creates.</summary>
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        /// <summary>The scenes in build order (Application.loadedLevel is the index here).</summary>
        public static readonly List<string> SceneOrder = new List<string>();
        /// <summary>Whether lookups of unknown scene content give blank placeholders (DESIGN.md).</summary>
        public static bool Placeholders = true;
        /// <summary>Component types that no placeholder holds (their content is art that isn't here): a lookup on a placeholder finds none.</summary>
        public static readonly HashSet<Type> NotInScenes = new HashSet<Type>();
        public static bool QuitRequested;
        public static Action<string, LogType> LogHandler = (message, type) => Console.Out.WriteLine(type == LogType.Log ? message : type + ": " + message);

        internal static bool creatingAsset;
        static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> pending = new List<MonoBehaviour>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<KeyValuePair<Object, float>> doomed = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static int deferDepth, fillDepth;
        static bool copying;
        static string pendingScene;
        static AsyncOperation pendingOp;
        internal static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();
        static readonly List<KeyCode> keysQueued = new List<KeyCode>();

        class Routine
        {
            public MonoBehaviour owner;
            public object key;
            public readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
            public object wait;
            public int waitFrame;
            public float waitUntil;
            public Coroutine handle;
        }

        // ---- the frame loop ----

        public static void Frame()
        {
            Time.Advance(Step);
            if (pendingScene != null) LoadPending();
            keysUp.Clear();
            foreach (KeyCode k in keysHeld) keysUp.Add(k);
            keysHeld.Clear();
            keysDown.Clear();
            // A queued key is down and held only on the next frame and reported up on the frame
            // after. To hold it longer it must be queued every frame, and then keysDown holds it
            // again each of those frames, unlike Unity, where a held key is down only on the frame
            // it is first pressed.
            foreach (KeyCode k in keysQueued) { keysDown.Add(k); keysHeld.Add(k); }
            keysQueued.Clear();
            for (bool again = true; again;)
            {
                again = false;
                foreach (MonoBehaviour mb in behaviours.ToArray())
                    if (!mb.started && mb.isActiveAndEnabled && !Doomed(mb)) { mb.started = true; again = true; Call(mb, "Start"); }
            }
            CallAll("FixedUpdate");
            CallAll("Update");
            NavMeshAgent.Walk();
            RunRoutines(false);
            CallAll("LateUpdate");
            RunRoutines(true);
            for (int i = 0; i < doomed.Count; i++)
                if (doomed[i].Value <= Time.time) { Object o = doomed[i].Key; doomed.RemoveAt(i--); DestroyNow(o); }
            behaviours.RemoveAll(mb => mb.destroyed);
        }

        /// <summary>Whether the behaviour or its object goes at this frame's end (a singleton's second copy destroys itself in Awake): Unity starts none that goes.</summary>
        static bool Doomed(MonoBehaviour mb) { return doomed.Exists(d => d.Value <= Time.time && (d.Key == mb || d.Key == mb.gameObject)); }

        public static void Frames(int count) { for (int i = 0; i < count && !QuitRequested; i++) Frame(); }

        public static void QueueKey(KeyCode key) { keysQueued.Add(key); }

        /// <summary>Starts afresh: every object destroyed, no scene, time at zero (for tests).</summary>
        public static void Reset()
        {
            foreach (GameObject go in roots.ToArray()) DestroyNow(go);
            roots.Clear(); behaviours.Clear(); pending.Clear(); routines.Clear(); doomed.Clear();
            pendingScene = null; pendingOp = null; QuitRequested = false;
            keysHeld.Clear(); keysDown.Clear(); keysUp.Clear(); keysQueued.Clear();
            Resources.ClearCache();
            Application.loadedLevelName = null; Application.loadedLevel = -1;
            Time.Reset();
        }

        static void CallAll(string message)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.started && mb.isActiveAndEnabled) Call(mb, message);
        }

        // ---- scenes ----

        internal static AsyncOperation RequestLoad(string scene)
        {
            pendingScene = scene;
            pendingOp = new AsyncOperation();
            return pendingOp;
        }

        internal static bool IsLoading { get { return pendingScene != null; } }

        static void LoadPending()
        {
            string scene = pendingScene;
            AsyncOperation op = pendingOp;
            foreach (GameObject go in roots.ToArray()) if (!go.dontDestroyOnLoad) DestroyNow(go);
            Application.loadedLevelName = scene;
            Application.loadedLevel = SceneOrder.IndexOf(scene);
            Debug.Log("Loading scene " + scene);
            Application.LoadLevelAdditive(scene);
            if (pendingScene == scene) { pendingScene = null; pendingOp = null; }
            op.isDone = true;
            op.progress = 1f;
        }

        /// <summary>Runs a build of several objects, then wakes them as Unity wakes a loaded scene or an instantiated prefab.</summary>
        public static void Defer(Action build)
        {
            deferDepth++;
            try { build(); }
            finally
            {
                if (--deferDepth == 0)
                {
                    MonoBehaviour[] woken = pending.ToArray();
                    pending.Clear();
                    foreach (MonoBehaviour mb in woken)
                        if (!mb.destroyed && mb.gameObject.activeInHierarchy && !mb.awoken) { Awaken(mb); if (mb.enabledFlag) Call(mb, "OnEnable"); }
                }
            }
        }

        // ---- objects ----

        internal static void AddRoot(GameObject go) { if (!go.isAssetRoot) roots.Add(go); }

        internal static void RemoveRoot(GameObject go) { roots.Remove(go); }

        internal static IEnumerable<GameObject> AllGameObjects()
        {
            foreach (GameObject root in roots.ToArray())
                foreach (Transform t in root.transform.SelfAndDescendants()) yield return t.gameObject;
        }

        internal static List<Object> FindAll(Type type, bool includeInactive)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject go in AllGameObjects())
            {
                if (go.destroyed || !(includeInactive || go.activeInHierarchy)) continue;
                if (type.IsInstanceOfType(go)) found.Add(go);
                foreach (Component c in go.components) if (type.IsInstanceOfType(c)) found.Add(c);
            }
            return found;
        }

        internal static GameObject FindGameObject(string name)
        {
            string[] path = name.TrimStart('/').Split('/');
            foreach (GameObject go in AllGameObjects())
            {
                if (go.name != path[path.Length - 1] || !go.activeInHierarchy) continue;
                Transform t = go.transform;
                bool match = true;
                for (int i = path.Length - 2; i >= 0 && match; i--) { t = t.parent; match = t != null && t.name == path[i]; }
                if (match) return go;
            }
            // Unity's GameObject.Find gives null when no active object matches. Here, with
            // Placeholders on, a miss builds a new placeholder instead, with placeholders made for
            // the missing parents of the path too. An inactive object of that name is not returned
            // either, but gets a new placeholder beside it.
            if (!Placeholders) return null;
            GameObject parent = path.Length > 1 ? FindGameObject(string.Join("/", path, 0, path.Length - 1)) : null;
            return NewPlaceholder(path[path.Length - 1], parent == null ? null : parent.transform);
        }

        public static bool IsPlaceholder(GameObject go) { return go.isPlaceholder; }

        /// <summary>A root object of a scene that isn't in the repository: the player's scene table names it, the rest of its content is placeholders.</summary>
        public static GameObject SceneObject(string name) { return NewPlaceholder(name, null); }

        /// <summary>Whether a script on the object answers the message.</summary>
        public static bool HasReceiver(GameObject go, string message)
        {
            foreach (Component c in go.components)
                if (c is MonoBehaviour && (FindMethod(c.GetType(), message, 0) != null || FindMethod(c.GetType(), message, 1) != null)) return true;
            return false;
        }

        internal static GameObject NewPlaceholder(string name, Transform parent)
        {
            bool asset = creatingAsset;
            creatingAsset = parent == null && asset;
            GameObject go = new GameObject(name);
            creatingAsset = asset;
            go.isPlaceholder = true;
            if (parent != null) go.transform.SetParent(parent, false);
            return go;
        }

        internal static bool CanAddBlank(Type type)
        {
            return typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && type != typeof(Transform) && type.GetConstructor(Type.EmptyTypes) != null;
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (!CanAddBlank(type)) { Debug.LogError("AddComponent: can't add " + type); return null; }
            Component c = (Component)Activator.CreateInstance(type);
            c.go = go;
            go.components.Add(c);
            // In Unity a new component's serialized fields start at their defaults. On a
            // placeholder, FillBlanks first gives the empty ones blank strings, empty arrays and
            // lists, and new placeholder objects. Clone sets copying so that copies skip this and
            // take the original's values instead.
            if (go.isPlaceholder && !copying) FillBlanks(c);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null || go.IsAsset) return c;
            behaviours.Add(mb);
            if (deferDepth > 0) pending.Add(mb);
            else if (go.activeInHierarchy) { Awaken(mb); if (mb.enabledFlag) Call(mb, "OnEnable"); }
            return c;
        }

        static bool Serialized(FieldInfo f)
        {
            // Unity serializes public and [SerializeField] fields. This test also counts every
            // non-public field declared in this stub assembly, and it does not check the field's
            // type against the types Unity can serialize.
            return !f.IsStatic && !f.IsInitOnly && !f.IsNotSerialized
                && (f.IsPublic || f.IsDefined(typeof(SerializeField), true) || f.DeclaringType.Assembly == typeof(Engine).Assembly);
        }

        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != null; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (Serialized(f)) yield return f;
        }

        /// <summary>A component added to a placeholder gets what the unwritten scene would have given its empty serialized fields.</summary>
        static void FillBlanks(Component c) { FillBlanks(c, c.GetType(), c.transform); }

        static void FillBlanks(object target, Type type, Transform owner)
        {
            if (fillDepth > 2) return;
            fillDepth++;
            try
            {
                foreach (FieldInfo f in target is Component ? SerializedFields(type) : type.GetFields(BindingFlags.Instance | BindingFlags.Public))
                {
                    if ((f.DeclaringType.Assembly == typeof(Engine).Assembly && !f.IsPublic) || f.GetValue(target) != null) continue;
                    Type t = f.FieldType;
                    object value = null;
                    if (t == typeof(string)) value = "";
                    else if (t.IsArray) value = Array.CreateInstance(t.GetElementType(), 0);
                    else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) value = Activator.CreateInstance(t);
                    else if (t == typeof(GameObject)) value = NewPlaceholder(f.Name, owner);
                    else if (t == typeof(Transform)) value = NewPlaceholder(f.Name, owner).transform;
                    else if (CanAddBlank(t))
                    {
                        value = NewPlaceholder(f.Name, owner).AddComponent(t);
                        // a blank collider has no known shape: it stays out of the physics queries
                        if (value is Collider) ((Collider)value).enabled = false;
                    }
                    else if (!t.IsAbstract && t != typeof(object) && t.GetConstructor(Type.EmptyTypes) != null && !typeof(Component).IsAssignableFrom(t)
                        && (typeof(Object).IsAssignableFrom(t) || (t.IsSerializable && t.IsClass && !typeof(Delegate).IsAssignableFrom(t))))
                    {
                        value = Activator.CreateInstance(t);
                        if (value is Object) ((Object)value).name = f.Name;
                        else FillBlanks(value, t, owner);
                    }
                    if (value != null) f.SetValue(target, value);
                }
            }
            finally { fillDepth--; }
        }

        internal static void ChangeActivity(GameObject go, Action change)
        {
            if (deferDepth > 0) { change(); return; }
            List<KeyValuePair<MonoBehaviour, bool>> before = new List<KeyValuePair<MonoBehaviour, bool>>();
            foreach (Transform t in go.transform.SelfAndDescendants())
                foreach (Component c in t.gameObject.components)
                    if (c is MonoBehaviour) before.Add(new KeyValuePair<MonoBehaviour, bool>((MonoBehaviour)c, t.gameObject.activeInHierarchy));
            change();
            foreach (KeyValuePair<MonoBehaviour, bool> pair in before)
            {
                MonoBehaviour mb = pair.Key;
                bool now = mb.gameObject.activeInHierarchy;
                if (now && !pair.Value) { if (!mb.awoken) Awaken(mb); if (mb.enabledFlag && !mb.destroyed) Call(mb, "OnEnable"); }
                else if (!now && pair.Value) { if (mb.enabledFlag) Call(mb, "OnDisable"); StopCoroutines(mb, null); }
            }
        }

        internal static void AfterEnableChange(MonoBehaviour mb, bool was)
        {
            if (deferDepth > 0 || mb.gameObject.IsAsset) return;
            bool now = mb.isActiveAndEnabled;
            if (now && !was) { if (!mb.awoken) Awaken(mb); Call(mb, "OnEnable"); }
            else if (!now && was) Call(mb, "OnDisable");
        }

        static void Awaken(MonoBehaviour mb)
        {
            mb.awoken = true;
            Call(mb, "Awake");
        }

        internal static void ScheduleDestroy(Object obj, float delay) { doomed.Add(new KeyValuePair<Object, float>(obj, Time.time + delay)); }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            GameObject go = obj as GameObject;
            Component comp = obj as Component;
            if (go != null)
            {
                List<Transform> tree = new List<Transform>(go.transform.SelfAndDescendants());
                foreach (Transform t in tree)
                    foreach (Component c in t.gameObject.components.ToArray())
                        if (c is MonoBehaviour && ((MonoBehaviour)c).isActiveAndEnabled) Call((MonoBehaviour)c, "OnDisable");
                foreach (Transform t in tree)
                    foreach (Component c in t.gameObject.components.ToArray()) DestroyComponent(c);
                foreach (Transform t in tree) t.gameObject.destroyed = true;
                go.transform.DetachForDestroy();
                roots.Remove(go);
            }
            else if (comp is Transform) Debug.LogError("Destroying the transform component is not allowed.");
            else if (comp != null)
            {
                if (comp is MonoBehaviour && ((MonoBehaviour)comp).isActiveAndEnabled) Call((MonoBehaviour)comp, "OnDisable");
                DestroyComponent(comp);
                comp.go.components.Remove(comp);
            }
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                if (mb.awoken) Call(mb, "OnDestroy");
                StopCoroutines(mb, null);
            }
            c.destroyed = true;
        }

        // ---- Instantiate ----

        internal static Object Clone(Object original)
        {
            GameObject srcGo = original is Component ? ((Component)original).gameObject : original as GameObject;
            if (srcGo == null)
            {
                Object copy = original.ShallowCopy();
                copy.destroyed = false;
                copy.name = original.name + "(Clone)";
                return copy;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject root = null;
            Defer(() =>
            {
                copying = true;
                try { root = CopyTree(srcGo, null, map); }
                finally { copying = false; }
                root.transform.position = srcGo.transform.position;
                root.transform.rotation = srcGo.transform.rotation;
                foreach (KeyValuePair<Object, Object> pair in map)
                    if (pair.Key is Component && !(pair.Key is Transform))
                        foreach (FieldInfo f in SerializedFields(pair.Key.GetType()))
                        {
                            object value = Remap(f.GetValue(pair.Key), map);
                            if (value != null) f.SetValue(pair.Value, value);
                        }
            });
            return map[original];
        }

        static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(parent == null ? src.name + "(Clone)" : src.name);
            go.activeFlag = src.activeFlag;
            go.layer = src.layer;
            go.tag = src.tag;
            go.isPlaceholder = src.isPlaceholder;
            map[src] = go;
            map[src.transform] = go.transform;
            if (parent != null) go.transform.SetParent(parent, false);
            go.transform.localPosition = src.transform.localPosition;
            go.transform.localRotation = src.transform.localRotation;
            go.transform.localScale = src.transform.localScale;
            foreach (Component c in src.components)
            {
                if (c is Transform) continue;
                Component copy = go.AddComponent(c.GetType());
                if (c is Behaviour) ((Behaviour)copy).enabledFlag = ((Behaviour)c).enabledFlag;
                map[c] = copy;
            }
            foreach (Transform child in src.transform.children.ToArray()) CopyTree(child.gameObject, go.transform, map);
            return go;
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value == null) return null;
            Object obj = value as Object;
            if (obj != null) { Object copy; return map.TryGetValue(obj, out copy) ? copy : obj; }
            Type t = value.GetType();
            if (t.IsValueType || t == typeof(string)) return value;
            if (t.IsArray)
            {
                Array src = (Array)value;
                Array copy = Array.CreateInstance(t.GetElementType(), src.Length);
                for (int i = 0; i < src.Length; i++) copy.SetValue(Remap(src.GetValue(i), map), i);
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)value) copy.Add(Remap(item, map));
                return copy;
            }
            if (!t.IsSerializable || typeof(Delegate).IsAssignableFrom(t)) return null;
            // a serializable class is copied with the component, its references into the copied tree remapped
            object clone = memberwiseClone.Invoke(value, null);
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if (Serialized(f)) f.SetValue(clone, Remap(f.GetValue(value), map));
            return clone;
        }

        static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        // ---- messages ----

        internal static MethodInfo FindMethod(Type type, string name, int parameters)
        {
            (Type, string, int) key = (type, name, parameters);
            MethodInfo found;
            lock (methods)
            {
                if (methods.TryGetValue(key, out found)) return found;
                for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (m.Name == name && m.GetParameters().Length == parameters && !m.IsGenericMethod) { found = m; break; }
                methods[key] = found;
            }
            return found;
        }

        static bool Invoke(MonoBehaviour mb, MethodInfo m, object[] args)
        {
            try
            {
                object result = m.Invoke(mb, args);
                // This starts a coroutine for any message that returns an IEnumerator, including
                // Update, LateUpdate and FixedUpdate. Unity rejects those as coroutines with a
                // script error, so here such an Update would start a new coroutine every frame.
                if (result is IEnumerator) StartCoroutine(mb, (IEnumerator)result, null);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            return true;
        }

        static void Call(MonoBehaviour mb, string message)
        {
            MethodInfo m = FindMethod(mb.GetType(), message, 0);
            if (m != null) Invoke(mb, m, null);
        }

        internal static bool Send(GameObject go, string message, object value)
        {
            if (!go.activeInHierarchy) return false;
            bool received = false;
            foreach (Component c in go.components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb.destroyed) continue;
                MethodInfo m = FindMethod(mb.GetType(), message, 1);
                if (m != null && (value == null ? !m.GetParameters()[0].ParameterType.IsValueType : m.GetParameters()[0].ParameterType.IsInstanceOfType(value)))
                    received |= Invoke(mb, m, new[] { value });
                else if ((m = FindMethod(mb.GetType(), message, 0)) != null)
                    received |= Invoke(mb, m, null);
            }
            return received;
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            Routine r = new Routine { owner = owner, key = (object)name ?? routine, handle = new Coroutine() };
            r.stack.Push(routine);
            if (!owner.isActiveAndEnabled && owner.gameObject != null && !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                r.handle.done = true;
                return r.handle;
            }
            routines.Add(r);
            Resume(r);
            return r.handle;
        }

        internal static void StopCoroutines(MonoBehaviour owner, object key)
        {
            foreach (Routine r in routines.ToArray())
                if (r.owner == owner && (key == null || Equals(r.key, key) || r.handle == key)) Finish(r);
        }

        static void Finish(Routine r)
        {
            r.handle.done = true;
            routines.Remove(r);
        }

        static void Resume(Routine r)
        {
            while (r.stack.Count > 0 && !r.handle.done)
            {
                IEnumerator top = r.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Finish(r); return; }
                if (!more) { r.stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator) { r.stack.Push((IEnumerator)y); continue; }
                r.wait = y;
                r.waitFrame = Time.frameCount;
                WaitForSeconds w = y as WaitForSeconds;
                if (w != null) r.waitUntil = Time.time + w.seconds;
                return;
            }
            Finish(r);
        }

        static bool Ready(Routine r, bool endOfFrame)
        {
            object w = r.wait;
            if (w is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            if (w is WaitForSeconds) return Time.time >= r.waitUntil;
            if (w is Coroutine) return ((Coroutine)w).done;
            if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
            // Any other yielded value resumes on the next frame here, including
            // WaitForFixedUpdate, which in Unity waits for the next fixed step instead.
            return Time.frameCount > r.waitFrame;
        }

        static void RunRoutines(bool endOfFrame)
        {
            foreach (Routine r in routines.ToArray())
            {
                if (r.handle.done) continue;
                if (r.owner.destroyed || !r.owner.gameObject.activeInHierarchy) { Finish(r); continue; }
                if (Ready(r, endOfFrame)) Resume(r);
            }
        }
    }
}
