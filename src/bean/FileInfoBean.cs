/*
 * Plain holder for the state of one file transfer: file name, direction, from and to text, total
 * and transferred byte counts, the socket in use and a state number. toString joins all of these
 * into one line of text.
 */
using System;
using System.Linq;
using System.Net.Sockets;

namespace ZallaRia.bean
{
    public class FileInfoBean
    {

        private String filename;
        private String direction;
        private String from;
        private String to;
        private long totalSize;
        private long transferedSize;
        /// <summary>
        /// Held by reference; this bean neither opens nor closes the socket.
        /// </summary>
        private Socket socket;
        private int state;


        public String getFilename()
        {
            return filename;
        }

        public void setFilename(String filename)
        {
            this.filename = filename;
        }

        public String getDirection()
        {
            return direction;
        }

        public void setDirection(String direction)
        {
            this.direction = direction;
        }

        public String getFrom()
        {
            return from;
        }

        public void setFrom(String from)
        {
            this.from = from;
        }

        public String getTo()
        {
            return to;
        }

        public void setTo(String to)
        {
            this.to = to;
        }

        public long getTotalSize()
        {
            return totalSize;
        }

        public void setTotalSize(long totalSize)
        {
            this.totalSize = totalSize;
        }

        public long getTransferedSize()
        {
            return transferedSize;
        }

        public void setTransferedSize(long transferedSize)
        {
            this.transferedSize = transferedSize;
        }

        public Socket getSocket()
        {
            return socket;
        }

        public void setSocket(Socket socket)
        {
            this.socket = socket;
        }

        public int getState()
        {
            return state;
        }

        public void setState(int state)
        {
            this.state = state;
        }

        public String toString()
        {
            // Joins seven values with ':' and turns null strings into empty text. For example,
            // filename "a.txt", direction "up", from and to null, sizes 100 and 40 and state 2
            // give "a.txt:up:::100:40:2". This is a separate method from Object.ToString, so
            // string formatting does not call it.
            String result = (filename == null ? "" : filename) + ":"
                    + (direction == null ? "" : direction) + ":"
                    + (from == null ? "" : from) + ":" + (to == null ? "" : to) + ":"
                    + (totalSize == 0 ? 0 : totalSize) + ":"
                    + (transferedSize == 0 ? 0 : transferedSize) + ":"
                    + (state == 0 ? 0 : state);

            return result;
        }
    }
}
