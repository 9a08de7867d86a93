// Stand-in for the Unity engine (UnityEngine): animator, camera, renderers, materials, sprites, textures and canvases, without drawing or animating anything; not Unity's code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object { }

    /// <summary>Plays nothing; it keeps the last trigger and state asked for.</summary>
    public class Animator : Behaviour
    {
        public float speed = 1f;
        public RuntimeAnimatorController runtimeAnimatorController;
        [NotCopied] string m_lastTrigger;
        [NotCopied] string m_lastState;

        /// <summary>Not Unity API: the last SetTrigger name since the last Rebind, or null.</summary>
        public string lastTrigger { get { return m_lastTrigger; } }

        /// <summary>Not Unity API: the last Play state name since the last Rebind, or null.</summary>
        public string lastState { get { return m_lastState; } }

        public void SetTrigger(string name) { m_lastTrigger = name; }
        public void Play(string stateName) { m_lastState = stateName; }
        public void Play(string stateName, int layer, float normalizedTime) { m_lastState = stateName; }

        public void Rebind()
        {
            m_lastTrigger = null;
            m_lastState = null;
        }
    }

    [Flags]
    public enum DepthTextureMode
    {
        None = 0,
        Depth = 1,
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public DepthTextureMode depthTextureMode;

        /// <summary>
        /// World x and y to pixels of the 1080x1920 screen: the camera's position is the centre and
        /// orthographicSize is half the screen height in world units; z is kept.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 eye = transform.position;
            float pixelsPerUnit = Screen.height / (2f * orthographicSize);
            return new Vector3(
                (position.x - eye.x) * pixelsPerUnit + Screen.width / 2f,
                (position.y - eye.y) * pixelsPerUnit + Screen.height / 2f,
                position.z);
        }
    }

    public class Shader : Object
    {
        /// <summary>Every name is found.</summary>
        public static Shader Find(string name)
        {
            Shader shader = new Shader();
            shader.name = name;
            return shader;
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> m_colors = new Dictionary<string, Color>();

        public Shader shader;

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader == null ? "" : shader.name;
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            foreach (KeyValuePair<string, Color> kv in source.m_colors) m_colors[kv.Key] = kv.Value;
        }

        public void SetColor(string name, Color value) { m_colors[name] = value; }

        /// <summary>A property never set reads as (0, 0, 0, 0).</summary>
        public Color GetColor(string name)
        {
            return m_colors.TryGetValue(name, out Color c) ? c : new Color(0f, 0f, 0f, 0f);
        }

        internal static Material CreateDefault() { return new Material(Shader.Find("Default-Material")); }
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Sprite : Object
    {
        Sprite() { }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            Sprite sprite = new Sprite();
            return sprite;
        }
    }

    public class Renderer : Component
    {
        Material m_material;

        /// <summary>A default material of its own when none was set.</summary>
        public Material material
        {
            get
            {
                if (m_material == null) m_material = Material.CreateDefault();
                return m_material;
            }
            set { m_material = value; }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public class MeshRenderer : Renderer { }

    public class Canvas : Behaviour { }

    /// <summary>Holds the alpha of a UI element; a fade runs by game time.</summary>
    public class CanvasRenderer : Component
    {
        [NotCopied] float m_fromAlpha = 1f;
        [NotCopied] float m_toAlpha = 1f;
        [NotCopied] double m_fadeStart;
        [NotCopied] float m_fadeDuration;

        public float GetAlpha()
        {
            if (m_fadeDuration <= 0f) return m_toAlpha;
            double t = (Engine.W.time - m_fadeStart) / m_fadeDuration;
            if (t >= 1.0) return m_toAlpha;
            if (t <= 0.0) return m_fromAlpha;
            return m_fromAlpha + (m_toAlpha - m_fromAlpha) * (float)t;
        }

        public void SetAlpha(float alpha)
        {
            m_fromAlpha = alpha;
            m_toAlpha = alpha;
            m_fadeDuration = 0f;
        }

        /// <summary>From the current alpha to the target over duration seconds of game time.</summary>
        internal void Fade(float alpha, float duration)
        {
            if (duration <= 0f)
            {
                SetAlpha(alpha);
                return;
            }
            m_fromAlpha = GetAlpha();
            m_toAlpha = alpha;
            m_fadeStart = Engine.W.time;
            m_fadeDuration = duration;
        }

        /// <summary>A fade stops where it is (its object was deactivated).</summary>
        internal void StopFade() { SetAlpha(GetAlpha()); }
    }
}
