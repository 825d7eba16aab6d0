/*
 * Pixel positions, sizes and RGB components for the main window's panels, buttons, labels and
 * dialogs. Many values are derived from others, so editing a const shifts every const that depends
 * on it when compiled. The public static int fields, unlike the consts, can be reassigned at run
 * time and are read fresh each time they are used.
 */
namespace ZallaRia.common
{
    class LayoutAxis
    {
        //윈도우
        public const int WINDOW_WIDTH = 1046;
        /// <summary>
        /// Height of the title strip. The *_TOP_LOCATION_Y values below are 28, which places those
        /// top panels directly under this strip.
        /// </summary>
        public const int WINDOW_HEIGHT = 28;
        public static int WARNING_WINDOW_X = 334; //편리한 사용을 위해 종료 팝업창 위치 변경
        public static int WARNING_WINDOW_Y = 138; //편리한 사용을 위해 종료 팝업창 위치 변경

        //Top Panel
        public static int PANEL_WARNING_TOP_LOCATION_X = 0;
        public static int PANEL_WARNING_TOP_LOCATION_Y = 28;
        /// <summary>
        /// Same width as WINDOW_WIDTH, so the top panel spans the whole window.
        /// </summary>
        public const int PANEL_TOP_WIDTH = 1046;
        public const int PANEL_TOP_HEIGHT = 50;

        //Host Panel
        public const int PANEL_HOST_LOCATION_X = 0;
        /// <summary>
        /// The host panel starts at y 50, directly below the 50-pixel top panel.
        /// </summary>
        public const int PANEL_HOST_LOCATION_Y = PANEL_TOP_HEIGHT;
        public const int PANEL_HOST_HEIDHT = 70;

        //Category Panel 사용되지 않는 항목.
        public const int PANEL_CATEGORY_LOCATION_X = 0;
        /// <summary>
        /// 50 + 70 = 120, matching the trailing note.
        /// </summary>
        public const int PANEL_CATEGORY_LOCATION_Y = PANEL_TOP_HEIGHT + PANEL_HOST_HEIDHT; //120
        public const int PANEL_CATEGORY_WIDTH = 232;
        /// <summary>
        /// 649 - (120 + 30) = 499 pixels.
        /// </summary>
        public const int PANEL_CATEGORY_HEIGHT = 649 - (PANEL_CATEGORY_LOCATION_Y + 30);
        /// <summary>
        /// Red, green and blue components (0 to 255) of the category background colour.
        /// </summary>
        public const int COLOR_CATEGORY_BACKGROUND_RED = 103;
        public const int COLOR_CATEGORY_BACKGROUND_GREEN = 112;
        public const int COLOR_CATEGORY_BACKGROUND_BLUE = 118;

        /// <summary>
        /// The message location repeats the window pair (290, 40).
        /// </summary>
        public static int WARNING_MSG_LOCATION_X = 290;
        public static int WARNING_MSG_LOCATION_Y = 40;
        public static int WARNING_MSG_WINDOW_X = 290;
        public static int WARNING_MSG_WINDOW_Y = 40;

        //Logo
        public const int PIC_LOGO_LOCATION_X = 13;
        public const int PIC_LOGO_LOCATION_Y = 15;
        public const int PIC_LOGO_WIDTH = 93;
        public const int PIC_LOGO_HEIGHT = 21;
        //Trial
        public const int TRIAL_BG_LOCATION_X = 115;
        public const int TRIAL_BG_LOCATION_Y = 15;
        public const int TRIAL_BG_WIDTH = 90;
        public const int TRIAL_BG_HEIGHT = 26;
        public const int TRIAL_BTN_LOCATION_X = 120;
        public const int TRIAL_BTN_LOCATION_Y = 20;
        public const int TRIAL_BTN_WIDTH = 37;
        public const int TRIAL_BTN_HEIGHT = 16;

        //Button Top
        public const int BTN_TOP_WIDTH = 30;
        public const int BTN_TOP_HEIGHT = 30;

        public const int BTN_SETTING_LOCATION_X = 905;
        public const int BTN_SETTING_LOCATION_Y = 10;
        /// <summary>
        /// 905 + 48 = 953, and SEND_LOCATION_X is 905 + 96 = 1001. With a 30-pixel button width,
        /// the send button spans 1001 to 1031, inside the 1046-pixel top panel.
        /// </summary>
        public const int BTN_REMOTE_LOCATION_X = BTN_SETTING_LOCATION_X + 48;
        public const int BTN_REMOTE_LOCATION_Y = 10;
        public const int BTN_SEND_LOCATION_X = BTN_SETTING_LOCATION_X + 96;
        public const int BTN_SEND_LOCATION_Y = 10;

        //Button Host 호스트 넘나리 크기, 큰 버튼, 3개, 호스트 정보 넣은 것, 마우스 오버 할시 바뀌는 버튼.
        public const int BTN_HOST_LOCATION_X = 116;
        public const int BTN_HOST_LOCATION_Y = 6;
        public const int BTN_HOST_WIDTH = 116;
        public const int BTN_HOST_HEIGHT = 70;

        //Thumb
        public const int PIC_HOST_THUMB_LOCATION_X = 5;
        public const int PIC_HOST_THUMB_LOCATION_Y = 5;
        public const int PIC_HOST_THUMB_WIDTH = 50;
        public const int PIC_HOST_THUMB_HEIGHT = 50;
        public const int LABEL_DEVICE_TXT_LOCATION_X = 63;
        public const int LABEL_DEVICE_TXT_LOCATION_Y = 20;
        public const int LABEL_DEVICE_TXT_WIDTH = 50;
        public const int LABEL_DEVICE_TXT_HEIGHT = 16;
        public const int LABEL_DEVICE_NAME_LOCATION_X = 63;
        /// <summary>
        /// 20 + 16 = 36, so the name label starts exactly where the device text label ends.
        /// </summary>
        public const int LABEL_DEVICE_NAME_LOCATION_Y = LABEL_DEVICE_TXT_LOCATION_Y + LABEL_DEVICE_TXT_HEIGHT;

        //Button Category
        public const int BTN_CATEGORY_WIDTH = 232;
        public const int BTN_CATEGORY_HEIGHT = 40;
        public const int BTN_CATEGORY_IMAGE_LOCATION_X = 5;
        public const int BTN_CATEGORY_IMAGE_LOCATION_Y = 0;
        public const int BTN_CATEGORY_MUSIC_LOCATION_X = 5;
        /// <summary>
        /// Each button is placed one height below the previous: image 0, music 40, video 80,
        /// document 120, archive 160, for a total of 200 pixels.
        /// </summary>
        public const int BTN_CATEGORY_MUSIC_LOCATION_Y = BTN_CATEGORY_IMAGE_LOCATION_Y + BTN_CATEGORY_HEIGHT;
        public const int BTN_CATEGORY_VIDEO_LOCATION_X = 5;
        public const int BTN_CATEGORY_VIDEO_LOCATION_Y = BTN_CATEGORY_MUSIC_LOCATION_Y + BTN_CATEGORY_HEIGHT;
        public const int BTN_CATEGORY_DOCUMENT_LOCATION_X = 5;
        public const int BTN_CATEGORY_DOCUMENT_LOCATION_Y = BTN_CATEGORY_VIDEO_LOCATION_Y + BTN_CATEGORY_HEIGHT;
        public const int BTN_CATEGORY_ARCHIVE_LOCATION_X = 5;
        public const int BTN_CATEGORY_ARCHIVE_LOCATION_Y = BTN_CATEGORY_DOCUMENT_LOCATION_Y + BTN_CATEGORY_HEIGHT;
        public const int PIC_CATEGORY_LOCATION_X = 14;
        public const int PIC_CATEGORY_LOCATION_Y = 0;
        public const int PIC_CATEGORY_WIDTH = 40;
        public const int PIC_CATEGORY_HEIGHT = 40;
        /// <summary>
        /// 199 + 16 = 215, which keeps the marker inside the 232-pixel button width.
        /// </summary>
        public const int NEW_CATEGORY_LOCATION_X = 199;
        public const int NEW_CATEGORY_LOCATION_Y = 12;
        public const int NEW_CATEGORY_WIDTH_X = 16;
        public const int NEW_CATEGORY_WIDTH_Y = 16;
        public const int LABEL_CATEGORY_LOCATION_X = 60;
        public const int LABEL_CATEGORY_LOCATION_Y = 11;
        public const int LABEL_CATEGORY_WIDTH = 156;
        public const int LABEL_CATEGORY_HEIGHT = 18;
        public const int COLOR_CATEGORY_TXT_RED = 227;
        public const int COLOR_CATEGORY_TXT_GREEN = 233;
        public const int COLOR_CATEGORY_TXT_BLUE = 236;
        /// <summary>
        /// The selected-text colour (24, 27, 28) is the same as Const.COLOR_THUMB_BACKGROUND.
        /// </summary>
        public const int COLOR_CATEGORY_SEL_TXT_RED = 24;
        public const int COLOR_CATEGORY_SEL_TXT_GREEN = 27;
        public const int COLOR_CATEGORY_SEL_TXT_BLUE = 28;

        //Category Content Lab
        public const int PIC_CATEGORY_THUMBVIEWER_LOCATION_X = 20;
        public const int PIC_CATEGORY_THUMBVIEWER_LOCATION_Y = 211;
        public const int PIC_CATEGORY_THUMBVIEWER_WIDTH = 192;
        public const int PIC_CATEGORY_THUMBVIEWER_HEIGHT = 192;
        /// <summary>
        /// The filename, size and path labels share the thumbnail's x (20) and width (192). They
        /// stack below it: thumbnail 211 to 403, filename 408 to 448, size 450 to 466, path 470 to
        /// 502.
        /// </summary>
        public const int LABEL_CATEGORY_FILENAME_LOCATION_X = PIC_CATEGORY_THUMBVIEWER_LOCATION_X;
        public const int LABEL_CATEGORY_FILENAME_LOCATION_Y = 408;
        public const int LABEL_CATEGORY_FILENAME_WIDTH = PIC_CATEGORY_THUMBVIEWER_WIDTH;
        public const int LABEL_CATEGORY_FILENAME_HEIGHT = 40;
        public const int COLOR_CATEGORY_FILENAME_TXT_RED = 254;
        public const int COLOR_CATEGORY_FILENAME_TXT_GREEN = 254;
        public const int COLOR_CATEGORY_FILENAME_TXT_BLUE = 254;
        public const int LABEL_CATEGORY_FILESIZE_LOCATION_X = PIC_CATEGORY_THUMBVIEWER_LOCATION_X;
        public const int LABEL_CATEGORY_FILESIZE_LOCATION_Y = 450;
        public const int LABEL_CATEGORY_FILESIZE_WIDTH = PIC_CATEGORY_THUMBVIEWER_WIDTH;
        public const int LABEL_CATEGORY_FILESIZE_HEIGHT = 16;
        /// <summary>
        /// All-zero components give black text.
        /// </summary>
        public const int COLOR_CATEGORY_FILESIZE_TXT_RED = 0;
        public const int COLOR_CATEGORY_FILESIZE_TXT_GREEN = 0;
        public const int COLOR_CATEGORY_FILESIZE_TXT_BLUE = 0;
        public const int LABEL_CATEGORY_FILEPATH_LOCATION_X = PIC_CATEGORY_THUMBVIEWER_LOCATION_X;
        public const int LABEL_CATEGORY_FILEPATH_LOCATION_Y = 470;
        public const int LABEL_CATEGORY_FILEPATH_WIDTH = PIC_CATEGORY_THUMBVIEWER_WIDTH;
        public const int LABEL_CATEGORY_FILEPATH_HEIGHT = 32;
        public const int COLOR_CATEGORY_FILEPATH_TXT_RED = 0;
        public const int COLOR_CATEGORY_FILEPATH_TXT_GREEN = 0;
        public const int COLOR_CATEGORY_FILEPATH_TXT_BLUE = 0;

        //Panel Image List
        public const int IMAGE_LIST_WIDTH_RANGE = 128;
        public const int IMAGE_LIST_HEIGHT_RANGE = 150;

        //Setting Dialog(설정 팝업)
        public static int SETTING_WINDOW_X = 334;
        public static int SETTING_WINDOW_Y = 575;
        public static int COLOR_SETTING_RED = 54;
        public static int COLOR_SETTING_GREEN = 54;
        public static int COLOR_SETTING_BLUE = 56;
        public static int PANEL_SETTING_TOP_LOCATION_X = 0;
        public static int PANEL_SETTING_TOP_LOCATION_Y = 28;
        /// <summary>
        /// The thumbnail occupies x 23 to 103, and the profile name text box starts at 114, just to
        /// its right.
        /// </summary>
        public static int PIC_SETTING_THUMB_LOCATION_X = 23;
        public static int PIC_SETTING_THUMB_LOCATION_Y = 62;
        public static int PIC_SETTING_THUMB_WIDTH = 80;
        public static int PIC_SETTING_THUMB_HEIGHT = 80;

        //프로파일 이름 창
        public static int TEXTBOX_PROFILENAME_LOCATION_X = 114;
        public static int TEXTBOX_PROFILENAME_LOCATION_Y = 72;
        public static int PIC_PROFILENAME_THUMB_WIDTH = 151;
        public static int PIC_PROFILENAME_THUMB_HEIGHT = 32;
        /// <summary>
        /// Equal components give a neutral grey.
        /// </summary>
        public static int COLOR_SETTING_EXTRA_RED   = 153;
        public static int COLOR_SETTING_EXTRA_GREEN = 153;
        public static int COLOR_SETTING_EXTRA_BLUE  = 153;

        //Network Setting Dialog
        public static int NSETTING_WINDOW_X = 334;
        public static int NSETTING_WINDOW_Y = 568;
        public static int COLOR_NSETTING_RED = 54;
        public static int COLOR_NSETTING_GREEN = 54;
        public static int COLOR_NSETTING_BLUE = 56;
        public static int PANEL_NSETTING_TOP_LOCATION_X = 0;
        public static int PANEL_NSETTING_TOP_LOCATION_Y = 28;

        //Certification Dialog
        public static int CERTIFICATION_WINDOW_X = 492;
        public static int CERTIFICATION_WINDOW_Y = 352;

        //Firewall Dialog
        public static int FIREWALL_WINDOW_X = 612;
        public static int FIREWALL_WINDOW_Y = 468;

        //Remote Dialog
        public static int COLOR_REMOTE_RED = 54;
        public static int COLOR_REMOTE_GREEN = 54;
        public static int COLOR_REMOTE_BLUE = 56;
        public static int PANEL_REMOTE_TOP_LOCATION_X = 0;
        public static int PANEL_REMOTE_TOP_LOCATION_Y = 28;
        public static int MREMOTE_WINDOW_X = 334;
        public static int MREMOTE_WINDOW_Y = 544;
        /// <summary>
        /// The maximum image area is 100 pixels wider and 100 taller than the minimum (334 × 244).
        /// </summary>
        public static int IREMOTE_PIC_MAX_X = 434; //이미지 원격창 너비
        public static int IREMOTE_PIC_MAX_Y = 344; //이미지 원격창 높이
        public static int IREMOTE_PIC_MIN_X = 334;
        public static int IREMOTE_PIC_MIN_Y = 244;

        //Sending Dialog
        public static int SENDING_WINDOW_X = 334;
        public static int SENDING_WINDOW_Y = 542;
        public static int COLOR_SENDING_RED = 54;
        public static int COLOR_SENDING_GREEN = 54;
        public static int COLOR_SENDING_BLUE = 56;
        public static int PANEL_SENDING_TOP_LOCATION_X = 0;
        public static int PANEL_SENDING_TOP_LOCATION_Y = 28;
    }
}
