using System;
using System.Collections;
using UnityEngine;

namespace GalroLio
{
    /// <summary>
    /// Runs actions later: in the next frame, or after a number of seconds of game time.
    /// </summary>
    public class ExecutionDelayer : GenericSingletonBehaviour<ExecutionDelayer>
    {
        /// <summary>
        /// A coroutine that yields null resumes in the next frame, whatever the script order.
        /// </summary>
        public void ExecuteNextFrame(Action action)
        {
            StartCoroutine(RunNextFrame(action));
        }

        /// <summary>
        /// Waits with WaitForSeconds, so the delay follows Time.timeScale.
        /// </summary>
        public void ExecuteInSeconds(float seconds, Action action)
        {
            StartCoroutine(RunAfter(seconds, action));
        }

        private IEnumerator RunNextFrame(Action action)
        {
            yield return null;
            action();
        }

        private IEnumerator RunAfter(float seconds, Action action)
        {
            yield return new WaitForSeconds(seconds);
            action();
        }
    }
}
