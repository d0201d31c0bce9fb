using System.Threading;

namespace Zalvazo.Helpers
{
    /// <summary>
    /// Runs delegates on the thread that created the helper, through the SynchronizationContext
    /// found there, so that device callbacks from worker threads can reach the UI. Where the
    /// creating thread had no context, the delegate runs directly on the calling thread.
    /// </summary>
    public class Threading
    {
        public delegate void ThreadSafeDelegate(params object[] args);
        public delegate void ThreadSafeDelegateNoArgs();

        private readonly SynchronizationContext m_context = SynchronizationContext.Current;

        /// <summary>
        /// Waits until the delegate has run.
        /// </summary>
        public void MakeThreadSafe(ThreadSafeDelegate method, params object[] args)
        {
            if (m_context == null)
            {
                method(args);
            }
            else
            {
                m_context.Send(state => method(args), null);
            }
        }

        public void MakeThreadSafe(ThreadSafeDelegateNoArgs method)
        {
            MakeThreadSafe(args => method());
        }
    }
}
