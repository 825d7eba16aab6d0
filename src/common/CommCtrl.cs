/*
 * Holds two enums of identifiers used by the UI code. Id names buttons, radio choices and other
 * controls, and EventId names mouse-down and drag-drop events.
 */
using System.Windows.Forms;

namespace ZallaRia.common
{
    public class CommCtrl
    {

        /// <summary>
        /// Members take values from 0 in declaration order, so inserting or reordering a member
        /// changes the number of every later one.
        /// </summary>
        public enum Id
        {
            ID_NETWORK, ID_SETTING, ID_REMOTE, ID_STREAM,
            ID_DELETE, ID_IMAGE, ID_MUSIC,
            ID_VIDEO, ID_DOCUMENT, ID_ARCHIVE, ID_HOST,
            ID_THUMB, ID_CLOSE, ID_SETTING_THUMB, ID_SETTING_NAME_CLEAR_BTN, ID_SETTING_PWD_CLEAR_BTN,
            ID_SETTING_EDIT_BTN, ID_SETTING_DONWLOAD_PATH_EDIT_BTN,
            
            ID_SETTING_HOME_BTN, ID_SETTING_OK_BTN, ID_SETTING_CANCEL_BTN, 
            ID_SETTING_RADIO_PICTURE_STREAM, ID_SETTING_RADIO_PICTURE_SHARE,
            ID_SETTING_RADIO_MUSIC_STREAM, ID_SETTING_RADIO_MUSIC_SHARE,
            ID_SETTING_RADIO_VIDEO_STREAM, ID_SETTING_RADIO_VIDEO_SHARE,
            ID_SETTING_RADIO_DOCUMENT_SHARE, ID_SETTING_RADIO_ARCHIVE_SHARE,

            ID_FILE_RECEIVE_CANCEL, ID_WARNING_OK,
            ID_COPY_AND_REPLACE, ID_DONT_COPY, ID_COPY_RENAME, ID_COPY_CHECK_BOX_BTN,

            ID_TRIAL_BTN, ID_CERTIFICATION_CLOSE, ID_PREVIEW
        }



        public enum EventId
        {
            MOUSE_DOWN, DRAGDROP
        }


    }
}
