/*
 * Carries an event ID and two untyped payload slots from a control to its handler. Every member is
 * a plain get/set with no checks.
 */
namespace ZallaRia.controls
{
    using ZallaRia.common;

    public class CommCtrlArgs
    {
        /// <summary>
        /// EventID
        /// </summary>
        private CommCtrl.EventId eventId;
        private object data;
        private object arg;

        /// <summary>
        /// EventID getter/setter
        /// </summary>
        public CommCtrl.EventId EventID
        {
            set { this.eventId = value; }
            get { return this.eventId; }
        }

        /// <summary>
        /// data getter/setter
        /// </summary>
        public object Data
        {
            set { this.data = value; }
            get { return this.data; }
        }

        /// <summary>
        /// Data and Arg are typed as object, so receivers must cast them to the type the sender
        /// stored.
        /// </summary>
        public object Arg
        {
            set { this.arg = value; }
            get { return this.arg; }
        }
    }
}
