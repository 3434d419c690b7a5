// Stands in for UnityEngine.GameObject: components, activation, tags, Find, SendMessage.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal Transform transformValue;
        [NonSerialized] internal bool activeSelfValue = true;
        [NonSerialized] internal bool isAsset;
        [NonSerialized] internal bool dontDestroy;
        /// <summary>
        /// Here the tag is a plain field that accepts any string, unlike Unity, whose tag setter
        /// throws for a tag not defined in the Tag Manager.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        public GameObject(string name, params Type[] components) : this(name, Array.IndexOf(components, typeof(RectTransform)) >= 0)
        {
            foreach (var t in components) if (t != typeof(Transform) && t != typeof(RectTransform)) AddComponent(t);
        }

        internal GameObject(string name, bool rect)
        {
            this.name = name;
            isAsset = EngineLoop.buildingAsset > 0;
            Attach(rect ? new RectTransform() : new Transform());
            if (!isAsset) EngineLoop.objects.Add(this);
        }

        internal void Attach(Component c)
        {
            c.go = this;
            if (c is Transform t) { transformValue = t; components.Insert(0, t); }
            else components.Add(c);
            if (!isAsset) EngineLoop.Register(c);
        }

        public Transform transform => transformValue;
        public GameObject gameObject => this;
        public bool activeSelf => activeSelfValue;
        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transformValue; !(t is null); t = t.parentTransform)
                    if (!t.go.activeSelfValue) return false;
                return !destroyed;
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelfValue == value) return;
            activeSelfValue = value;
            EngineLoop.Refresh(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform))
            {
                if (transformValue is RectTransform) return transformValue;
                var old = transformValue;
                var rt = new RectTransform();
                rt.CopyFrom(old);
                components.Remove(old);
                old.destroyed = true;
                Attach(rt);
                return rt;
            }
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var need in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (need != null && GetComponent(need) is null) AddComponent(need);
            var c = (Component)Activator.CreateInstance(type, true);
            FillSerialized(c);
            Attach(c);
            if (c is MonoBehaviour mb) EngineLoop.RefreshOne(mb);
            return c;
        }

        // As a scene or prefab load does: Unity's serializer leaves no serialized event, [Serializable] class, array, list or string null.
        static void FillSerialized(object o, int depth = 0)
        {
            if (depth > 7 || o.GetType().Assembly == typeof(GameObject).Assembly) return;
            foreach (var f in SerializedFields(o.GetType()))
            {
                var t = f.FieldType;
                if (f.GetValue(o) != null || typeof(Object).IsAssignableFrom(t)) continue;
                object v = null;
                if (t == typeof(string)) v = "";
                else if (t.IsArray && t.GetArrayRank() == 1) v = Array.CreateInstance(t.GetElementType(), 0);
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) v = Activator.CreateInstance(t);
                else if (t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && t.GetConstructor(Type.EmptyTypes) != null) v = Activator.CreateInstance(t);
                if (v == null) continue;
                f.SetValue(o, v);
                if (!(v is string) && !t.IsArray && !(v is System.Collections.IList) && !(v is UnityEngine.Events.UnityEventBase)) FillSerialized(v, depth + 1);
            }
        }

        public T GetComponent<T>()
        {
            foreach (var c in components) if (c is T t && !c.destroyed) return t;
            return default;
        }
        public Component GetComponent(Type type)
        {
            foreach (var c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }
        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (var c in components) if (c is T t && !c.destroyed) list.Add(t);
            return list.ToArray();
        }
        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return default;
            var own = GetComponent<T>();
            if (own != null) return own;
            foreach (var child in transformValue.children)
            {
                var r = child.go.GetComponentInChildren<T>(includeInactive);
                if (r != null) return r;
            }
            return default;
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            Collect(this, list, includeInactive);
            return list.ToArray();
        }
        static void Collect<T>(GameObject go, List<T> list, bool includeInactive)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            foreach (var c in go.components) if (c is T t && !c.destroyed) list.Add(t);
            foreach (var child in go.transformValue.children) Collect(child.go, list, includeInactive);
        }
        public T GetComponentInParent<T>()
        {
            for (Transform t = transformValue; !(t is null); t = t.parentTransform)
            {
                if (!t.go.activeInHierarchy) continue;
                var r = t.go.GetComponent<T>();
                if (r != null) return r;
            }
            return default;
        }

        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver, true);
        internal bool SendMessage(string methodName, object value, SendMessageOptions options, bool hasValue)
        {
            bool found = false;
            foreach (var c in components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed && EngineLoop.Call(mb, methodName, value, hasValue)) found = true;
            if (!found && options == SendMessageOptions.RequireReceiver)
                Debug.LogError($"SendMessage {methodName} has no receiver!");
            return found;
        }

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                string path = name.TrimStart('/');
                string first = path.Split('/')[0], rest = path.Substring(first.Length).TrimStart('/');
                foreach (var go in EngineLoop.objects)
                {
                    if (go.destroyed || !(go.transformValue.parentTransform is null) || go.name != first) continue;
                    var t = rest.Length == 0 ? go.transformValue : go.transformValue.Find(rest);
                    if (!(t is null) && t.go.activeInHierarchy) return t.go;
                }
                return null;
            }
            foreach (var go in EngineLoop.objects)
                if (!go.destroyed && go.name == name && go.activeInHierarchy) return go;
            return null;
        }
        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
        /// <summary>
        /// A tag that matches no object gives null here whether or not it is defined, unlike Unity,
        /// which throws a UnityException for an undefined tag.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (var go in EngineLoop.objects)
                if (!go.destroyed && go.tag == tag && go.activeInHierarchy) return go;
            return null;
        }
    }
}
