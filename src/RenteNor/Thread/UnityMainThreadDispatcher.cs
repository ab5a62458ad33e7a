/*
 * Moves work from any thread onto Unity's main thread: Enqueue adds under a lock, and Update
 * drains the queue each frame.
 */
using System;
using System.Collections.Generic;
using RenteNor.Singleton;

namespace RenteNor.Thread
{
    /// <summary>
    /// Runs actions queued from any thread on Unity's main thread, in queue order, during Update.
    /// </summary>
    public class UnityMainThreadDispatcher : SingletonMonoBehaviour<UnityMainThreadDispatcher>
    {
        private readonly Queue<Action> actions = new Queue<Action>();

        public void Enqueue(Action action)
        {
            lock (actions)
            {
                actions.Enqueue(action);
            }
        }

        private void Update()
        {
            // The lock is held only to dequeue, so an action can enqueue more actions, which run
            // in this same Update.
            while (true)
            {
                Action action;
                lock (actions)
                {
                    if (actions.Count == 0)
                    {
                        return;
                    }
                    action = actions.Dequeue();
                }
                // If an action throws, the remaining actions wait for the next frame.
                action();
            }
        }
    }
}
