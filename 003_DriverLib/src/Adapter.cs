/*
 * Keeps one process-wide SynchronizationContext and forwards callbacks to it. Invoke uses Send,
 * which blocks until the callback finishes, and BeginInvoke uses Post, which returns at once.
 * Initialize must run first, on the thread whose context should receive the calls.
 */
using System.Threading;

namespace Driver_Lib
{
    public static class Adapter
    {
        public static SynchronizationContext Dispacher { get; private set; }
        //---------------------------------------------------------------------------------------
        public static void Initialize()
        {
            // A captured context is kept once it is non-null, so later calls from other threads
            // don't replace it.
            if (Dispacher == null)
            {
                Dispacher = SynchronizationContext.Current;
            }
        }
        //---------------------------------------------------------------------------------------
        public static void Invoke(SendOrPostCallback d, object state)
        {
            Dispacher.Send(d, state);
        }
        //---------------------------------------------------------------------------------------
        public static void BeginInvoke(SendOrPostCallback d, object state)
        {
            Dispacher.Post(d, state);
        }
    }
}
