/*
 * Orders FileInfo objects by LastWriteTime, newest first, for use when sorting lists of files.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace ZallaRia.common
{
    public class DateCompareFileInfo : IComparer<FileInfo>
    {
        /// <summary>
        /// Returns 1 when fi1 is older, so an ascending sort puts the most recently written file
        /// first.
        /// </summary>
        public int Compare(FileInfo fi1, FileInfo fi2)
        {
            if (fi1.LastWriteTime == fi2.LastWriteTime)
                return 0;
            else if (fi1.LastWriteTime < fi2.LastWriteTime)
                return 1;
            else
                return -1;
        }
    }
}
