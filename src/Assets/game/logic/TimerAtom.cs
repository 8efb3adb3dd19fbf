/*
 * Holds an atom whose value swaps between two shared objects on a periodic timer. Atoms that read
 * it get an input that changes once per interval. The timer is started in OnActive and disposed in
 * OnInactive.
 */
using CodeWriter.Async;

namespace Assets.game.logic
{
    class TimerAtom : Atom<object>
    {
        float m_intervalSeconds;
        Timer m_timer;

        /// <summary>
        /// Only the identity of these objects matters: the timer callback compares the current
        /// value to the first one and switches to the other.
        /// </summary>
        static object[] m_states = new object[] { new object(), new object() };

        public TimerAtom(float intervalSeconds) : this(null, intervalSeconds, AtomRefreshStrategy.ExplicitPull) { }

        public TimerAtom(string name, float intervalSeconds, AtomRefreshStrategy strategy = AtomRefreshStrategy.ExplicitPull) :
            base(name, strategy, delegate(AtomPullRequest<object> next){
                return next.hasValue ? next.value : 0;
            })
        {
            m_intervalSeconds = intervalSeconds;
        }

        protected override void OnActive() {
            m_timer = Timer.RunPeriodic(m_intervalSeconds, ()=> value = value == m_states[0] ? m_states[1] : m_states[0]);
        }

        protected override void OnInactive() {
            m_timer.Dispose();
        }
    }
}
