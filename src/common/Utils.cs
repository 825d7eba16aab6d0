/*
 * Static helpers used across the client. They read and write Preference settings, sort files into
 * categories by extension or by the registry's content type, and list files 50 at a time. They
 * also build HTTP URLs and collision-free file names, fit images into padded thumbnails, write
 * big-endian lengths and longs to a BinaryWriter, and query the registry for trial state, default
 * programs and installed components. Most methods stand alone and create a fresh Preference on
 * each call. getFilelist, getLocalFilelist, getCategoryIndex and isSubHttpServer build on
 * GetRegMimeType, getMimeType, getExt and getShareDrive. The only shared mutable state is the
 * static log writer.
 */
using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;
using System.Net.NetworkInformation;
using System.Web.Security;
using System.Web;
using System.Diagnostics;
using System.Windows.Forms;
using ZallaRia.bean;
using System.Security.AccessControl;
using System.Collections.Generic;
using Microsoft.Win32;
using System.Drawing;
using System.Drawing.Imaging;
using Microsoft.WindowsAPICodePack.Shell;
using TagLib;
using WMPLib;
using System.Text.RegularExpressions;
using System.Threading;
using System.Drawing.Drawing2D;
using System.Linq;

namespace ZallaRia.common
{
    /// <summary>
    /// Every member except DrawToolTip is static, so callers use the class without creating an
    /// instance.
    /// </summary>
    public class Utils
    {
        private static string myIp = string.Empty;
        private static string myMacAddress = "0";

        /// <summary>
        /// One writer shared by the whole process. CreateLogFile creates it on first use and
        /// CloseLogFile closes it, so callers must not dispose the writer they receive.
        /// </summary>
        static StreamWriter sWrite = null;
        /// <summary>
        /// Opens the log at a fixed path in append mode with UTF-8 on the first call, then returns
        /// that same instance on every later call. Earlier log text is kept between runs because of
        /// the append flag.
        /// </summary>
        public static StreamWriter CreateLogFile()
        {
            if (sWrite == null)
            {
                sWrite = new StreamWriter(@"C:\Log.txt", true, Encoding.UTF8);
            }
            return sWrite;
        }
        /// <summary>
        /// Closes the shared writer, which also flushes any buffered text to the file. Does nothing
        /// when no writer was ever created.
        /// </summary>
        public static void CloseLogFile()
        {
            if (sWrite != null)
            {
                sWrite.Close();
            }
        }
        /// <summary>
        /// Accepts the peer only when its version string sorts after "1.00" under string
        /// comparison. For example, "1.01" gives true, while "1.00" itself gives false.
        /// </summary>
        public static bool checkAppVersion(Header header)
        {
            bool ret = false;
            string version = header.getVersion();
            Console.WriteLine("connect version : " + version);
            if (header.getVersion().CompareTo("1.00") > 0)
            {
                ret = true;
            }
            return ret;
        }
        /// <summary>
        /// Reports a first run when the fixed subkey under HKEY_CURRENT_USER is absent. Nothing is
        /// created here, so the method keeps returning true until other code writes that key.
        /// </summary>
        public static bool checkFirstRun()
        {
            bool isFirst = false;

            RegistryKey subkey = Registry.CurrentUser
                .OpenSubKey("Software\\Privinix");

            if (subkey == null)
            {
                isFirst = true;
            }
            
            return isFirst;
        }
        /// <summary>
        /// Grants the local "Users" group full control of the directory. ContainerInherit and
        /// ObjectInherit make the rule apply to subfolders and files created inside it later. The
        /// rule is added to the existing ACL, not put in its place.
        /// </summary>
        public static void SetDirectorySecurity(string linePath)
        {
            DirectorySecurity ds = Directory.GetAccessControl(linePath);
            ds.AddAccessRule(new FileSystemAccessRule("Users", FileSystemRights.FullControl,InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit,PropagationFlags.None, AccessControlType.Allow));

            Directory.SetAccessControl(linePath, ds);
        }

        

        /// <summary>
        /// Wraps the header's payload bytes in a DataBean and reads the device id from it. The
        /// parsing happens in DataBean.
        /// </summary>
        public static string getDeviceId(Header header)
        {
            DataBean data = new DataBean();
            data.setBytes(header.getData());
            return data.getDeviceid();
        }
        /// <summary>
        /// Scans the subkeys of the .NET Framework setup key for names starting with "v" and
        /// returns true as soon as one sorts at or after "v3.5". A non-matching key sets false, but
        /// a later match overrides it. If no key starts with "v", the result stays true.
        /// </summary>
        public static bool dotNetVersionCheck(string Version)
        {
            bool bRet = true;
            try
            {
                Microsoft.Win32.RegistryKey installed_versions = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Software\\Microsoft\\NET Framework Setup\\NDP\\");
                foreach (string Key in installed_versions.GetSubKeyNames())
                {
                    if (Key.StartsWith("v"))
                    {
                        // String comparison, not numeric. "v4.0" passes because '4' sorts after
                        // '3', and "v2.0.50727" fails.
                        if (Key.CompareTo("v3.5") >= 0)
                        {
                            bRet = true;
                            break;
                        }
                        else
                        {
                            bRet = false;
                            Console.WriteLine("name = " + Key);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Reached when the NDP key is missing: OpenSubKey returns null and GetSubKeyNames
                // then throws. An unreadable registry therefore counts as failing the check.
                bRet = false;
            }
            return bRet;
        }

        /// <summary>
        /// True only when the FileVersion of wmp.dll in the system folder begins with "11", so
        /// "12.0..." gives false. FileVersionInfo.GetVersionInfo throws FileNotFoundException when
        /// the DLL is missing, and nothing catches that here.
        /// </summary>
        public static bool wmpVersionCheck()
        {
            bool bRet = false;
            FileVersionInfo oVersionInfo = FileVersionInfo.GetVersionInfo(Environment.SystemDirectory + "\\wmp.dll");
            if (oVersionInfo.FileVersion.StartsWith("11"))
            {
                bRet = true;
            }

            return bRet;
        }
 
        /// <summary>
        /// Reads the desktop LogPixels value and stores 96 divided by it in Const.DPI_WEIGHT. At
        /// 120 DPI the weight is 96/120 = 0.8. When the value cannot be read as null, the weight is
        /// left unchanged.
        /// </summary>
        public static void setFontSize()
        {
            object sizeObject = registryRead(Const.FontDpi.REGISTRY_KEY, "Control Panel\\Desktop", "LogPixels");
            if (sizeObject != null)
            {
                int size = (int)sizeObject;
                // Two DPI values are remapped before the division: 116 becomes 105, giving a
                // weight of about 0.914, and 140 becomes 111, giving about 0.865.
                if (size == 116)
                {
                    size = 105;
                }
                else if (size == 140)
                {
                    size = 111;
                }
                Const.DPI_WEIGHT = 96f / size;
                Console.WriteLine(" Const.DPI_WEIGHT = " + Const.DPI_WEIGHT);
            }
        }
        /// <summary>
        /// Opens subKey under key and returns the named value, or null when the value is absent.
        /// When the subkey itself is absent, sub is null and the GetValue call throws.
        /// </summary>
        public static object registryRead(RegistryKey key, string subKey, string name)
        {
            RegistryKey sub = key.OpenSubKey(subKey);
            return sub.GetValue(name);
        }
        /// <summary>
        /// Returns the same Font instance when font is null or already has the requested size.
        /// Otherwise it builds a new Font that keeps the name, style, unit, charset and vertical
        /// flag. The caller owns that new font, and the original is not disposed.
        /// </summary>
        public static Font CreateFontSize(Font font, float fontSize)
        {
            if (font != null)
            {
                float size = font.Size;
                if (size != fontSize)
                {
                    font = new System.Drawing.Font(font.Name, fontSize, font.Style, font.Unit, font.GdiCharSet, font.GdiVerticalFont);
                }
            }
            return font;
        }

        /// <summary>
        /// Returns the root of the path, so "D:\Share\x" gives "D:\".
        /// </summary>
        public static string getShareDrive(string path)
        {

            return Path.GetPathRoot(path);
        }

        /// <summary>
        /// Returns a bitmap exactly size.Width by size.Height. The source is scaled to fit inside
        /// it with its aspect ratio kept, centred, and the leftover area filled with backColor.
        /// </summary>
        public static Bitmap resizeImage(Image source, Size size, Color backColor)
        {
            int origWidth = source.Width;
            int origHeight = source.Height;
                
            Size scaledSize = GetSizedImageBounds(source, size);

            // The Bitmap constructor already stretches the source into the target size. The Clear
            // and DrawImage below then paint over all of it, so only the centred copy is visible.
            Bitmap bitmap = new Bitmap(source, size.Width, size.Height);

            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                g.SmoothingMode = SmoothingMode.HighQuality;
                g.PixelOffsetMode = PixelOffsetMode.HighQuality;
                g.CompositingQuality = CompositingQuality.HighQuality;

                double widthRatio = (double)size.Width / (double)origWidth;
                double heightRatio = (double)size.Height / (double)origHeight;
                // The smaller ratio makes the scaled image fit on both axes. For a 400x200 source
                // and a 100x100 target, the ratios are 0.25 and 0.5, so the ratio is 0.25. The
                // image is drawn 100x50 at x=0, y=25, leaving 25-pixel bands above and below.
                double ratio = widthRatio < heightRatio ? widthRatio : heightRatio;
                int newHeight = Convert.ToInt32(origHeight * ratio);
                int newWidth = Convert.ToInt32(origWidth * ratio);
                int x = Convert.ToInt32((size.Width - origWidth * ratio) / 2);
                int y = Convert.ToInt32((size.Height - origHeight * ratio) / 2);

                g.Clear(backColor);
                g.DrawImage(source,x,y,newWidth,newHeight );
                
            }
            return bitmap;
        }
        /// <summary>
        /// Computes the size an image would take when shrunk to fit inside fit, never enlarging it.
        /// A 400x200 image in 100x100 gives ratio max(4, 2) = 4 and a result of 100x50. A 50x20
        /// image gives ratio 0.5, which is clamped to 1, and keeps 50x20.
        /// </summary>
        static Size GetSizedImageBounds(Image image,Size fit)
        {      
            float ratio = Math.Max(image.Width / (float)fit.Width,
            image.Height / (float)fit.Height);
            
            if (ratio < 1) { ratio = 1; }
            
            int width = (int)Math.Round(image.Width / ratio);
            int height = (int)Math.Round(image.Height / ratio);
            return new Size(width, height);
        }
        /// <summary>
        /// Milliseconds elapsed since 1970-01-01 UTC, the same epoch and unit as Java's
        /// System.currentTimeMillis. The fractional part is truncated by the cast.
        /// </summary>
        public static long CurrentTimeMillis()
        {
            DateTime calendar = new DateTime(1970, 1, 1);
            return (long)((DateTime.UtcNow - calendar).TotalMilliseconds);
        }
        /// <summary>
        /// When the stored thumbnail path is the "DEFAULT_THUMBNAIL" marker, the built-in image is
        /// returned at a fixed 50x50 and the size argument is not used. Otherwise the image file at
        /// that path is loaded and fitted into size. A missing file makes Image.FromFile throw.
        /// </summary>
        public static Image getMyThumb(Size size)
        {
            Image srcImage = null;
            Image img = null;
            Preference pref = new Preference();
            if (pref.Thumbpath.Equals("DEFAULT_THUMBNAIL"))
            {
                srcImage = ZallaRia.Properties.Resources.default_pc;
                img = resizeImage(srcImage, new Size(50, 50), Const.COLOR_THUMB_BACKGROUND);
            }
            else
            {
                srcImage = Image.FromFile(pref.Thumbpath);
                img = resizeImage(srcImage, size, Const.COLOR_THUMB_BACKGROUND);
            }
            return img;
        }

        /// <summary>
        /// Returns the stored uid, or creates and saves one when the stored value is twelve zeros.
        /// The new uid comes from the current time, so it changes only once per run of this branch.
        /// </summary>
        public static string getMyUid()
        {
            string uid = string.Empty;
            Preference pref = new Preference();
            
            if (pref.Uid.Equals("000000000000"))
            {
                string currTime = Utils.CurrentTimeMillis().ToString();
                // The first 12 digits of the millisecond count are kept. For a 13-digit count this
                // drops the last digit, giving the time in tens of milliseconds. Substring throws
                // if the count has fewer than 12 digits.
                uid = currTime.Substring(0, 12);
                if (pref.Uid.Equals("000000000000"))
                {
                    pref.update(Const.SettingIndex.UID, uid);
                }
            } 
            else
            {
                uid = pref.Uid;
            }
            return uid;
        }

        /// <summary>
        /// Shows the Windows "Open with" dialog for the file through rundll32 and shell32's
        /// OpenAs_RunDLL entry point. The path is appended to the argument string without quotes.
        /// </summary>
        public static void chooseProgram(string filepath)
        {            
            Process.Start("rundll32.exe", "shell32.dll, OpenAs_RunDLL " + filepath);            
        }
        /// <summary>
        /// Maps a Const.SettingIndex value to the matching Preference property. An index not listed
        /// here returns an empty string.
        /// </summary>
        public static string getPreference(int key)
        {
            string str = string.Empty;
            Preference pref = new Preference();
            if (key == Const.SettingIndex.NAME)
            {
                str = pref.Name;
            }
            else if (key == Const.SettingIndex.PASSWORD)
            {
                str = pref.Password;
            }
            else if (key == Const.SettingIndex.THUMBNAIL)
            {
                str = pref.Thumbpath;
            }
            else if (key == Const.SettingIndex.ROOT)
            {
                str = pref.Rootpath;
            }
            else if (key == Const.SettingIndex.DOWNLOAD)
            {
                str = pref.Downpath;
            }
            else if (key == Const.SettingIndex.SEND_MODE_IMAGE)
            {
                str = pref.ModeImage;
            }
            else if (key == Const.SettingIndex.SEND_MODE_MUSIC)
            {
                str = pref.ModeMusic;
            }
            else if (key == Const.SettingIndex.SEND_MODE_VIDEO)
            {
                str = pref.ModeVideo;
            }
            else if (key == Const.SettingIndex.SHARE_IMAGE)
            {
                str = pref.ShareImage;
            }
            else if (key == Const.SettingIndex.SHARE_MUSIC)
            {
                str = pref.ShareMusic;
            }
            else if (key == Const.SettingIndex.SHARE_VIDEO)
            {
                str = pref.ShareVideo;
            }
            else if (key == Const.SettingIndex.SHARE_DOCUMENT)
            {
                str = pref.ShareDocument;
            }
            else if (key == Const.SettingIndex.SHARE_ARCHIVE)
            {
                str = pref.ShareArchive;
            }
            else if (key == Const.SettingIndex.UID)
            {
                str = pref.Uid;
            }
            else if (key == Const.SettingIndex.CERTIFICATION)
            {
                str = pref.Certification;
            }
            return str;
        }

        /// <summary>
        /// Writes one setting through Preference.update, using the same SettingIndex keys that
        /// getPreference reads.
        /// </summary>
        public static void updatePreference(int key, string value)
        {
            Preference pref = new Preference();
            pref.update(key, value);            
        }
        /// <summary>
        /// Compares name, password, thumbnail path and root path with the stored values and assigns
        /// only those that differ. savePreference runs once, and only when at least one value
        /// changed, so an unchanged form causes no write.
        /// </summary>
        public static void updatePeference(string name,string pwd,string thumbpath,string homepath)
        {
            bool bChanged = false;
            Preference pref = new Preference();
            if (!pref.Name.Equals(name))
            {
                pref.Name = name;
                bChanged = true;
            }

            if (!pref.Password.Equals(pwd))
            {
                pref.Password = pwd;
                bChanged = true;
            }

            if (!pref.Thumbpath.Equals(thumbpath))
            {
                pref.Thumbpath = thumbpath;
                bChanged = true;
            }

            if (!pref.Rootpath.Equals(homepath))
            {
                pref.Rootpath = homepath;
                bChanged = true;
            }

            if (bChanged)
            {
                pref.savePreference();
            }
            
        }
        /// <summary>
        /// Always encodes as GIF, whatever the source format, so the bytes hold at most a
        /// 256-colour palette.
        /// </summary>
        public static byte[] imageToByteArray(Image imageIn)
        {
            MemoryStream ms = new MemoryStream();
            imageIn.Save(ms, System.Drawing.Imaging.ImageFormat.Gif);
            return ms.ToArray();
        }

        /// <summary>
        /// The MemoryStream is left open here. GDI+ needs the stream to stay available for the
        /// whole lifetime of an Image created from it.
        /// </summary>
        public static Image byteArrayToImage(byte[] byteArrayIn)
        {
            MemoryStream ms = new MemoryStream(byteArrayIn);
            Image returnImage = Image.FromStream(ms);
            return returnImage;
        }
        /// <summary>
        /// Writes a two-byte big-endian length, high byte first, followed by the characters. The
        /// length counts chars, not encoded bytes, and the chars are encoded with the writer's own
        /// encoding. For example, "abc" starts with 0x00 0x03.
        /// </summary>
        public static void writeUTF(System.IO.BinaryWriter writer, string s)
        {
            short shortVal = (short)s.Length;
            writer.Write((byte)(shortVal >> 8));
            writer.Write((byte)(shortVal));
            writer.Write(s.ToCharArray());
        }
        /// <summary>
        /// Like writeUTF, but the length is the UTF-8 byte count and the bytes are written raw. For
        /// example, "héllo" has 5 chars but 6 UTF-8 bytes, so it starts with 0x00 0x06. The cast to
        /// short keeps only the low 16 bits of the length.
        /// </summary>
        public static void writeUTFUnicode(System.IO.BinaryWriter writer, string s)
        {
            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(s);
            short shortVal = (short)(bytes.Length);
            writer.Write((byte)(shortVal >> 8));
            writer.Write((byte)(shortVal));
            writer.Write(bytes);
        }

        /// <summary>
        /// Returns 0 when the string is not a number. Convert.ToInt32 also gives 0 for null. An
        /// OverflowException for values outside the int range is not caught here.
        /// </summary>
        public static int strToInt32(string str)
        {
            int ret = 0;
            try
            {
                ret = Convert.ToInt32(str);
            }
            catch (FormatException e)
            {
                Console.WriteLine("Utils : strToInt32 => FormatException");
            }
            return ret;
        }

        /// <summary>
        /// BitConverter yields the host's byte order. On a little-endian host, reversing it writes
        /// the value big-endian, so 1 is written as seven zero bytes followed by 0x01.
        /// </summary>
        public static void writeLong(BinaryWriter writer, long data)
        {
            byte[] dataArray = BitConverter.GetBytes(data);
            Array.Reverse(dataArray);
            writer.Write(dataArray);
        }
        /// <summary>
        /// Trims the path and left-aligns it in a field of 512 characters, padding with spaces on
        /// the right. A longer string is not cut. The padded text then round-trips through
        /// Conversion's UTF-16LE helpers.
        /// </summary>
        public static string getUTF16LEFilename(string filepath)
        {
            string filename = string.Format("{0,-512}", filepath.Trim());

            
            byte[] nameBytes = Conversion.StrToBytesUTF16LE(filename);

            return Conversion.BytesToStrUTF16LE(nameBytes);
        }
        /// <summary>
        /// Returns the text after the last forward slash. For example, "a/b/c.txt" gives idx 4 and
        /// "c.txt". Backslashes are not treated as separators, so a Windows path with no "/" comes
        /// back whole, and null gives an empty string.
        /// </summary>
        public static string getFileName(string filepath)
        {
            if (filepath != null)
            {
                int idx = filepath.LastIndexOf(@"/") + 1;
                return filepath.Substring(filepath.LastIndexOf(@"/") + 1, filepath.Length - idx);
            }
            return "";
        }

        /// <summary>
        /// Lists files directly inside root, not its subfolders, oldest creation time first. It
        /// keeps those whose registry content type matches mimetype and returns at most 50 of them.
        /// Any exception ends the scan, and the files gathered so far are returned.
        /// </summary>
        public static List<string> getFilelist(string root, int mimetype,int offset)
        {
            List<string> filelist = new List<string>();
            int cnt = 0;

            try
            {
                DirectoryInfo Dir = new DirectoryInfo(root);
                FileInfo[] files = Dir.GetFiles().OrderBy(p => p.CreationTime).ToArray();
                foreach (FileInfo file in files)
                {
                    // Files whose extension has no registered Content Type come back as
                    // "application/unknown". They are skipped before the switch and are not
                    // counted.
                    string str = Utils.GetRegMimeType(file.FullName).ToLower();
                    if (!str.Contains("unknown"))
                    {
                        switch (mimetype)
                        {
                            case Const.CATEGORY_IMAGE:
                                if (str.Contains("image"))
                                {                                    
                                    // For images, offset 0 takes matching files from the first one
                                    // until 50 are collected.
                                    if (offset == 0)
                                    {
                                        filelist.Add(file.FullName);
                                    }
                                    else
                                    {
                                        if (offset < 50)
                                        {
                                            // An image offset of 1 to 49 is a starting position:
                                            // every matching image from position offset onward is
                                            // taken, until 50 are collected.
                                            if (offset <= cnt)
                                            {
                                                filelist.Add(file.FullName);
                                            }
                                        }
                                        else
                                        {
                                            // An image offset of 50 or more is rounded down to a
                                            // multiple of 50 and used as the start of a window 50
                                            // wide. For example, offset 120 takes positions 100 to
                                            // 149.
                                            if (offset / 50 * 50 <= cnt && cnt < ((offset / 50 + 1) * 50))
                                            {
                                                filelist.Add(file.FullName);
                                            }
                                        }
                                    }
                                 
                                } 
                                else
                                {
                                    // continue jumps to the next file and skips the cnt++ below.
                                    // cnt therefore counts only files of the requested category.
                                    continue;
                                }                               
                                break;

                            case Const.CATEGORY_MUSIC:
                                if (str.Contains("audio"))
                                {
                                    // For the other categories, offset is a page number. Offset 1
                                    // takes matching positions 50 to 99.
                                    if (offset * 50 <= cnt && cnt < ((offset + 1) * 50))
                                    {
                                        filelist.Add(file.FullName);
                                    }
                                }
                                else
                                {
                                    continue;
                                }
                                break;

                            case Const.CATEGORY_VIDEO:
                                if (str.Contains("video"))
                                {
                                    if (offset * 50 <= cnt && cnt < ((offset + 1) * 50))
                                    {
                                        filelist.Add(file.FullName);
                                    }
                                }
                                else
                                {
                                    continue;
                                }
                                break;


                            case Const.CATEGORY_DOCUMENT:
                                if (str.Contains("msword") || str.Contains("doc") || str.Contains("xls") || str.Contains("pdf") || str.Contains("ppt") || str.Contains("htm") || str.Contains("text"))
                                {
                                    if (offset * 50 <= cnt && cnt < ((offset + 1) * 50))
                                    {
                                        filelist.Add(file.FullName);
                                    }
                                }
                                else
                                {
                                    continue;
                                }
                                break;
                            case Const.CATEGORY_ARCHIEVE:
                                if (str.Contains("application") && (str.Contains("zip") || str.Contains("compress")))
                                {
                                    if (offset * 50 <= cnt && cnt < ((offset + 1) * 50))
                                    {
                                        filelist.Add(file.FullName);
                                    }
                                }
                                else
                                {
                                    continue;
                                }
                                break;


                            // For an unknown category, every file with a registered type is
                            // counted, but none is added.
                            default:

                                break;

                        }
                        cnt++;
                        // Stops scanning once a full page of 50 is collected.
                        if (filelist.Count == 50) break;
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("[Utils.getFilelist() ] Exception " + e.ToString());
            }
            return filelist;
        }
        /// <summary>
        /// Loads the image at the stored thumbnail path, not filepath, and fits it into 80x80. The
        /// cast holds because resizeImage returns a Bitmap.
        /// </summary>
        public static Bitmap getContentThumbnail(string filepath)
        {
            Image srcImage = null;
            Image img = null;
            Preference pref = new Preference();
            
            srcImage = Image.FromFile(pref.Thumbpath);
            img = resizeImage(srcImage, new Size(80, 80), Const.COLOR_THUMB_BACKGROUND);

            return (Bitmap)img;
        }
        /// <summary>
        /// Sorts a file into a category by its extension. When nothing matches, including a file
        /// with no extension, the result is CATEGORY_IMAGE.
        /// </summary>
        public static int getCategoryIndex(string filename)
        {
            int category = Const.CATEGORY_IMAGE;

            string extension = Utils.getExt(filename);
            
            string type = Utils.getMimeType(extension);
           
            // getMimeType returns the bare words "image", "music" and "video" for its first three
            // groups, and these Contains checks rely on that. ".aac" and ".mkv" are in
            // getMimeType's video group, so they fall under VIDEO here.
            if (type.Contains("image"))
            {
                category = Const.CATEGORY_IMAGE;
            }
            else if((type.Contains("music")) ||(type.Contains("audio"))) 
            {
                category = Const.CATEGORY_MUSIC;
            }
            else if (type.Contains("video"))
            {                
                category = Const.CATEGORY_VIDEO;
            }
            else if ((type.Equals("application/x-hwp")) ||
                     (type.Equals("application/msword")) ||
                     (type.Equals("application/vnd.ms-powerpoin")) ||
                     (type.Equals("application/vnd.ms-excel")) ||
                     (type.Equals("text/html")) ||
                     (type.Equals("application/pdf")) ||
                     (type.Equals("application/txt"))
                )
            {
                category = Const.CATEGORY_DOCUMENT;
            }
            else if ((type.Equals("application/zip")) || (type.Equals("application/apk")))
            {
                category = Const.CATEGORY_ARCHIEVE;
            }
            return category;            
        }
        /// <summary>
        /// Expects the extension with its leading dot, as Path.GetExtension gives it, and compares
        /// case-insensitively. Common image, audio and video extensions return the bare words
        /// "image", "music" or "video". Document and archive extensions return MIME-like strings,
        /// and anything else returns an empty string.
        /// </summary>
        public static string getMimeType(string extension)
        {            
            string ext = String.Empty;
         
            if ((extension.ToLower().Equals(".jpg")) ||
                (extension.ToLower().Equals(".jpeg")) ||
                (extension.ToLower().Equals(".gif")) ||
                (extension.ToLower().Equals(".bmp")) ||
                (extension.ToLower().Equals(".png")) ||
                (extension.ToLower().Equals(".tif")))
            {
                ext = "image";
            }
            else if ((extension.ToLower().Equals(".mp3")) ||
                (extension.ToLower().Equals(".amr")) ||
                (extension.ToLower().Equals(".m4a")) )
            {
                ext = "music";
            }
            else if ((extension.ToLower().Equals(".aac")) ||
                (extension.ToLower().Equals(".mp4")) ||
                (extension.ToLower().Equals(".avi")) ||
                (extension.ToLower().Equals(".3gp")) ||
                (extension.ToLower().Equals(".3gpp")) ||
                (extension.ToLower().Equals(".ts")) ||
                (extension.ToLower().Equals(".wmv")) ||
                (extension.ToLower().Equals(".mpg")) ||
                (extension.ToLower().Equals(".mpeg")) ||
                (extension.ToLower().Equals(".mpe")) ||
                (extension.ToLower().Equals(".asf")) ||
                (extension.ToLower().Equals(".asx")) ||
                (extension.ToLower().Equals(".flv")) ||
                (extension.ToLower().Equals(".mov")) ||
                 (extension.ToLower().Equals(".mkv")) ||
                 (extension.ToLower().Equals(".divx")) ||
                 (extension.ToLower().Equals(".ogm")) ||
                 (extension.ToLower().Equals(".k3g")) ||
                 (extension.ToLower().Equals(".dat"))
                 
                )
            {
                ext = "video";
            }


            // The extension table below is consulted only when none of the three media groups
            // matched.
            if (ext.Equals(String.Empty))
            {
                if (extension.ToLower().Equals(".hwp"))
                {
                    ext = "application/x-hwp";
                }
                else if ((extension.ToLower().Equals(".doc")) || (extension.ToLower().Equals(".docx")))
                {
                    ext = "application/msword";
                }
                else if ((extension.ToLower().Equals(".ppt")) || (extension.ToLower().Equals(".pptx")))
                {
                    ext = "application/vnd.ms-powerpoin";
                }
                else if ((extension.ToLower().Equals(".xls")) || (extension.ToLower().Equals(".xlsx")))
                {
                    ext = "application/vnd.ms-excel";
                }
                else if ((extension.ToLower().Equals(".htm")) || (extension.ToLower().Equals(".html")))
                {
                    ext = "text/html";
                }
                else if ((extension.ToLower().Equals(".pdf")) )
                {
                    ext = "application/pdf";
                }                
                else if ((extension.ToLower().Equals(".txt")))
                {
                    ext = "application/txt";
                }
                else if ((extension.ToLower().Equals(".srt")))
                {
                    ext = "application/txt";
                }
                else if ((extension.ToLower().Equals(".smi")))
                {
                    ext = "application/txt";
                }
                else if ((extension.ToLower().Equals(".zip")))
                {
                    ext = "application/zip";
                }
                else if ((extension.ToLower().Equals(".rar")))
                {
                    ext = "application/zip";
                }
                else if ((extension.ToLower().Equals(".alz")))
                {
                    ext = "application/zip";
                }
                else if ((extension.ToLower().Equals(".tar")))
                {
                    ext = "application/zip";
                }
                else if ((extension.ToLower().Equals(".apk")))
                {
                    ext = "application/apk";
                }
                else if ((extension.ToLower().Equals(".mkv")))
                {
                    ext = "video/x-matroska";
                }
                else if ((extension.ToLower().Equals(".aac")))
                {
                    ext = "audio/aac-adts";
                }
                else if ((extension.ToLower().Equals(".divx")))
                {
                    ext = "video/*";
                }
                else if ((extension.ToLower().Equals(".flv")))
                {
                    ext = "video/*";
                }
                else if ((extension.ToLower().Equals(".ogm")))
                {
                    ext = "video/*";
                }
                else if ((extension.ToLower().Equals(".k3g")))
                {
                    ext = "video/*";
                }
                else if ((extension.ToLower().Equals(".3gp")))
                {
                    ext = "video/*";
                }
            }
            else if(ext.Contains("audio/aac"))
            {
                ext = "audio/aac-adts";
            }
			else if(ext.Contains("video/"))
            {
                ext = "video/*";
            }
            else if (ext.Contains("application/x-koan") && extension.ToLower().Equals("skm"))
            {
                ext = "video/*";
            }
            return ext;
        }

        /// <summary>
        /// Removes the last dot and everything after it, then adds ".wc", so "song.mp3" becomes
        /// "song.wc". The Substring length works out to LastIndexOf("."). A name with no dot gives
        /// -1 there, and Substring then throws.
        /// </summary>
        public static string getTempFilename(string name)
        {
            string tempname = string.Empty;
            tempname = name.Substring(0, name.Length - (name.Length - name.LastIndexOf(".")));
            tempname += ".wc";
            return tempname;
        }

        /// <summary>
        /// Normally returns Path.GetExtension, which includes the dot, for example ".mp3". When
        /// that call rejects the path with ArgumentException, the fallback returns the text after
        /// the last dot without the dot, for example "mp3". getMimeType does not recognise that
        /// form.
        /// </summary>
        public static string getExt(string filename)
        {
            string ext = string.Empty;
            try
            {
                ext = Path.GetExtension(filename);
            }
            catch (ArgumentException)
            {
                int idx = filename.LastIndexOf(".") + 1;
                ext = filename.Substring(idx, filename.Length - idx);
            }
            return ext;
        }

        /// <summary>
        /// Makes sure the preference's root and download folders exist. Directory.CreateDirectory
        /// also creates any missing parent folders.
        /// </summary>
        public static void preferenceCheck(Preference p)
        {
            if (!Directory.Exists(p.Rootpath))
            {
                Directory.CreateDirectory(p.Rootpath);
            }
            if (!Directory.Exists(p.Downpath))
            {
                Directory.CreateDirectory(p.Downpath);
            }
        }

        /// <summary>
        /// Returns the media length in milliseconds for music or video files and 0 for any other
        /// category. Music is read with TagLib, and any failure there gives 0. The video path
        /// through Windows Media Player has no try block, so its errors reach the caller.
        /// </summary>
        public static long getDuration(string filepath, int categoryIndex)
        {
            long result = 0;

            if (categoryIndex == Const.CATEGORY_MUSIC)
            {
                try
                {
                    TagLib.File file = TagLib.File.Create(filepath);
                    
                    // Whole seconds are kept before multiplying, so 183.7 s becomes 183000 ms.
                    result = (long)(file.Properties.Duration.TotalSeconds) * 1000;
                }
                catch (Exception e)
                {
                }
            }
            else if (categoryIndex == Const.CATEGORY_VIDEO)
            {
                WMPLib.WindowsMediaPlayer wmp = new WMPLib.WindowsMediaPlayerClass();
                WMPLib.IWMPMedia m = wmp.newMedia(filepath);
                // The duration property is in seconds and is truncated the same way. It can read 0
                // if Windows Media Player has not yet parsed the file's header.
                result = (long)(m.duration) * 1000;
            }
            return result;
        }
        /// <summary>
        /// Turns a local path into an HTTP URL on ip:port whose path is the file path with its
        /// drive removed.
        /// </summary>
        public static string getUrlFromFile(string ip, int port, string filepath)
        {
            string url = string.Empty;
            string str = filepath.Replace(@"\", @"//");
            // Drops the drive: the path's root without its separator.
            str = str.Substring(Path.GetPathRoot(filepath).TrimEnd(Path.DirectorySeparatorChar).Length);
            str = Uri.EscapeUriString(str);
            str = str.Replace(@"//", @"/");
            url += "http://" + ip + ":" + port + str;
            return url;
        }

        /// <summary>
        /// True when the root folder and the download folder are on different path roots, for
        /// example "C:\" and "D:\". The comparison is case-sensitive, so "c:\" and "C:\" also count
        /// as different.
        /// </summary>
        public static bool isSubHttpServer(string filepath)
        {
            bool bRet = false;

            Preference prefer = new Preference();
            string rootDrive = getShareDrive(prefer.Rootpath);
            string downDrive = getShareDrive(prefer.Downpath);

            if (!rootDrive.Equals(downDrive))
                bRet = true;

            return bRet;
        }
        /// <summary>
        /// Takes the shell's extra-large thumbnail of the file and fits it into 190x190. Any
        /// failure, such as a missing file or no thumbnail provider, returns null.
        /// </summary>
        public static Image getThumbnail(string filepath)
        {
            Image img = null;
            
            try
            {
                ShellFile shellfile = ShellFile.FromFilePath(filepath);
                img = resizeImage(shellfile.Thumbnail.ExtraLargeBitmap, new System.Drawing.Size(190, 190), Const.COLOR_THUMB_BACKGROUND);

            }
              catch (Exception e)
            {
         
            }
            return img;
     
        }

        /// <summary>
        /// Finds the executable of the current user's default program for the extension ext. ext is
        /// a FileExts key name, which includes the dot, such as ".mp4". The result is an empty
        /// string when it cannot be found.
        /// </summary>
        public static string getCurrentUserSid(string ext)
        {
            string str = string.Empty;

            try
            {               
                System.Security.Principal.WindowsIdentity identity = null;

                // Inside an ASP.NET request the request user's Windows identity is used, otherwise
                // the identity of the current process.
                if (HttpContext.Current == null)
                {
                    identity = System.Security.Principal.WindowsIdentity.GetCurrent();
                }
                else
                {
                    identity = HttpContext.Current.User.Identity as System.Security.Principal.WindowsIdentity;
                }
                string sid = identity.User.ToString();
                
                RegistryKey keyExt = null;
                try
                {
                    // If any key above UserChoice is missing, OpenSubKey returns null, the next
                    // call in the chain throws, and the method returns an empty string. A missing
                    // UserChoice key alone yields null and falls through to OpenWithProgids.
                    keyExt = Registry.Users
                   .OpenSubKey(sid)
                    .OpenSubKey("Software")
                    .OpenSubKey("Microsoft")
                    .OpenSubKey("Windows")
                    .OpenSubKey("CurrentVersion")
                    .OpenSubKey("Explorer")
                    .OpenSubKey("FileExts")
                    .OpenSubKey(ext)
                     .OpenSubKey("UserChoice");
                }
                catch (Exception es)
                {
                    return str;
                }
                
                string progId = string.Empty;
                if (keyExt != null)
                {
                    progId = keyExt.GetValue("Progid").ToString();
                }
                else
                {
                    // Without a user choice, OpenWithProgids holds the ProgIDs as value names. The
                    // last name in the list returned by GetValueNames is used.
                    keyExt = Registry.Users
                    .OpenSubKey(sid)
                     .OpenSubKey("Software")
                     .OpenSubKey("Microsoft")
                     .OpenSubKey("Windows")
                     .OpenSubKey("CurrentVersion")
                     .OpenSubKey("Explorer")
                     .OpenSubKey("FileExts")
                     .OpenSubKey(ext)
                     .OpenSubKey("OpenWithProgids");
                    if (keyExt != null)
                    {
                        List<string> progIdList = new List<string>();
                        foreach (string name in keyExt.GetValueNames())
                        {
                            progIdList.Add(name);
                        }
                        if (progIdList.Count > 0)
                        {
                            progId = progIdList[progIdList.Count - 1];
                        }
                    }
                }

                RegistryKey keyExe = Registry.ClassesRoot.OpenSubKey(progId);
                if (keyExe != null)
                {
                    RegistryKey sub = keyExe.OpenSubKey("shell").OpenSubKey("open").OpenSubKey("command");
                    if (sub != null)
                    {
                        string value = sub.GetValue(null).ToString();
                        // Splitting the open command on double quotes puts the first quoted token
                        // at index 1. For "\"C:\App\app.exe\" \"%1\"" that is C:\App\app.exe. An
                        // unquoted command leaves a single element, and the outer catch then
                        // returns an empty string.
                        string[] parsed = System.Text.RegularExpressions.Regex.Split(value, "\"");
                        str = parsed[1];
                    }

                }

            }
            catch (Exception e)
            {

            }
            return str;     
        }
        /// <summary>
        /// With bStream false, the shell opens filepath itself. With bStream true, appName runs
        /// instead. In both cases filepath is also passed, quoted, as the one argument.
        /// </summary>
        public static void startProcess(string appName,string filepath,bool bStream)
        {
            // The constructor sets FileName to filepath, and FileName is replaced only when
            // streaming. The "OPEN" verb applies through ShellExecute.
            ProcessStartInfo si = new ProcessStartInfo(filepath);
            
            si.Arguments = "\"" + filepath + "\"";
            si.UseShellExecute = true;
            if (bStream)
            {
                si.FileName = appName;
            }
            si.Verb = "OPEN";
            Process.Start(si);
        }

        /// <summary>
        /// Reports trial mode unless HKCU\Software\Microsoft\Agent holds the string value "Un"
        /// equal to "C". Missing keys or a read error leave the result true.
        /// </summary>
        public static bool isTrial()
        {
            bool bRet = true;

            try
            {
                RegistryKey skey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\",false);
                if (skey != null)
                {

                    RegistryKey rKey = skey.OpenSubKey(@"Agent",false);
                    if (rKey != null)
                    {
                        string licence = (string)rKey.GetValue("Un");
                        if (licence != null && licence.Equals("C"))
                        {
                            bRet = false;
                        }
                    }
               }

            }
            catch (Exception e)
            {
                Console.WriteLine("isTrial Exception :" + e.ToString());
            }
            return bRet;

        }
        /// <summary>
        /// Returns the number of trial days left, from 0 to 30. It reads millisecond timestamps
        /// stored as strings under HKCU\Software\Microsoft\Agent.
        /// </summary>
        public static int getTrialRemainDay()
        {
            int remainDays = 0x0;

            long tk = 0;

            string stk = null;
            string ctk = null;

            bool bLicence = false;
            string ftk = null;
            try
            {
                RegistryKey skey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\", false);
                if (skey != null)
                {

                    RegistryKey rKey = skey.OpenSubKey(@"Agent", false);
                    if (rKey != null)
                    {
                        string licence = (string)rKey.GetValue("Un");
                        if (licence != null && licence.Equals("C"))
                        {
                            bLicence = true;
                        }
                        else
                        {
                            stk = (string)rKey.GetValue("Stk");

                            ctk = (string)rKey.GetValue("Ctk");

                            long currentTime = CurrentTimeMillis();

                            if (stk != null)
                            {
                                // Whole days elapsed since the stored "Stk" time: 86,400,000 ms
                                // per day, truncated. For example, 10.5 days elapsed gives 10.
                                remainDays = (int) ((currentTime - Convert.ToInt64(stk)) / (long) ((long) 24 * (long) 60 * (long) 60 * (long) 1000));
                            }
                        }

                        ftk = (string)rKey.GetValue("Ftk");
                        if (ftk != null)
                        {
                            tk = Convert.ToInt64(ftk);
                        }

                    }

                }
            }
            catch (Exception e)
            {
                Console.WriteLine("existTimeExpiredKey :" + e.ToString());
            }

            // The result is 0 when the elapsed days are negative or over 30, when "Un" equals "C",
            // or when "Ftk" parses to 1. Otherwise it is 30 minus the elapsed days, so 10 elapsed
            // days give 20. With no Agent key, no "Stk" value, or a parse error before "Stk" is
            // used, the elapsed days stay 0 and 30 is returned.
            if (remainDays < 0 || bLicence || remainDays > 30 || tk == 1)
            {
                remainDays = 0;
            }
            else
            {
                remainDays = 30 - remainDays;
            }

            return remainDays;
        }
        
        /// <summary>
        /// Walks root and its subfolders depth-first with an explicit stack and collects up to 50
        /// non-hidden files of the requested category. Here offset is a starting position within
        /// each folder's list, not a page number. An unknown root gives an empty list.
        /// </summary>
        public static List<string> getLocalFilelist(string root, int hostMimetype, int offset)
        {
            Stack<string> dirs = new Stack<string>(20);
            List<string> retList = new List<string>();
            
            if (!Directory.Exists(root))
            {
                return retList;
            }
            dirs.Push(root);
            while (dirs.Count > 0)
            {
                string currentDir = dirs.Pop();
                string[] subDirs = new string[0];
                try
                {
                    // subDirs is filled before anything else can throw. A failure later in the
                    // block still lets this folder's subfolders be visited, but a failure here
                    // leaves them unvisited.
                    subDirs = Directory.GetDirectories(currentDir);
                    DirectoryInfo Dir = new DirectoryInfo(currentDir);
                    FileInfo[] allfiles = null;
                    if (hostMimetype == Const.CATEGORY_IMAGE)
                    {
                        string[] strArr = new string[]{"*.jpg","*.jpeg","*.gif","*.bmp","*.png","*.tif"}; 
                        // Each extension pattern searches with AllDirectories, so a folder's list
                        // already includes its subfolders' files. When those subfolders are popped
                        // later, their files are found again and are skipped by the retList check
                        // below.
                        allfiles = strArr.SelectMany((string i) => Dir.GetFiles(i, SearchOption.AllDirectories)).ToArray();
                    }
                    else if (hostMimetype == Const.CATEGORY_MUSIC)
                    {
                        string[] strArr = new string[]{"*.mp3","*.wma","*.wav","*.flac","*.m4a","*.alac","*.ale"}; 
                        allfiles = (from p in strArr.SelectMany((string i) => Dir.GetFiles(i, SearchOption.AllDirectories)).Distinct()
                        orderby p.CreationTime select p).ToArray();                        
                    }
                    else if (hostMimetype == Const.CATEGORY_VIDEO)
                    {
                        string[] strArr = new string[]{"*.avi", "*.mpg","*.mpeg","*.mpe","*.wmv","*.asf","*.asx","*.flv","*.mov","*.mkv",
                                                       "*.dat","*.divx","*.ogm","*.k3g","*.mp4", "*.3gp","*.ts","*.3gpp"}; 
                        allfiles = (from p in strArr.SelectMany((string i) => Dir.GetFiles(i, SearchOption.AllDirectories)).Distinct()
                                    orderby p.CreationTime select p).ToArray();                        

                    }
                    else if (hostMimetype == Const.CATEGORY_DOCUMENT)
                    {
                        string[] strArr = new string[]{"*.hwp", "*.doc","*.docx","*.ppt","*.pptx","*.xls","*.xlsx","*.htm","*.html"
                                                        ,"*.pdf","*.txt","*.smi","*.srt"}; 
                        allfiles = (from p in strArr.SelectMany((string i) => Dir.GetFiles(i, SearchOption.AllDirectories)).Distinct()
                                    orderby p.CreationTime select p).ToArray();                        
                    }
                    else if(hostMimetype == Const.CATEGORY_ARCHIEVE)
                    {
                        string[] strArr = new string[]{"*.zip", "*.rar","*.alz","*.tar","*.apk"}; 
                        allfiles = (from p in strArr.SelectMany((string i) => Dir.GetFiles(i, SearchOption.AllDirectories)).Distinct()
                                    orderby p.CreationTime select p).ToArray();                        
                    }
                    // For a category with no pattern list, allfiles stays null, Array.Sort throws,
                    // and the generic catch logs it. The subfolders are still pushed afterwards.
                    DateCompareFileInfo fcd = new DateCompareFileInfo();
                    Array.Sort(allfiles, fcd);

                    List<FileInfo> alist2 = allfiles.ToList<FileInfo>();
                    if (allfiles.Length > 0)
                    {
                        List<FileInfo> temp = new List<FileInfo>();
                        for (int i = 0; i < alist2.Count; i++)
                        {
                            temp.Add(alist2[i]);
                        }
                        alist2.Clear();
                        alist2 = temp;
                    }

                    string[] files = Directory.GetFiles(currentDir);
                    int idx1 = 0;
                    for (int i = 0; i < alist2.Count; i++)
                    {
                        FileInfo f = alist2[i];
                        string s = f.FullName;
                        // Files already listed from an ancestor's search, and hidden files, do not
                        // advance idx1.
                        if (!retList.Contains(s))
                        {
                            if (((f.Attributes & FileAttributes.Hidden) == FileAttributes.Hidden))
                            {
                                continue;
                            }
                            // idx1 is the file's position among this folder's eligible files, and
                            // it restarts at 0 for every folder. With offset 0, positions 0 to 49
                            // are taken. With offset 10, positions 10 to 59 are taken.
                            if (i < offset && (offset < 50) && (offset < idx1))
                            {
                                retList.Add(s);
                            }
                            else if (offset <=idx1 && (idx1 < offset + 50))
                            {                               
                                retList.Add(s);   
                            }                            
                            idx1++;
                            if (retList.Count == 50) break;
                        }
                    }
                    
                }
                catch (UnauthorizedAccessException e)
                {
                    Console.WriteLine("[Utils.getLocalFilelist() ] Exception " + e.Message);
                }
                catch (DirectoryNotFoundException e)
                {
                    Console.WriteLine("[Utils.getLocalFilelist() ] Exception " + e.Message);
                }
                catch (Exception e)
                {
                    Console.WriteLine("[Utils.getLocalFilelist() ] Exception " + e.Message);
                }

                // A full page ends the whole walk, including any folders still waiting on the
                // stack.
                if (retList.Count == 50)
                {
                    dirs.Clear();
                    break;
                }

                foreach (string str in subDirs)
                    dirs.Push(str);
            }
            
            return retList;
        }

        /// <summary>
        /// Joins the base name of filename to the folder filepath and, while that file exists,
        /// tries "[n]" suffixes before the extension. For example, when "C:\in\a.txt" exists, the
        /// next tries are "a[0].txt", then "a[1].txt", and so on. The first free path is returned.
        /// </summary>
        public static string rename(string filepath, string filename)
        {

            filepath = Path.Combine(filepath, getBaseName(filename.Trim()));
            // ext is taken after the last dot in the whole combined path. For a name without a
            // dot, the Substring on idx - 1 throws, the outer catch logs it, and the combined path
            // is returned unchanged.
            int idx = filepath.LastIndexOf(".") + 1;
            string ext = filepath.Substring(idx, filepath.Length - idx);
            try
            {
                FileInfo info = new FileInfo(filepath);
                string filename2 = filepath.Substring(0, idx - 1);
                int cnt = 0;

                while (info.Exists)
                {
                    try
                    {
                        // A name holding "[" and ending in "]." has had a counter added. From the
                        // second try on, the text from the last "[" in the full path is replaced
                        // by the next counter.
                        int i2 = info.FullName.LastIndexOf("].");

                        if (i2 != -1 && info.Name.Contains("["))
                        {
                            cnt++;
                            int i3 = info.FullName.LastIndexOf("[");
                            string s2 = info.FullName.Substring(0, i3);
                            filename2 = s2 + "[" + cnt + "]";
                            info = new FileInfo(filename2 + "." + ext);
                        }
                        else
                        {
                            if (cnt == 0)
                            {
                                string s = "[" + cnt + "]";
                                // Keeps the name, suffix and extension within 239 characters. With
                                // ext "txt" and "[0]", limit is 233, so the base is cut to 232
                                // characters and "base[0].txt" comes to 239.
                                if ((filename2.Length + s.Length + ext.Length) >= 239)
                                {
                                    int limit = 239 - ext.Length - s.Length;
                                    filename2 = filename2.Substring(0, limit - 1);
                                }
                                filename2 += s;



                            }
                            info = new FileInfo(filename2 + "." + ext);
                        }


                    }
                    catch (PathTooLongException e)
                    {
                        // The new exception is caught by the outer handler, so the method logs it
                        // and returns the combined path as first built, without a suffix.
                        throw new PathTooLongException();
                    }
                    catch (Exception e)
                    {
                        // Any other failure in one attempt only advances the counter and repeats
                        // the existence test.
                        cnt++;
                        continue;
                    }

                }
                // After the loop, filename2 plus the extension is the first path that does not
                // exist yet.
                if (!filepath.Equals(filename2 + "." + ext))
                {
                    filepath = filename2 + "." + ext;
                }
                

            }
            catch (Exception e)
            {
                Console.WriteLine("rename Exception = " + e.ToString());
            }

            Console.WriteLine("file length = " + filepath.Length);
            return filepath;
        }

        /// <summary>
        /// Keeps only the part after the last forward slash or backslash, so "x/y\z.txt" gives
        /// "z.txt". Only a plain name is then joined to the target folder, and a rooted name cannot
        /// replace that folder in Path.Combine.
        /// </summary>
        private static string getBaseName(string name)
        {
            int idx = name.LastIndexOfAny(new char[] { '\\', '/' });
            return idx >= 0 ? name.Substring(idx + 1) : name;
        }

        /// <summary>
        /// Looks up the extension's key under HKEY_CLASSES_ROOT and returns its "Content Type"
        /// value, for example "image/jpeg" for ".jpg". The result is "application/unknown" when the
        /// key or the value is missing.
        /// </summary>
        public static string GetRegMimeType(string fileName)
        {
            string result = "application/unknown";
            
            string extension = Path.GetExtension(fileName).ToLower();
            RegistryKey rk = Registry.ClassesRoot.OpenSubKey(extension);
            if (rk != null && rk.GetValue("Content Type") != null)
            {
                result = rk.GetValue("Content Type").ToString();
            }
          
            return result;
        }

        public static bool existFile(string filepath)
        {
            FileInfo f = new FileInfo(filepath);
            return f.Exists;
        }

        /// <summary>
        /// Returns the paths that exist as files, in their original order. Duplicates are kept, and
        /// directory paths are dropped because FileInfo.Exists is false for them.
        /// </summary>
        public static string[] getExistFileList(string[] files)
        {
            List<string> list = new List<string>();
            foreach (string s in files)
            {
                FileInfo f = new FileInfo(s);
                if (f.Exists)
                {
                    list.Add(s);
                }
            }
            return list.ToArray();
        }

        /// <summary>
        /// Draws a rounded balloon with a small pointer on its top edge, a translucent grey shadow,
        /// a diagonal gradient fill and an outline. The pointer sits toward the left or right end
        /// depending on which half of rect x falls in.
        /// </summary>
        private void DrawToolTip(Graphics g, int x, string s,
                Font f, Rectangle rect)
        {
            bool pointToLeft = x < rect.Width / 2;
            int maxWidth = 200;

            // Text is measured with wrapping at 200 pixels, then padded by 20 in width and 10 in
            // height. For a 150x20 measurement the balloon becomes 170x30.
            Size size = Size.Round(g.MeasureString(s, f, maxWidth));

            size.Width += 20;
            size.Height += 10;

            int y = 12;

            int pointX = 15;

            // Both adjustments keep the pointer's tip at the original x. Pointing left, the tip is
            // at x - 20 + 15 + 5 = x. Pointing right, x is moved left by width - 45 and pointX is
            // width - 30, which again puts the tip at x.
            if (!pointToLeft)
                pointX = size.Width - 30;

            if (!pointToLeft)
                x = x - (size.Width - 45);

            // The corner radius is 10 but never more than half the balloon's height, so the two
            // arcs on each side cannot overlap.
            int corner = 10;
            if (corner > size.Height / 2)
                corner = size.Height / 2;

            int shadowWidth = 3;

            using (GraphicsPath path = new GraphicsPath())
            {
                // The outline runs clockwise: up to the pointer tip at y - 10 = 2, back down to
                // the top edge at y = 12, then around the four rounded corners and back to the
                // pointer's base.
                path.AddLine(x - 20 + pointX, y,
                        x - 20 + pointX + 5, y - 10);
                path.AddLine(x - 20 + pointX + 5, y - 10,
                        x - 20 + pointX + 10, y);
                path.AddLine(x - 20 + pointX + 10, y,
                        x + size.Width - 20 - corner, y);
                path.AddArc(x + size.Width - 20 - corner * 2,
                        y, corner * 2, corner * 2, 270, 90);
                path.AddLine(x + size.Width - 20, y + corner,
                        x + size.Width - 20, y + size.Height - corner);
                path.AddArc(x + size.Width - 20 - corner * 2,
                        y + size.Height - corner * 2,
                        corner * 2, corner * 2, 0, 90);
                path.AddLine(x + size.Width - 20 - corner, y + size.Height,
                        x - 20 + corner, y + size.Height);
                path.AddArc(x - 20, y + size.Height - corner * 2,
                        corner * 2, corner * 2, 90, 90);
                path.AddLine(x - 20, y + size.Height - corner,
                        x - 20, y + corner);
                path.AddArc(x - 20, y, corner * 2, corner * 2, 180, 90);
                path.AddLine(x - 20 + corner, y, x - 20 + pointX, y);
                path.CloseFigure();

                // The path is shifted 3 pixels right and down to fill the shadow, then shifted
                // back so the body drawn afterwards covers all but the shadow's offset edge.
                path.Transform(new Matrix(1, 0, 0, 1,
                        shadowWidth, shadowWidth));

                using (Brush brush = new SolidBrush(Color.FromArgb(128,
                        Color.Gray)))
                {
                    g.FillPath(brush, path);
                }

                path.Transform(new Matrix(1, 0, 0, 1,
                        -shadowWidth, -shadowWidth));

                using (Brush brush = new LinearGradientBrush(path.GetBounds(),
                        Color.BlanchedAlmond, Color.White,
                        LinearGradientMode.ForwardDiagonal))
                {

                    g.FillPath(brush, path);
                }
                using (Pen pen = new Pen(SystemColors.InfoText))
                {
                    g.DrawPath(pen, path);
                }
                using (Brush brush = new SolidBrush(SystemColors.InfoText))
                {
                }
            }
        }
        /// <summary>
        /// True when the file's extension equals Const.REGISTER_POSTFIX followed by one of the five
        /// category names. FileInfo.Extension includes the dot and only the text after the last
        /// dot, and Equals here is case-sensitive, so the whole suffix must match exactly.
        /// </summary>
        public static bool isCopying(string filepath)
        {
            bool bRet = false;
            FileInfo f = new FileInfo(filepath);
            string ext = f.Extension;            
            if (ext.Equals(Const.REGISTER_POSTFIX + Const.Category.IMAGE) 
                || ext.Equals(Const.REGISTER_POSTFIX + Const.Category.MUSIC) 
                || ext.Equals(Const.REGISTER_POSTFIX + Const.Category.VIDEO) 
                || ext.Equals(Const.REGISTER_POSTFIX + Const.Category.DOCUMENT)
                || ext.Equals(Const.REGISTER_POSTFIX + Const.Category.ARCHIVE))
            {
                bRet = true;
            }
                return bRet;
        }
    }
}
