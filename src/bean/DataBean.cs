/*
 * Packs and unpacks a fixed 106-byte record of sender, uid, nickname, notifyid, password, MAC,
 * device id and a one-byte certificate. String setters pad each value to its field width before
 * conversion. getBytes writes the fields at fixed offsets in that order, and setBytes reads them
 * back into the existing arrays. Some getters trim the padding and some do not.
 */
using System;
using System.Text;

namespace ZallaRia.bean
{
    public class DataBean
    {
        /// <summary>
        /// This is the sum of the slot widths below: 15 + 12 + 32 + 19 + 8 + 17 + 2 + 1 = 106.
        /// </summary>
        public const int dataLength = 106;
        Byte[] sender = new Byte[15];
        Byte[] uid = new Byte[12];
        Byte[] nickname = new Byte[32];
        Byte[] notifyid = new Byte[19];
        Byte[] password = new Byte[8];
        Byte[] mac = new Byte[17];
        Byte[] deviceid = new Byte[2];
        Byte[] certificate = new Byte[1];

        public String getSender()
        {
            // Not trimmed, so a sender shorter than 15 characters comes back with its trailing
            // padding spaces. The same holds for getUid and getMAC.
            return ZallaRia.common.Conversion.BytesToStr(this.sender);
        }

        public void setSender(String sender)
        {

            this.sender = ZallaRia.common.Conversion.StrToBytes(String.Format("{0,-15}", sender));

        }

        public String getUid()
        {
            return ZallaRia.common.Conversion.BytesToStr(this.uid);
        }

        public void setUid(String uid)
        {

            this.uid = ZallaRia.common.Conversion.StrToBytes(String.Format("{0,-12}", uid));

        }

        public String getNickname()
        {
            return ZallaRia.common.Conversion.BytesToStrUTF16LE(this.nickname).Trim();
        }

        public void setNickname(String nickname)
        {


            // Padded to 16 characters, which is 32 bytes in UTF-16LE, the width of the nickname
            // slot.
            String temp = String.Format("{0,-16}", nickname);

            this.nickname = ZallaRia.common.Conversion.StrToBytesUTF16LE(temp);

        }

        public String getNotifyid()
        {
            return ZallaRia.common.Conversion.BytesToStr(this.notifyid).Trim();
        }

        public void setNotifyid(String notifyid)
        {

            this.notifyid = ZallaRia.common.Conversion.StrToBytes(String.Format("{0,-19}", notifyid));

        }

        public String getPassword()
        {
            return ZallaRia.common.Conversion.BytesToStr(this.password).Trim();
        }

        public void setPassword(String password)
        {

            this.password = ZallaRia.common.Conversion.StrToBytes(String.Format("{0,-8}", password));

        }

        public String getMAC()
        {
            return ZallaRia.common.Conversion.BytesToStr(this.mac);
        }

        public void setMAC(String mac)
        {

            this.mac = ZallaRia.common.Conversion.StrToBytes(String.Format("{0,-17}", mac));

        }

        public String getDeviceid()
        {
            return ZallaRia.common.Conversion.BytesToStr(this.deviceid).Trim();
        }

        public void setDeviceid(String deviceid)
        {

            this.deviceid = ZallaRia.common.Conversion.StrToBytes(String.Format("{0,-2}", deviceid));

        }

        public String getCertificate()
        {
            return ZallaRia.common.Conversion.BytesToStr(this.certificate);
        }

        public void setCertificate(String certificate)
        {
            // No padding is applied here. The UTF-8 bytes are kept as they are, and getBytes sends
            // only the first one, so "CN" goes out as the single byte for 'C'. An empty string
            // leaves no byte and makes getBytes throw.
            this.certificate = System.Text.Encoding.UTF8.GetBytes(certificate);
        }

        public byte[] getBytes()
        {

            // Each Write advances the fixed-capacity stream: sender at 0, uid at 15, nickname at
            // 27, notifyid at 59, password at 78, MAC at 86, device id at 103 and certificate at
            // 105.
            Byte[] buf = new Byte[dataLength];

            System.IO.MemoryStream mem = new System.IO.MemoryStream(buf);

            mem.Write(this.sender, 0, 15);
            mem.Write(this.uid, 0, 12);
            mem.Write(this.nickname, 0, 32);
            mem.Write(this.notifyid, 0, 19);
            mem.Write(this.password, 0, 8);
            mem.Write(this.mac, 0, 17);
            mem.Write(this.deviceid, 0, 2);
            mem.Write(this.certificate, 0, 1);
            return buf;

        }

        public void setBytes(Byte[] bytes)
        {

            // A buffer shorter than 106 bytes leaves the later fields with their previous bytes,
            // because Read stops at the end of the stream.
            System.IO.MemoryStream mem = new System.IO.MemoryStream(bytes);
            mem.Read(this.sender, 0, 15);
            mem.Read(this.uid, 0, 12);
            mem.Read(this.nickname, 0, 32);
            mem.Read(this.notifyid, 0, 19);
            mem.Read(this.password, 0, 8);
            mem.Read(this.mac, 0, 17);
            mem.Read(this.deviceid, 0, 2);
            mem.Read(this.certificate, 0, 1);

        }


    }
}
