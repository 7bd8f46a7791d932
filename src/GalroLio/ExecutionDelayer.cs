using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace GalroLio
{
    /// <summary>
    /// Runs actions later: in the next frame, or after a number of seconds of game time. Its
    /// Update runs before every other script's, so an action queued during a frame runs at the
    /// start of the next one.
    /// </summary>
    [ScriptOrder(int.MinValue)]
    public class ExecutionDelayer : GenericSingletonBehaviour<ExecutionDelayer>
    {
        private readonly List<Action> _queued = new List<Action>();

        /// <summary>
        /// May be called from any thread, e.g. to bring a worker thread's result to the main
        /// thread.
        /// </summary>
        public void ExecuteNextFrame(Action action)
        {
            lock (_queued)
            {
                _queued.Add(action);
            }
        }

        /// <summary>
        /// Waits with WaitForSeconds, so the delay follows Time.timeScale. Main thread only.
        /// </summary>
        public void ExecuteInSeconds(float seconds, Action action)
        {
            StartCoroutine(RunAfter(seconds, action));
        }

        private void Update()
        {
            // The queue is emptied before running, so actions queued by the actions run here wait
            // for the next frame.
            Action[] due;
            lock (_queued)
            {
                if (_queued.Count == 0)
                {
                    return;
                }

                due = _queued.ToArray();
                _queued.Clear();
            }

            for (int i = 0; i < due.Length; i++)
            {
                due[i]();
            }
        }

        private IEnumerator RunAfter(float seconds, Action action)
        {
            yield return new WaitForSeconds(seconds);
            action();
        }
    }
}
