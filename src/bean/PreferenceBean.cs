/*
 * Plain holder for a copy of the registry settings, filled by Preference.getPreference. Its field
 * initialisers repeat the defaults of Preference, so a bean made without reading the registry
 * carries the same values.
 */
using System;
using ZallaRia.common;

namespace ZallaRia.bean
{
    public class PreferenceBean
    {
        private String name = "PC";
        /// <summary>
        /// Stored in the registry under the value name Sub.
        /// </summary>
        private String password = "0000";
        private String thumbpath = "DEFAULT_THUMBNAIL";
        private String rootpath = Const.Path.ROOT;
        private String downpath = Const.Path.DOWNLOAD;
        /// <summary>
        /// Mode values start as "0" and share values as single letters; nothing in this class
        /// checks them.
        /// </summary>
        private String modeImage = "0";
        private String modeMusic = "0";
        private String modeVideo = "0";
        private String shareImage = "I";
        private String shareMusic = "M";
        private String shareVideo = "V";
        private String shareDocument = "D";
        private String shareArchive = "A";
        /// <summary>
        /// Twelve characters, matching the uid slots in Header and DataBean; this class does not
        /// cut longer values.
        /// </summary>
        private String uid = "000000000000";
        /// <summary>
        /// Stored in the registry under the value name Mode.
        /// </summary>
        private String certification = "CN";

        /// <summary>
        /// No property validates or converts its value; every setter stores the value as given,
        /// including null.
        /// </summary>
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


    }

}
