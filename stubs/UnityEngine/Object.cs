// Stands in for UnityEngine.Object: name, fake null, Instantiate (deep copy with remapped references), Destroy, DontDestroyOnLoad, FindObjectOfType.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    // Stubs-internal: a field value that Instantiate copies itself (UnityEvent does, re-targeting listeners).
    public interface IInstantiateCopy
    {
        object CopyForInstantiate(Func<object, object> remap);
    }

    public class Object
    {
        static int nextId;
        [NonSerialized] internal int instanceId = ++nextId;
        [NonSerialized] internal bool destroyed;
        [NonSerialized] string objectName = "";

        public string name
        {
            get => this is Component c && !(c.go is null) ? c.go.objectName : objectName;
            set { if (this is Component c && !(c.go is null)) c.go.objectName = value; else objectName = value; }
        }

        public int GetInstanceID() => instanceId;

        public static bool operator ==(Object a, Object b)
        {
            bool an = a is null || a.destroyed, bn = b is null || b.destroyed;
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
        public override bool Equals(object o) => o is Object ob ? this == ob : (o == null && destroyed);
        public override int GetHashCode() => instanceId;
        public override string ToString() => destroyed ? "null" : $"{name} ({GetType().FullName})";

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t) { if (obj) EngineLoop.QueueDestroy(obj, t); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go is null) return;
            if (!(go.transform.parent is null)) { Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects."); return; }
            go.dontDestroy = true;
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static Object FindObjectOfType(Type type)
        {
            foreach (var go in EngineLoop.objects)
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                foreach (var c in go.components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
                if (type.IsInstanceOfType(go)) return go;
            }
            return null;
        }
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var list = new List<T>();
            foreach (var go in EngineLoop.objects)
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                if (go is T g) list.Add(g);
                foreach (var c in go.components) if (c is T t && !c.destroyed) list.Add(t);
            }
            return list.ToArray();
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, false, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent, false, null, null);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Clone(original, parent, worldPositionStays, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Clone(original, null, false, position, rotation);

        static Object Clone(Object original, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src is null)
            {
                var map0 = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
                Object copy;
                if (original is ScriptableObject)
                {
                    copy = (Object)Activator.CreateInstance(original.GetType(), true);
                    CopyFields(original, copy, map0);
                }
                else
                {
                    copy = (Object)original.MemberwiseClone();
                    copy.instanceId = ++nextId;
                }
                copy.objectName = original.objectName + "(Clone)";
                return copy;
            }

            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<KeyValuePair<Component, Component>>();
            Vector3 worldPos = src.transform.position;
            Quaternion worldRot = src.transform.rotation;
            GameObject root;
            EngineLoop.suspend++;
            try
            {
                root = CloneTree(src, map, pairs);
                foreach (var p in pairs) CopyFields(p.Key, p.Value, map);
                root.objectName = src.objectName + "(Clone)";
                Transform t = root.transform;
                if (!(parent is null))
                {
                    t.Attach(parent);
                    if (worldStays) { t.position = worldPos; t.rotation = worldRot; }
                }
                else { t.localPosition = worldPos; t.localRotation = worldRot; }
                if (position.HasValue) { t.position = position.Value; t.rotation = rotation.Value; }
            }
            finally { EngineLoop.suspend--; }
            EngineLoop.Refresh(root);
            return original is GameObject ? root : (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var go = new GameObject(src.objectName, src.transform is RectTransform);
            go.tag = src.tag;
            go.layer = src.layer;
            go.activeSelfValue = src.activeSelfValue;
            map[src] = go;
            map[src.transform] = go.transform;
            pairs.Add(new KeyValuePair<Component, Component>(src.transform, go.transform));
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(copy);
                map[c] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(c, copy));
            }
            foreach (var child in src.transform.children)
            {
                if (child.destroyed) continue;
                var cc = CloneTree(child.go, map, pairs);
                cc.transform.Attach(go.transform);
            }
            return go;
        }

        // Fields Instantiate copies: every field of the stand-in types, and the fields Unity serializes in the project's types.
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        static readonly Assembly stubsAssembly = typeof(Object).Assembly;

        internal static FieldInfo[] SerializedFields(Type type)
        {
            lock (fieldCache)
            {
                if (fieldCache.TryGetValue(type, out var fs)) return fs;
                var list = new List<FieldInfo>();
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.IsNotSerialized) continue;
                        if (t.Assembly == stubsAssembly || ((f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsInitOnly))
                            list.Add(f);
                    }
                fs = list.ToArray();
                fieldCache[type] = fs;
                return fs;
            }
        }

        static readonly object Skip = new object();

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            foreach (var f in SerializedFields(src.GetType()))
            {
                object v = CopyValue(f.GetValue(src), map, f.DeclaringType.Assembly == stubsAssembly, 0);
                if (!ReferenceEquals(v, Skip)) f.SetValue(dst, v);
            }
        }

        static object CopyValue(object v, Dictionary<object, object> map, bool share, int depth)
        {
            // A null field stays null in the copy, unlike Unity, whose serializer gives a clone an
            // empty string, array or list, or a new [Serializable] class instance, in that field.
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            if (v is IInstantiateCopy ic) return ic.CopyForInstantiate(x => x != null && map.TryGetValue(x, out var r) ? r : x);
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType) return v;
            if (depth > 10) return share ? v : Skip;
            if (v is Array arr)
            {
                var copy = Array.CreateInstance(t.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++)
                {
                    object e = CopyValue(arr.GetValue(i), map, share, depth + 1);
                    copy.SetValue(ReferenceEquals(e, Skip) ? null : e, i);
                }
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (var e in (IList)v)
                {
                    object ce = CopyValue(e, map, share, depth + 1);
                    list.Add(ReferenceEquals(ce, Skip) ? null : ce);
                }
                return list;
            }
            if (t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly && !(v is Delegate))
            {
                object copy = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(t, true)
                    : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
                foreach (var f in SerializedFields(t))
                {
                    object fv = CopyValue(f.GetValue(v), map, share, depth + 1);
                    if (!ReferenceEquals(fv, Skip)) f.SetValue(copy, fv);
                }
                return copy;
            }
            return share ? v : Skip;
        }
    }
}
