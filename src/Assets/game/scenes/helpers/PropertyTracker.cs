/*
 * Polls a function and reports whether its result differs from the previous poll, starting from
 * the value taken at construction; each Changed call updates the stored value.
 */
using System;

namespace Assets.game.scenes.helpers
{
    class PropertyTracker<T>
    {
        private readonly Func<T> m_func;
        private T m_value;

        public PropertyTracker(Func<T> func)
        {
            m_func = func;
            m_value = m_func();
        }

        public bool Changed()
        {
            var newValue = m_func();
            var hasChanged = !AreEquals(ref newValue, ref m_value);
            m_value = newValue;
            return hasChanged;
        }

        private static bool AreEquals(ref T a, ref T b)
        {
            return a == null ? b == null : a.Equals(b);
        }
    }
}
