/*
 * Tests HostFinder discovery on loopback, plus the request for a host's picture made through
 * AdditionClient. Announcement builds a header that carries a serialized DataBean with a nickname,
 * and this is what the finders exchange. The first test starts two finders with different
 * addresses and uids and records every static SendExternEvent in a locked list. It then polls that
 * list for ADD_HOST and REMOVE_HOST events. The handler is unhooked in finally because the event
 * is static and would otherwise keep recording during later tests.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using ZallaRia.bean;
using ZallaRia.common;
using ZallaRia.hostfinder;
using ZallaRia.net;
using Xunit;

namespace ZallaRia.Tests
{
    // Host discovery on loopback's broadcast address, and a host's picture.
    [Collection("registry")]
    public class DiscoveryTests
    {
        /// <summary>
        /// The nickname is the only field the test reads back after the exchange. The connect time
        /// is the current time in milliseconds.
        /// </summary>
        static Header Announcement(string ip, string uid, string name)
        {
            DataBean data = new DataBean();
            data.setNickname(name);
            data.setPassword("0000");
            data.setDeviceid(Const.DeviceId.PC);
            data.setCertificate(Const.Certificate.TRUE);
            Header header = new Header();
            header.setPrefix(Const.AppInfo.PREFIX);
            header.setVersion(Const.AppInfo.VERSION);
            header.setIp(ip);
            header.setUid(uid);
            header.setConnectTime(Utils.CurrentTimeMillis());
            header.setData(data.getBytes());
            return header;
        }

        [Fact]
        public void FindersSeeEachOtherAndNoticeOneStopping()
        {
            List<Tuple<int, object>> events = new List<Tuple<int, object>>();
            // Events are raised on finder threads, so every add and every search of the list holds
            // its lock.
            ExternHandler record = (obj, msg, arg) => { lock (events) events.Add(Tuple.Create(msg, obj)); };
            HostFinder.SendExternEvent += record;
            HostFinder a = new HostFinder(new TransferManager());
            HostFinder b = new HostFinder(new TransferManager());
            try
            {
                a.start(Announcement("127.255.255.2", "300000000003", "Alpha"));
                b.start(Announcement("127.255.255.3", "400000000004", "Beta"));
                // Polls every 100 ms for seconds*10 tries, so 5 gives 50 polls, about five
                // seconds. It returns false on timeout, so the assert fails instead of hanging.
                Func<Func<Tuple<int, object>, bool>, int, bool> seen = (match, seconds) =>
                {
                    for (int i = 0; i < seconds * 10; i++)
                    {
                        lock (events) { if (events.Exists(e => match(e))) return true; }
                        Thread.Sleep(100);
                    }
                    return false;
                };
                // Both finders raise the same static event, so the test cannot tell which one
                // reported which host. It only requires that each uid appears as a dictionary key
                // in some ADD_HOST event.
                Assert.True(seen(e => e.Item1 == ExternMessageID.ADD_HOST && ((Dictionary<string, Header>)e.Item2).ContainsKey("400000000004"), 5));
                Assert.True(seen(e => e.Item1 == ExternMessageID.ADD_HOST && ((Dictionary<string, Header>)e.Item2).ContainsKey("300000000003"), 5));
                DataBean beta = new DataBean();
                // Deserializing Beta's stored data back to the nickname shows that the header
                // payload survived discovery intact.
                beta.setBytes(a.getHeaderFromUid("400000000004").getData());
                Assert.Equal("Beta", beta.getNickname());

                // A new own header (a password change) hands the known hosts on again.
                lock (events) events.Clear();
                // The list was just cleared, so only an ADD_HOST raised after this call can
                // satisfy the check.
                a.setHeader(Announcement("127.255.255.2", "300000000003", "Alpha"));
                Assert.True(seen(e => e.Item1 == ExternMessageID.ADD_HOST && ((Dictionary<string, Header>)e.Item2).ContainsKey("400000000004"), 2));

                b.stop();
                // This wait is allowed 15 seconds, longer than the others, for a to notice that b
                // stopped. The REMOVE_HOST payload is the bare uid string.
                Assert.True(seen(e => e.Item1 == ExternMessageID.REMOVE_HOST && "400000000004".Equals(e.Item2), 15));
                Assert.Null(a.getHeaderFromUid("400000000004"));
            }
            finally
            {
                HostFinder.SendExternEvent -= record;
                a.stop();
                b.stop();
            }
        }

        [Fact]
        public void HostPictureComesFromPeerServer()
        {
            Fixtures.NewShare("pic");
            MyInfoBean result = null;
            using (new PeerGlue())
            {
                // NewShare ran first, so the settings hold a fresh root before the server starts.
                // The reply bean must carry the uid passed here.
                AdditionClient client = new AdditionClient("127.0.0.1", "500000000005");
                client.handler += (msg, obj) => { if (msg == Const.HostPanelMsg.UPDATE_THUMBNAIL) result = (MyInfoBean)obj; };
                // The result is checked right after the server stops, so the test relies on run
                // delivering UPDATE_THUMBNAIL before it returns.
                client.run();
            }
            Assert.NotNull(result);
            Assert.Equal("500000000005", result.getUid());
            Assert.NotNull(result.getThumb());
        }
    }
}
