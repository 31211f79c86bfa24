// Stand-in for Unity's asset database (the real engine cannot be had here): reads the JSON assets under Assets/Resources and Assets/Scenes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using UnityEngine.Events;

namespace UnityEngine.StandIn
{
    /// <summary>
    /// Reads assets: one JSON file an asset under Assets/Resources. A game object has `name`, optional `active`,
    /// `layer`, `tag`, `components` (each `type` and its members by C# name) and `children`; any other asset has
    /// `type` and its members. "#A/B" references an object of the same prefab by path ("#A/B:TypeName" its component of
    /// that type), "@Path" another asset.
    /// </summary>
    public static class AssetLoader
    {
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        private static readonly Dictionary<string, Object> s_cache = new Dictionary<string, Object>();
        private static readonly Dictionary<string, Type> s_types = new Dictionary<string, Type>();
        private static readonly JsonDocumentOptions s_jsonOptions = new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };

        public static string ResourcesFolder
        {
            get { return Path.Combine(AppContext.BaseDirectory, "Assets", "Resources"); }
        }

        /// <summary>Loading context of one file: references inside it are resolved once every object exists.</summary>
        private sealed class Context
        {
            internal GameObject root;
            internal readonly List<Action> deferred = new List<Action>();
            internal readonly List<ScriptableObject> created = new List<ScriptableObject>();
        }

        #region resources

        internal static Object Load(string path)
        {
            path = path.Replace('\\', '/').Trim('/');
            if (s_cache.TryGetValue(path, out Object cached))
            {
                return cached;
            }
            string file = Path.Combine(ResourcesFolder, path + ".json");
            if (!File.Exists(file))
            {
                return null;
            }
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file), s_jsonOptions))
            {
                Context ctx = new Context();
                Object asset = ReadAsset(doc.RootElement, ctx);
                asset.name = Path.GetFileName(path);
                s_cache[path] = asset;
                Finish(ctx);
                return asset;
            }
        }

        internal static IEnumerable<string> AssetPaths(string folder)
        {
            string dir = Path.Combine(ResourcesFolder, folder);
            if (!Directory.Exists(dir))
            {
                return Enumerable.Empty<string>();
            }
            return Directory.GetFiles(dir, "*.json", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => Path.GetRelativePath(ResourcesFolder, f).Replace('\\', '/')).Select(f => f.Substring(0, f.Length - 5));
        }

        /// <summary>Reads a scene file: a list of root objects, not yet live.</summary>
        internal static List<GameObject> LoadSceneObjects(string file)
        {
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file), s_jsonOptions))
            {
                List<GameObject> roots = new List<GameObject>();
                foreach (JsonElement e in doc.RootElement.EnumerateArray())
                {
                    Context ctx = new Context();
                    roots.Add(ReadGameObject(e, null, ctx));
                    Finish(ctx);
                }
                return roots;
            }
        }

        /// <summary>
        /// The editor's Add Component with its inspector filled: members from JSON are set before Awake; "#A/B" is a
        /// scene object by path.
        /// </summary>
        public static Component AddComponent(GameObject go, Type type, string members)
        {
            using (JsonDocument doc = JsonDocument.Parse(members, s_jsonOptions))
            {
                Context ctx = new Context();
                return go.AddComponent(type, c =>
                {
                    ReadMembers(doc.RootElement, c, ctx);
                    Finish(ctx);
                });
            }
        }

        private static void Finish(Context ctx)
        {
            foreach (Action action in ctx.deferred)
            {
                action();
            }
            foreach (ScriptableObject so in ctx.created)
            {
                Lifecycle.AssetCreated(so);
            }
        }

        #endregion

        #region reading

        public static Type ResolveType(string name)
        {
            if (!s_types.TryGetValue(name, out Type type))
            {
                type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(t => t != null);
                s_types[name] = type ?? throw new InvalidDataException("Unknown type in asset: " + name);
            }
            return type;
        }

        private static bool IsGameObject(JsonElement e)
        {
            return e.ValueKind == JsonValueKind.Object && !e.TryGetProperty("type", out _);
        }

        private static Object ReadAsset(JsonElement e, Context ctx)
        {
            if (IsGameObject(e))
            {
                return ReadGameObject(e, null, ctx);
            }
            return (Object)ReadObject(e, ResolveType(e.GetProperty("type").GetString()), ctx);
        }

        private static GameObject ReadGameObject(JsonElement e, Transform parent, Context ctx)
        {
            GameObject go = new GameObject(e.TryGetProperty("name", out JsonElement n) ? n.GetString() : "GameObject", (SceneData)null);
            ctx.root = ctx.root ?? go;
            if (parent != null)
            {
                go.transform.m_parent = parent;
                parent.m_children.Add(go.transform);
            }
            if (e.TryGetProperty("active", out JsonElement active))
            {
                go.m_activeSelf = active.GetBoolean();
            }
            if (e.TryGetProperty("layer", out JsonElement layer))
            {
                go.layer = layer.ValueKind == JsonValueKind.Number ? layer.GetInt32() : LayerMask.NameToLayer(layer.GetString());
            }
            if (e.TryGetProperty("tag", out JsonElement tag))
            {
                go.tag = tag.GetString();
            }
            if (e.TryGetProperty("components", out JsonElement components))
            {
                foreach (JsonElement c in components.EnumerateArray())
                {
                    Type type = ResolveType(c.GetProperty("type").GetString());
                    Component component;
                    if (typeof(Transform).IsAssignableFrom(type))
                    {
                        if (type == typeof(RectTransform) && !(go.transform is RectTransform))
                        {
                            RectTransform rt = new RectTransform();
                            go.transform.CopyTo(rt);
                            go.ReplaceTransform(rt);
                        }
                        component = go.transform;
                    }
                    else
                    {
                        component = (Component)Activator.CreateInstance(type, true);
                        go.Attach(component);
                    }
                    ReadMembers(c, component, ctx);
                }
            }
            if (e.TryGetProperty("children", out JsonElement children))
            {
                foreach (JsonElement child in children.EnumerateArray())
                {
                    ReadGameObject(child, go.transform, ctx);
                }
            }
            return go;
        }

        private static object ReadObject(JsonElement e, Type type, Context ctx)
        {
            object obj = Activator.CreateInstance(type, true);
            if (obj is ScriptableObject so)
            {
                ctx.created.Add(so);
            }
            ReadMembers(e, obj, ctx);
            return obj;
        }

        private static void ReadMembers(JsonElement e, object target, Context ctx)
        {
            foreach (JsonProperty p in e.EnumerateObject())
            {
                if (p.Name == "type")
                {
                    continue;
                }
                FieldInfo field = FindField(target.GetType(), p.Name);
                PropertyInfo property = field == null ? target.GetType().GetProperty(p.Name, Members) : null;
                if (field == null && (property == null || !property.CanWrite))
                {
                    throw new InvalidDataException("No member " + p.Name + " on " + target.GetType().FullName);
                }
                Type memberType = field?.FieldType ?? property.PropertyType;
                Action<object> set = v =>
                {
                    if (field != null)
                    {
                        field.SetValue(target, v);
                    }
                    else
                    {
                        property.SetValue(target, v);
                    }
                };
                ReadValue(p.Value, memberType, ctx, set);
            }
        }

        private static FieldInfo FindField(Type type, string name)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, Members | BindingFlags.DeclaredOnly);
                if (f != null)
                {
                    return f;
                }
            }
            return null;
        }

        /// <summary>Converts a JSON value to a member's type and hands it to the setter (at once, or once references resolve).</summary>
        private static void ReadValue(JsonElement v, Type type, Context ctx, Action<object> set)
        {
            if (v.ValueKind == JsonValueKind.Null)
            {
                set(null);
                return;
            }
            if (v.ValueKind == JsonValueKind.String && typeof(Object).IsAssignableFrom(type) && v.GetString().Length > 0)
            {
                string s = v.GetString();
                if (s[0] == '@')
                {
                    set(Cast(Load(s.Substring(1)), type));
                    return;
                }
                if (s[0] == '#')
                {
                    // "#A/B:TypeName" picks that component of the object, for a member of a base type (such as Component)
                    string path = s.Substring(1);
                    Type component = type;
                    int colon = path.IndexOf(':');
                    if (colon >= 0)
                    {
                        component = ResolveType(path.Substring(colon + 1));
                        path = path.Substring(0, colon);
                    }
                    ctx.deferred.Add(() => set(Cast(Resolve(ctx.root, path), component)));
                    return;
                }
            }
            if (typeof(UnityEventBase).IsAssignableFrom(type) && v.ValueKind == JsonValueKind.Array)
            {
                UnityEventBase ev = (UnityEventBase)Activator.CreateInstance(type, true);
                List<PersistentCall> calls = new List<PersistentCall>();
                foreach (JsonElement call in v.EnumerateArray())
                {
                    PersistentCall pc = new PersistentCall();
                    ReadMembers(call, pc, ctx);
                    calls.Add(pc);
                }
                FindField(type, "m_PersistentCalls").SetValue(ev, calls);
                set(ev);
                return;
            }
            if (type == typeof(object))
            {
                set(v.ValueKind == JsonValueKind.Number ? v.GetDouble() : v.ValueKind == JsonValueKind.String ? v.GetString() : (object)v.GetBoolean());
                return;
            }
            if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
            {
                Type elementType = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                if (v.ValueKind == JsonValueKind.Array)
                {
                    ReadList(v, type, elementType, ctx, set);
                    return;
                }
            }
            if (v.ValueKind == JsonValueKind.Array && (type == typeof(Vector2) || type == typeof(Vector3) || type == typeof(Vector4) || type == typeof(Quaternion) || type == typeof(Color)))
            {
                float[] f = v.EnumerateArray().Select(x => x.GetSingle()).ToArray();
                float Get(int i, float d) => i < f.Length ? f[i] : d;
                if (type == typeof(Vector2))
                {
                    set(new Vector2(Get(0, 0f), Get(1, 0f)));
                }
                else if (type == typeof(Vector3))
                {
                    set(new Vector3(Get(0, 0f), Get(1, 0f), Get(2, 0f)));
                }
                else if (type == typeof(Vector4))
                {
                    set(new Vector4(Get(0, 0f), Get(1, 0f), Get(2, 0f), Get(3, 0f)));
                }
                else if (type == typeof(Color))
                {
                    set(new Color(Get(0, 0f), Get(1, 0f), Get(2, 0f), Get(3, 1f)));
                }
                else
                {
                    set(f.Length == 3 ? Quaternion.Euler(f[0], f[1], f[2]) : new Quaternion(f[0], f[1], f[2], f[3]));
                }
                return;
            }
            if (v.ValueKind == JsonValueKind.Object)
            {
                Type actual = v.TryGetProperty("type", out JsonElement t) ? ResolveType(t.GetString()) : type;
                set(ReadObject(v, actual, ctx));
                return;
            }
            set(Primitive(v, type));
        }

        private static void ReadList(JsonElement v, Type type, Type elementType, Context ctx, Action<object> set)
        {
            int count = v.GetArrayLength();
            Array items = Array.CreateInstance(elementType, count);
            int index = 0;
            foreach (JsonElement item in v.EnumerateArray())
            {
                int i = index++;
                bool deferred = true;
                ReadValue(item, elementType, ctx, x =>
                {
                    items.SetValue(x, i);
                    if (!deferred)
                    {
                        Deliver(items, type, set);
                    }
                });
                deferred = false;
            }
            Deliver(items, type, set);
        }

        private static void Deliver(Array items, Type type, Action<object> set)
        {
            if (type.IsArray)
            {
                set(items);
                return;
            }
            IList list = (IList)Activator.CreateInstance(type);
            foreach (object item in items)
            {
                list.Add(item);
            }
            set(list);
        }

        private static object Primitive(JsonElement v, Type type)
        {
            if (type.IsEnum)
            {
                return v.ValueKind == JsonValueKind.Number ? Enum.ToObject(type, v.GetInt32()) : Enum.Parse(type, v.GetString().Replace('|', ','));
            }
            object raw = v.ValueKind == JsonValueKind.Number ? v.GetDouble() : v.ValueKind == JsonValueKind.String ? v.GetString() : (object)v.GetBoolean();
            if (type.IsInstanceOfType(raw))
            {
                return raw;
            }
            if (raw is double d && type.IsPrimitive)
            {
                return Convert.ChangeType(d, type);
            }
            MethodInfo implicitOp = type.GetMethods(BindingFlags.Public | BindingFlags.Static)
                .FirstOrDefault(m => m.Name == "op_Implicit" && m.ReturnType == type && m.GetParameters()[0].ParameterType == (raw is double ? typeof(int) : raw.GetType()));
            if (implicitOp != null)
            {
                return implicitOp.Invoke(null, new[] { raw is double dd ? Convert.ToInt32(dd) : raw });
            }
            throw new InvalidDataException("Cannot read " + v + " as " + type.FullName);
        }

        private static Object Resolve(GameObject root, string path)
        {
            if (path.Length == 0 || path == ".")
            {
                return root;
            }
            Transform t = root == null ? GameObject.Find(path)?.transform : root.transform.Find(path);
            if (t == null)
            {
                throw new InvalidDataException("No object " + path + " in " + (root == null ? "the scene" : root.name));
            }
            return t.gameObject;
        }

        /// <summary>A referenced object as the member's type: a game object, or its component of that type.</summary>
        private static object Cast(Object obj, Type type)
        {
            if (obj == null || type.IsInstanceOfType(obj))
            {
                return obj;
            }
            GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
            if (go != null && (typeof(Component).IsAssignableFrom(type) || type.IsInterface))
            {
                return go.GetComponent(type);
            }
            if (go != null && type == typeof(GameObject))
            {
                return go;
            }
            return null;
        }

        #endregion
    }
}
