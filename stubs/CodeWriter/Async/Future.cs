// Stands in for the framework's futures (CodeWriter.Async.Future): one-shot results that complete synchronously with their source.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CodeWriter.Async
{
    public class Future
    {
        enum State { Pending, Succeeded, Failed }

        State m_state;
        Exception m_error;
        List<Action> m_listeners;
        bool m_observed;

        public static event Action<Exception> UnobservedError;

        internal bool isDone { get { return m_state != State.Pending; } }
        internal bool isFailed { get { return m_state == State.Failed; } }
        internal Exception error { get { return m_error; } }

        internal void Listen(Action listener)
        {
            m_observed = true;
            if (m_state == State.Pending)
                (m_listeners ?? (m_listeners = new List<Action>())).Add(listener);
            else
                listener();
        }

        internal void Succeed()
        {
            if (m_state != State.Pending)
                return;
            m_state = State.Succeeded;
            Fire();
        }

        internal void Fail(Exception error)
        {
            if (m_state != State.Pending)
                return;
            m_state = State.Failed;
            m_error = error;
            if (!m_observed)
                Timer.Run(() => {
                    if (m_observed)
                        return;
                    if (UnobservedError != null)
                        UnobservedError(error);
                    else
                        UnityEngine.Debug.LogException(error);
                });
            Fire();
        }

        void Fire()
        {
            var listeners = m_listeners;
            m_listeners = null;
            if (listeners != null)
                foreach (var listener in listeners)
                    listener();
        }

        // Runs onSuccess when this succeeds (failing target if it throws); passes a failure on to target.
        internal void Chain(Future target, Action onSuccess)
        {
            Listen(() => {
                if (m_state == State.Failed)
                {
                    target.Fail(m_error);
                    return;
                }
                try { onSuccess(); }
                catch (Exception ex) { target.Fail(ex); }
            });
        }

        internal void Forward(Future target)
        {
            Listen(() => { if (m_state == State.Failed) target.Fail(m_error); else target.Succeed(); });
        }

        internal static Future Failure(Exception error)
        {
            var f = new Future();
            f.Fail(error);
            return f;
        }

        public static Future Value()
        {
            var f = new Future();
            f.Succeed();
            return f;
        }

        public static Future<T> Value<T>(T value)
        {
            var f = new Future<T>();
            f.Succeed(value);
            return f;
        }

        public static Future Run(Action action)
        {
            try { action(); }
            catch (Exception ex) { return Failure(ex); }
            return Value();
        }

        public static Future Run(Func<Future> action)
        {
            try { return action() ?? Value(); }
            catch (Exception ex) { return Failure(ex); }
        }

        public static Future<T> Run<T>(Func<Future<T>> action)
        {
            try { return action(); }
            catch (Exception ex) { return Future<T>.Failure(ex); }
        }

        public static Future Sync(Action action)
        {
            return Run(action);
        }

        public static Future<T> Sync<T>(Func<T> action)
        {
            try { return Value(action()); }
            catch (Exception ex) { return Future<T>.Failure(ex); }
        }

        public static Future Delayed(float seconds)
        {
            var f = new Future();
            Timer.Delayed(seconds, f.Succeed);
            return f;
        }

        public static Future DoWhile(Func<bool> whileTrue)
        {
            var f = new Future();
            Timer timer = null;
            Action poll = () => {
                bool again;
                try { again = whileTrue(); }
                catch (Exception ex) { f.Fail(ex); again = false; }
                if (again)
                    return;
                if (timer != null)
                    timer.Dispose();
                f.Succeed();
            };
            poll();
            if (!f.isDone)
                timer = Timer.RunPeriodic(0, poll);
            return f;
        }

        public static Future ForEach<T>(IEnumerable<T> items, Func<T, Future> action)
        {
            var f = new Future();
            IEnumerator<T> it;
            try { it = items.GetEnumerator(); }
            catch (Exception ex) { return Failure(ex); }
            Action next = null;
            next = () => {
                try
                {
                    if (!it.MoveNext())
                    {
                        f.Succeed();
                        return;
                    }
                    (action(it.Current) ?? Value()).Chain(f, next);
                }
                catch (Exception ex) { f.Fail(ex); }
            };
            next();
            return f;
        }

        public static Future Infitite()
        {
            return new Future();
        }

        public Future Then(Action action)
        {
            var f = new Future();
            Chain(f, () => { action(); f.Succeed(); });
            return f;
        }

        public Future Then(Func<Future> action)
        {
            var f = new Future();
            Chain(f, () => (action() ?? Value()).Forward(f));
            return f;
        }

        public Future<U> Then<U>(Func<Future<U>> action)
        {
            var f = new Future<U>();
            Chain(f, () => action().Forward(f));
            return f;
        }

        // Calls handler for a failure that is a TEx (and passes filter); the result succeeds unless handler throws.
        internal void Handle<TEx>(Future target, Func<TEx, bool> handler, Action onSuccess) where TEx : Exception
        {
            Listen(() => {
                if (m_state != State.Failed)
                {
                    onSuccess();
                    return;
                }
                var ex = m_error as TEx;
                try
                {
                    if (ex == null || !handler(ex))
                        target.Fail(m_error);
                }
                catch (Exception thrown) { target.Fail(thrown); }
            });
        }

        public Future Catch(Action<Exception> handler)
        {
            return Catch<Exception>(handler, null);
        }

        public Future Catch<TEx>(Action<TEx> handler, Func<TEx, bool> filter) where TEx : Exception
        {
            var f = new Future();
            Handle<TEx>(f, ex => {
                if (filter != null && !filter(ex))
                    return false;
                handler(ex);
                f.Succeed();
                return true;
            }, f.Succeed);
            return f;
        }

        public Future CatchCancel()
        {
            return Catch<OperationCanceledException>(ex => { }, null);
        }

        public Future ThrowIf<TEx>(Func<bool> condition) where TEx : Exception, new()
        {
            return Then(() => {
                if (condition())
                    throw new TEx();
            });
        }

        public Future WhenComplete(Action action)
        {
            var f = new Future();
            Listen(() => {
                try { action(); }
                catch (Exception ex) { f.Fail(ex); return; }
                Forward(f);
            });
            return f;
        }
    }

    public class Future<T> : Future
    {
        T m_value;

        internal void Succeed(T value)
        {
            if (isDone)
                return;
            m_value = value;
            Succeed();
        }

        internal void Forward(Future<T> target)
        {
            Listen(() => { if (isFailed) target.Fail(error); else target.Succeed(m_value); });
        }

        internal static new Future<T> Failure(Exception error)
        {
            var f = new Future<T>();
            f.Fail(error);
            return f;
        }

        // Completes with the task's result on the frame loop; each frame waits up to waitMs for the task.
        internal static Future<T> FromTask(Task<T> task, int waitMs)
        {
            var f = new Future<T>();
            Timer poll = null;
            poll = Timer.RunPeriodic(0, () => {
                try { task.Wait(waitMs); }
                catch (AggregateException) { }
                if (!task.IsCompleted)
                    return;
                poll.Dispose();
                if (task.IsCompletedSuccessfully)
                    f.Succeed(task.Result);
                else
                    f.Fail(task.Exception != null ? task.Exception.GetBaseException() : new OperationCanceledException());
            });
            return f;
        }

        public new Future<T> Then(Action action)
        {
            var f = new Future<T>();
            Chain(f, () => { action(); f.Succeed(m_value); });
            return f;
        }

        public Future<T> Then(Action<T> action)
        {
            var f = new Future<T>();
            Chain(f, () => { action(m_value); f.Succeed(m_value); });
            return f;
        }

        public new Future Then(Func<Future> action)
        {
            return base.Then(action);
        }

        public Future Then(Func<T, Future> action)
        {
            var f = new Future();
            Chain(f, () => (action(m_value) ?? Value()).Forward(f));
            return f;
        }

        public Future<U> Then<U>(Func<T, Future<U>> action)
        {
            var f = new Future<U>();
            Chain(f, () => action(m_value).Forward(f));
            return f;
        }

        public Future<T> Catch<TEx>(Action<TEx> handler) where TEx : Exception
        {
            return Catch<TEx>(ex => { handler(ex); return default(T); });
        }

        public Future<T> Catch<TEx>(Func<TEx, T> recover) where TEx : Exception
        {
            var f = new Future<T>();
            Handle<TEx>(f, ex => { f.Succeed(recover(ex)); return true; }, () => f.Succeed(m_value));
            return f;
        }

        public Future<T> Timeout(float seconds, Func<Future<T>> onTimeout)
        {
            var f = new Future<T>();
            var timer = Timer.Delayed(seconds, () => {
                if (f.isDone)
                    return;
                Future<T> fallback;
                try { fallback = onTimeout(); }
                catch (Exception ex) { f.Fail(ex); return; }
                fallback.Forward(f);
            });
            Listen(() => {
                timer.Dispose();
                Forward(f);
            });
            return f;
        }

        public new Future<T> WhenComplete(Action action)
        {
            var f = new Future<T>();
            Listen(() => {
                try { action(); }
                catch (Exception ex) { f.Fail(ex); return; }
                Forward(f);
            });
            return f;
        }
    }

    public class Completer
    {
        readonly Future m_future = new Future();

        public Future future { get { return m_future; } }

        public void Complete()
        {
            m_future.Succeed();
        }

        public void CompleteException(Exception ex)
        {
            m_future.Fail(ex);
        }
    }

    public class Completer<T>
    {
        readonly Future<T> m_future = new Future<T>();

        public Future<T> future { get { return m_future; } }

        public void Complete(T value)
        {
            m_future.Succeed(value);
        }

        public void CompleteException(Exception ex)
        {
            m_future.Fail(ex);
        }
    }

    public static class FutureUtils
    {
        public static Future CatchCancel(Future future)
        {
            return future.CatchCancel();
        }
    }
}
