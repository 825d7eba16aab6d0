using ZallaRia.bean;

namespace ZallaRia
{
    /// <summary>
    /// Worker-thread messages to Form1.threadUIDelegate (thumbnails, content lists, copies, drops).
    /// </summary>
    public delegate void ThreadUIDelegate(int message, object obj1, object obj2, object obj3);

    /// <summary>
    /// Results of a popup back to its owner (Form1.loadingDialogCallback).
    /// </summary>
    public delegate void PopupCallback(int message, object obj);

    /// <summary>
    /// Local thumbnail pages from LocalImageLoader to Form1.imageLoaderCallback.
    /// </summary>
    public delegate void LocalImageLoaderCallback(int message, object obj1, object obj2, object obj3);

    /// <summary>
    /// A message marshalled to a panel's UI thread.
    /// </summary>
    public delegate void UIDelegate(int message, object obj);

    /// <summary>
    /// Registers or looks up a transfer in Form1.callbackTransferInfo; the senders use the result.
    /// </summary>
    public delegate TransferInfoBean deleTransferInfo(TcpArgBean bean);
}

namespace ZallaRia.util
{
}

namespace ZallaRia.widget
{
}
