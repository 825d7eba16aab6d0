/*
 * Static byte/string helpers. Strings are encoded as UTF-8 or UTF-16LE, and integers are read or
 * written either in the machine's native order or in big-endian order. ToInt64BE and ToInt32
 * reverse the caller's array in place before reading on little-endian machines, so calling either
 * one twice on the same array reads a different value the second time.
 */
using System;
using System.Linq;
using System.Text;


namespace ZallaRia.common
{
    class Conversion
    {
        public static byte[] StrToBytes(string str)
        {
            return Encoding.UTF8.GetBytes(str);
        }

        public static string BytesToStr(byte[] bytes)
        {
            // Trim strips only whitespace; '\0' is not whitespace, so NUL padding left in the
            // buffer remains in the result.
            return Encoding.UTF8.GetString(bytes).Trim();
        }

        public static string BytesToStrUTF16LE(byte[] bytes)
        {
            // Encoding.Unicode is UTF-16 little-endian, two bytes per BMP character. Unlike
            // BytesToStr, the result is not trimmed.
            Encoding e = System.Text.Encoding.Unicode;
            
            return e.GetString(bytes);
        }

        public static byte[] StrToBytesUTF16LE(string str)
        {
            Encoding e = System.Text.Encoding.Unicode;
            return e.GetBytes(str);
        }

        /// <summary>
        /// Left-pads the decimal text of value with zeros up to max characters. A longer text is
        /// cut to its first max characters, dropping low-order digits: max 5 with value 42 gives
        /// "00042", and max 3 with value 12345 gives "123".
        /// </summary>
        public static string stringFormatOfNumber(int max, Int64 value)
        {
            StringBuilder builder = new StringBuilder();

            string stringBytes = Convert.ToString(value);

            if (stringBytes.Length > max)
            {
                stringBytes = stringBytes.Substring(0, max);
            }
            else
            {
                for (int i = stringBytes.Length; i < max; i++)
                {
                    builder.Append("0");
                }
            }
            builder.Append(stringBytes);
            return builder.ToString();
        }

        public static string getBroadcastIP(string ip)
        {
            if (ip != null && ip.Length > 0)
            {
                string prefix_ip = ip.Substring(0, ip.LastIndexOf("."));
                return prefix_ip + ".255";
            }
            return null;
        }

        public static Int64 ToInt64(byte[] bytes)
        {
            // Reads the first eight bytes in native byte order, with no reversal.
            return BitConverter.ToInt64(bytes, 0);
        }

        //BitConverter.IsLittleEndian This value is true  if the system architecture is little-endian; otherwise, false. 
        public static Int64 ToInt64BE(byte[] bytes)
        {
            if (BitConverter.IsLittleEndian)
            {
                // Needs at least eight bytes, and reverses them in the caller's own array, so the
                // array's contents change after the call.
                Array.Reverse(bytes, 0, 8); //index 0~7까지
            }
            return BitConverter.ToInt64(bytes, 0);
        }

        //BitConverter.IsLittleEndian This value is true  if the system architecture is little-endian; otherwise, false. 
        public static int ToInt32(byte[] bytes)
        {
            // Treats the first four bytes as big-endian despite the name, reversing them in place
            // on little-endian machines: {0,0,1,0} gives 256.
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(bytes, 0, 4); //index 0~3까지
            }
            return BitConverter.ToInt32(bytes, 0);
        }

        public static byte[] Int32ToBytesBE(int data)
        {
            byte[] bytes = BitConverter.GetBytes(data);
            if (BitConverter.IsLittleEndian)
            {
                // Produces big-endian output, e.g. 1 becomes 00 00 00 01.
                Array.Reverse(bytes, 0, 4); //index 0~3까지
            }
            return bytes;
        }
        
        public static byte[] ConvertInt32ToByteArray(int I32)
        {
            // These overloads all return native byte order, which on little-endian machines is the
            // reverse of Int32ToBytesBE.
            return BitConverter.GetBytes(I32);
        }

        public static byte[] ConvertIntToByteArray(Int16 I16)
        {
            return BitConverter.GetBytes(I16);
        }

        public static byte[] ConvertIntToByteArray(Int64 I64)
        {
            return BitConverter.GetBytes(I64);
        }

        public static byte[] ConvertIntToByteArray(int I)
        {
            return BitConverter.GetBytes(I);
        }

        public static int twoByteToIntBE(byte[] data)
        {
            // Bytes are unsigned, so there is no sign extension: {0x01, 0x02} gives 258.
            return ((data[0]) << 8 | (data[1]));
        }

        public static int twoByteToIntLE(byte[] data)
        {
            // Little-endian counterpart: {0x01, 0x02} gives 513.
            return ((data[1]) << 8 | (data[0]));
        }
    }
}
