/*
 * Event arguments that carry one integer event id, which starts at 0, equal to EVENT_NONE.
 */
using System;

namespace ZallaRia.common
{
    public class CustomEvent: EventArgs
    {
        public const int EVENT_NONE = 0;
        public const int EVENT_NETWORK_SELECT = 1;

        private int eventId;

        public int EventId
        {
            get { return eventId; }
            set { eventId = value; }
        }
    }
}
