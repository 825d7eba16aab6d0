/*
 * Keeps five lists of local file paths, one per media category, and returns the list for a given
 * category number. Each list is created once and reused, and clear empties the lists without
 * replacing them.
 */
using System;
using System.Collections.Generic;

namespace ZallaRia.bean
{
    using System.Collections.Generic;

    public class LocalFileList
    {

        private List<String> mLocalImageFilelist = new List<String>();
        private List<String> mLocalMusicFilelist = new List<String>();
        private List<String> mLocalVideoFilelist = new List<String>();
        private List<String> mLocalDocumentFilelist = new List<String>();
        private List<String> mLocalArchiveFilelist = new List<String>();


        public void clear()
        {
            this.mLocalImageFilelist.Clear();
            this.mLocalMusicFilelist.Clear();
            this.mLocalVideoFilelist.Clear();
            this.mLocalDocumentFilelist.Clear();
            this.mLocalArchiveFilelist.Clear();
        }

        public List<String> getFileList(int categoryIndex)
        {
            List<String> fileList = null;
            // Category numbers are 1 image, 2 music, 3 video, 5 document and 6 archive; 4 and any
            // other number return null. The stored list itself is returned, so a caller that adds
            // to it changes this object's contents.
            if (categoryIndex == 1)
            {
                fileList = this.mLocalImageFilelist;
            }
            else if (categoryIndex == 2)
            {
                fileList = this.mLocalMusicFilelist;
            }
            else if (categoryIndex == 3)
            {
                fileList = this.mLocalVideoFilelist;
            }
            else if (categoryIndex == 5)
            {
                fileList = this.mLocalDocumentFilelist;
            }
            else if (categoryIndex == 6)
            {
                fileList = this.mLocalArchiveFilelist;
            }
            return fileList;
        }

    }
}
