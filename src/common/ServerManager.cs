/*
 * Owns at most one each of an HTTP server and two TCP servers, starting them on request and
 * stopping them by the SERVER_* type constants. Every start method returns without effect when its
 * server already exists. A server must therefore be stopped, which resets its field to null,
 * before it can be started again with new settings. The TCP servers get the caller's MyInfoBean, a
 * transfer callback and an event handler, and the handler is kept in a field so stop can
 * unsubscribe it. isBusy and setState read and write the TCP server's Status.
 */
using System;
using CassiniDev;
using ZallaRia.net;
using ZallaRia.bean;
using System.Net;

namespace ZallaRia.common
{
    public class ServerManager
    {
        /// <summary>
        /// Type codes accepted by stop and setMyInfoBean; other values are ignored there.
        /// </summary>
        public const int SERVER_TCP = 0;
        public const int SERVER_TCP_SIMPLE = 1;
        public const int SERVER_HTTP = 2;
        public const int SERVER_HTTP_SUB = 3;

        Server mHttpServer = null;
        Server mHttpSubServer = null;
        TcpServer mTcpServer = null;
        TcpSimple mTcpServerSimple = null;
        TcpServer.tcpEventHandler mTcpHandler;
        TcpSimple.tcpEventHandler mTcpSimpleHandler;

        MyInfoBean mMyInfoBean = null;

        /// <summary>
        /// Serves the share drive derived from pref.Rootpath at virtual path "/" on port 13853,
        /// bound to ip. A second call while the server runs keeps the existing server and its old
        /// root.
        /// </summary>
        public void startHttpServer(Preference pref, IPAddress ip)
        {
            if (mHttpServer == null)
            {
                string newRootDir = Utils.getShareDrive(pref.Rootpath);
                mHttpServer = new Server(13853, "/", newRootDir, ip);
                mHttpServer.Start();

                string downPath = Utils.getShareDrive(pref.Downpath);
            }
        }

        /// <summary>
        /// Starts the HTTP server, with the same port and root as the other overload, only when
        /// type is SERVER_HTTP; any other type starts nothing.
        /// </summary>
        public void startHttpServer(int type, Preference pref, IPAddress ip)
        {
            string newRootDir = Utils.getShareDrive(pref.Rootpath);
            if (type == SERVER_HTTP)
            {
                if (mHttpServer == null)
                {
                    mHttpServer = new Server(13853, "/", newRootDir, ip);
                    mHttpServer.Start();
                }
            }
            else
            {
                string downPath = Utils.getShareDrive(pref.Downpath);
            }
        }

        /// <summary>
        /// Listens on port 13852. The handler is stored in mTcpHandler before subscribing so that
        /// stop(SERVER_TCP) can detach it. The transfer callback is set before start, so it is in
        /// place when the server begins running.
        /// </summary>
        public void startTcpServer(MyInfoBean bean, deleTransferInfo callback, TcpServer.tcpEventHandler eventHandler)
        {
            if (mTcpServer == null)
            {
                mTcpHandler = eventHandler;
                mTcpServer = new TcpServer(bean, 13852);
                mTcpServer.handler += new TcpServer.tcpEventHandler(mTcpHandler);
                mTcpServer.setTransferHandler(callback);
                mTcpServer.start();
            }
        }

        /// <summary>
        /// Follows the same pattern on port 13862, storing the handler in mTcpSimpleHandler for
        /// stop(SERVER_TCP_SIMPLE).
        /// </summary>
        public void startTcpSimpleServer(MyInfoBean bean, deleTransferInfo callback, TcpSimple.tcpEventHandler eventHandler)
        {
            if (mTcpServerSimple == null)
            {
                mTcpSimpleHandler = eventHandler;
                mTcpServerSimple = new TcpSimple(bean, 13862);
                mTcpServerSimple.handler += new TcpSimple.tcpEventHandler(eventHandler);
                mTcpServerSimple.setTransferHandler(callback);
                mTcpServerSimple.start();
            }
        }

        /// <summary>
        /// Stops the server of the given type and clears its field so the matching start method can
        /// create a new one. HTTP shutdown exceptions are logged and the field is cleared anyway; a
        /// type whose server is not running does nothing.
        /// </summary>
        public void stop(int type)
        {
            switch (type)
            {
                case SERVER_TCP:
                    if (mTcpServer != null)
                    {
                        mTcpServer.handler -= new TcpServer.tcpEventHandler(mTcpHandler);
                        mTcpServer.stop();
                        mTcpServer = null;
                    }
                    break;
                case SERVER_TCP_SIMPLE:
                    if (mTcpServerSimple != null)
                    {
                        mTcpServerSimple.handler -= new TcpSimple.tcpEventHandler(mTcpSimpleHandler);
                        mTcpServerSimple.stop();
                        mTcpServerSimple = null;
                    }
                    break;
                case SERVER_HTTP:
                    if (mHttpServer != null)
                    {
                        try
                        {
                            mHttpServer.Dispose();
                            mHttpServer.ShutDown();
                        }
                        catch (UnauthorizedAccessException ue)
                        {
                            Console.WriteLine("[ServerManager.stop() SERVER_HTTP ]UnauthorizedAccessException: stopServer = " + ue.ToString());
                        }
                        catch (Exception e)
                        {
                            Console.WriteLine("[ServerManager.stop() SERVER_HTTP ]Exception : stopServer =" + e.ToString());
                        }

                        mHttpServer = null;
                    }
                    break;
                case SERVER_HTTP_SUB:
                    if (mHttpSubServer != null)
                    {
                        try
                        {
                            mHttpSubServer.ShutDown();
                        }
                        catch (UnauthorizedAccessException ue)
                        {
                            Console.WriteLine("[ServerManager.stop() SERVER_HTTP_SUB ]UnauthorizedAccessException: stopSubServer = " + ue.ToString());
                        }
                        catch (Exception e)
                        {
                            Console.WriteLine("[ServerManager.stop() SERVER_HTTP_SUB ]Exception : stopSubServer =" + e.ToString());
                        }
                        mHttpSubServer = null;
                    }
                    break;
                default:
                    // do nothing
                    break;
            }
        }

        /// <summary>
        /// Forwards the bean only for SERVER_TCP and only while that server exists; other types,
        /// including SERVER_TCP_SIMPLE, are ignored.
        /// </summary>
        public void setMyInfoBean(int type, MyInfoBean bean)
        {
            switch (type)
            {
                case SERVER_TCP:
                    if (mTcpServer != null)
                    {
                        mTcpServer.setMyInfoBean(bean);
                    }
                    break;
                default:
                    // do nothing
                    break;
            }
        }

        /// <summary>
        /// Reads Status on the TCP server, where 1 means busy; false while it is not running.
        /// </summary>
        public bool isBusy()
        {
            bool busy = false;
            if (mTcpServer != null && mTcpServer.Status == 1)
            {
                busy = true;
            }
            return busy;
        }

        /// <summary>
        /// Sets Status on the running TCP server, which is the value isBusy reads; ignored when no
        /// TCP server is running.
        /// </summary>
        public void setState(int state)
        {
            if (mTcpServer != null)
            {
                mTcpServer.Status = state;
            }
        }
    }
}
