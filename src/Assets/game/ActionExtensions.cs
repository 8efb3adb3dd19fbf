/*
 * Null-safe invocation helpers: TryInvoke on a null Action or Action<T> does nothing, and
 * otherwise runs the delegate with the given argument.
 */
using System;

namespace Assets.game
{
    public static class ActionExtensions
    {
        public static void TryInvoke(this Action action)
        {
            if (action != null)
                action();
        }

        public static void TryInvoke<T>(this Action<T> action, T arg)
        {
            if (action != null)
                action(arg);
        }
    }
}
