/*
 * Copies a list of files into one destination folder on a background thread and reports the
 * outcome through the static UI delegate. AsynFileCopy starts FileCopy through the delegate's
 * BeginInvoke. When FileCopy returns, CallBackAfterFileCopied passes on this copier's own bean,
 * holding the start index and the paths written, together with the category indexes seen. For each
 * name already in the folder, FileCopy asks the user on the parent form's thread whether to
 * rename, replace, skip or stop. copyFile streams the bytes while watching the shared cancel flag,
 * and destination paths stay in mCopyingList while they are written so other code can test them.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Windows.Forms;
using ZallaRia.bean;
using ZallaRia.popup;
using ZallaRia.net;
using ZallaRia;
using ZallaRia.Properties;

namespace ZallaRia.common
{
public class FileCopier
{

    public delegate void FileCopyDelegate(CopyBean bean);
    /// <summary>
    /// Shared by all copiers; when it is null, a finished copy informs no one.
    /// </summary>
    public static ThreadUIDelegate uideligate;
    /// <summary>
    /// Category indexes from getCategoryIndex, without duplicates; kept for the instance's life and
    /// never cleared, so a reused copier also reports categories from earlier runs.
    /// </summary>
    private List<int> categoryList = new List<int>();
    /// <summary>
    /// Static and shared by every copier: holds each destination path while it is being written, so
    /// isCopyingFile can report it; the path is removed after success, cancel or an error.
    /// </summary>
    public static List<string> mCopyingList = new List<string>();
    /// <summary>
    /// Static flag read by copyFile after every chunk; it stays set until CancelCopy(false), so
    /// while it is on, every copy by any copier stops at its first chunk.
    /// </summary>
    public static bool bCancel = false;
    /// <summary>
    /// Result bean handed to the callback; only StartIndex and Files are filled here, never the
    /// caller's bean.
    /// </summary>
    private CopyBean bean = new CopyBean();
    private Form parent;
    /// <summary>
    /// Last answer from the existing-file popup. It persists across files and calls, and once its
    /// CheckBox is set the popup is not shown again and the same choice applies to every later
    /// clash.
    /// </summary>
    private CopyTypeBean mCopyType = new CopyTypeBean();


    // 파일 복사 초기화
    public FileCopier(Form parent)
    {
       this.parent = parent;
    }

    // 파일 복제 중인지 확인
    public static bool isCopyingFile(string filepath)
    {
        return mCopyingList.Contains(filepath);
    }

    // 파일 복사 취소
    public static void CancelCopy(bool cancel)
    {
        bCancel = cancel;
    }

    // 파일을 비동기 형식으로 복사
    public void AsynFileCopy(CopyBean bean)
    {
        // Only the start index is copied here. FileCopy receives the caller's bean for the file
        // list and destination, and fills this.bean.Files with what it wrote.
        this.bean.StartIndex = bean.StartIndex;
        FileCopyDelegate fileCopyDelegate = new FileCopyDelegate(FileCopy);
        // Runs FileCopy on a thread-pool thread; the callback fires when it returns, whether it
        // finished, was cancelled or caught an error.
        fileCopyDelegate.BeginInvoke(bean, new AsyncCallback(CallBackAfterFileCopied), null);
    }


    // 파일 복사
    public void FileCopy(CopyBean bean)
        {
            string tmpDestPath = null;
            string[] list = bean.Files;
            string destPath = bean.DestPath;

            FileStream fs = null;
            FileStream fsTmp = null;

            List<string> copiedFilenames = new List<string>();


            try
            {
                Preference pref = new Preference();

                foreach (String originalPath in list)
                {
                    MethodInvoker popupInvoker = null;
                    FileInfo fromFile = new FileInfo(originalPath);
                    String ext = fromFile.Extension;

                    // Target path with the source file name, used to detect a name clash before
                    // anything is written.
                    FileInfo tmpFile = new FileInfo(Path.Combine(destPath, fromFile.Name));

                    if (tmpFile.Exists)
                    {
                        if (!mCopyType.CheckBox)    //이전에 한번도 선택을 하지 않았네 
                        {
                            // The popup is a form, so it is shown through parent.Invoke on the UI
                            // thread, and this background thread waits until the user answers.
                            parent.Invoke(popupInvoker = () =>
                            {
                                PopupManager popup = PopupManager.getInstance();
                                mCopyType = popup.showCopyExistPopup(tmpFile.Name);
                            });
                        }

                        if (mCopyType.CopyType == Const.CopyType.RENAME)
                        {
                            // Utils.rename supplies another path in the destination folder so the
                            // existing file is kept.
                            tmpDestPath = Utils.rename(destPath, fromFile.Name);

                            mCopyingList.Add(tmpDestPath);
                            bool result = copyFile(originalPath, tmpDestPath);
                            if (result == false)
                            {
                                mCopyingList.Remove(tmpDestPath);
                                // On cancel the method returns before this.bean.Files is set, so
                                // the bean keeps its previous file list.
                                return;
                            }
                            copiedFilenames.Add(tmpDestPath);
                            mCopyingList.Remove(tmpDestPath);
                        }
                        else if (mCopyType.CopyType == Const.CopyType.REPLACE)
                        {
                            // Copying a file onto itself would delete the source first, so that
                            // case is skipped.
                            if (fromFile.FullName.Equals(tmpFile.FullName)) continue;

                            tmpDestPath = tmpFile.FullName;
                            mCopyingList.Add(tmpFile.FullName);

                            FileInfo destFile = new FileInfo(tmpFile.FullName);
                            // The old file is removed before copyFile opens the target with
                            // FileMode.Create.
                            if (destFile.Exists) { tmpFile.Delete(); }

                            bool result = copyFile(fromFile.FullName, tmpFile.FullName);
                            if (result == false)
                            {
                                mCopyingList.Remove(tmpFile.FullName);
                                return;
                            }
                            copiedFilenames.Add(tmpFile.FullName);
                            mCopyingList.Remove(tmpFile.FullName);
                        }
                        else if (mCopyType.CopyType == Const.CopyType.DONT_COPY)
                        {
                            continue;
                        }
                        else if (mCopyType.CopyType == Const.CopyType.NONE)
                        {
                            // NONE ends the loop; files copied before it remain and are still
                            // recorded below.
                            break;
                        }
                    }
                    else
                    {
                        tmpDestPath = tmpFile.FullName;
                        mCopyingList.Add(tmpFile.FullName);
                        bool all = copyFile(fromFile.FullName, tmpFile.FullName);


                        if (all == false)
                        {
                            mCopyingList.Remove(tmpFile.FullName);
                            return;
                        }
                        copiedFilenames.Add(tmpFile.FullName);
                        mCopyingList.Remove(tmpFile.FullName);
                    }

                    // Reached only after a file is handled by a copy branch; skipped files add no
                    // category.
                    int index = getCategoryIndex(originalPath);
                    if (!categoryList.Contains(index))
                    {
                        categoryList.Add(index);
                    }
                }

                this.bean.Files = copiedFilenames.ToArray();

            }
            catch (Exception e)
            {

                Console.WriteLine("Copy Exception " + e.ToString());


                if (fs != null)
                {
                    fs.Close();
                }
                if (fsTmp != null)
                {
                    fsTmp.Close();
                }
                // Only the file being written when the error came is removed; files copied
                // before it stay.
                if (tmpDestPath != null && !copiedFilenames.Contains(tmpDestPath))
                {
                    mCopyingList.Remove(tmpDestPath);
                    FileInfo tmpFile = new FileInfo(tmpDestPath);
                    if (tmpFile.Exists)
                    {
                        tmpFile.Delete();
                    }
                }
            }
        }




    /// <summary>
    /// Copies in 1024-byte chunks and checks bCancel after each write; on cancel the partial target
    /// is deleted and false is returned. IO errors pass up to FileCopy after the finally closes
    /// both streams. Example: a 2500-byte file is read as 1024, 1024 and 452 bytes.
    /// </summary>
    private bool copyFile(String oriFilepath, String destFilepath)
    {
        FileStream fs = null;
        FileStream fsTmp = null;



        try
        {
            fs = new FileStream(oriFilepath, FileMode.Open, FileAccess.Read);
            fsTmp = new FileStream(destFilepath, FileMode.Create, FileAccess.Write);

            int n;
            byte[] buffer = new byte[1024];
            while ((n = fs.Read(buffer, 0, buffer.Length)) > 0)
            {
                fsTmp.Write(buffer, 0, n);
                if (bCancel)
                {
                    fsTmp.Close();
                    FileInfo tmpFile = new FileInfo(destFilepath);
                    tmpFile.Delete();
                    return false;
                }
            }
        }
        finally
        {
            // Both streams are closed on success, on cancel and on an IO error alike.
            if (fs != null) fs.Close();
            if (fsTmp != null) fsTmp.Close();
        }

        return true;
    }




    public  void CallBackAfterFileCopied(IAsyncResult result)
    {
        Console.WriteLine("CallBackAfterFileCopied end result =" + bean.StartIndex);

        if (uideligate != null)
        {
            // Passes the code 210, this copier's bean and the category list, with null as the last
            // argument.
            uideligate(210, bean, categoryList, null);
        }
    }


    /// <summary>
    /// Maps a file to a category index, defaulting to 1. Audio is tested before video on both the
    /// registry and extension MIME types, so a file matching both gets 2. Documents need an exact
    /// extension-MIME match to get 5, and zip or apk give 6. Example: realmime "video/mp4" with no
    /// audio match yields 3.
    /// </summary>
    private int getCategoryIndex(String file)
    {
        int index = 1;

        // Lowercasing lets the Contains checks match regardless of case; the extension MIME is
        // compared as returned.
        String realmime = Utils.GetRegMimeType(file).ToLower();
        String mime = Utils.getMimeType(Utils.getExt(file));

        if (realmime.Contains("audio") || mime.Contains("music"))
        {
            index = 2;
        }
        else if (realmime.Contains("video") || mime.Contains("video"))
        {
            index = 3;
        }
        else if (mime.Equals("application/x-hwp") ||
            mime.Equals("application/msword") ||
            mime.Equals("application/vnd.ms-powerpoin") ||
            mime.Equals("application/vnd.ms-excel") ||
            mime.Equals("text/html") ||
            mime.Equals("application/pdf") ||
            mime.Equals("application/txt"))
        {
            index = 5;
        }
        else if (mime.Equals("application/zip") ||
                    mime.Equals("application/apk"))
        {
            index = 6;
        }

        return index;
    }
}
}
