/*
 * Decides whether a file, stream or byte buffer holds well-formed UTF-8, and can percent-encode a
 * string's UTF-8 bytes. Check opens the file and passes it to IsUtf8(Stream), which reads the
 * whole content into one array. That array goes to IsUtf8(byte[], int), which walks it one
 * sequence at a time. At each position it calls IsValid and moves forward by the byte count
 * IsValid reports. Utf8Encode stands apart from the checking path.
 */
namespace ZallaRia.common
{
    using System;
    using System.IO;
    using System.Text;

    public class Utf8Checker : IUtf8Checker
    {
        /// <summary>
        /// 인터페이스 상속
        /// </summary>
        public bool Check(string fileName)
        {
            // Disposing the BufferedStream at the end of the block also closes the file it wraps.
            using (BufferedStream fs = new BufferedStream(File.OpenRead(fileName)))
            {
                return IsUtf8(fs);
            }
        }

        public bool IsUtf8(Stream stream)
        {
            // Starts with a 4096-byte buffer and doubles it until a read returns fewer bytes than
            // asked. For a 6000-byte stream whose Read fills the buffer, the first read returns
            // 4096, so the size grows to 8192 and the second read of 6000 ends the loop. Every
            // pass rewinds first, so the stream must support Seek.
            int Length = 4096;

            byte[] buffer;
            int realLength;
            while (true)
            {
                buffer = new byte[Length];
                stream.Seek(0, SeekOrigin.Begin);
                realLength = stream.Read(buffer, 0, Length);

                if (realLength < Length)
                    break;
                
                buffer = null;
                Length *= 2;
            }

            // Only the first realLength bytes are checked. An empty stream gives 0 and counts as
            // valid.
            return Utf8Checker.IsUtf8(buffer, realLength);
        }

        public static bool IsUtf8(byte[] buffer, int length)
        {
            int position = 0;
            int bytes = 0;
            // Inside the buffer, IsValid sets bytes to between 1 and 4 whenever it returns true,
            // so each step moves the position forward.
            while (position < length)
            {
                if (!Utf8Checker.IsValid(buffer, position, length, ref bytes))
                {
                    return false;
                }

                position += bytes;
            }

            return true;
        }

        /// <summary>
        /// Writes each UTF-8 byte as a percent sign and two hex digits, so "é" (C3 A9) becomes
        /// "%C3%A9". A null or empty argument returns the text "Parameter Is Empty". Any exception
        /// is returned as a message string holding its source and message instead of being thrown.
        /// </summary>
        public static string Utf8Encode(string sParam)
        {
            string result;
            string sReturn = string.Empty;

            result = sParam;

            if (sParam == string.Empty || sParam == null)
            {
                sReturn = "Parameter Is Empty";
                return sReturn;
            }
            try
            {
                UTF8Encoding oUTF8 = new UTF8Encoding();
                byte[] byte_sParam = oUTF8.GetBytes(result);
                foreach (byte b in byte_sParam)
                {
                    sReturn += string.Format("%{0:X2}", b);
                }
                sReturn = sReturn.ToUpper();
            }
            catch (Exception e)
            {
                sReturn = "Exception Err |" + e.Source.ToString() + "|" + e.Message.ToString();
            }
            return sReturn;
        }
        

        /// <summary>
        /// Checks the one sequence that starts at position and reports its length through bytes.
        /// Lead bytes 80–C1 and F5–FF match no branch and fall through to false, which rejects
        /// stray continuation bytes and two-byte over-long forms. A sequence cut short by length
        /// returns false with bytes set to 0.
        /// </summary>
        public static bool IsValid(byte[] buffer, int position, int length, ref int bytes)
        {
            if (length > buffer.Length)
            {
                throw new ArgumentException("Invalid length");
            }

            // A position at or past the end means nothing is left to check, so it is valid with
            // zero bytes.
            if (position > length - 1)
            {
                bytes = 0;
                return true;
            }
                
            byte ch = buffer[position];            
            // 0xxxxxxx
            if (ch <= 0x7F)
            {
                bytes = 1;
                return true;
            }

            // 110xxxxx 10xxxxxx
            if (ch >= 0xC2 && ch <= 0xDF)
            {
                if (position > length - 2) 
                {
                    bytes = 0; 
                    return false; 
                }
                if (buffer[position + 1] < 0x80 || buffer[position + 1] > 0xBF)
                {
                    bytes = 0;
                    return false;
                }
                
                bytes = 2;
                return true;                
            }

            // 1110xxxx 10xxxxxx 10xxxxxx
            if (ch == 0xE0)
            {
                // After E0 the second byte must be A0–BF instead of 80–BF, which excludes
                // three-byte forms of values that fit in two bytes: E0 A0 80 passes, E0 9F BF
                // fails.
                if (position > length - 3) 
                {
                    bytes = 0; 
                    return false; 
                }
                if ((buffer[position + 1] < 0xA0 || buffer[position + 1] > 0xBF) ||
                    (buffer[position + 2] < 0x80 || buffer[position + 2] > 0xBF))
                {
                    bytes = 0;
                    return false;
                }

                bytes = 3;
                return true;
            }

            // 1110xxxx 10xxxxxx 10xxxxxx
            if (ch >= 0xE1 && ch <= 0xEF)
            {
                if (position > length - 3)
                {
                    bytes = 0;
                    return false;
                }
                if ((buffer[position + 1] < 0x80 || buffer[position + 1] > 0xBF) ||
                    (buffer[position + 2] < 0x80 || buffer[position + 2] > 0xBF))
                {
                    bytes = 0;
                    return false;
                }

                bytes = 3;
                return true;
            }
            
            // 11110000 10010000-10111111 10xxxxxx 10xxxxxx
            if (ch == 0xF0)
            {
                // F0 needs a second byte of 90–BF to exclude over-long four-byte forms. F4 below
                // caps the second byte at 8F, so nothing above U+10FFFF is accepted.
                if (position > length - 4) 
                {
                    bytes = 0;
                    return false;
                }
                if ((buffer[position + 1] < 0x90 || buffer[position + 1] > 0xBF) ||
                    (buffer[position + 2] < 0x80 || buffer[position + 2] > 0xBF) ||
                    (buffer[position + 3] < 0x80 || buffer[position + 3] > 0xBF))
                {
                    bytes = 0;
                    return false;
                }
                
                bytes = 4;
                return true;
            }

            // 11110100 1000xxxx 10xxxxxx 10xxxxxx
            if (ch == 0xF4)
            {
                if (position > length - 4)
                {
                    bytes = 0;
                    return false;
                }
                if ((buffer[position + 1] < 0x80 || buffer[position + 1] > 0x8F) ||
                    (buffer[position + 2] < 0x80 || buffer[position + 2] > 0xBF) ||
                    (buffer[position + 3] < 0x80 || buffer[position + 3] > 0xBF))
                {
                    bytes = 0;
                    return false;
                }

                bytes = 4;
                return true;
            }           

            // 11110xxx 10xxxxxx 10xxxxxx 10xxxxxx 
            if (ch >= 0xF1 && ch <= 0xF3)
            {
                if (position > length - 4)
                {
                    bytes = 0;
                    return false;
                }
                if ((buffer[position + 1] < 0x80 || buffer[position + 1] > 0xBF) ||
                    (buffer[position + 2] < 0x80 || buffer[position + 2] > 0xBF) ||
                    (buffer[position + 3] < 0x80 || buffer[position + 3] > 0xBF))
                {
                    bytes = 0;
                    return false;
                }

                bytes = 4;
                return true;
            }

            return false;
        }
    }
}
