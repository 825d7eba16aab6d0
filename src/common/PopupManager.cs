/*
 * Keeps one shared manager that opens, hides and places the application's popups over a main form
 * and its image list view. Two non-modal overlays, the loading form and the no-file form, are
 * built once in setParent, laid over the list view, and moved or resized with it through
 * setPosition, setMove and sizeChanged. The other popups are created on each request and shown
 * modally through MaskedDialog. Their fields are set only while the dialog is open, which is how
 * isVisiblePopup tells that one is showing. setParent must run before any call that touches the
 * two overlays, because they are used without null checks.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Manina.Windows.Forms;
using ZallaRia.Properties;

using ZallaRia.popup;

using ZallaRia.net;
using ZallaRia.bean;

namespace ZallaRia.common
{
public class PopupManager
{
    public const int POPUP_LOADING = 0;
    public const int POPUP_NOFILE = 1;
    public const int POPUP_NETWORK = 2;
    public const int POPUP_SETTING = 3;
    public const int POPUP_REMOTE_PLAY = 4;
    public const int POPUP_TIME_CERTIFICATION = 5;
    public const int POPUP_DORTEREL_CERTIFICATION = 6;
    public const int POPUP_WELCOME_SETTING = 7;
    public const int POPUP_WARNING = 8;
    public const int POPUP_COPY_START = 9;
    public const int POPUP_COPY_EXIST = 10;
    public const int POPUP_FIREWALL_INFOMATION = 11;

    /// <summary>
    /// Created on the first getInstance call and reused afterwards.
    /// </summary>
    private static PopupManager popupManager = null;

    /// <summary>
    /// Handed to NoFileForm and CetiricationPopup only inside setParent, so it must be assigned
    /// before that call; later changes don't reach them.
    /// </summary>
    public static ThreadUIDelegate uideligate;

    private Form parent;
    private ImageListView imageListView;

    LoadingForm mLoadingForm;
    NoFileForm mNoFileForm;

    /// <summary>
    /// Unlike the modal fields below, this one is kept after its dialog closes, so displayText,
    /// isVisible, close and displayNetworkMode can still reach it.
    /// </summary>
    CetiricationPopup mCertificationPopup;

    SettingPopup mSettingPopup;
    NetworkListPopup mNetworkPopup;
    WelcomePopup mWelcomePopup;
    WarningPopup mWarningPopup;
    CopyPopup mCopyPopup;
    FireWallPopup mFirewallPopup;

    private bool bFirstRun = false;

    /// <summary>
    /// Set by the first low-version warning; that warning is then suppressed for the rest of the
    /// manager's life.
    /// </summary>
    private bool bVersionPopupDisplayed = false;
    public static PopupManager getInstance()
    {
        if (popupManager == null)
        {
            popupManager = new PopupManager();
            return popupManager;
        }

        return popupManager;
    }

    public void setParent(Form parent, ImageListView imageListView)
    {
        this.parent = parent;
        this.imageListView = imageListView;

        NoFileForm.uideligate = uideligate;
        CetiricationPopup.uideligate = uideligate;

        mLoadingForm = new LoadingForm(imageListView);
        mNoFileForm = new NoFileForm(imageListView);
    }

    public void setFirstFlag(bool bFirstRun)
    {
        this.bFirstRun = bFirstRun;
    }


    /// <summary>
    /// Acts only on the certification popup, which exists only after
    /// show(POPUP_DORTEREL_CERTIFICATION, callback).
    /// </summary>
    public void displayText(int type, int eventId)
    {
        switch (type)
        {
            case POPUP_DORTEREL_CERTIFICATION:
                // Throws if the certification popup was never shown, because the field is still
                // null.
                mCertificationPopup.displayText(eventId);
                break;
        }
    }




    public void show(int type, PopupCallback callback)
    {
        switch (type)
        {
            case POPUP_DORTEREL_CERTIFICATION:
                // A new popup is created on each call and replaces the previous instance. It is
                // shown modally, so this call returns only once the popup closes.
                mCertificationPopup = new CetiricationPopup(parent);
                mCertificationPopup.setFirstFlag(bFirstRun);
                mCertificationPopup.registeryCallback(callback);
                MaskedDialog.ShowDialog(parent, mCertificationPopup, 9);
                break;
        }
    }


    public DialogResult show(int type)
    {
        DialogResult result = DialogResult.Cancel;

        switch (type)
        {

            case POPUP_LOADING:
                // The loading overlay is not shown while any modal popup, the warning or the copy
                // popup is open. A visible no-file form is hidden first, so the two overlays never
                // show together.
                if (mLoadingForm.Visible || isVisiblePopup()) break;

                if (mWarningPopup != null && mWarningPopup.Visible) break;

                if (mCopyPopup != null && mCopyPopup.Visible) break;

                if (mNoFileForm.Visible)
                {
                    mNoFileForm.Visible = false;
                }

                // The overlay sits 17 pixels above the list view's screen origin and is 42 pixels
                // taller than its client area. Example: a list view at screen (100, 200) with
                // client 800x600 gives location (100, 183) and size 800x642.
                Point pt = imageListView.PointToScreen(Point.Empty);
                pt.Y = pt.Y - 17;
                mLoadingForm.Location = pt;

                Size size = imageListView.ClientSize;
                size.Height = size.Height + 42;
                mLoadingForm.ClientSize = size;

                mLoadingForm.Visible = true;



                mLoadingForm.Show();

                break;
            case POPUP_NOFILE:
                // Shown only if not already visible, and the loading overlay is hidden first.
                if (!mNoFileForm.Visible)
                {
                    if (mLoadingForm.Visible)
                    {
                        mLoadingForm.Visible = false;
                    }

                    Point pt1 = imageListView.PointToScreen(Point.Empty);
                    pt1.Y = pt1.Y - 17;
                    mNoFileForm.Location = pt1;


                    mNoFileForm.Visible = true;

                    Size size1 = imageListView.ClientSize;
                    size1.Height = size1.Height + 42;
                    mNoFileForm.ClientSize = size1;

                    mNoFileForm.Show();
                }
                break;
            case POPUP_NETWORK:
                // The field is non-null only while the dialog is open, which isVisiblePopup relies
                // on.
                mNetworkPopup = new NetworkListPopup();
                result = MaskedDialog.ShowDialog(parent, mNetworkPopup, 2);
                mNetworkPopup = null;
                break;
            case POPUP_SETTING:
                mSettingPopup = new SettingPopup();
                result = MaskedDialog.ShowDialog(parent, mSettingPopup, 1);
                mSettingPopup = null;
                break;
            case POPUP_WELCOME_SETTING:
                mWelcomePopup = new WelcomePopup(parent);
                result = MaskedDialog.ShowDialog(parent, mWelcomePopup, 5);
                mWelcomePopup = null;
                break;
            case POPUP_FIREWALL_INFOMATION:
                mFirewallPopup = new FireWallPopup(parent);
                result = MaskedDialog.ShowDialog(parent, mFirewallPopup, 8);
                mFirewallPopup = null;
                break;


        }
        // Cancel for the overlays and for any type with no case.
        return result;
    }

    public CopyTypeBean showCopyExistPopup(String filename)
    {
        
        mCopyPopup = new CopyPopup(filename);
        CopyTypeBean result = MaskedDialog.ShowCopyDialog(parent, mCopyPopup, 7);
        mCopyPopup = null;

        return result;
    }



    public DialogResult show(int type, String msg)
    {
        DialogResult result = DialogResult.Cancel;

        // The low-version message is matched by its text. The flag is set before the type is
        // checked, so even an unhandled type uses up the single showing.
        if (msg.Equals(Resources.label_low_version_warning))
        {
            if(bVersionPopupDisplayed) return result;
            bVersionPopupDisplayed = true;
        }

        switch (type)
        {
            // Warning and copy-start both open a WarningPopup with the given message.
            case POPUP_WARNING:
            case POPUP_COPY_START:
                mWarningPopup = new WarningPopup(msg);
                result = MaskedDialog.ShowWarningDialog(parent, mWarningPopup, 6);
                mWarningPopup = null;
                break;
        }
        return result;
    }






    public bool isVisible(int type)
    {
        bool bVisible = false;

        switch (type)
        {
            case POPUP_LOADING:
                bVisible = mLoadingForm.Visible;
                break;
            case POPUP_NOFILE:
                bVisible = mNoFileForm.Visible;
                break;

            // Both certification types share one popup; the result is false while it has never
            // been shown.
            case POPUP_TIME_CERTIFICATION:
            case POPUP_DORTEREL_CERTIFICATION:
                if(mCertificationPopup != null)
                    bVisible = mCertificationPopup.Visible;
                break;

            case POPUP_WARNING:
                if (mWarningPopup != null)
                    bVisible = mWarningPopup.Visible;
                break;
        }

        return bVisible;
    }


    public void close(int type)
    {
        switch (type)
        {
            case POPUP_TIME_CERTIFICATION:
            case POPUP_DORTEREL_CERTIFICATION:
                if (mCertificationPopup != null)
                {
                    // The instance stays in the field after closing, so displayText still finds
                    // it.
                    mCertificationPopup.Close();
                    mCertificationPopup.Visible = false;
                }
                break;

        }
    }


    public void setVisible(int type, bool bVisible)
    {

        switch (type)
        {
            case POPUP_LOADING:
                // Throws before setParent, because the overlays don't exist yet.
                mLoadingForm.Visible = bVisible;
                break;
            case POPUP_NOFILE:
                mNoFileForm.Visible = bVisible;
                break;
        }
    }

    public LoadingForm getLoadingForm()
    {
        return mLoadingForm;
    }

    public NoFileForm getNoFileForm()
    {
        return mNoFileForm;
    }

    /// <summary>
    /// Only visible overlays are moved, through their own SetPosition with the given point.
    /// </summary>
    public void setPosition(Point location)
    {
        if (mLoadingForm != null && mLoadingForm.Visible)
        {
            mLoadingForm.SetPosition(location);
        }

        if (mNoFileForm != null && mNoFileForm.Visible)
        {
            mNoFileForm.SetPosition(location);
        }
    }


    /// <summary>
    /// Each visible overlay is placed again from the list view's screen origin, with the same
    /// 17-pixel upward offset used by show.
    /// </summary>
    public void setMove(Point location)
    {
        if (mLoadingForm != null && mLoadingForm.Visible)
        {

            Point pt = imageListView.PointToScreen(Point.Empty);
            pt.Y = pt.Y - 17;
            mLoadingForm.Location = pt;
        }

        if (mNoFileForm != null && mNoFileForm.Visible)
        {
            Point pt = imageListView.PointToScreen(Point.Empty);
            pt.Y = pt.Y - 17;
            mNoFileForm.Location = pt;
        }

    }

    public void sizeChanged(Size size)
    {

        // The size comes from the list view's client area plus 42 pixels and is applied to both
        // overlays, whether they are visible or not.
        Size client = imageListView.ClientSize;
        client.Height = client.Height + 42;

        if (mLoadingForm != null)
            mLoadingForm.setSize(client);

        if (mNoFileForm != null)
            mNoFileForm.setSize(client);
    }


    public void displayNetworkMode(String[] networkList, String selectName)
    {

        // isVisible checks for null first, so CurEvent is read only on an existing popup; the list
        // is passed on only when CurEvent is 1.
        if (isVisible(POPUP_DORTEREL_CERTIFICATION) && mCertificationPopup.CurEvent == 1)
        {
            mCertificationPopup.displayNetworkList(networkList, selectName);
        }
    }

    /// <summary>
    /// True while any modal popup field is set, that is, while one of those dialogs is open; the
    /// certification popup is not counted.
    /// </summary>
    private bool isVisiblePopup()
    {
        bool result = false;
        if (mSettingPopup != null || mNetworkPopup != null || mWarningPopup != null || mCopyPopup != null ||
            mWelcomePopup != null || mFirewallPopup != null)
        {
            result = true;
        }
        return result;
    }

}
}
