/*
 * Keeps up to three System.Threading.Timer instances, one per TIMER_* id, so each kind of periodic
 * work can be restarted or cancelled by id. StartTimer always disposes the existing timer for an
 * id before creating a new one, so at most one timer per id is live. Dispose() releases all three.
 */
namespace ZallaRia.common
{
    public class TimerManager
    {
        public const int TIMER_FORM_LOAD = 0;
        public const int TIMER_SEARCH_NETWORK = 1;
        public const int TIMER_DISTROY = 2;

        /// <summary>
        /// Each field is null while its timer is not running; Dispose(int) returns a field to that
        /// state.
        /// </summary>
        System.Threading.Timer mFormLoadTimer = null;
        System.Threading.Timer mSearchTimer = null;
        System.Threading.Timer mDistroyTimer = null;

        /// <summary>
        /// dueTime and period are in milliseconds. Starting an id again disposes its earlier timer
        /// and replaces it. Unknown ids are ignored.
        /// </summary>
        public void StartTimer(int timerId, System.Threading.TimerCallback callback, object state, int dueTime, int period)
        {
            Dispose(timerId);

            switch (timerId)
            {
                case TIMER_FORM_LOAD:
                    mFormLoadTimer = new System.Threading.Timer(callback, state, dueTime, period);
                    break;
                case TIMER_SEARCH_NETWORK:
                    mSearchTimer = new System.Threading.Timer(callback, state, dueTime, period);
                    break;
                case TIMER_DISTROY:
                    mDistroyTimer = new System.Threading.Timer(callback, state, dueTime, period);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Releases all three timers. It can be called repeatedly because each Dispose(int) checks
        /// for null first.
        /// </summary>
        public void Dispose()
        {
            Dispose(TIMER_FORM_LOAD);
            Dispose(TIMER_SEARCH_NETWORK);
            Dispose(TIMER_DISTROY);
        }

        /// <summary>
        /// Disposing a System.Threading.Timer stops further callbacks from being queued, though a
        /// callback already running may still finish. Unknown ids do nothing.
        /// </summary>
        public void Dispose(int timerId)
        {
            switch (timerId)
            {
                case TIMER_FORM_LOAD:
                    if (mFormLoadTimer != null)
                        mFormLoadTimer.Dispose();
                    mFormLoadTimer = null;
                    break;
                case TIMER_SEARCH_NETWORK:
                    if (mSearchTimer != null)
                        mSearchTimer.Dispose();
                    mSearchTimer = null;
                    break;
                case TIMER_DISTROY:
                    if (mDistroyTimer != null)
                        mDistroyTimer.Dispose();
                    mDistroyTimer = null;
                    break;
                default:
                    break;
            }
        }
    }
}
