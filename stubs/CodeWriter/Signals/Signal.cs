// Stands in for the framework's signals (CodeWriter.Signals): handlers connected to an event raised with loose arguments.
using System;
using System.Collections.Generic;

namespace CodeWriter.Signals
{
    public class Signal
    {
        readonly List<Action<object[]>> m_handlers = new List<Action<object[]>>();

        public void Connect(Action<object[]> handler)
        {
            m_handlers.Add(handler);
        }

        public void Disconnect(Action<object[]> handler)
        {
            m_handlers.Remove(handler);
        }

        public void Invoke(params object[] args)
        {
            foreach (var handler in m_handlers.ToArray())
            {
                try { handler(args); }
                catch (Exception ex) { UnityEngine.Debug.LogException(ex); }
            }
        }
    }
}
