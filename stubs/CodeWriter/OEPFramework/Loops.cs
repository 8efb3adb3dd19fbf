// Stands in for OEPFramework's loops (Loops, EngineLoopManager, LoopBehaviour): callbacks registered per loop and run when the game loop executes it.
using System;
using System.Collections.Generic;

namespace OEPFramework
{
    public static class Loops
    {
        public const int FIXED_UPDATE = 0;
        public const int UPDATE = 1;
        public const int LATE_UPDATE = 2;

        public static void Setup()
        {
            EngineLoopManager.Clear();
        }
    }

    public static class EngineLoopManager
    {
        static readonly Dictionary<int, List<Action>> s_loops = new Dictionary<int, List<Action>>();

        internal static void Clear()
        {
            s_loops.Clear();
        }

        internal static void Add(int loop, Action action)
        {
            List<Action> actions;
            if (!s_loops.TryGetValue(loop, out actions))
                s_loops[loop] = actions = new List<Action>();
            actions.Add(action);
        }

        internal static void Remove(int loop, Action action)
        {
            List<Action> actions;
            if (s_loops.TryGetValue(loop, out actions))
                actions.Remove(action);
        }

        public static void Execute(int loop)
        {
            List<Action> actions;
            if (!s_loops.TryGetValue(loop, out actions))
                return;
            foreach (var action in actions.ToArray())
            {
                try { action(); }
                catch (Exception ex) { UnityEngine.Debug.LogException(ex); }
            }
        }
    }

    public class LoopBehaviour
    {
        readonly Dictionary<int, Action> m_loops = new Dictionary<int, Action>();

        public bool dropped { get; private set; }

        protected void LoopOn(int loop, Action action)
        {
            LoopOff(loop);
            m_loops[loop] = action;
            EngineLoopManager.Add(loop, action);
        }

        protected void LoopOff(int loop)
        {
            Action action;
            if (m_loops.TryGetValue(loop, out action))
            {
                m_loops.Remove(loop);
                EngineLoopManager.Remove(loop, action);
            }
        }

        public void Drop()
        {
            if (dropped)
                return;
            dropped = true;
            OnDrop();
            foreach (var loop in new List<int>(m_loops.Keys))
                LoopOff(loop);
        }

        protected virtual void OnDrop() { }
    }
}
