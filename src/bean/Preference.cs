/*
 * Loads, keeps and saves the program settings in the registry. The constructor makes sure the base
 * key exists. If no Info subkey exists yet, it writes the field defaults; otherwise it reads the
 * stored values, and if the stored root folder is missing, it falls back to the default folders
 * and saves them. update assigns one field by number and then saves all fields at once, and
 * getPreference returns a separate PreferenceBean read from the registry without touching this
 * object. checkExistFolder runs before every save, so a missing root folder is replaced by the
 * default before it is written.
 */
using System;
using ZallaRia.common;
using System.Linq;
using Microsoft.Win32;
using System.Windows.Forms;

namespace ZallaRia.bean
{
    /// <summary>
    /// Settings are kept under HKEY_CURRENT_USER\Software\Privinix\Info. The field initialisers are
    /// the defaults and must match the fallbacks in getPreference, readPreference and
    /// PreferenceBean.
    /// </summary>
    public class Preference
    {
        /// <summary>
        /// Registry value names differ from these field names in places: password is stored under
        /// Sub, and certification under Mode.
        /// </summary>
        private String name = "PC";
        private String password = "0000";
        private String thumbpath = "DEFAULT_THUMBNAIL";
        /// <summary>
        /// Const.Path.ROOT and Const.Path.DOWNLOAD are also the fallbacks that checkExistFolder
        /// uses when the root folder is missing.
        /// </summary>
        private String rootpath = Const.Path.ROOT;
        private String downpath = Const.Path.DOWNLOAD;
        private String modeImage = "0";
        private String modeMusic = "0";
        private String modeVideo = "0";
        private String shareImage = "I";
        private String shareMusic = "M";
        private String shareVideo = "V";
        private String shareDocument = "D";
        private String shareArchive = "A";
        /// <summary>
        /// Twelve characters, the width of the uid slots in Header and DataBean; update and
        /// readPreference cut longer values to 12.
        /// </summary>
        private String uid = "000000000000";
        private String certification = "CN";

        public Preference()
        {

            // Opened read-only here, while savePreference and readPreference reopen it with write
            // access. Creating it now is what lets savePreference open it later without getting a
            // null key.
            RegistryKey Keytozzi = Registry.CurrentUser.OpenSubKey("Software\\Privinix");
            if (Keytozzi == null)
            {
                Keytozzi = Registry.CurrentUser.CreateSubKey("Software\\Privinix");
            }
            RegistryKey infoKey = Keytozzi.OpenSubKey("Info");
            if (infoKey == null)
            {
                // First run: the defaults are written, which also creates the default folders
                // through checkExistFolder.
                this.savePreference();
            }
            else
            {
                this.readPreference();
                // A false result means the root folder was missing and the paths were reset to the
                // defaults, so they are saved back.
                if (!checkExistFolder())
                {
                    this.update();
                }
            }
        }

        public String Uid
        {
            get { return this.uid; }
            set { this.uid = value; }
        }
        public String Name
        {
            get { return this.name; }
            set { this.name = value; }
        }
        public String Password
        {
            get { return this.password; }
            set { this.password = value; }
        }
        public String Thumbpath
        {
            get { return this.thumbpath; }
            set { this.thumbpath = value; }
        }
        public String Rootpath
        {
            get { return this.rootpath; }
            set { this.rootpath = value; }
        }
        public String Downpath
        {
            get { return this.downpath; }
            set { this.downpath = value; }
        }
        public String ModeImage
        {
            get { return this.modeImage; }
            set { this.modeImage = value; }
        }
        public String ModeMusic
        {
            get { return this.modeMusic; }
            set { this.modeMusic = value; }
        }
        public String ModeVideo
        {
            get { return this.modeVideo; }
            set { this.modeVideo = value; }
        }
        public String ShareDocument
        {
            get { return this.shareDocument; }
            set { this.shareDocument = value; }
        }
        public String ShareArchive
        {
            get { return this.shareArchive; }
            set { this.shareArchive = value; }
        }
        public String ShareImage
        {
            get { return this.shareImage; }
            set { this.shareImage = value; }
        }
        public String ShareMusic
        {
            get { return this.shareMusic; }
            set { this.shareMusic = value; }
        }
        public String ShareVideo
        {
            get { return this.shareVideo; }
            set { this.shareVideo = value; }
        }
        public String Certification
        {
            get { return this.certification; }
            set { this.certification = value; }
        }
        public void update()
        {
            // Property setters change only memory; this writes every field to the registry.
            this.savePreference();
        }

        public void update(int key, String value)
        {

            if (key == 0)//name
            {
                this.name = value;
            }
            else if (key == 1)//password
            {
                this.password = value;
            }
            else if (key == 2)//thumbpath
            {
                this.thumbpath = value;
            }
            else if (key == 3)//rootpath
            {
                this.rootpath = value;
            }
            else if (key == 4)//downpath
            {
                this.downpath = value;
            }
            else if (key == 5)//modeImage
            {
                this.modeImage = value;
            }
            else if (key == 6)//modeMusic
            {
                this.modeMusic = value;
            }
            else if (key == 7)//modeVideo
            {
                this.modeVideo = value;
            }
            else if (key == 8)//shareImage
            {
                this.shareImage = value;
            }
            else if (key == 9)//shareMusic
            {
                this.shareMusic = value;
            }
            else if (key == 10)//shareVideo
            {
                this.shareVideo = value;
            }
            else if (key == 11)//shareDocument
            {
                this.shareDocument = value;
            }
            else if (key == 12)//shareArchive
            {
                this.shareArchive = value;
            }
            else if (key == 13)//uid
            {
                // For example, a 14-character uid keeps only its first 12 characters before it is
                // saved.
                if (value.Length > 12)
                {
                    value = value.Substring(0, 12);
                }
                this.uid = value;
            }
            else if (key == 14)//certification
            {
                this.certification = value;
            }
            // Runs for every key, including numbers outside 0 to 14, which change no field but
            // still rewrite all values.
            this.savePreference();
        }


        public void savePreference()
        {
            // Called first so that a missing root folder is replaced by the default before the
            // paths are written; the return value is not needed here.
            this.checkExistFolder();
            // Needs Software\Privinix to exist, which the constructor ensures. It is opened
            // writable so that the Info subkey can be created.
            RegistryKey Keytozzi = Registry.CurrentUser.OpenSubKey("Software\\Privinix", true);
            RegistryKey infoKey = Keytozzi.OpenSubKey("Info", true);
            if (infoKey == null)
            {
                infoKey = Keytozzi.CreateSubKey("Info");
            }
            // Every field is written on each save, not only the one that changed.
            infoKey.SetValue("Name", name);
            infoKey.SetValue("Sub", password);
            infoKey.SetValue("Thumbnail", thumbpath);
            infoKey.SetValue("Root", rootpath);
            infoKey.SetValue("Download", downpath);
            infoKey.SetValue("ModeImage", modeImage);
            infoKey.SetValue("ModeMusic", modeMusic);
            infoKey.SetValue("ModeVideo", modeVideo);
            infoKey.SetValue("ShareImage", shareImage);
            infoKey.SetValue("ShareMusic", ShareMusic);
            infoKey.SetValue("ShareVideo", ShareVideo);
            infoKey.SetValue("ShareDocument", ShareDocument);
            infoKey.SetValue("ShareArchive", ShareArchive);
            infoKey.SetValue("Uid", uid);
            infoKey.SetValue("Mode", certification);
            infoKey.Close();
            Keytozzi.Close();
        }

        public PreferenceBean getPreference()
        {
            PreferenceBean findData = new PreferenceBean();
            // Reads into a new PreferenceBean and leaves this object's fields unchanged. If the
            // Info subkey is missing, infoKey is null and the first GetValue throws.
            RegistryKey Keytozzi = Registry.CurrentUser.OpenSubKey("Software\\Privinix", true);

            RegistryKey infoKey = Keytozzi.OpenSubKey("Info");
            // A missing value takes the listed default. Each cast to String throws if a value was
            // stored with another registry type.
            findData.Name = (String)infoKey.GetValue("Name", "PC");
            findData.Password = (String)infoKey.GetValue("Sub", "0000");
            findData.Thumbpath = (String)infoKey.GetValue("Thumbnail", "DEFAULT_THUMBNAIL");
            findData.Rootpath = (String)infoKey.GetValue("Root", Const.Path.ROOT);
            findData.Downpath = (String)infoKey.GetValue("Download", Const.Path.DOWNLOAD);
            findData.ModeImage = (String)infoKey.GetValue("ModeImage", (String)"0");
            findData.ModeMusic = (String)infoKey.GetValue("ModeMusic", (String)"0");
            findData.ModeVideo = (String)infoKey.GetValue("ModeVideo", (String)"0");
            findData.ShareImage = (String)infoKey.GetValue("ShareImage", "I");
            findData.ShareMusic = (String)infoKey.GetValue("ShareMusic", "M");
            findData.ShareVideo = (String)infoKey.GetValue("ShareVideo", "V");
            findData.ShareDocument = (String)infoKey.GetValue("ShareDocument", "D");
            findData.ShareArchive = (String)infoKey.GetValue("ShareArchive", "A");
            findData.Uid = (String)infoKey.GetValue("Uid", "000000000000");
            findData.Certification = (String)infoKey.GetValue("Mode", "CN");
            return findData;
        }

        public void readPreference()
        {
            RegistryKey Keytozzi = Registry.CurrentUser.OpenSubKey("Software\\Privinix", true);
            // Opened writable because readPreference may write a corrected Download value back.
            RegistryKey infoKey = Keytozzi.OpenSubKey("Info", true);
            name = (String)infoKey.GetValue("Name", "PC");
            password = (String)infoKey.GetValue("Sub", "0000");
            thumbpath = (String)infoKey.GetValue("Thumbnail", "DEFAULT_THUMBNAIL");
            rootpath = (String)infoKey.GetValue("Root", Const.Path.ROOT);
            downpath = (String)infoKey.GetValue("Download", Const.Path.DOWNLOAD);
            // Keeps the download folder inside the root. Example: root "D:\Share" with download
            // "C:\PriroRio\Download" becomes "D:\Share\Download", which is written back. This is a
            // substring test, not a prefix test.
            if (!downpath.Contains(rootpath))
            {
                downpath = System.IO.Path.Combine(rootpath, "Download");
                infoKey.SetValue("Download", downpath);
            }
            modeImage = (String)infoKey.GetValue("ModeImage", "0");
            modeMusic = (String)infoKey.GetValue("ModeMusic", "0");
            modeVideo = (String)infoKey.GetValue("ModeVideo", "0");
            shareImage = (String)infoKey.GetValue("ShareImage", "I");
            shareMusic = (String)infoKey.GetValue("ShareMusic", "M");
            shareVideo = (String)infoKey.GetValue("ShareVideo", "V");
            shareDocument = (String)infoKey.GetValue("ShareDocument", "D");
            shareArchive = (String)infoKey.GetValue("ShareArchive", "A");
            // The uid is cut to 12 characters in memory only; the registry keeps the longer value
            // until the next save.
            String tempuid = (String)infoKey.GetValue("Uid", "000000000000");
            if (tempuid.Length > 12)
            {
                tempuid = tempuid.Substring(0, 12);
            }
            uid = tempuid;
            certification = (String)infoKey.GetValue("Mode", "CN");


        }
        /// <summary>
        /// Returns false only when the root folder is missing. In that case root and download both
        /// go back to the Const.Path defaults, which are created if absent. Otherwise the Download
        /// folder under the root is created if missing, and true is returned even when downpath
        /// points elsewhere.
        /// </summary>
        public bool checkExistFolder()
        {
            bool isCheck = true;
            if (!System.IO.Directory.Exists(rootpath))
            {
                isCheck = false;
                rootpath = Const.Path.ROOT;
                if (!System.IO.Directory.Exists(rootpath))
                {
                    System.IO.Directory.CreateDirectory(rootpath);
                }
                downpath = Const.Path.DOWNLOAD;
                if (!System.IO.Directory.Exists(downpath))
                {
                    System.IO.Directory.CreateDirectory(downpath);
                }
            }
            else if (!System.IO.Directory.Exists(System.IO.Path.Combine(rootpath, "Download")))
            {

                // For example, a root of D:\Share with no Download folder gets D:\Share\Download
                // created.
                System.IO.Directory.CreateDirectory(System.IO.Path.Combine(rootpath, "Download"));
            }
            return isCheck;
        }
    }
}
