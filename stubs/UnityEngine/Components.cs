// Stand-in for the Unity engine's built-in components and assets: Transform, Camera, renderers, sprites, textures, attributes.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentT;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;

        internal Transform() { }

        public Transform parent { get { return parentT; } set { SetParent(value, true); } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

        // World position is the sum of the local positions up the hierarchy.
        public Vector3 position
        {
            // Parent rotation and scale play no part here, unlike Unity, where a scaled or turned
            // parent changes the world position of its children.
            get { return parentT == null ? localPosition : parentT.position + localPosition; }
            set { localPosition = parentT == null ? value : value - parentT.position; }
        }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parentT) return;
            Vector3 world = position;
            bool was = gameObject.activeInHierarchy;
            if (parentT != null) parentT.children.Remove(this);
            parentT = p;
            if (p != null) p.children.Add(this);
            if (worldPositionStays) position = world;
            if (was != gameObject.activeInHierarchy) gameObject.ActivationChanged(!was);
        }

        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                Transform next = null;
                foreach (Transform c in t.children) if (c.name == part) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }
        public Transform FindChild(string n) { return Find(n); }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        public static Camera main
        {
            get
            {
                // Any enabled camera on an active object is returned, in object order; Unity's
                // Camera.main takes only a camera tagged MainCamera.
                foreach (GameObject go in PlayerLoop.objects)
                {
                    if (!go.activeInHierarchy) continue;
                    foreach (Component c in go.components)
                        if (c is Camera && ((Camera)c).enabled) return (Camera)c;
                }
                return null;
            }
        }

        float Scale { get { return orthographicSize * 2f / Screen.height; } }

        /// <summary>
        /// Both conversions treat the camera as orthographic and unrotated; Unity also handles
        /// perspective cameras and rotation.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3((p.x - Screen.width / 2f) * Scale + c.x, (p.y - Screen.height / 2f) * Scale + c.y, p.z + c.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) / Scale + Screen.width / 2f, (p.y - c.y) / Scale + Screen.height / 2f, p.z - c.z);
        }
    }

    public class Renderer : Behaviour
    {
        public Bounds bounds;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public class LensFlare : Behaviour
    {
        public float brightness = 1f;
    }

    public class Animator : Behaviour
    {
        Dictionary<string, int> ints = new Dictionary<string, int>();
        public void SetInteger(string name, int value) { ints[name] = value; }
        public int GetInteger(string name) { int v; ints.TryGetValue(name, out v); return v; }
    }

    public class Sprite : Object
    {
        public Rect rect;
        public Rect textureRect;
        public Texture2D texture;
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        Color[] pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            Color[] block = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
                Array.Copy(pixels, (y + j) * width + x, block, j * blockWidth, blockWidth);
            return block;
        }
        public void SetPixels(Color[] colors) { Array.Copy(colors, pixels, Math.Min(colors.Length, pixels.Length)); }
        public void Apply() { }
    }

    public static class Gizmos
    {
        public static Color color = Color.white;
        /// <summary>
        /// Draws nothing in this stub; Unity draws the box in the Scene view.
        /// </summary>
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }

    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute { public Type m_Type0; public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; } }

}
