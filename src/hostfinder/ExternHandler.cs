using System;

using ZallaRia.common;

namespace ZallaRia.hostfinder
{
    /// <summary>
    /// Raised by HostFinder. ADD_HOST carries a Dictionary&lt;string, Header&gt; of every live host
    /// keyed by uid, REMOVE_HOST the uid string of a lost host.
    /// </summary>
    public delegate void ExternHandler(Object obj, int message, int arg1);

    public class ExternMessageID
    {
        public const int ADD_HOST    = Const.HostFinderMsg.CONNECT;
        public const int REMOVE_HOST = Const.HostFinderMsg.REMOVE;
    }
}
