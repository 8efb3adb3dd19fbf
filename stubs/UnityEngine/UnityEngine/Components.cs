// Stands in for Unity's built-in components (Canvas, CanvasGroup, Camera, Animator, Renderer, SpriteRenderer, AudioSource, ParticleSystem): state only, no rendering.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public int sortingOrder { get; set; }
        public bool overrideSorting { get; set; }
        public float scaleFactor { get; set; } = 1f;
        public Camera worldCamera { get; set; }
        public bool isRootCanvas => rootCanvas == this;
        public Canvas rootCanvas
        {
            get
            {
                Canvas r = this;
                for (var t = transform.parent; t != null; t = t.parent) if (t.GetComponent<Canvas>() is Canvas c) r = c;
                return r;
            }
        }
        // a root overlay canvas covers the screen, centred on it
        internal override void OnAttached()
        {
            if (transform.parent != null || !(transform is RectTransform rt)) return;
            rt.sizeDelta = new Vector2(Screen.width, Screen.height);
            rt.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
        }
        public static void ForceUpdateCanvases() { }
    }

    public sealed class CanvasGroup : Behaviour
    {
        float m_alpha = 1f;
        public float alpha { get => m_alpha; set => m_alpha = Mathf.Clamp01(value); }
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
        public bool ignoreParentGroups { get; set; }
    }

    public sealed class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;
        public bool orthographic { get; set; } = true;
        public Color backgroundColor { get; set; }
        public static Camera main
        {
            get
            {
                Camera any = null;
                foreach (Camera c in UnityPlayer.FindAll(typeof(Camera)))
                {
                    if (!c.enabled) continue;
                    if (c.gameObject.tag == "MainCamera") return c;
                    any ??= c;
                }
                return any;
            }
        }
    }

    public sealed class Animator : Behaviour
    {
        readonly Dictionary<string, object> m_params = new Dictionary<string, object>();
        [NonSerialized] public readonly List<string> triggers = new List<string>();
        public float speed { get; set; } = 1f;
        public void SetTrigger(string name) { triggers.Add(name); m_params[name] = true; }
        public void ResetTrigger(string name) => m_params.Remove(name);
        public void SetBool(string name, bool value) => m_params[name] = value;
        public bool GetBool(string name) => m_params.TryGetValue(name, out var v) && v is bool b && b;
        public void SetFloat(string name, float value) => m_params[name] = value;
        public void SetInteger(string name, int value) => m_params[name] = value;
        public void Play(string stateName) { }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public Material sharedMaterial { get; set; }
        public Material material { get => sharedMaterial; set => sharedMaterial = value; }
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public bool isVisible => enabled && gameObject.activeInHierarchy;
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }
    }

    public sealed class AudioSource : Behaviour
    {
        [NonSerialized] bool m_playing;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public bool isPlaying => m_playing;
        public void Play() => m_playing = clip;
        public void Stop() => m_playing = false;
        public void Pause() => m_playing = false;
        public void PlayOneShot(AudioClip c) { }
        public void PlayOneShot(AudioClip c, float volumeScale) { }
    }

    // particles are kept and moved (position += velocity * dt), ageing out; nothing is drawn
    public sealed class ParticleSystem : Component
    {
        public struct Particle
        {
            public Vector3 position { get; set; }
            public Vector3 velocity { get; set; }
            public float remainingLifetime { get; set; }
            public float startLifetime { get; set; }
            public Color32 startColor { get; set; }
            public float startSize { get; set; }
        }
        public struct MainModule
        {
            readonly ParticleSystem m_ps;
            internal MainModule(ParticleSystem ps) { m_ps = ps; }
            public int maxParticles { get => m_ps.m_maxParticles; set => m_ps.m_maxParticles = value; }
            public float startLifetime { get => m_ps.m_startLifetime; set => m_ps.m_startLifetime = value; }
            public float startSpeed { get => m_ps.m_startSpeed; set => m_ps.m_startSpeed = value; }
            public bool loop { get => m_ps.m_loop; set => m_ps.m_loop = value; }
        }

        int m_maxParticles = 1000;
        float m_startLifetime = 5f, m_startSpeed = 5f;
        bool m_loop = true;
        [NonSerialized] readonly List<Particle> m_particles = new List<Particle>();
        [NonSerialized] bool m_playing = true, m_hooked; // plays on awake

        public MainModule main => new MainModule(this);
        public bool isPlaying => m_playing;
        public bool isStopped => !m_playing && m_particles.Count == 0;
        public int particleCount => m_particles.Count;
        public void Play() { m_playing = true; Hook(); }
        public void Play(bool withChildren) => Play();
        public void Stop() => m_playing = false;
        public void Stop(bool withChildren) => Stop();
        public void Pause() => m_playing = false;
        public void Clear() => m_particles.Clear();
        public void Emit(int count)
        {
            Hook();
            m_playing = true;
            for (int i = 0; i < count && m_particles.Count < m_maxParticles; i++)
            {
                var dir = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), 0).normalized;
                m_particles.Add(new Particle { position = transform.position, velocity = dir * m_startSpeed, remainingLifetime = m_startLifetime, startLifetime = m_startLifetime, startSize = 1, startColor = new Color32(255, 255, 255, 255) });
            }
        }
        public int GetParticles(Particle[] particles)
        {
            int n = Math.Min(particles.Length, m_particles.Count);
            m_particles.CopyTo(0, particles, 0, n);
            return n;
        }
        public void SetParticles(Particle[] particles, int size)
        {
            m_particles.Clear();
            for (int i = 0; i < size; i++) if (particles[i].remainingLifetime > 0) m_particles.Add(particles[i]);
        }

        void Hook()
        {
            if (m_hooked) return;
            m_hooked = true;
            UnityPlayer.s_fixedStepHooks.Add(Tick);
        }
        void Tick()
        {
            if (m_destroyed) { UnityPlayer.s_fixedStepHooks.Remove(Tick); return; }
            if (!gameObject.activeInHierarchy) return;
            float dt = Time.fixedDeltaTime;
            for (int i = m_particles.Count - 1; i >= 0; i--)
            {
                var p = m_particles[i];
                p.position += p.velocity * dt;
                p.remainingLifetime -= dt;
                if (p.remainingLifetime <= 0) m_particles.RemoveAt(i); else m_particles[i] = p;
            }
        }
    }

    public struct Color32
    {
        public byte r, g, b, a;
        public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static implicit operator Color(Color32 c) => new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
        public static implicit operator Color32(Color c) => new Color32((byte)Mathf.RoundToInt(Mathf.Clamp01(c.r) * 255), (byte)Mathf.RoundToInt(Mathf.Clamp01(c.g) * 255), (byte)Mathf.RoundToInt(Mathf.Clamp01(c.b) * 255), (byte)Mathf.RoundToInt(Mathf.Clamp01(c.a) * 255));
    }
}
