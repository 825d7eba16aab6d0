/*
 * Plain property holder for one host: ip, uid, name, thumbnail bitmap, send value, notify id,
 * connect time, password, owner flag and device id. No property checks or converts its value,
 * unlike the fixed-width byte fields of DataBean.
 */
using System.Drawing;

namespace ZallaRia.bean
{
    public class HostBean
    {
        private string ip;
        private string uid;
        private string name;
        /// <summary>
        /// Held by reference, so disposing the bitmap elsewhere affects what Thumb returns.
        /// </summary>
        private Bitmap thumb;
        private int send;
        private string notifyId;
        private long connectTime;
        private string password;
        private bool owner;
        /*deviceid 추가*/
        private string deviceid;
        public string Ip
        {
            get { return ip; }
            set { ip = value; }
        }
        public string Uid
        {
            get { return uid; }
            set { uid = value; }
        }
        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        public Bitmap Thumb
        {
            get { return thumb; }
            set { thumb = value; }
        }
        public int Send
        {
            get { return send; }
            set { send = value; }
        }
        public string NotifyId
        {
            get { return notifyId; }
            set { notifyId = value; }
        }
        /// <summary>
        /// Kept as a number here, while Header carries the connect time as number text.
        /// </summary>
        public long ConnectTime
        {
            get { return connectTime; }
            set { connectTime = value; }
        }
        public string Password
        {
            get { return password; }
            set { password = value; }
        }
        public bool Owner
        {
            get { return owner; }
            set { owner = value; }
        }
        /*setter, getter deviceid 추가*/
        public string Deviceid
        {
            get { return deviceid; }
            set { deviceid = value; }
        }
    }
}
