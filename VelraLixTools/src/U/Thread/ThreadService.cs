using System;

namespace U.Thread
{
    /// <summary>
    /// Runs a piece of work for its owner on a background worker thread named by the key.
    /// </summary>
    public static class ThreadService<T>
    {
        public static void Instance(Action<T> work, T owner, string key)
        {
            System.Threading.Thread worker = new System.Threading.Thread(() => work(owner));
            worker.IsBackground = true;
            worker.Name = key;
            worker.Start();
        }
    }
}
