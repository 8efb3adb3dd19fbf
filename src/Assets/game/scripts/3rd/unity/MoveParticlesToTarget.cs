/*
 * Steers each live particle of this object's particle system toward a target transform, then kills
 * any particle that reaches or passes the target and raises an event for it. OnEnable sizes a
 * reusable particle buffer once. LateUpdate reads the particles into that buffer, bends their
 * velocities toward the target, and writes them back. If the system is playing but has no
 * particles left, it is stopped.
 */
using UnityEngine;
using UnityEngine.Events;

[ExecuteInEditMode]
[RequireComponent(typeof(ParticleSystem))]
public class MoveParticlesToTarget : MonoBehaviour
{
    [SerializeField] ParticleSystem m_particleSystem = null;
    [SerializeField] Transform m_target = null;
    [SerializeField] float m_speed = 1.0f;
    [SerializeField] float m_speedAcceleration;
    private ParticleSystem.Particle[] m_particles;

    [SerializeField]
    UnityEvent m_onParticleDestroyed = new UnityEvent();

    public ParticleSystem system
    {
        get { return m_particleSystem; }
    }

    public int particlesCount
    {
        get { return m_particleSystem.particleCount; }
    }

    public UnityEvent onParticleDestroyed
    {
        get { return m_onParticleDestroyed; }
    }

    void OnEnable()
    {
        if (m_particleSystem == null)
        {
            enabled = false;
            return;
        }

        // The buffer length caps how many particles GetParticles can return, so a later rise in
        // maxParticles goes unhandled until the component is re-enabled.
        m_particles = new ParticleSystem.Particle[m_particleSystem.main.maxParticles];
    }

    void LateUpdate()
    {
        if (!m_target)
        {
            return;
        }
        if (!m_particleSystem.isPlaying)
        {
            return;
        }

        var movementDir = transform.position - m_target.position;
        var count = m_particleSystem.GetParticles(m_particles);
        if (count == 0)
        {
            m_particleSystem.Stop();
            return;
        }

        for (var i = 0; i < count; ++i)
        {
            var particle = m_particles[i];
            var curVelocity = particle.velocity;
            var targetVector = ((m_target.position - particle.position).normalized) * m_speed;

            var acceleration = (targetVector - curVelocity);
            // Velocity turns toward the target velocity at a fixed rate of m_speedAcceleration per
            // second. Unscaled time keeps the steering running when Time.timeScale is zero.
            particle.velocity += (acceleration.normalized * Time.unscaledDeltaTime) * m_speedAcceleration;

            // invoke event when particle reached closest point to the target to destinate it as "collected"
            var destinationOffset = Vector3.Dot(movementDir, (particle.position - m_target.position));
            // movementDir points from the target back to the emitter, so the dot product stays
            // positive on the emitter's side of the target. For example, with the emitter at (0,0)
            // and the target at (10,0): a particle at (9,0) gives 10 and keeps moving, while one
            // at (11,0) gives -10 and is removed.
            if (destinationOffset <= 0.0f)
            {
                particle.remainingLifetime = 0;
                m_onParticleDestroyed.Invoke();
            }
            m_particles[i] = particle;
        }
        m_particleSystem.SetParticles(m_particles, count);
    }
}
