/*
 * Round-trips the wire beans through their byte forms. A header carrying a data bean is written
 * and read back field by field, and content bean numbers are checked in big-endian write mode and
 * in plain mode. Numeric framing helpers are tested on small worked values.
 */
using System;
using ZallaRia.bean;
using ZallaRia.common;
using Xunit;

namespace ZallaRia.Tests
{
    // The beans as peers exchange them: bytes written by one side and read by the other.
    public class WireTests
    {
        [Fact]
        public void HeaderCarriesDataBeanAsAnnouncement()
        {
            DataBean data = new DataBean();
            data.setNickname("Kitchen PC");
            data.setPassword("1234");
            data.setDeviceid(Const.DeviceId.PC);
            data.setCertificate(Const.Certificate.TRUE);
            Header header = new Header();
            header.setPrefix(Const.AppInfo.PREFIX);
            header.setVersion(Const.AppInfo.VERSION);
            header.setService(49);
            header.setIp("192.168.0.5");
            header.setUid("123456789012");
            // A millisecond timestamp beyond the int range checks that connect time travels as a
            // 64-bit value.
            header.setConnectTime(1700000000000);
            header.setData(data.getBytes());

            byte[] bytes = header.getBytes();
            // The announcement is the fixed header followed directly by the data bean's fixed
            // length.
            Assert.Equal(Header.headerLength + DataBean.dataLength, bytes.Length);

            Header read = new Header();
            read.setBytes(bytes);
            Assert.Equal("QWER", read.getPrefix());
            Assert.Equal(49, read.getService());
            Assert.Equal("192.168.0.5", read.getIp());
            Assert.Equal("123456789012", read.getUid());
            Assert.Equal(1700000000000, read.getConnectTime());
            DataBean readData = new DataBean();
            // The nested payload is parsed with its own bean from the header's data bytes.
            readData.setBytes(read.getData());
            Assert.Equal("Kitchen PC", readData.getNickname());
            Assert.Equal("1234", readData.getPassword());
            Assert.Equal("PC", readData.getDeviceid());
            Assert.Equal("1", readData.getCertificate());
        }

        [Fact]
        public void ContentBeanNumbersTravelBigEndian()
        {
            ContentBean bean = new ContentBean();
            bean.setWrite(true);
            bean.setUid("123456789012");
            bean.setId(7);
            bean.setFilename("/share/노래 1.mp3");
            // Five billion exceeds int range, so the file size must survive as a 64-bit number.
            bean.setFilesize(5000000000);
            bean.setMimetype("audio/mpeg");
            bean.setTitle("Song");
            bean.setDuration(215000);
            byte[] bytes = bean.getBytes();
            Assert.Equal(ContentBean.length, bytes.Length);
            // Id 7 occupies bytes 12 to 19 as eight big-endian bytes, with the high bytes zero.
            Assert.Equal(new byte[] { 0, 0, 0, 0, 0, 0, 0, 7 }, new ArraySegment<byte>(bytes, 12, 8));

            ContentBean read = new ContentBean();
            read.setRead(true);
            read.setBytes(bytes);
            Assert.Equal(7, read.getId());
            // Strings come back padded to their fixed field width, hence the Trim before
            // comparing.
            Assert.Equal("/share/노래 1.mp3", read.getFilename().Trim());
            Assert.Equal(5000000000, read.getFilesize());
            Assert.Equal("audio/mpeg", read.getMimetype().Trim());
            Assert.Equal(215000, read.getDuration());

            // Without write mode the numbers stay eight bytes wide, in host order.
            ContentBean plain = new ContentBean();
            // No write or read mode is set here; the getters must still return the values that
            // were set.
            plain.setId(42);
            plain.setFilesize(1234);
            plain.setThumbid(5);
            plain.setDuration(60);
            Assert.Equal(ContentBean.length, plain.getBytes().Length);
            Assert.Equal(new long[] { 42, 1234, 5, 60 }, new[] { plain.getId(), plain.getFilesize(), plain.getThumbid(), plain.getDuration() });
        }

        [Fact]
        public void ConversionFramesNumbers()
        {
            // Zero-pads 5 to width 2. For 123, only the first two digits "12" are kept.
            Assert.Equal("05", Conversion.stringFormatOfNumber(2, 5));
            Assert.Equal("12", Conversion.stringFormatOfNumber(2, 123));
            // 258 = 0x0102, written most significant byte first.
            Assert.Equal(new byte[] { 0, 0, 1, 2 }, Conversion.Int32ToBytesBE(258));
            Assert.Equal(258, Conversion.ToInt32(Conversion.Int32ToBytesBE(258)));
            // The last octet is replaced with 255.
            Assert.Equal("10.77.0.255", Conversion.getBroadcastIP("10.77.0.11"));
        }
    }
}
