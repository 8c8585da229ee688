using System;
using System.Collections.Generic;

namespace Terraria.ThreadPool
{
    public enum Priority
    {
        MainThread,
        Background
    }

    public interface ITask
    {
        Priority Priority { get; }
        void Execute();
    }

    /// <summary>
    /// Queues work for the main loop. Each frame the background queue runs first, so the main
    /// thread tasks it adds (such as applying a mesh) run in the same frame.
    /// </summary>
    public class ThreadProcessor
    {
        private static ThreadProcessor _instance;

        private readonly object _lock = new object();
        private readonly Queue<Action> _background = new Queue<Action>();
        private readonly Queue<Action> _mainThread = new Queue<Action>();

        public static ThreadProcessor Instance => _instance ?? (_instance = new ThreadProcessor());

        public void AddTask(ITask task)
        {
            AddTask(task.Execute, task.Priority);
        }

        public void AddTask(Action action, Priority priority)
        {
            lock (_lock)
            {
                (priority == Priority.Background ? _background : _mainThread).Enqueue(action);
            }
        }

        /// <summary>
        /// Runs the tasks queued before this call; those they add wait for the next frame, but for
        /// main thread tasks added by background ones.
        /// </summary>
        public void Update()
        {
            Run(_background);
            Run(_mainThread);
        }

        public void Clear()
        {
            lock (_lock)
            {
                _background.Clear();
                _mainThread.Clear();
            }
        }

        private void Run(Queue<Action> queue)
        {
            int count;
            lock (_lock)
            {
                count = queue.Count;
            }
            for (int i = 0; i < count; i++)
            {
                Action action;
                lock (_lock)
                {
                    action = queue.Dequeue();
                }
                action();
            }
        }
    }
}
