using System;
using System.Collections.Concurrent;
using UnityEngine;

namespace Launcher.Launcher.Scripts.UI
{
    /// <summary>
    /// Runs actions queued from any thread on the main thread, in its Update, in the order they
    /// were queued. All its method names do the same.
    /// </summary>
    public sealed class Dispatcher : MonoBehaviour
    {
        private readonly ConcurrentQueue<Action> actions = new ConcurrentQueue<Action>();

        /// <summary>
        /// Returns at once from any thread, without waiting for the action to run; Send does the
        /// same.
        /// </summary>
        public void Invoke(Action action)
        {
            actions.Enqueue(action);
        }

        public void InvokeAsync(Action action) { Invoke(action); }

        public void BeginInvoke(Action action) { Invoke(action); }

        public void Enqueue(Action action) { Invoke(action); }

        public void Post(Action action) { Invoke(action); }

        public void Send(Action action) { Invoke(action); }

        public void Schedule(Action action) { Invoke(action); }

        public void RunOnMainThread(Action action) { Invoke(action); }

        public void Dispatch(Action action) { Invoke(action); }

        public void Execute(Action action) { Invoke(action); }

        public void Submit(Action action) { Invoke(action); }

        public void Run(Action action) { Invoke(action); }

        public void Push(Action action) { Invoke(action); }

        public void Queue(Action action) { Invoke(action); }

        public void Defer(Action action) { Invoke(action); }

        private void Update()
        {
            Action action;
            // Actions queued while the loop runs also run this frame. A throwing action stops the
            // loop, and the rest run next frame.
            while (actions.TryDequeue(out action))
            {
                action();
            }
        }
    }
}
