// Stand-in for the RSG promise library (RSG.Promise, RSG.IPromise): promises that settle once and
// chain. A handler attached before or after the promise settles runs once, synchronously when the
// promise is already settled. Then passes a rejection on to the next Catch; an exception thrown in
// a handler rejects the promise that Then/Catch returned.
using System;
using System.Collections.Generic;

namespace RSG
{
    public interface IPromise { }

    public interface IPromise<PromisedT>
    {
        IPromise<PromisedT> Then(Action<PromisedT> onResolved);
        IPromise Catch(Action<Exception> onRejected);
    }

    /// <summary>What both promise classes share: the state, the error and the waiting handlers.</summary>
    public abstract class PromiseBase
    {
        protected enum State { Pending, Resolved, Rejected }

        protected State state = State.Pending;
        protected Exception error;
        private List<Action> waiting = new List<Action>();

        public void Reject(Exception ex)
        {
            Settle(State.Rejected);
            error = ex;
            RunWaiting();
        }

        protected void Settle(State newState)
        {
            if (state != State.Pending)
                throw new InvalidOperationException("The promise is already " + state.ToString().ToLowerInvariant() + ".");
            state = newState;
        }

        protected void RunWaiting()
        {
            List<Action> handlers = waiting;
            waiting = null;
            foreach (Action handler in handlers)
                handler();
        }

        /// <summary>Runs the handler once the promise is settled (now if it already is).</summary>
        protected void OnSettled(Action handler)
        {
            if (state == State.Pending)
                waiting.Add(handler);
            else
                handler();
        }

        /// <summary>Runs onRejected on a rejection, or passes it on, then settles next the same way.</summary>
        protected void Chain(Promise next, Action<Exception> onRejected)
        {
            OnSettled(() =>
            {
                try
                {
                    if (state == State.Rejected && onRejected != null)
                        onRejected(error);
                    else if (state == State.Rejected)
                    {
                        next.Reject(error);
                        return;
                    }
                }
                catch (Exception ex)
                {
                    next.Reject(ex);
                    return;
                }
                next.Resolve();
            });
        }

        public IPromise Catch(Action<Exception> onRejected)
        {
            var next = new Promise();
            Chain(next, onRejected);
            return next;
        }
    }

    public class Promise : PromiseBase, IPromise
    {
        public void Resolve()
        {
            Settle(State.Resolved);
            RunWaiting();
        }
    }

    public class Promise<PromisedT> : PromiseBase, IPromise<PromisedT>
    {
        private PromisedT value;

        public static IPromise<PromisedT> Resolved(PromisedT promisedValue)
        {
            var promise = new Promise<PromisedT>();
            promise.Resolve(promisedValue);
            return promise;
        }

        public static IPromise<PromisedT> Rejected(Exception ex)
        {
            var promise = new Promise<PromisedT>();
            promise.Reject(ex);
            return promise;
        }

        public void Resolve(PromisedT value)
        {
            Settle(State.Resolved);
            this.value = value;
            RunWaiting();
        }

        public IPromise<PromisedT> Then(Action<PromisedT> onResolved)
        {
            var next = new Promise<PromisedT>();
            OnSettled(() =>
            {
                if (state == State.Rejected)
                {
                    next.Reject(error);
                    return;
                }
                try
                {
                    onResolved(value);
                }
                catch (Exception ex)
                {
                    next.Reject(ex);
                    return;
                }
                next.Resolve(value);
            });
            return next;
        }
    }
}
