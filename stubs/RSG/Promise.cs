// Stand-in for RSG promises (RSG.Promise): only the members that the game and the vendor files call.
using System;
using System.Collections.Generic;

namespace RSG
{
    public interface IPromise
    {
        IPromise Then(Action onResolved);
        IPromise Catch(Action<Exception> onRejected);
        IPromise Finally(Action onComplete);
    }

    public interface IPromise<T>
    {
        IPromise Then(Action<T> onResolved);
    }

    /// <summary>
    /// Settles once, resolved or rejected. Callbacks added after that run at once; those added
    /// before run when it settles. A callback that throws rejects the promise it returned.
    /// </summary>
    public class Promise : IPromise
    {
        private bool _settled;
        private Exception _error;
        private readonly List<Action> _waiting = new List<Action>();

        public void Resolve()
        {
            Settle(null);
        }

        public void Reject(Exception ex)
        {
            // When nothing catches a rejection, this stub only keeps the error. RSG also reports a
            // rejection that has no handlers through its static UnhandledException event.
            Settle(ex ?? new Exception("Rejected"));
        }

        private void Settle(Exception error)
        {
            if (_settled)
            {
                // Settling twice throws InvalidOperationException here. RSG throws its own
                // PromiseStateException for a promise that is no longer pending.
                throw new InvalidOperationException("The promise is already settled.");
            }
            _settled = true;
            _error = error;
            foreach (Action action in _waiting)
            {
                action();
            }
            _waiting.Clear();
        }

        private IPromise Chain(Action<Promise> onSettled)
        {
            Promise next = new Promise();
            if (_settled)
            {
                onSettled(next);
            }
            else
            {
                _waiting.Add(() => onSettled(next));
            }
            return next;
        }

        private static void Run(Promise next, Action action, Exception passOn)
        {
            try
            {
                action();
            }
            catch (Exception ex)
            {
                next.Reject(ex);
                return;
            }
            next.Settle(passOn);
        }

        public IPromise Then(Action onResolved)
        {
            return Chain(next =>
            {
                if (_error != null) next.Reject(_error);
                else Run(next, onResolved, null);
            });
        }

        public IPromise Catch(Action<Exception> onRejected)
        {
            return Chain(next =>
            {
                if (_error != null) Run(next, () => onRejected(_error), null);
                else next.Resolve();
            });
        }

        public IPromise Finally(Action onComplete)
        {
            return Chain(next => Run(next, onComplete, _error));
        }
    }

    public class Promise<T> : IPromise<T>
    {
        private readonly Promise _settled = new Promise();
        private T _value;

        public void Resolve(T value)
        {
            _value = value;
            _settled.Resolve();
        }

        public void Reject(Exception ex)
        {
            _settled.Reject(ex);
        }

        public IPromise Then(Action<T> onResolved)
        {
            return _settled.Then(() => onResolved(_value));
        }
    }
}
