/*
 * Builds and parses a message made of a 50-byte header followed by a variable-length data block.
 * The header holds prefix, version, service, ip, uid and connect time. Text fields are stored as
 * converted bytes, and the service and connect time as number text. getBytes writes all fields in
 * order at fixed offsets. setBytes reads a received buffer back into the same fields and gives
 * everything after byte 50 to data, and read mode then reverses the connect-time bytes.
 */
using System;
using System.Linq;

namespace ZallaRia.bean
{
    using System;
    /*
     * 	서버에 보내거나 받는 버퍼의 형식을 만들기 위한 Bean이다.
     * 	보내는 버퍼가 byte[] 배열일때 Header에 대한 Bean으로 셋팅하는예
     * 	새로운 패킷이 추가되는 경우 각 패킷에 대한 Bean을 만들어서 사용해야 한다.
     * 	이 패키지에 있는 ContentBean, DataBean, HostBean 등은 Header.java의 
     * 	subset이므로 이들 bean을 이용하면 쉽게 접근할수 있다.
     * 	
     * 			1st		2nd		3rd		4th		5th		6th		7th
     * 	
     * 	H		WELS	1000	C1		3000	(15byte)	(12byte)	(13byte)	(data~)
     * 	e		PREFIX	VERSION	SERVICE	CODE	IP			UID			TIME		DATA
     * 	a		
     * 	d		
     * 	e		4byte	4byte	2byte	2byte	15byte		12byte		13byte		10000byte
     * 	r
     */
    public class Header
    {
        // 아래 객체들은 subset이다.
        protected Byte[] prefix = new Byte[4];
        protected Byte[] version = new Byte[4];
        protected Byte[] service = new Byte[2];
        protected Byte[] ip = new Byte[15];
        protected Byte[] uid = new Byte[12];
        protected Byte[] connectTime = new Byte[13];
        protected Byte[] data = new Byte[0];

        bool bWrite = false;

        bool bRead = false;
        public void setWrite(bool value)
        {
            bWrite = value;
        }
        public void setRead(bool value)
        {
            bRead = value;
        }
        public String getPrefix()
        {
            return ZallaRia.common.Conversion.BytesToStr(this.prefix);
        }

        /// <summary>
        /// Not padded. getBytes copies exactly 4 bytes, so the converted prefix must be at least 4
        /// bytes long; setVersion follows the same rule.
        /// </summary>
        public void setPrefix(String prefix)
        {

            this.prefix = ZallaRia.common.Conversion.StrToBytes(prefix);

        }

        public String getVersion()
        {
            return ZallaRia.common.Conversion.BytesToStr(this.version);
        }

        public void setVersion(String version)
        {

            this.version = ZallaRia.common.Conversion.StrToBytes(version);

        }

        public int getService()
        {

            // An unset or zeroed service field reads as 0 instead of being parsed. Any other bytes
            // that are not decimal text make Convert.ToInt32 throw.
            if (this.service[0] == 0 && this.service[1] == 0)
            {
                return 0;
            }

            return Convert.ToInt32(ZallaRia.common.Conversion.BytesToStr(this.service));

        }

        public void setService(int service)
        {


            ZallaRia.common.Conversion.stringFormatOfNumber(2, service);
            // Stores the text that Conversion.stringFormatOfNumber returns for 2 and service;
            // getService parses it back as a number.
            this.service = ZallaRia
                        .common
                        .Conversion
                        .StrToBytes(ZallaRia.common.Conversion
                                        .stringFormatOfNumber(2, service));




        }

        public String getIp()
        {
            return ZallaRia.common.Conversion.BytesToStr(this.ip);
        }

        public void setIp(String ip)
        {

            this.ip = ZallaRia.common.Conversion.StrToBytes(String.Format("{0,-15}", ip));

        }

        public String getUid()
        {
            return ZallaRia.common.Conversion.BytesToStr(this.uid);
        }

        public void setUid(String uid)
        {

            this.uid = ZallaRia.common.Conversion.StrToBytes(String.Format("{0,-12}", uid));

        }

        public long getConnectTime()
        {

            ZallaRia.common.Conversion.BytesToStr(this.connectTime);

            try
            {
                // Any exception while parsing yields 0, so a result of 0 can mean either an unset
                // time or an unreadable one.
                return Convert.ToInt64(ZallaRia.common.Conversion.BytesToStr(this.connectTime));
            }
            catch (Exception)
            {
                return 0;
            }

        }

        public void setConnectTime(long connectTime)
        {

            // Stored as plain number text with no padding, while getBytes copies exactly 13 bytes.
            // A value whose converted text is shorter than 13 bytes makes Write throw.
            this.connectTime = ZallaRia.common.Conversion.StrToBytes(Convert.ToString(connectTime));

        }

        public Byte[] getData()
        {
            return this.data;
        }

        public void setData(Byte[] data)
        {

            this.data = data;

        }

        public const int headerLength = 50;


        public byte[] getBytes()
        {

            // The buffer is the 50 header bytes plus the whole data block, so 106 bytes of
            // DataBean content give a 156-byte message.
            Byte[] buf = new Byte[headerLength + data.Length];


            System.IO.MemoryStream mem = new System.IO.MemoryStream(buf);
            mem.Write(this.prefix, 0, 4);
            mem.Write(this.version, 0, 4);
            mem.Write(this.service, 0, 2);
            mem.Write(this.ip, 0, 15);
            mem.Write(this.uid, 0, 12);
            mem.Write(this.connectTime, 0, 13);
            mem.Write(this.data, 0, data.Length);

            return buf;

        }


        public void setBytes(Byte[] bytes)
        {


            System.IO.MemoryStream mem = new System.IO.MemoryStream(bytes);

            mem.Read(this.prefix, 0, 4);
            mem.Read(this.version, 0, 4);
            mem.Read(this.service, 0, 2);
            mem.Read(this.ip, 0, 15);
            mem.Read(this.uid, 0, 12);
            mem.Read(this.connectTime, 0, 13);

            // Everything after the 50 header bytes becomes data. A buffer shorter than 50 bytes
            // gives a negative array size, and the allocation throws.
            this.data = new byte[bytes.Length - headerLength];
            if (this.data.Length > 0)
            {
                mem.Read(this.data, 0, this.data.Length);
                DataBean data = new DataBean();
                data.setBytes(this.data);
            }

            if (bRead)
            {
                // Runs after the fields are read, so it reverses the 13 received connect-time
                // bytes end to end before getConnectTime parses them.
                Array.Reverse(this.connectTime);
            }

        }
    }
}
