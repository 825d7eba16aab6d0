/*
 * Packs and unpacks one fixed 1596-byte content record holding uid, id, filename, filesize,
 * mimetype, thumbid, title and duration, in that order. Setters turn strings into padded byte
 * fields and numbers into eight-byte fields. getBytes concatenates the fields at fixed offsets,
 * and setBytes splits a received buffer back into the same fields. Two flags change the byte order
 * of the four numeric fields: write mode reverses them as each setter runs, and read mode reverses
 * them inside setBytes, so read mode must be on before setBytes is called.
 */
using System;
using System.Linq;
using System.Text;

namespace ZallaRia.bean
{
    /*
     * 서버와 B/M간 Contents의 정보를 교환하기 위해 만든 Bean이다.
     * 서버로 부터 수신되는 버퍼(Contents정보)를 분리하고
     * 서버로 보낼 버퍼를 만들기 위한 기능을 제공한다.
     *
     * 수신되는 버퍼의 크기를 조절하고자 할때는 length값을 조절해야 한다.
     */

    public class ContentBean
    {
        /// <summary>
        /// Each array size is the slot width that getBytes and setBytes also use, and length is
        /// their sum: 12 + 8 + 1024 + 8 + 16 + 8 + 512 + 8 = 1596. Changing one width means
        /// changing all of them.
        /// </summary>
        private Byte[] uid = new Byte[12];
        private Byte[] id = new Byte[8];
        private Byte[] filename = new Byte[1024];
        private Byte[] filesize = new Byte[8];
        private Byte[] mimetype = new Byte[16];
        private Byte[] thumbid = new Byte[8];
        private Byte[] title = new Byte[512];
        private Byte[] duration = new Byte[8];
        public const int length = 1596;

        /// <summary>
        /// When set, the numeric setters store big-endian binary instead of host order. Set it
        /// before calling them.
        /// </summary>
        bool bWrite = false;

        /// <summary>
        /// When set, setBytes reverses id, filesize, thumbid and duration after reading, which
        /// turns big-endian wire values into host order on a little-endian machine.
        /// </summary>
        bool bRead = false;

        //썸네일 로드할것인지 말것인지.
        private bool bLoadThumbnail = false;
        public bool LoadThumbnail
        {
            get { return this.bLoadThumbnail; }
            set { this.bLoadThumbnail = value; }
        }
        public void setWrite(bool value)
        {
            bWrite = value;
        }
        public void setRead(bool value)
        {
            bRead = value;
        }
        public String getUid()
        {
            return ZallaRia.common.Conversion.BytesToStr(this.uid).Trim();
        }
        public void setUid(String uid)
        {
            // Pads to 12 characters with trailing spaces, which getUid trims off. A longer uid is
            // kept whole here, but getBytes writes only the first 12 bytes of it.
            this.uid = ZallaRia.common.Conversion.StrToBytes(String.Format("{0,-12}", uid));
        }

        /// <summary>
        /// 같은 폴더내에서의 파일IndexID값임. 
        /// 
        /// </summary>
        /// <returns></returns>
        public long getId()
        {
            // Reads the eight bytes in host order. It gives the sent value after setBytes with read
            // mode on, or the set value after setId without write mode.
            return BitConverter.ToInt64(this.id, 0);
        }


        public void setId(long id)
        {
            if (this.bWrite)
            {
                // Write mode reverses the host-order bytes, so on a little-endian machine id 1 is
                // stored as 00 00 00 00 00 00 00 01.
                byte[] bByteID = BitConverter.GetBytes(id);
                Array.Reverse(bByteID);
                this.id = bByteID;
                return;
            }

            // Without write mode the id is kept in host order, so getId reads it back as it was set.
            this.id = BitConverter.GetBytes(id);
        }
        public String getFilename()
        {
            return ZallaRia.common.Conversion.BytesToStrUTF16LE(this.filename).Trim();
        }
        public void setFilename(String filename)
        {
            // Trims, then pads to 512 characters so that, at two bytes per UTF-16 character, the
            // field fills its 1024-byte slot exactly. getBytes cuts a longer name to its first
            // 1024 bytes.
            String temp = String.Format("{0,-512}", filename.Trim());
            this.filename = ZallaRia.common.Conversion.StrToBytesUTF16LE(temp);
        }
        public long getFilesize()
        {
            return BitConverter.ToInt64(this.filesize, 0);
        }
        public void setFilesize(long filesize)
        {
            if (this.bWrite)
            {
                byte[] byteBuff = BitConverter.GetBytes(filesize);
                Array.Reverse(byteBuff);
                this.filesize = byteBuff;
                return;
            }

            this.filesize = BitConverter.GetBytes(filesize);

        }
        public String getMimetype()
        {
            return ZallaRia.common.Conversion.BytesToStr(this.mimetype).Trim();
        }
        public void setMimetype(String mimetype)
        {
            // Padded to 16 characters for the 16-byte slot; getMimetype trims the padding.
            this.mimetype = ZallaRia.common.Conversion.StrToBytes(String.Format("{0,-16}", mimetype));
        }

        public long getThumbid()
        {
            return BitConverter.ToInt64(this.thumbid, 0);
        }
        public void setThumbid(long thumbid)
        {


            if (this.bWrite)
            {
                byte[] bThumbID = BitConverter.GetBytes(thumbid);
                Array.Reverse(bThumbID);
                this.thumbid = bThumbID;
                return;
            }

            this.thumbid = BitConverter.GetBytes(thumbid);
        }
        public String getTitle()
        {
            return ZallaRia.common.Conversion.BytesToStrUTF16LE(this.title).Trim();
        }
        public void setTitle(String title)
        {
            // Unlike setFilename, the title is not trimmed first. Padding to 256 characters fills
            // the 512-byte slot at two bytes per character.
            String temp = String.Format("{0,-256}", title);
            this.title = ZallaRia.common.Conversion.StrToBytesUTF16LE(temp);
        }
        public long getDuration()
        {
            return BitConverter.ToInt64(this.duration, 0);
        }
        public void setDuration(long duration)
        {
            if (this.bWrite)
            {
                byte[] bBytes = BitConverter.GetBytes(duration);

                Array.Reverse(bBytes);

                this.duration = bBytes;
                return;
            }

            this.duration = BitConverter.GetBytes(duration);
        }

        public Byte[] getMimetypeToByte()
        {
            // Returns a copy of the mimetype field in a new 16-byte array. The field must hold at
            // least 16 bytes, or MemoryStream.Write throws.
            Byte[] buf = new Byte[16];
            System.IO.MemoryStream mem = new System.IO.MemoryStream(buf);
            mem.Write(this.mimetype, 0, 16);

            return buf;
        }
        public Byte[] getThumbIdToByte()
        {
            Byte[] buf = new Byte[8];
            System.IO.MemoryStream mem = new System.IO.MemoryStream(buf);
            mem.Write(this.thumbid, 0, 8);

            return buf;
        }
        public Byte[] getFilenameToByte()
        {
            Byte[] buf = new Byte[1024];
            System.IO.MemoryStream mem = new System.IO.MemoryStream(buf);
            mem.Write(this.filename, 0, 1024);
            return buf;
        }
        public Byte[] getBytes()
        {
            // The MemoryStream wraps buf at a fixed capacity, so each Write lands at the next
            // offset: uid at 0, id at 12, filename at 20, filesize at 1044, mimetype at 1052,
            // thumbid at 1068, title at 1076 and duration at 1588. A field shorter than its slot
            // makes Write throw, and a longer one contributes only its first bytes.
            Byte[] buf = new Byte[length];
            System.IO.MemoryStream mem = new System.IO.MemoryStream(buf);
            mem.Write(this.uid, 0, 12);
            mem.Write(this.id, 0, 8);
            mem.Write(this.filename, 0, 1024);
            mem.Write(this.filesize, 0, 8);
            mem.Write(this.mimetype, 0, 16);
            mem.Write(this.thumbid, 0, 8);
            mem.Write(this.title, 0, 512);
            mem.Write(this.duration, 0, 8);

            return buf;
        }

        /// <summary>
        /// Swaps the two bytes of a 16-bit value; for example, 0x1234 becomes 0x3412.
        /// </summary>
        private static UInt16 BigToLittle(UInt16 bigNumber)
        {
            Byte[] bBigNum = new Byte[2];
            bBigNum = BitConverter.GetBytes(bigNumber);
            Array.Reverse(bBigNum);
            return BitConverter.ToUInt16(bBigNum, 0);
        }

        public void setBytes(Byte[] bytes)
        {
            // Reads each field into its existing array at the same offsets getBytes writes. If
            // bytes is shorter than 1596, Read returns fewer bytes near the end, and the remaining
            // fields keep their earlier contents.
            System.IO.MemoryStream mem = new System.IO.MemoryStream(bytes);
            mem.Read(this.uid, 0, 12);
            mem.Read(this.id, 0, 8);
            mem.Read(this.filename, 0, 1024);
            mem.Read(this.filesize, 0, 8);
            mem.Read(this.mimetype, 0, 16);
            mem.Read(this.thumbid, 0, 8);
            mem.Read(this.title, 0, 512);
            mem.Read(this.duration, 0, 8);

            if (this.bRead)
            {
                Array.Reverse(this.id);
                Array.Reverse(this.filesize);
                Array.Reverse(this.thumbid);
                Array.Reverse(this.duration);
            }
        }

    }
}
