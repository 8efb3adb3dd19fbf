// Stands in for Unity's built-in components (Canvas, CanvasGroup, Camera, Animator, Renderer, SpriteRenderer, ParticleSystem): state only, no rendering.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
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
    }

    public sealed class CanvasGroup : Behaviour
    {
        float m_alpha = 1f;
        public float alpha { get => m_alpha; set => m_alpha = Mathf.Clamp01(value); }
        public bool blocksRaycasts { get; set; } = true;
    }

    public sealed class Camera : Behaviour
    {
        /// <summary>
        /// Unity's Camera.main takes the first enabled camera tagged MainCamera; this stub returns
        /// whatever Camera FindObjectOfType finds, ignoring the tag.
        /// </summary>
        public static Camera main => FindObjectOfType<Camera>();
    }

    // animations are not played
    public sealed class Animator : Behaviour
    {
        public float speed { get; set; } = 1f;
        public void SetTrigger(string name) { }
    }

    public class Renderer : Component
    {
        public Material sharedMaterial { get; set; }
    }

    public sealed class SpriteRenderer : Renderer { }

    // particles are kept and moved (position += velocity * dt), ageing out; nothing is drawn
    public sealed class ParticleSystem : Component
    {
        public struct Particle
        {
            public Vector3 position { get; internal set; }
            public Vector3 velocity { get; set; }
            public float remainingLifetime { get; set; }
        }
        public struct MainModule
        {
            /// <summary>
            /// Fixed at 1000 here; Unity lets main.maxParticles be set.
            /// </summary>
            public int maxParticles => k_maxParticles;
        }

        const int k_maxParticles = 1000;
        const float k_startLifetime = 5f, k_startSpeed = 5f;
        [NonSerialized] readonly List<Particle> m_particles = new List<Particle>();
        [NonSerialized] bool m_playing = true, m_hooked; // plays on awake

        public MainModule main => new MainModule();
        public bool isPlaying => m_playing;
        public int particleCount => m_particles.Count;
        public void Play() { m_playing = true; Hook(); }
        public void Stop() => m_playing = false;
        public void Emit(int count)
        {
            Hook();
            m_playing = true;
            for (int i = 0; i < count && m_particles.Count < k_maxParticles; i++)
            {
                // Directions are random in the XY plane; Unity shapes emission by the system's
                // shape module instead.
                var dir = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), 0).normalized;
                m_particles.Add(new Particle { position = transform.position, velocity = dir * k_startSpeed, remainingLifetime = k_startLifetime });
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
}
