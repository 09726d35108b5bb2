// Stand-in for the Unity player loop, which the start and the tests drive: one Step() is one frame
// of 1/60 s on a simulated clock. It keeps every object, runs the lifecycle and coroutines, fills
// the serialised fields that a scene or prefab would have filled (shared/DESIGN.md rule 3), adds
// the components Resources/Prefabs.txt names (rule 5), clones prefabs and loads scenes by class name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Player
    {
        internal static readonly List<GameObject> AllObjects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
        private static readonly List<(Object obj, float time)> pendingDestroy = new List<(Object, float)>();
        private static readonly List<AsyncOperation> sceneOps = new List<AsyncOperation>();
        private static Dictionary<string, string[]> prefabList;
        /// <summary>"key.text: ..." lines of Prefabs.txt: the text of the Text the object carries (\n a new line).</summary>
        private static readonly Dictionary<string, string> prefabTexts = new Dictionary<string, string>();
        private static readonly List<Assembly> assemblies = new List<Assembly>();

        /// <summary>Called at the start of each frame, before Start and Update: the start and the tests set input here.</summary>
        public static event Action BeforeFrame;
        /// <summary>Runs once in the coming frame's Update phase, before the scripts' Update: where the event system hands a tap to its button.</summary>
        public static void OnNextUpdate(Action a) { nextUpdate += a; }
        private static Action nextUpdate;
        /// <summary>Where Resources.Load looks: the Resources folder beside the build output.</summary>
        public static string ResourcesRoot { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");
        public static string ActiveSceneName { get; private set; } = "";

        /// <summary>Clears every object and the clock: a new run of the player with the game's assembly.</summary>
        public static void Reset(string persistentDataPath, params Assembly[] gameAssemblies)
        {
            foreach (var g in AllObjects.ToList()) { g.destroyed = true; foreach (var c in g.components) c.destroyed = true; }
            AllObjects.Clear();
            Behaviours.Clear();
            pendingDestroy.Clear();
            sceneOps.Clear();
            prefabList = null;
            prefabTexts.Clear();
            BeforeFrame = null;
            nextUpdate = null;
            assemblies.Clear();
            assemblies.Add(typeof(Player).Assembly);
            assemblies.AddRange(gameAssemblies);
            ActiveSceneName = "";
            Time.Reset();
            // The random seed is fixed at 1 for every run, so runs repeat; Unity seeds Random
            // differently at each start.
            Random.InitState(1);
            Input.Reset();
            Application.persistentDataPath = persistentDataPath;
            Directory.CreateDirectory(persistentDataPath);
            PlayerPrefs.Load();
            // The other stand-ins keep their state in statics: each starts anew too.
            foreach (var t in typeof(Player).Assembly.GetTypes())
                if (t.Namespace == null || !t.Namespace.StartsWith("UnityEngine"))
                    t.GetMethod("Reset", BindingFlags.Public | BindingFlags.Static, null, Type.EmptyTypes, null)?.Invoke(null, null);
        }

        /// <summary>Runs one frame.</summary>
        public static void Step()
        {
            Time.Advance();
            BeforeFrame?.Invoke();
            foreach (var b in Live()) if (!b.started) { b.started = true; var r = Call(b, "Start"); if (r is IEnumerator e) b.StartCoroutine(e); }
            // FixedUpdate runs exactly once per frame here, whereas Unity calls it once per fixed
            // timestep, which can be zero, one or several times in a frame.
            foreach (var b in Live()) if (b.started) Call(b, "FixedUpdate");
            var tap = nextUpdate; nextUpdate = null; tap?.Invoke();
            foreach (var b in Live()) if (b.started) Call(b, "Update");
            foreach (var b in Behaviours.ToList()) RunCoroutines(b, false);
            foreach (var op in sceneOps.ToList()) op.Advance();
            foreach (var b in Live()) if (b.started) Call(b, "LateUpdate");
            foreach (var b in Behaviours.ToList()) RunCoroutines(b, true);
            foreach (var d in pendingDestroy.Where(d => d.time <= Time.time).ToList())
            {
                pendingDestroy.Remove(d);
                DestroyNow(d.obj);
            }
            Input.EndFrame();
        }

        public static void Run(int frames) { for (int i = 0; i < frames; i++) Step(); }

        /// <summary>Runs frames until the condition holds or the frames run out; true when it held.</summary>
        public static bool RunUntil(Func<bool> done, int maxFrames)
        {
            for (int i = 0; i < maxFrames; i++) { if (done()) return true; Step(); }
            return done();
        }

        private static List<MonoBehaviour> Live()
        {
            return Behaviours.Where(b => !b.destroyed && b.enabled_ && b.awakened && b.gameObject.activeInHierarchy).ToList();
        }

        private static void RunCoroutines(MonoBehaviour b, bool endOfFrame)
        {
            if (b.destroyed || b.coroutines.Count == 0) return;
            foreach (var c in b.coroutines.ToList())
            {
                if (c.done || !b.gameObject.activeInHierarchy) continue;
                if (c.Ready(endOfFrame)) c.Step();
            }
        }

        internal static void Register(GameObject g) { AllObjects.Add(g); }

        internal static Component AddComponent(GameObject g, Type t)
        {
            if (t == typeof(Transform) || t == typeof(RectTransform)) return g.transform;
            var c = (Component)Activator.CreateInstance(t, true);
            c.gameObject = g;
            g.components.Add(c);
            // Unlike Unity's AddComponent, which leaves unassigned object references null, the
            // serialised fields are filled here before Awake runs.
            Fill(c, 0);
            if (c is MonoBehaviour mb)
            {
                Behaviours.Add(mb);
                if (!g.isTemplate && g.activeInHierarchy) Wake(mb);
            }
            return c;
        }

        private static void Wake(MonoBehaviour mb)
        {
            if (!mb.awakened)
            {
                mb.awakened = true;
                Call(mb, "Awake");
            }
            if (!mb.destroyed && mb.enabled_ && mb.gameObject.activeInHierarchy) Call(mb, "OnEnable");
        }

        internal static void ActiveChanged(GameObject g, bool nowActive)
        {
            if (g.isTemplate) return;
            foreach (var t in g.transform.Descend().ToList())
            {
                if (nowActive && !t.gameObject.activeInHierarchy) continue;
                foreach (var mb in t.gameObject.components.OfType<MonoBehaviour>().ToList())
                {
                    if (mb.destroyed) continue;
                    if (nowActive) Wake(mb);
                    else if (mb.awakened)
                    {
                        if (mb.enabled_) Call(mb, "OnDisable");
                        mb.StopAllCoroutines();
                    }
                }
            }
        }

        internal static void DestroyLater(Object o, float t)
        {
            if (o.destroyed) return;
            if (o is GameObject g && g.isTemplate || o is Component c0 && c0.gameObject.isTemplate) { DestroyNow(o); return; }
            pendingDestroy.Add((o, Time.time + t));
        }

        internal static void DestroyNow(Object o)
        {
            if (o is null || o.destroyed) return;
            if (o is GameObject g)
            {
                foreach (var t in g.transform.Descend().Reverse().ToList())
                {
                    foreach (var c in t.gameObject.components.ToList()) DestroyComponent(c);
                    t.gameObject.destroyed = true;
                    AllObjects.Remove(t.gameObject);
                }
                g.transform.parent_?.children.Remove(g.transform);
                g.transform.parent_ = null;
            }
            else if (o is Transform tr) DestroyNow(tr.gameObject);
            else if (o is Component c) { DestroyComponent(c); c.gameObject.components.Remove(c); }
            else o.destroyed = true;
        }

        private static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour mb)
            {
                if (mb.awakened && mb.enabled_ && mb.gameObject.activeInHierarchy) Call(mb, "OnDisable");
                mb.StopAllCoroutines();
                c.destroyed = true;
                if (mb.awakened) Call(mb, "OnDestroy");
                Behaviours.Remove(mb);
            }
            c.destroyed = true;
        }

        // ---- calling the game's methods by name ----
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        private static MethodInfo Find(Type t, string name, int args)
        {
            if (methods.TryGetValue((t, name + args), out var m)) return m;
            for (var k = t; k != null && m == null; k = k.BaseType)
                m = k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args && !x.IsAbstract);
            methods[(t, name + args)] = m;
            return m;
        }

        internal static object Call(MonoBehaviour b, string name)
        {
            var m = Find(b.GetType(), name, 0);
            if (m == null) return null;
            try { return m.Invoke(b, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
        }

        // ---- serialised fields (shared/DESIGN.md, rule 3) ----
        private static readonly HashSet<Type> assetTypes = new HashSet<Type> { typeof(Sprite), typeof(Texture), typeof(Texture2D), typeof(AudioClip), typeof(Material), typeof(Font), typeof(TextAsset) };

        internal static IEnumerable<FieldInfo> SerialisedFields(Type t)
        {
            for (var k = t; k != null && k != typeof(Object) && k != typeof(object); k = k.BaseType)
                foreach (var f in k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)))
                        yield return f;
        }

        private static void Fill(object target, int depth)
        {
            if (depth > 4 || target.GetType().Assembly == typeof(Player).Assembly) return;
            foreach (var f in SerialisedFields(target.GetType()))
            {
                var v = f.GetValue(target);
                var ft = f.FieldType;
                if (ft.IsArray && ft.GetArrayRank() > 1) continue;
                if (ft.IsArray)
                {
                    var et = ft.GetElementType();
                    var arr = (Array)v;
                    if (arr == null) { if (Fillable(et)) f.SetValue(target, Array.CreateInstance(et, 0)); continue; }
                    for (int i = 0; i < arr.Length; i++)
                        if (arr.GetValue(i) == null) arr.SetValue(Make(target, f.Name + i, et, depth), i);
                    continue;
                }
                if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
                {
                    if (v == null && Fillable(ft.GetGenericArguments()[0])) f.SetValue(target, Activator.CreateInstance(ft));
                    continue;
                }
                if (ft == typeof(string)) { if (v == null) f.SetValue(target, ""); continue; }
                if (v == null || v is Object o && o.destroyed) { var made = Make(target, f.Name, ft, depth); if (made != null) f.SetValue(target, made); }
                else if (IsSerialisableClass(ft)) Fill(v, depth + 1);
            }
        }

        private static bool IsSerialisableClass(Type t)
        {
            return t.IsClass && !typeof(Object).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false)
                && t.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(t);
        }

        private static bool Fillable(Type t)
        {
            return typeof(Object).IsAssignableFrom(t) || IsSerialisableClass(t) || t.IsValueType || t == typeof(string);
        }

        private static object Make(object owner, string fieldName, Type t, int depth)
        {
            var ownerComp = owner as Component;
            // An asset field gets a blank asset named after the field, where Unity leaves an
            // unassigned asset field null.
            if (assetTypes.Contains(t)) return Asset(t, fieldName);
            var key = owner.GetType().Name + "." + fieldName;
            // "@path" among its names in Prefabs.txt places the object under that path of its owner ("@": right under it).
            var place = ownerComp == null ? null : PrefabListEntries(key).FirstOrDefault(n => n.StartsWith("@"));
            if (t == typeof(GameObject))
            {
                // A GameObject field is a prefab, unless it is placed: then it is an object of the scene.
                var g = new GameObject(fieldName, place == null || ownerComp.gameObject.isTemplate);
                if (place != null) g.transform.SetParent(ownerComp.transform.Find(place.Substring(1)), false);
                ApplyPrefabList(g, key);
                return g;
            }
            if (typeof(Component).IsAssignableFrom(t) && ownerComp != null && !t.IsAbstract && !t.IsInterface && depth < 3)
            {
                // A component field gets a new child object carrying that component, where Unity
                // leaves an unassigned reference null.
                var g = new GameObject(fieldName, ownerComp.gameObject.isTemplate);
                g.transform.SetParent(place == null ? ownerComp.transform : ownerComp.transform.Find(place.Substring(1)), false);
                ApplyPrefabList(g, key);
                return g.GetComponent(t);
            }
            if (IsSerialisableClass(t) && t.GetConstructor(Type.EmptyTypes) != null && depth < 4)
            {
                var o = Activator.CreateInstance(t);
                Fill(o, depth + 1);
                return o;
            }
            if (t == typeof(string)) return "";
            return null;
        }

        internal static Object Asset(Type t, string name)
        {
            if (t == typeof(TextAsset)) return new TextAsset(new byte[0]) { name = name };
            var o = (Object)Activator.CreateInstance(t, true);
            o.name = name;
            return o;
        }

        // ---- assets read from data files (the map editor's, for example) ----
        /// <summary>An asset type read from a data file has a static FromResource(string path, byte[] data).</summary>
        internal static Func<string, byte[], Object> FindLoader(Type t)
        {
            var m = t.GetMethod("FromResource", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static, null, new[] { typeof(string), typeof(byte[]) }, null);
            return m == null ? null : (path, data) => (Object)m.Invoke(null, new object[] { path, data });
        }

        // ---- Resources/Prefabs.txt (shared/DESIGN.md, rule 5) ----
        private static string[] PrefabListEntries(string key)
        {
            ApplyPrefabList(null, key);
            return prefabList.TryGetValue(key, out var names) ? names : new string[0];
        }

        /// <summary>"m_IsActive=0" among the names: the object was saved inactive in its scene or prefab.</summary>
        private const string SavedInactive = "m_IsActive=0";

        internal static void ApplyPrefabList(GameObject g, string key)
        {
            if (prefabList == null)
            {
                prefabList = new Dictionary<string, string[]>();
                var file = Path.Combine(ResourcesRoot, "Prefabs.txt");
                if (File.Exists(file))
                    foreach (var line in File.ReadAllLines(file))
                    {
                        var i = line.IndexOf(':');
                        if (i <= 0 || line.TrimStart().StartsWith("#")) continue;
                        var name = line.Substring(0, i).Trim();
                        if (name.EndsWith(".text")) prefabTexts[name.Substring(0, name.Length - 5)] = line.Substring(i + 1).Trim().Replace("\\n", "\n");
                        else prefabList[name] = line.Substring(i + 1).Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                    }
            }
            if (g == null) return;
            if (prefabList.TryGetValue(key, out var names))
            {
                // "member=value" among the names: the inspector's value, in place before Awake and OnEnable.
                var members = names.Where(n => n.Contains('=') && n != SavedInactive).ToList();
                bool hold = members.Count > 0 && g.activeSelf;
                if (hold) g.SetActive(false);
                foreach (var n in names.Where(n => !n.StartsWith("@") && !n.Contains('=')))
                {
                    var t = FindType(n);
                    if (t == null) Debug.LogError("Prefabs.txt: no class " + n);
                    else if (g.components.All(c => c.GetType() != t)) g.AddComponent(t);
                }
                foreach (var m in members) SetMember(g, m.Substring(0, m.IndexOf('=')), m.Substring(m.IndexOf('=') + 1));
                if (prefabTexts.TryGetValue(key, out var text)) SetMember(g, "text", text);
                if (hold) g.SetActive(true);
                if (names.Contains(SavedInactive)) g.SetActive(false);
            }
            // The children listed as "key/path" are made with it, in the file's order (a field's object's children by that key).
            foreach (var k in prefabList.Keys.Where(k => k.StartsWith(key + "/")).ToList())
            {
                var child = g.transform.Find(k.Substring(key.Length + 1));
                if (child.Path() != k) ApplyPrefabList(child.gameObject, k);
            }
        }

        private static void SetMember(GameObject g, string name, string value)
        {
            const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            foreach (var c in g.components)
                for (var t = c.GetType(); t != null && t != typeof(Object); t = t.BaseType)
                {
                    var f = t.GetField(name, all);
                    var p = f == null ? t.GetProperty(name, all) : null;
                    var type = f != null ? f.FieldType : p?.PropertyType;
                    if (type == null || (p != null && !p.CanWrite)) continue;
                    var v = type.IsEnum ? Enum.Parse(type, value) : Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
                    if (f != null) f.SetValue(c, v); else p.SetValue(c, v);
                    return;
                }
            Debug.LogError("Prefabs.txt: no member " + name + " on " + g.name);
        }

        internal static Type FindType(string name)
        {
            foreach (var a in assemblies)
            {
                var t = a.GetTypes().FirstOrDefault(x => x.Name == name || x.FullName == name);
                if (t != null) return t;
            }
            return null;
        }

        // ---- Instantiate ----
        internal static Transform TransformOf(Object o) { return o is GameObject g ? g.transform : ((Component)o).transform; }

        internal static Object Clone(Object original, Transform parent)
        {
            // Any object other than a GameObject or component comes back as the same instance
            // here, whereas Unity's Instantiate returns a copy.
            if (!(original is GameObject) && !(original is Component)) return original;
            var map = new Dictionary<object, object>();
            var srcRoot = TransformOf(original).gameObject;
            var root = CloneTree(srcRoot, map);
            root.name = srcRoot.name + "(Clone)";
            foreach (var pair in map.ToList())
                if (pair.Key is Component src && !(src is Transform)) CopyFields(src, (Component)pair.Value, map);
            if (parent != null) root.transform.SetParent(parent, false);
            foreach (var t in root.transform.Descend().ToList())
                foreach (var mb in t.gameObject.components.OfType<MonoBehaviour>().ToList())
                {
                    Behaviours.Add(mb);
                    if (t.gameObject.activeInHierarchy) Wake(mb);
                }
            return (Object)map[original];
        }

        private static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            var g = new GameObject(src.name, false) { layer = src.layer };
            g.activeSelf_ = src.activeSelf_;
            map[src] = g;
            var st = src.transform;
            var rt = (RectTransform)g.transform;
            rt.localPosition = st.localPosition; rt.localScale = st.localScale; rt.localEulerAngles = st.localEulerAngles;
            var srt = (RectTransform)st;
            rt.sizeDelta = srt.sizeDelta; rt.pivot = srt.pivot;
            map[st] = rt;
            foreach (var c in src.components.Skip(1).Where(c => !c.destroyed))
            {
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.gameObject = g;
                g.components.Add(n);
                map[c] = n;
            }
            foreach (var child in st.children.ToList())
                CloneTree(child.gameObject, map).transform.SetParent(rt, false);
            return g;
        }

        private static void CopyFields(Component src, Component dst, Dictionary<object, object> map)
        {
            var stub = typeof(Player).Assembly;
            for (var k = src.GetType(); k != null && k != typeof(MonoBehaviour) && k != typeof(Behaviour) && k != typeof(Component); k = k.BaseType)
                foreach (var f in k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool serialised = k.Assembly == stub || (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute));
                    if (!serialised || f.IsInitOnly) continue;
                    f.SetValue(dst, Remap(f.GetValue(src), map));
                }
            if (src is Behaviour b) ((Behaviour)dst).enabled_ = b.enabled_;
        }

        private static object Remap(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            if (map.TryGetValue(v, out var m)) return m;
            if (v is Array a && !a.GetType().GetElementType().IsValueType && a.GetType().GetElementType() != typeof(string))
            {
                var n = (Array)a.Clone();
                for (int i = 0; i < n.Length; i++) n.SetValue(Remap(n.GetValue(i), map), i);
                return n;
            }
            if (v is IList l && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                var n = (IList)Activator.CreateInstance(v.GetType());
                foreach (var x in l) n.Add(Remap(x, map));
                return n;
            }
            if (IsSerialisableClass(v.GetType()) && v.GetType().GetConstructor(Type.EmptyTypes) != null)
            {
                var n = Activator.CreateInstance(v.GetType());
                foreach (var f in SerialisedFields(v.GetType())) f.SetValue(n, Remap(f.GetValue(v), map));
                return n;
            }
            return v;
        }

        // ---- scenes ----
        internal static void AddSceneOp(AsyncOperation op) { sceneOps.Add(op); }
        internal static void RemoveSceneOp(AsyncOperation op) { sceneOps.Remove(op); }

        internal static void ActivateScene(string path)
        {
            foreach (var g in AllObjects.Where(g => g.transform.parent_ == null && !g.keep && !g.isTemplate).ToList()) DestroyNow(g);
            var name = path.Substring(path.LastIndexOf('/') + 1);
            ActiveSceneName = name;
            Debug.Log("scene: " + name);
            var t = FindType(name);
            if (t == null || !typeof(MonoBehaviour).IsAssignableFrom(t)) { Debug.Log("scene " + name + " has no class"); return; }
            new GameObject(name, false).AddComponent(t);
        }

        /// <summary>The scene and each active Text, the stand-in for looking at the screen.</summary>
        public static string Show()
        {
            var sb = new System.Text.StringBuilder();
            sb.AppendLine("scene: " + ActiveSceneName);
            foreach (var g in AllObjects.Where(g => g.transform.parent_ == null && !g.isTemplate && g.activeSelf_).ToList())
                foreach (var t in g.transform.GetComponentsInChildren<UI.Text>())
                    if (t.enabled && !string.IsNullOrEmpty(t.text)) sb.AppendLine(t.transform.Path() + ": " + t.text);
            return sb.ToString();
        }
    }
}
