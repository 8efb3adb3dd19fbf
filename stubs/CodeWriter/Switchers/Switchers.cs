// Stands in for the framework's switchers (CodeWriter.Switchers and .Probability/.Random/.Single): strategies that pick one of the given options.
using System;
using System.Collections.Generic;

namespace CodeWriter.Switchers
{
    public interface ISwitcher<T>
    {
        T Switch(T[] options);
    }

    public static class SwitcherOverride
    {
        public static SwitcherOverride<T> From<T>(ISwitcher<T> switcher)
        {
            return new SwitcherOverride<T>(switcher);
        }
    }

    // Switches with the latest override whose condition still holds, else with the base switcher.
    public class SwitcherOverride<T> : ISwitcher<T>
    {
        readonly ISwitcher<T> m_base;
        readonly List<KeyValuePair<ISwitcher<T>, Func<bool>>> m_overrides = new List<KeyValuePair<ISwitcher<T>, Func<bool>>>();

        public SwitcherOverride(ISwitcher<T> baseSwitcher)
        {
            m_base = baseSwitcher;
        }

        public SwitcherOverride<T> Override(ISwitcher<T> switcher, Func<bool> whileTrue)
        {
            m_overrides.Add(new KeyValuePair<ISwitcher<T>, Func<bool>>(switcher, whileTrue));
            return this;
        }

        public T Switch(T[] options)
        {
            for (int i = m_overrides.Count - 1; i >= 0; i--)
            {
                if (m_overrides[i].Value())
                    return m_overrides[i].Key.Switch(options);
            }
            return m_base.Switch(options);
        }
    }
}

namespace CodeWriter.Switchers.Probability
{
    // What ProbabilitySwitcher weighs its options by.
    public interface IProbabilityItem
    {
        float probability { get; }
    }

    public class ProbabilitySwitcher<T> : ISwitcher<T> where T : IProbabilityItem
    {
        public T Switch(T[] options)
        {
            float total = 0;
            foreach (var option in options)
                total += Math.Max(option.probability, 0);
            if (total <= 0)
                return options[UnityEngine.Random.Range(0, options.Length)];
            float roll = UnityEngine.Random.Range(0f, total);
            foreach (var option in options)
            {
                roll -= Math.Max(option.probability, 0);
                if (roll < 0)
                    return option;
            }
            return options[options.Length - 1];
        }
    }
}

namespace CodeWriter.Switchers.Random
{
    public class RandomSwitcher<T> : ISwitcher<T>
    {
        public T Switch(T[] options)
        {
            return options[UnityEngine.Random.Range(0, options.Length)];
        }
    }
}

namespace CodeWriter.Switchers.Single
{
    public class SingleSwitcher<T> : ISwitcher<T>
    {
        readonly T m_value;

        public SingleSwitcher(T value)
        {
            m_value = value;
        }

        public T Switch(T[] options)
        {
            return m_value;
        }
    }
}
