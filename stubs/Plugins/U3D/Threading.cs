// Stand-in for U3D Threading (U3D.Threading, U3D.Threading.Tasks): tasks on worker threads and a dispatcher that runs queued actions on the main thread each frame.
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

namespace U3D.Threading
{
    // A hidden object whose Update runs the actions queued with Task.RunInMainThread.
    public class Dispatcher : MonoBehaviour
    {
        private static Dispatcher s_Instance;

        public static void Initialize()
        {
            if (s_Instance == null)
            {
                GameObject host = new GameObject("[U3D Dispatcher]");
                host.hideFlags = HideFlags.HideAndDontSave;
                DontDestroyOnLoad(host);
                s_Instance = host.AddComponent<Dispatcher>();
            }
        }

        private void Update()
        {
            Tasks.Task.RunQueued();
        }
    }
}

namespace U3D.Threading.Tasks
{
    public class Task
    {
        private static readonly Queue<Action> s_MainThreadQueue = new Queue<Action>();

        // Set on the tasks' own threads; any other thread that runs a task is taken for the main thread.
        [ThreadStatic] private static bool t_OnTaskThread;

        private Thread m_Thread;
        private volatile bool m_Completed;
        private volatile bool m_Aborted;

        public bool IsCompleted
        {
            get { return m_Completed; }
        }

        // Run from the main thread, it makes the dispatcher first if there is none, so that what the task queues with
        // RunInMainThread is run.
        public static Task Run(Action action, object state)
        {
            if (!t_OnTaskThread)
            {
                Dispatcher.Initialize();
            }
            Task task = new Task();
            task.m_Thread = new Thread(() => task.Execute(action));
            task.m_Thread.IsBackground = true;
            task.m_Thread.Start();
            return task;
        }

        // Queued; the dispatcher runs it on the main thread in its next Update.
        public static void RunInMainThread(Action action)
        {
            lock (s_MainThreadQueue)
            {
                s_MainThreadQueue.Enqueue(action);
            }
        }

        // Thread.Abort does not exist on .NET 10, so the worker is stopped the cooperative way: it is woken from any
        // sleep or wait with an interrupt, which ends it quietly. Called from the worker itself, it only marks the task,
        // as the worker is then about to end.
        public void AbortThread()
        {
            m_Aborted = true;
            if (m_Thread != null && m_Thread != Thread.CurrentThread && !m_Completed)
            {
                m_Thread.Interrupt();
            }
        }

        private void Execute(Action action)
        {
            t_OnTaskThread = true;
            try
            {
                action();
            }
            catch (ThreadInterruptedException) when (m_Aborted)
            {
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                m_Completed = true;
            }
        }

        internal static void RunQueued()
        {
            while (true)
            {
                Action action;
                lock (s_MainThreadQueue)
                {
                    if (s_MainThreadQueue.Count == 0)
                    {
                        return;
                    }
                    action = s_MainThreadQueue.Dequeue();
                }
                action();
            }
        }
    }
}
