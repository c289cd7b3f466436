using System.Threading;

namespace U.Thread
{
    /// <summary>
    /// Guards a shared list between Enter and Leave. Callers make a new coordinator for each use,
    /// so all of them share one lock.
    /// </summary>
    public class AsyncConrdinator
    {
        private static readonly object gate = new object();

        public void Enter()
        {
            Monitor.Enter(gate);
        }

        public void Leave()
        {
            Monitor.Exit(gate);
        }
    }
}
