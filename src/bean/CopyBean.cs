/*
 * Holds the parameters of one copy request: file paths, a start index, a destination folder and a
 * category number. No property checks its value, and Files stores and returns the same array.
 */
using System;

namespace ZallaRia.bean
{
    public class CopyBean
    {
        private String[] files;
        private int startIndex;
        private String destPath;
        private int category;

        public String[] Files
        {
            get { return this.files; }
            set { this.files = value; }
        }
        public int StartIndex
        {
            get { return this.startIndex; }
            set { this.startIndex = value; }
        }
        public String DestPath
        {
            get { return this.destPath; }
            set { this.destPath = value; }
        }
        public int Category
        {
            get { return this.category; }
            set { this.category = value; }
        }
    }
}
