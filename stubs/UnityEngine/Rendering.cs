// Stands in for Unity's rendering types: Sprite, Texture/Texture2D, Font, Renderer/SpriteRenderer, Camera (orthographic mapping), ScreenCapture.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public class Texture : Object
    {
        public virtual int width { get; set; } = 100;
        public virtual int height { get; set; } = 100;
    }

    public class Texture2D : Texture
    {
        public Texture2D() { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }
        /// <summary>
        /// ReadPixels and Apply do nothing here, so the texture never holds pixels; in Unity they
        /// copy pixels from the render target and upload the texture.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }
    }

    public class Sprite : Object
    {
        public Rect rect { get; private set; } = new Rect(0, 0, 100, 100);
        public Vector2 pivot { get; private set; } = new Vector2(50, 50);
        public float pixelsPerUnit { get; private set; } = 100f;
        public Bounds bounds => new Bounds(
            new Vector3((rect.width / 2 - pivot.x) / pixelsPerUnit, (rect.height / 2 - pivot.y) / pixelsPerUnit, 0),
            new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0));
    }

    public class Font : Object { }

    public class Renderer : Component
    {
        public string sortingLayerName = "Default";
        public int sortingOrder;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public bool orthographic = true;
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);

        static Camera cachedMain;

        // The first enabled camera on an active object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                var m = cachedMain;
                if (!(m is null) && !m.destroyed && m.enabled && m.go.tag == "MainCamera" && m.go.activeInHierarchy) return m;
                cachedMain = null;
                foreach (var go in EngineLoop.objects)
                {
                    if (go.destroyed || go.tag != "MainCamera" || !go.activeInHierarchy) continue;
                    var c = go.GetComponent<Camera>();
                    if (!(c is null) && c.enabled) return cachedMain = c;
                }
                return null;
            }
        }

        public float aspect => (float)Screen.width / Screen.height;

        /// <summary>
        /// Maps as an unrotated orthographic camera whatever its rotation or orthographic flag,
        /// while Unity takes both into account.
        /// </summary>
        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            var p = transform.position;
            return new Vector3(p.x + (v.x - 0.5f) * 2 * orthographicSize * aspect, p.y + (v.y - 0.5f) * 2 * orthographicSize, p.z + v.z);
        }
        public Vector3 WorldToViewportPoint(Vector3 w)
        {
            var p = transform.position;
            return new Vector3((w.x - p.x) / (2 * orthographicSize * aspect) + 0.5f, (w.y - p.y) / (2 * orthographicSize) + 0.5f, w.z - p.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 s) => ViewportToWorldPoint(new Vector3(s.x / Screen.width, s.y / Screen.height, s.z));
    }

    public static class ScreenCapture
    {
        static readonly List<string> requested = new List<string>();
        // A blank 1x1 PNG.
        static readonly byte[] png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8z8BQDwAEhQGAhKmMIQAAAABJRU5ErkJggg==");

        public static void CaptureScreenshot(string filename) => requested.Add(filename);

        // The file appears at the end of the frame, as on a device.
        internal static void Flush()
        {
            // Every request gets the same stored image, not the frame that was rendered as in
            // Unity.
            foreach (var f in requested) File.WriteAllBytes(Path.IsPathRooted(f) ? f : Path.Combine(Application.persistentDataPath, f), png);
            requested.Clear();
        }
    }

    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            EngineLoop.Call(so, "Awake", null, false);
            EngineLoop.Call(so, "OnEnable", null, false);
            return so;
        }
    }
}
