// Stands in for the Unity editor's scene/prefab wiring: makes GameObjects in code and sets serialized fields by name.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds GameObjects from code and reads or writes members by name. Objects are found later
/// through Named. Objects made without a parent while Building is set stay inactive until
/// ActivateRoots.
/// </summary>
public static class W
{
    /// <summary>
    /// Each object is stored under its plain name and its full path. A later object with the same
    /// plain name replaces the earlier entry. Destroyed objects keep their entries, so N checks for
    /// null.
    /// </summary>
    public static Dictionary<string, GameObject> Named = new Dictionary<string, GameObject>();
    /// <summary>
    /// While true, Obj holds back top-level objects that are not assets: they start inactive and go
    /// into roots.
    /// </summary>
    public static bool Building;
    static readonly List<GameObject> roots = new List<GameObject>();

    public static GameObject Obj(string name, Transform parent = null, params Type[] comps)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        else if (Building && !IsAsset(go)) { go.SetActive(false); roots.Add(go); }
        // A type that is already on the object is skipped, so listing a type twice adds it only
        // once.
        foreach (var t in comps) if (go.GetComponent(t) == null) go.AddComponent(t);
        if (!IsAsset(go))
        {
            Named[name] = go;
            // For example, "Text" under "Canvas/Ok" is stored as both "Text" and "Canvas/Ok/Text".
            // The path stays unique where the plain name may not.
            Named[PathOf(go.transform)] = go;
        }
        return go;
    }

    // objects built for a prefab (inside Resources.Register) are assets, not scene objects: not named
    static readonly FieldInfo assetFlag = typeof(GameObject).GetField("isAsset", BindingFlags.Instance | BindingFlags.NonPublic);
    /// <summary>
    /// Reads the non-public isAsset field through reflection. If that field does not exist, no
    /// object counts as an asset and every object is named.
    /// </summary>
    static bool IsAsset(GameObject go) => assetFlag != null && (bool)assetFlag.GetValue(go);

    /// <summary>
    /// Walks up through the parents and prepends each name, e.g. "Canvas/Ok/Text".
    /// </summary>
    public static string PathOf(Transform t)
    {
        string p = t.name;
        for (var q = t.parent; q != null; q = q.parent) p = q.name + "/" + p;
        return p;
    }

    public static T C<T>(GameObject go) where T : Component
    {
        var c = go.GetComponent<T>();
        if (c == null) c = go.AddComponent<T>();
        return c;
    }

    /// <summary>
    /// DeclaredOnly makes each GetField look at one class only. Set and Get walk BaseType
    /// themselves, so private members of base classes are found too.
    /// </summary>
    const BindingFlags All = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

    public static void Set(object target, string field, object value)
    {
        // Searches from the runtime type upward, trying a field before a property at each level.
        // The first match wins, and a static field is set with a null target.
        for (var t = target.GetType(); t != null; t = t.BaseType)
        {
            var f = t.GetField(field, All);
            if (f != null) { f.SetValue(f.IsStatic ? null : target, Convert(value, f.FieldType)); return; }
            var p = t.GetProperty(field, All);
            if (p != null && p.CanWrite) { p.SetValue(target, Convert(value, p.PropertyType)); return; }
        }
        throw new MissingMemberException(target.GetType().Name, field);
    }

    public static object Get(object target, string field)
    {
        // Looks members up in the same order as Set. Write-only properties are skipped.
        for (var t = target.GetType(); t != null; t = t.BaseType)
        {
            var f = t.GetField(field, All);
            if (f != null) return f.GetValue(f.IsStatic ? null : target);
            var p = t.GetProperty(field, All);
            if (p != null && p.CanRead) return p.GetValue(target);
        }
        throw new MissingMemberException(target.GetType().Name, field);
    }

    // numbers typed loosely (1 for a float field) and arrays/lists given as object[] are converted to the field's type
    static object Convert(object value, Type to)
    {
        // Tests run in order, and a value that already fits is returned as it is.
        if (value == null || to.IsInstanceOfType(value)) return value;
        // A GameObject given for a component field resolves to that component. The result is null
        // if the object lacks it.
        if (value is GameObject g && typeof(Component).IsAssignableFrom(to)) return g.GetComponent(to);
        if (value is Component c && to == typeof(GameObject)) return c.gameObject;
        if (value is System.Collections.IEnumerable seq && !(value is string))
        {
            // A generic type takes its first type argument as the element type. Each item is
            // converted on its own.
            Type el = to.IsArray ? to.GetElementType() : to.IsGenericType ? to.GetGenericArguments()[0] : null;
            if (el != null)
            {
                var items = new List<object>();
                foreach (var o in seq) items.Add(Convert(o, el));
                if (to.IsArray)
                {
                    var a = Array.CreateInstance(el, items.Count);
                    for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i);
                    return a;
                }
                // The target list type needs a parameterless constructor and must implement IList.
                var l = (System.Collections.IList)Activator.CreateInstance(to);
                foreach (var o in items) l.Add(o);
                return l;
            }
        }
        // A string is parsed as the enum name. A number becomes the enum value.
        if (to.IsEnum) return value is string s ? Enum.Parse(to, s) : Enum.ToObject(to, value);
        // For example, an int 1 for a float field becomes 1f.
        if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(to)) return System.Convert.ChangeType(value, to);
        // Other values pass through unchanged. Reflection then rejects a type that does not fit.
        return value;
    }

    public static GameObject N(string nameOrPath)
    {
        if (Named.TryGetValue(nameOrPath, out var go) && go != null) return go;
        throw new KeyNotFoundException("no object named " + nameOrPath);
    }

    public static void ActivateRoots()
    {
        Building = false;
        // Builds a copy and clears roots before activating. Code run on activation may call Obj,
        // and that must not change the list being iterated. Building is already false, so such
        // objects are not held back.
        var list = new List<GameObject>(roots);
        roots.Clear();
        foreach (var go in list) if (go != null) go.SetActive(true);
    }

    public static Text Label(string name, Transform parent, string text = "")
    {
        var t = Obj(name, parent, typeof(RectTransform), typeof(Text)).GetComponent<Text>();
        t.text = text;
        return t;
    }

    public static Button Btn(string name, Transform parent, string label = null, UnityEngine.Events.UnityAction onClick = null)
    {
        var go = Obj(name, parent, typeof(RectTransform), typeof(Image), typeof(Button));
        var b = go.GetComponent<Button>();
        b.targetGraphic = go.GetComponent<Image>();
        // The label is a child named "Text", so its path ends in "/Ok/Text", for example.
        if (label != null) Label("Text", go.transform, label);
        if (onClick != null) b.onClick.AddListener(onClick);
        return b;
    }

    public static Image Img(string name, Transform parent)
    {
        return Obj(name, parent, typeof(RectTransform), typeof(Image)).GetComponent<Image>();
    }
}
