/*
 * Tracks transfers in two dictionaries keyed by uid: one for direction "R" and one for any other
 * direction string, with getTransferList choosing between them. put replaces an entry, get returns
 * the stored entry or registers the given one, and only completed, clear and the failure path of
 * remove(direction, uid) delete entries. The cancel and remove methods mostly set state -2 on a
 * transfer's files, or on the transfer itself, and leave the entry in place. Because of this,
 * isTransfering stays true until entries are dropped through completed or clear.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Web;
using System.Timers;
using System.Windows.Forms;
using ZallaRia.bean;

namespace ZallaRia.common
{
    public class TransferManager
    {
        /// <summary>
        /// Sender-side transfers, keyed by the bean's getUid(), used for every direction except
        /// "R".
        /// </summary>
        private Dictionary<string, TransferInfoBean> mSenderList =
            new Dictionary<string, TransferInfoBean>();

        /// <summary>
        /// Receiver-side transfers for direction "R", keyed the same way as the sender list.
        /// </summary>
        private Dictionary<string, TransferInfoBean> mReceiverList =
            new Dictionary<string, TransferInfoBean>();

        public TransferManager()
        {
        }

        /// <summary>
        /// Counts entries of any state, so transfers marked -2 by cancel or remove still make this
        /// return true.
        /// </summary>
        public bool isTransfering()
        {
            bool isTransfer = false;
            if ((mSenderList.Count != 0) || (mReceiverList.Count != 0))
            {
                isTransfer = true;
            }
            return isTransfer;
        }

        public void put(string direction, TransferInfoBean tib)
        {
            Dictionary<String, TransferInfoBean> tList = getTransferList(direction);
            // Removing and then re-adding has the same effect as assigning through the indexer:
            // the last bean put for a uid wins.
            if (tList.ContainsKey(tib.getUid()))
            {
                /* Remove - for Hash structure */
                tList.Remove(tib.getUid());
            }
            // Put
            tList[tib.getUid()] = tib;
        }

        public TransferInfoBean get(string direction, TransferInfoBean tib)
        {
            Dictionary<String, TransferInfoBean> tList = getTransferList(direction);
            // A stored bean is returned in place of the argument, so callers share one instance
            // per uid. If the uid is absent, the argument is stored, so a lookup also registers
            // it.
            if (tList.ContainsKey(tib.getUid()))
            {
                tib = tList[tib.getUid()];
            }
            else
            {
                // Hash structure put
                tList[tib.getUid()] = tib;
            }
            return tib;
        }

        /// <summary>
        /// Checks both lists for the uid and marks the matching transfer's files -2. The entry is
        /// not removed and the transfer's own state is not changed.
        /// </summary>
        public void remove(string uid)
        {
            Console.WriteLine("TransferManger : Remove(uid = " + uid + ")");
            Dictionary<String, TransferInfoBean> tList = getTransferList("R");
            if (tList.ContainsKey(uid))
            {
                for (System.Collections.IDictionaryEnumerator it = (System.Collections.IDictionaryEnumerator)tList.GetEnumerator(); it.MoveNext(); )
                {
                    TransferInfoBean tib = (TransferInfoBean)it.Value;
                    Console.WriteLine("tib.getUid() = " + tib.getUid());
                    if (tib.getUid().Equals(uid))
                    {
                        // Only transfers with state 0 or above and not 2 are touched. Files follow
                        // the same rule, so files already at 2 or below 0 keep their state.
                        if ((tib.getState() != 2) && (tib.getState() >= 0)) {
                            foreach (FileInfoBean fib in tib.getFibList())
                            {
                                if (fib.getState() >= 0 && fib.getState() != 2)
                                {
                                    /* Canceled */
                                    fib.setState(-2);
                                }
                            }
                        }
                    }
                }
            }
            // Repeats the receiver pass on the sender list, so a uid held in both lists is marked
            // in both.
            tList = getTransferList("S");
            if (tList.ContainsKey(uid))
            {
                for (System.Collections.IDictionaryEnumerator it = (System.Collections.IDictionaryEnumerator)tList.GetEnumerator(); it.MoveNext(); )
                {
                    TransferInfoBean tib = (TransferInfoBean)it.Value;
                    Console.WriteLine("tib.getUid() = " + tib.getUid());
                    if (tib.getUid().Equals(uid))
                    {
                        if ((tib.getState() != 2) && (tib.getState() >= 0))
                        {
                            foreach (FileInfoBean fib in tib.getFibList())
                            {
                                if (fib.getState() >= 0 && fib.getState() != 2)
                                {
                                    /* Canceled */
                                    fib.setState(-2);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns early on a null uid. Only a matching transfer with state 0 or above and not 2 is
        /// processed. If getFibList yields null, the foreach throws NullReferenceException and the
        /// entry is removed by key. The break is needed because changing the dictionary invalidates
        /// the running enumerator, and the next step would throw.
        /// </summary>
        public void remove(string direction, string uid)
        {
            Console.WriteLine("TransferManager : remove uid = " + uid);
            if (uid == null) return;
            Dictionary<String, TransferInfoBean> tList = getTransferList(direction);
            foreach (KeyValuePair<string, TransferInfoBean> tib in tList)
            {
                TransferInfoBean tibVal = tib.Value;
                Console.WriteLine("tib.getUid() = " + tibVal.getUid());
                if (tibVal.getUid().Equals(uid) && tibVal.getState() != 2 && tibVal.getState() >= 0)
                {
                    try {
                        foreach (FileInfoBean fib in tibVal.getFibList())
                        {
                            if (fib.getState() >= 0 && fib.getState() != 2)
                            {
                                /* Canceled */
                                fib.setState(-2);
                            }
                        }
                    }
                    catch (NullReferenceException)
                    {
                        tList.Remove(uid);
                        break;
                    }
                }
            }

        }

        /// <summary>
        /// Acts only for direction "R" and a non-null tib. delIndex is 1-based: delIndex 1 deletes
        /// the temp file of the first file in the list. A delIndex of 0 or less skips the deletion
        /// but still marks the files through remove(direction, uid).
        /// </summary>
        public void remove(string direction, TransferInfoBean tib, int delIndex)
        {
            if (direction.Equals("R") && tib != null)
            {
                if (tib.getFibList() != null && (delIndex - 1) >= 0)
                {
                    string filename = Utils.getTempFilename(tib.getFibList()[delIndex - 1].getFilename());
                    FileInfo tmpFile = new FileInfo(filename);
                    if (tmpFile.Exists)
                    {
                        tmpFile.Delete();
                    }
                }
                remove(direction, tib.getUid());
            }
        }

        /// <summary>
        /// Unlike remove, this also sets every transfer's own state to -2, even when the transfer
        /// was at 2 or below 0. Entries stay in the dictionary.
        /// </summary>
        public void cancel(string direction)
        {
            Dictionary<string, TransferInfoBean> tList = getTransferList(direction);
            for (System.Collections.IDictionaryEnumerator it = (System.Collections.IDictionaryEnumerator)tList.GetEnumerator(); it.MoveNext(); )
            {
                TransferInfoBean tib = (TransferInfoBean)it.Value;
                if ((tib.getState() != 2) && (tib.getState() >= 0))
                {
                    foreach (FileInfoBean fib in tib.getFibList())
                    {
                        if (fib.getState() >= 0 && fib.getState() != 2)
                        {
                            /* Canceled */
                            fib.setState(-2);
                        }
                    }
                }
                tib.setState(-2);
            }
        }

        /// <summary>
        /// Same marking as cancel(direction), limited to one uid. An absent uid does nothing.
        /// </summary>
        public void cancel(string direction, string uid)
        {
            Dictionary<string, TransferInfoBean> tList = getTransferList(direction);
            if (tList.ContainsKey(uid))
            {
                TransferInfoBean tib = tList[uid];
                if ((tib.getState() != 2) && (tib.getState() >= 0))
                {
                    foreach (FileInfoBean fib in tib.getFibList())
                    {
                        if (fib.getState() >= 0 && fib.getState() != 2)
                        {
                            /* Canceled */
                            fib.setState(-2);
                        }
                    }
                }
                tib.setState(-2);
            }
        }

        /// <summary>
        /// The null check avoids the ArgumentNullException that Dictionary.ContainsKey throws for a
        /// null key. This is the only per-uid path that reliably removes an entry, which lets
        /// isTransfering become false.
        /// </summary>
        public void completed(string direction, string uid)
        {
            if (uid == null) return;
            Dictionary<string, TransferInfoBean> tList = getTransferList(direction);
            if (tList.ContainsKey(uid))
            {
                tList.Remove(uid);
            }
        }

        /// <summary>
        /// The comparison is exact and case-sensitive, so "S", "r" and any other string all map to
        /// the sender list. A null direction throws on Equals.
        /// </summary>
        public Dictionary<string, TransferInfoBean> getTransferList(string direction)
        {
            if (direction.Equals("R"))
            {
                return mReceiverList;
            }
            else
            {
                return mSenderList;
            }
        }

        public void clear()
        {
            mSenderList.Clear();
            mReceiverList.Clear();
        }

        /// <summary>
        /// Gives the same result as getTransferList(direction).ContainsKey(uid).
        /// </summary>
        public bool containList(String direction, String uid)
        {
            Dictionary<string, TransferInfoBean> tList = null;
            if (direction.Equals("R"))
            {
                tList = getTransferList("R");
            }
            else
            {
                tList = getTransferList("S");
            }
            return tList.ContainsKey(uid);
        }

        /// <summary>
        /// tList is never null here. The indexer throws KeyNotFoundException for a missing uid,
        /// unlike get, which registers the bean instead, so call containList first.
        /// </summary>
        public TransferInfoBean getCurrentTransferInfo(string direction, String uid)
        {
            TransferInfoBean tib = null;
            Dictionary<string, TransferInfoBean> tList = null;
            if (direction.Equals("R"))
            {
                tList = getTransferList("R");
            }
            else
            {
                tList = getTransferList("S");
            }
            if (tList != null)
            {
                tib = tList[uid];
            }
            return tib;
        }
    }
}
