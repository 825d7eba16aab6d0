/*
 * Plain get/set holder for an ip, uid, name, thumbnail image, send value, notify id, connect time,
 * password, owner flag, device id and certificate. No method checks or converts its value, and
 * only the certificate has a starting value.
 */
using System;
using System.Drawing;

namespace ZallaRia.bean
{
    public class MyInfoBean
    {

        public Image getThumb()
        {
            return thumb;
        }

        public void setThumb(Image thumb)
        {
            this.thumb = thumb;
        }

        private String ip;
        private String uid;
        private String name;
        /// <summary>
        /// Held by reference; setThumb does not copy the image.
        /// </summary>
        private Image thumb;
        private int send;
        private String notifyId;
        /// <summary>
        /// Kept as a number, as in HostBean, while Header sends the connect time as number text.
        /// </summary>
        private long connectTime;
        private String password;
        private bool owner;
        /// <summary>
        /// Accessed through getDeviceid and setDeviceid, which are spelled with a lowercase i.
        /// </summary>
        private String deviceId;
        /// <summary>
        /// Starts as "CN", the same default that Preference uses for its certification setting, so
        /// it is never null unless set to null.
        /// </summary>
        private String certificate = "CN";

        public bool getOwner()
        {
            return owner;
        }

        public void setOwner(bool owner)
        {
            this.owner = owner;
        }

        public String getName()
        {
            return name;
        }

        public void setName(String name)
        {
            this.name = name;
        }

        public String getIp()
        {
            return ip;
        }

        public void setIp(String ip)
        {
            this.ip = ip;
        }

        public String getUid()
        {
            return uid;
        }

        public void setUid(String uid)
        {
            this.uid = uid;
        }

        public int getSend()
        {
            return send;
        }

        public void setSend(int send)
        {
            this.send = send;
        }

        public String getNotifyId()
        {
            return notifyId;
        }

        public void setNotifyId(String notifyId)
        {
            this.notifyId = notifyId;
        }

        public long getConnectTime()
        {
            return connectTime;
        }

        public void setConnectTime(long connectTime)
        {
            this.connectTime = connectTime;
        }

        public String getPassword()
        {
            return password;
        }

        public void setPassword(String password)
        {
            this.password = password;
        }

        public String getDeviceid()
        {
            return deviceId;
        }

        public void setDeviceid(String deviceId)
        {
            this.deviceId = deviceId;
        }

        public void setCertificate(String certificate)
        {
            this.certificate = certificate;
        }

        public String getCertificate()
        {
            return this.certificate;
        }
    }
}
