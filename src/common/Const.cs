/*
 * Gathers the program's shared constants into nested classes: message and event codes for the UI,
 * host finder and TCP protocol, ports, registry key and value names, default setting values,
 * setting indices, transfer and media states, and paths. Most message groups are built as a
 * private base plus an offset, so each group keeps its own block of numbers (0, 100, 200, 300,
 * 400), though some blocks overlap between groups. Most members are const and are copied into
 * callers when compiled. The few static fields can be reassigned at run time and are read fresh at
 * each use. The static readonly paths are computed once, when their class is first initialized.
 */
using System;
using System.Drawing;
using Microsoft.Win32;


namespace ZallaRia.common
{
    /// <summary>
    /// 프로젝트에서 사용할 상수정의
    /// </summary>
    public class Const
    {
        public const int NAME_MAX_LENGTH = 16;
        /// <summary>
        /// Upper bound on a Windows file path length in characters; the trailing note quotes the
        /// exception the platform raises when a directory path is too long.
        /// </summary>
        public const int WINDOWS_FILE_MAXLENGTH = 239;//PathTooLongException: 경로가 너무 깁니다. 디렉터리를 만들 수 없습니다.
        /// <summary>
        /// Equals int.MaxValue (2^31 - 1 bytes, just under 2 GB), the same bound that
        /// TcpMsgEvent.ERROR_STREAMING_MAX_SIZE's note gives as the sharing limit.
        /// </summary>
        public const int STREAMING_MAX_SIZE = 2147483647;

        /// <summary>
        /// Number of items per range when local and host content lists are handled in ranges; both
        /// lists use 50.
        /// </summary>
        public const int LOCAL_CONTENTLIST_RANGE_COUNT = 50;
        public const int HOST_CONTENTLIST_RANGE_COUNT = 50;
        
        /// <summary>
        /// Timing values for the search dialog text, the dongle search, network changes and
        /// DISTROY_TIME; their unit is set by the code that reads them.
        /// </summary>
        public const int SEARCH_DIALOG_TEXT_DISPLAY_TIME = 2000;
        public const int DONGLE_SEARCH_TIME = 7000;
        public const int NETWORK_CHANGE_TIME = 3000;

        public const int DISTROY_TIME = 2000;

        /// <summary>
        /// Category numbers; they go over the wire as text and match CategoryPanel and LocalFileList.
        /// </summary>
        public const int CATEGORY_IMAGE = 1;
        public const int CATEGORY_MUSIC = 2;
        public const int CATEGORY_VIDEO = 3;
        /// <summary>
        /// The numbering skips 4, so document is 5 and archive is 6. These values cannot serve as
        /// contiguous array indices; Preperence numbers the same kinds 0 to 4 instead (document 5
        /// corresponds to Preperence.DOCUMENT 3).
        /// </summary>
        public const int CATEGORY_DOCUMENT = 5;
        public const int CATEGORY_ARCHIEVE = 6;

        public const int THUMB_SIZE = 190;
        /// <summary>
        /// Full scale for progress values, so 100 means a transfer is complete and 50 means half
        /// done.
        /// </summary>
        public const int Progress_MAX = 100;
        public const string DEFAULT_THUMBNAIL_NOTIFY = "0";
        /// <summary>
        /// Alias of Path.TEMP_EXT_COPY (".copy"); this is legal as a const only because the source
        /// is also a const, and changing one changes both.
        /// </summary>
        public const string REGISTER_POSTFIX = Path.TEMP_EXT_COPY;

        public class Category
        {
            /// <summary>
            /// The first three names reuse the Mimetype words "image", "music" and "video".
            /// DOCUMENT and ARCHIVE are plain words and are not the full MIME strings in Mimetype,
            /// so they never compare equal to those.
            /// </summary>
            public const string IMAGE = Mimetype.MIMETYPE_IMAGE;
            public const string MUSIC = Mimetype.MIMETYPE_MUSIC;
            public const string VIDEO = Mimetype.MIMETYPE_VIDEO;
            public const string DOCUMENT = "document";
            public const string ARCHIVE = "archive";
        }

        public class ThreadEvent
        {
            /// <summary>
            /// Shares the number 403 with UiUpdateMsg.UI_UPDATE_LOCAL_LIST_HOST_SELECT (400 + 3),
            /// so a receiver must tell the two apart by where the code came from.
            /// </summary>
            public const int SEARCH_FILE_DONE = 403;
        }
        
        /// <summary>
        /// Unlike the const members, this is a mutable static shared by the whole process; any code
        /// that assigns it changes the behaviour seen by every later reader.
        /// </summary>
        public static bool CHECK_CERTIFICATION = true;
        
        /// <summary>
        /// Starts at 1.0 and keeps that value until some code assigns a weight for the current
        /// screen DPI.
        /// </summary>
        public static float DPI_WEIGHT = 1.0f; //현재 화면의 DPI에 따른 UI 가중치

        /// <summary>
        /// Same RGB triple (24, 27, 28) as LayoutAxis's COLOR_CATEGORY_SEL_TXT components, so
        /// thumbnail backgrounds and selected category text share one colour.
        /// </summary>
        public static Color COLOR_THUMB_BACKGROUND = System.Drawing.Color.FromArgb(24, 27, 28);
        /// <summary>
        /// Logging-to-file switch, off unless assigned true at run time.
        /// </summary>
        public static bool bLogFile = false;

        /// <summary>
        /// 어플리케이션 정보
        /// </summary>
        public class AppInfo
        {
            public const string PREFIX = "QWER";
            public const string VERSION = "1.00";
            public const string KEYWORD = "PriroRio";
            public const string PC_VERSION = "Ver. 1.0.18";
            /// <summary>
            /// 86,400,000 = 24 × 60 × 60 × 1000, so one day in milliseconds. Multiplying by
            /// TIME_CERTIFICATION_DAY (30) gives 2,592,000,000, which exceeds int.MaxValue; because
            /// this field is long, that product is computed as long and does not overflow.
            /// </summary>
            public const long TIME_CERTIFICATION_LIMIT = 86400000;  //24시간     
            public const int TIME_CERTIFICATION_DAY = 30;

            // .Net 프레임웍
            public const string DOTNET_FRAMEWORK_MINOR_VER = "v3.5";

            //Windows Media Player
            public const string WMP_MAJOR_VER = "11";
            /// <summary>
            /// The leading backslash lets this be appended straight onto a folder path string with
            /// no separator added.
            /// </summary>
            public const string WMP_DLL_NAME = @"\wmp.dll";
        }

        /// <summary>
        /// 제품의 디폴트 path 정의
        /// </summary>
        public class Path
        {
            public static string PROGRAM_FOLDER = "" ;
            /// <summary>
            /// Leading backslash for direct concatenation, matching WMP_DLL_NAME.
            /// </summary>
            public const string APP_PATH = @"\PriroRio";
            /// <summary>
            /// GetFullPath on a path that starts with a separator but has no drive resolves against
            /// the drive of the current directory; for example, a current directory of D:\work
            /// yields D:\ plus the folder name. The value is fixed at type initialization, so later
            /// changes to the current directory do not move it.
            /// </summary>
            public static readonly string ROOT = System.IO.Path.GetFullPath(System.IO.Path.DirectorySeparatorChar + "PriroRio");
            /// <summary>
            /// The download folder sits directly under ROOT and is computed after it, because
            /// static initializers run in textual order.
            /// </summary>
            public static readonly string DOWNLOAD = System.IO.Path.Combine(ROOT, "Download");
            public const string TEMP_EXT = @".wc";
            public const string TEMP_EXT_COPY = @".copy";
            /// <summary>
            /// Has backslashes on both sides, so concatenation can place it between a folder path
            /// and a file name. It is static rather than const, so it can be replaced at run time.
            /// </summary>
            public static string THUMBFILE_PATH = @"\Thumbfile\";
        }

        /// <summary>
        /// 인증처리를 위한 Time Result 정의
        /// </summary>
        public class DateCheckResult
        {
            /// <summary>
            /// Outcome codes 0 to 3 of the date-based certification check; 0 is the only success
            /// value.
            /// </summary>
            public const int RESULT_SUCCESS = 0;    // 성공
            public const int RESULT_VERSION_LOW = 1; // 버전이 낮음.
            public const int RESULT_DATE_EXPIRED = 2; // 기간 만료
            public const int RESULT_NEW_INSTALLED = 3; //new installer.
        }

        public class SearchDialogEvent
        {
            /// <summary>
            /// Event codes 0 to 7 for the search dialog, numbered apart from the other message
            /// groups.
            /// </summary>
            public const int DG_INIT    = 0;
            public const int DG_NOT_FOUND = 1;
            public const int DG_FOUND = 2;
            public const int DG_FORM_CLOSE = 3 ;
            public const int DG_SEARCH  = 4;
            public const int DG_NETWORK_SEARCH = 5;
            public const int DG_CERTIFICATION_PASS = 6;
            public const int DG_SET_THREADCOUNT = 7;
        }

        public class DialogyType
        {
            /// <summary>
            /// Twelve dialog kinds numbered 0 to 11, with BASE as 0.
            /// </summary>
            public const int BASE       = 0;
            public const int SETTING    = 1;
            public const int NETWORK_LIST = 2;
            public const int REMOTE     = 3;
            public const int SENDING    = 4;
            public const int WELCOME_SETTING = 5;
            public const int WARNING    = 6;
            public const int COPY = 7;
            public const int FIREWALL_INFO = 8;
            public const int CERTIFICATION = 9;
            public const int DELETE = 10;
            public const int RECEIVE_CANCEL = 11;
        }

        public class CopyType
        {
            /// <summary>
            /// BASE and NONE (0 and 4) bracket the three choices REPLACE, DONT_COPY and RENAME (1
            /// to 3).
            /// </summary>
            public const int BASE       = 0;
            public const int REPLACE    = 1;
            public const int DONT_COPY  = 2;
            public const int RENAME     = 3;
            public const int NONE       = 4;
        }

        /// <summary>
        /// reg key
        /// </summary>
        public class RegKey
        {
            /// <summary>
            /// Path of the program's own registry key. TIMECERTIFICATION_SUB_KEY and
            /// PERMISSION_SUB_KEY name subkeys beneath it; the later strings in this class are
            /// value names or separate paths.
            /// </summary>
            public const string SUB_KEY = @"Software\Privinix";
            public const string TIMECERTIFICATION_SUB_KEY = @"Var";
            public const string PERMISSION_SUB_KEY = @"Info";

            /* 인증 관련 - 정보 저장, 시작 */
            public const string TIME_SETUP_KEY   = "Sd";
            public const string TIME_CURRENT_KEY = "Cd";
            public const string TIME_SETUP_VERSION_KEY = "Version";

            /* 인증 관련 - 정보 저장, 끝 */
            public const string UID_KEY          = "Uid";
            public const string NAME_KEY         = "Name";
            public const string PASSWORD_KEY     = "Sub";
            public const string SHARE_DRIVE_KEY  = "ShareDrive";
            public const string THUMBNAIL_KEY    = "Thumbnail";
            public const string ROOT_KEY         = "Root";
            public const string DOWNLOAD_KEY     = "Download";
            public const string MODE_IMAGE_KEY   = "ModeImage";
            public const string MODE_MUSIC_KEY   = "ModeMusic";
            public const string MODE_VIDEO_KEY   = "ModeVideo";
            public const string STREAMING_KEY    = "Streaming"; // 보드/PC간 연동   
            public const string SHARE_IMAGE_KEY  = "ShareImage";
            public const string SHARE_MUSIC_KEY  = "ShareMusic";
            public const string SHARE_VIDEO_KEY  = "ShareVideo";
            public const string SHARE_DOCUMENT_KEY = "ShareDocument";
            public const string SHARE_ARCHIVE_KEY  = "ShareArchive";
            public const string CERTIFICATION_KEY= "Mode";
            /// <summary>
            /// The trailing backslash lets a version subkey be appended directly, e.g. this path +
            /// AppInfo.DOTNET_FRAMEWORK_MINOR_VER gives "...\NDP\v3.5".
            /// </summary>
            public const string DOT_NET_FRAMEWORK_SETUP = @"Software\Microsoft\NET Framework Setup\NDP\";
            /// <summary>
            /// A separate path with its own subkey (TIME_EXPIRED_SUB_KEY), not under SUB_KEY.
            /// </summary>
            public const string TIME_EXPIRED_KEY = @"Software\Microsoft\";
            public const string TIME_EXPIRED_SUB_KEY = @"Agent";
          
            /// <summary>
            /// 인증 카운트가 완료되지 않음. Installer의 경우 값을 지워서 처리해야 함. 레지스트러를 
            /// HKLM, HKCU에 저장하는데, 레거시 사용자와 Windows의 계정 정책의 충돌 관계에서, 사용자가
            /// 계정등급을 바꾸게 되면, 반대쪽의 registry는 이전데이터를 보유할 수 밖에 없다. 
            /// WindowsHKLM에 DataExpired 값을 넣어 레지스트리의 체크를 막아야만 한다.
            /// 값이 true이면 만기인 것, 1 false이면 아직 여지가 있는 것, true 이면 0
            /// </summary>
            public const string TIME_EXPIRED_UNLIMITED_KEY = "Un"; // 무제한 key
           
            /// <summary>
            /// 인증 관련 레지스트리 정보
            /// </summary>
            public const string TIME_EXPIRED_SETUP_VALUE = "Stk";
            public const string TIME_EXPIRED_CURRENT_VALUE = "Ctk";
            
            public const string TIME_EXPIRED_FAIL = "Ftk";

        }

        /// <summary>
        /// default value
        /// </summary>
        public class Default
        {
            /// <summary>
            /// default IP config
            /// </summary>
            public const string NONE_IP = "127.0.0.1";

            /// <summary>
            /// UID는 상용에서 UID를 DB에 넣어 놓을것이므로 key를 보고 값이 있으면 DB로 체크하여 처리하면 될 것임
            /// </summary>
            public const string UID = "000000000000";
            public const string NAME = "PC";
            public const string PASSWORD = "0000";
            public const string SHARE_DRIVE = @"C:\";
            public const string THUMBNAIL = "DEFAULT_THUMBNAIL";
            /// <summary>
            /// Static readonly copy of Path.ROOT, taken when Default is first initialized. Reading
            /// it triggers Path's initialization first, so it always holds the computed path.
            /// </summary>
            public static readonly string ROOT = Path.ROOT;
            public static readonly string DOWNLOAD = Path.DOWNLOAD;
            /// <summary>
            /// String forms of the send mode that do not match the SendMode integers:
            /// SendMode.STREAMING is 0 but this STREAMING string is "1". Convert between them by
            /// name rather than by parsing the digit.
            /// </summary>
            public const string FILE = "0";
            public const string STREAMING = "1";
            /// <summary>
            /// Each share flag is a letter when the category is shared and the same letter plus "N"
            /// when it is not, e.g. "I" and "IN". Both start with the letter, so a prefix test
            /// matches both values and the whole string must be compared.
            /// </summary>
            public const string SHARE_IMAGE = "I";
            public const string SHARE_IMAGE_NONE = "IN";
            public const string SHARE_MUSIC = "M";
            public const string SHARE_MUSIC_NONE = "MN";
            public const string SHARE_VIDEO = "V";
            public const string SHARE_VIDEO_NONE = "VN";
            public const string SHARE_DOCUMENT = "D";
            public const string SHARE_DOCUMENT_NONE = "DN";
            public const string SHARE_ARCHIVE = "A";
            public const string SHARE_ARCHIVE_NONE = "AN";
            /// <summary>
            /// Same letter/letter+"N" pattern as the share flags, applied to certification.
            /// </summary>
            public const string CERTIFICATION = "C";
            public const string CERTIFICATION_NONE = "CN";

        }

        /// <summary>
        /// Setting value index
        /// </summary>
        public class SettingIndex
        {
            /// <summary>
            /// Positions 0 to 14 in an ordered list of fifteen settings. The order differs from
            /// RegKey's declaration order: UID and CERTIFICATION come last, after the share flags.
            /// </summary>
            public const int NAME = 0;
            public const int PASSWORD = 1;
            public const int THUMBNAIL = 2;
            public const int ROOT = 3;
            public const int DOWNLOAD = 4;
            public const int SEND_MODE_IMAGE = 5;
            public const int SEND_MODE_MUSIC = 6;
            public const int SEND_MODE_VIDEO = 7;
            public const int SHARE_IMAGE = 8;
            public const int SHARE_MUSIC = 9;
            public const int SHARE_VIDEO = 10;
            public const int SHARE_DOCUMENT = 11;
            public const int SHARE_ARCHIVE = 12;
            public const int UID = 13;
            public const int CERTIFICATION = 14;
        }

        /// <summary>
        /// MODE
        /// </summary>
        public class SendMode
        {
            /// <summary>
            /// Integer send modes; note that the Default string values run the other way round.
            /// </summary>
            public const int STREAMING = 0;
            public const int FILE      = 1;
        }

        public class ContextMenu
        {
            public const string Add     = "Add";      // 프로파일 추가 입력시
            public const string Update  = "Update";   // 프로파일 변경시
            public const string Delete  = "Delete";   // 프로파일 삭제시
        }
   
        public class Mimetype
        {
            /// <summary>
            /// The first three entries are category words, not MIME types; Category reuses them.
            /// </summary>
            public const string MIMETYPE_IMAGE = "image";
            public const string MIMETYPE_MUSIC = "music";
            public const string MIMETYPE_VIDEO = "video";
            public const string MIMETYPE_DOCUMENT_HWP = "application/x-hwp";
            public const string MIMETYPE_DOCUMENT_DOC = "application/msword";
            public const string MIMETYPE_DOCUMENT_PPT = "application/vnd.ms-powerpoin";
            public const string MIMETYPE_DOCUMENT_XLS = "application/vnd.ms-excel";
            public const string MIMETYPE_DOCUMENT_HTM = "text/html";
            public const string MIMETYPE_DOCUMENT_PDF = "application/pdf";
            public const string MIMETYPE_DOCUMENT_TXT = "application/txt";
            public const string MIMETYPE_ARCHIVE = "application/zip";
            public const string MIMETYPE_ANDROID_APK = "application/apk";
            /// <summary>
            /// Differs from Path.TEMP_EXT_COPY only by the leading dot ("copy" vs ".copy").
            /// </summary>
            public const string MIMETYPE_COPYING = "copy";
           
        }

        /// <summary>
        /// 인증 정보
        /// </summary>
        public class Certificate
        {
            /// <summary>
            /// Certification flags kept as the strings "0" and "1", not as bool.
            /// </summary>
            public const string FALSE = "0";
            public const string TRUE = "1";
        }

        public class DeviceId
        {
            public const string CP = "CP";
            public const string DG = "DG";
            /// <summary>
            /// Equals Default.NAME ("PC").
            /// </summary>
            public const string PC = "PC";
        }
        
        public class Port
        {
            /// <summary>
            /// TCP Port
            /// </summary>
            public const int TCP              = 13850;          //0.13파일 전송 및 컨텐츠 정보서버
            public const int TCP_SERVER       = 13852;          //1.콘텐츠리스트 리퀘스트, 썸네일 리퀘스트
            public const int HTTP_SERVER      = 13853;          //2.데이터 출력 서버
            public const int HOST_REMOVE_SERVER = 13854;
            /// <summary>
            /// UDP Port
            /// </summary>
            public const int UDP              = 13851;          //0.고스트 파인더
            public const int UDP_BIND         = 13859;          //1.파인더 C->S,S->C 바인드 포트 서버 && 미디어 정보 요청
            public const int TCP_SIMPLE_SERVER= 13862;          //1.라이선스 인증 서버
        }

        public class Direction
        {
            /// <summary>
            /// One-letter direction codes, "S" for sending and "R" for receiving.
            /// </summary>
            public const string SEND     = "S";
            public const string RECEIVER = "R";
        }

        /// <remarks> 
        /// Only TcpServer, TcpClient
        /// 	xx	Normal		 xx.Senderserver:TCPState
        /// 	xx	Busy		 xx.Sendserver:TCPState
        /// 	xx.TcpClient:Normal
        /// 	xx.TcpClient:Busy
        /// </remarks> 
        public class TCPState
        {
                /// <summary>
                /// Two states only; 0 is normal and 1 is busy.
                /// </summary>
                public const int NORMAL = 0;
                public const int BUSY   = 1;
        }

        public class TransferState
        {
            /// <summary>
            /// Non-negative values follow a transfer's progress: WAITING 0, then INPROGRESS 1, then
            /// COMPLETED 2. Every other ending (busy, canceled, failed) is negative, so a test for
            /// state &lt; 0 picks out all of them.
            /// </summary>
            public const int COMPLETED  = 2;
            public const int INPROGRESS = 1;
            public const int WAITING    = 0;
            public const int BUSY       = -1;
            public const int CANCELED   = -2;
            public const int FAILED     = -3;
        }

        public class HostFinderMsg
        {
            /// <summary>
            /// Base 0 with offsets 0 to 5, so these codes run 0 to 5.
            /// </summary>
            private const int HOST_FINDER_MSG_BASE = 0;
            public const int CONNECT         = HOST_FINDER_MSG_BASE + 0; //Host를 발견할때 연결 한다.
            public const int UPDATE          = HOST_FINDER_MSG_BASE + 1; //연결해서 정보가 변경됨을 알리는 Event
            public const int REMOVE          = HOST_FINDER_MSG_BASE + 2; //연결된 SERVER를 해제한다.
            public const int CONTINUE        = HOST_FINDER_MSG_BASE + 3;
            public const int ECHO            = HOST_FINDER_MSG_BASE + 4;
            public const int RESTART_FINDER_SERVER = HOST_FINDER_MSG_BASE + 5;
        }

        public class HostPanelMsg
        {
            /// <summary>
            /// Base 100, but offsets start at 1, so the first code is 101 and the last is 112.
            /// </summary>
            private const int HOST_PANEL_MSG_BASE = 100;
            public const int INIT_MYINFO = HOST_PANEL_MSG_BASE + 1; //내정보 변경  http:socket처리
            public const int UPDATE_MYINFO = HOST_PANEL_MSG_BASE + 2; //UPDATE MY INFO
            public const int ADD_HOST = HOST_PANEL_MSG_BASE + 3; //Host추가
            public const int UPDATE_HOST = HOST_PANEL_MSG_BASE + 4; //UPDATE HOST
            public const int DELETE_HOST = HOST_PANEL_MSG_BASE + 5; //DELETE HOST
            public const int SELECTED_HOST = HOST_PANEL_MSG_BASE + 6; //Host 선택
            public const int UPDATE_THUMBNAIL = HOST_PANEL_MSG_BASE + 7; //썸네일의 변경을 알림
            public const int RECEIVE_CONTENT_LIST = HOST_PANEL_MSG_BASE + 8; //다른 PC의 ContentList의 응답을 받음
            public const int HOST_DRAGDROP      = HOST_PANEL_MSG_BASE + 9; //local list에서 호스트에 직드랍
            public const int SET_FOCUS          = HOST_PANEL_MSG_BASE + 10;
            public const int RESTORE_SELECTED   = HOST_PANEL_MSG_BASE + 11;
            public const int SEARCH_DONGLE      = HOST_PANEL_MSG_BASE + 12;
        }

        /// <summary>
        /// ImageListView관련 MSG
        /// </summary>
        public class ImageListViewMsg
        {
            /// <summary>
            /// Codes 201 to 203, then a jump to 210. These are the same numbers as TcpMsgEvent's
            /// first three codes and END_RECEIVE_FILE, so the two groups can only be told apart by
            /// channel.
            /// </summary>
            private const int IMAGE_LIST_VIEW_MSG_BASE = 200;
            public const int HOST_LIST_VIEW_UPDATE = IMAGE_LIST_VIEW_MSG_BASE + 1;        //Host ImageListView Update
            public const int LOCAL_LIST_VIEW_UPDATE = IMAGE_LIST_VIEW_MSG_BASE + 2;       //Local ImageListView Update
            public const int LOCAL_LIST_HOST_SELECT = IMAGE_LIST_VIEW_MSG_BASE + 3;
            public const int LOCAL_LIST_COPY_COMPLETED = IMAGE_LIST_VIEW_MSG_BASE + 10;
        }

        /// <summary>
        /// AddressClient 관련 MSG
        /// </summary>
        public class AddressClientMsg
        {
            /// <summary>
            /// One code, 301.
            /// </summary>
            private const int ADDRESS_CLIENT_MSG_BASE = 300;
            public const int MSG_CONTENT_HIDDEN_CANCELED = ADDRESS_CLIENT_MSG_BASE + 1;
        }

        public class TcpShortMsg
        {
            /// <summary>
            /// Small codes 2 and 3, sent as the payload of a short message rather than as TcpMsg
            /// types.
            /// </summary>
            public const int MSG_FILE_NOT_FOUND = 2;
            public const int MSG_UPDATE_CONTENT_LIST = 3;
        }
        /// <summary>
        /// TCP 메시지(서버와 클라이언크간의 통신 메시지)
        /// </summary>
        public class TcpMsg
        {
            /// <summary>
            /// Base 0. The values are sparse (49 to 96) but all twenty are distinct; they travel
            /// between server and client, so both sides must use the same numbers.
            /// </summary>
            private const int TCP_MSG_BASE = 0;
            /// <summary>
            /// 0.125 보드/CP ctrl 정보 요청
            /// 
            /// </summary>
            public const int REQUEST_CONTENTLIST = TCP_MSG_BASE + 49;
            public const int REQUEST_CONTENT_THUMBNAIL = TCP_MSG_BASE + 50;
            public const int REQUEST_THUMBNAIL = TCP_MSG_BASE + 51;
            public const int REQUEST_SEND_FILE = TCP_MSG_BASE + 72;
            public const int REQUEST_SEND_FILELIST = TCP_MSG_BASE + 85;
            public const int REQUEST_SEND_STREAMING = TCP_MSG_BASE + 86;

            /// <summary>
            /// 0.118 전송하는 보드/CP/PC에서 들어오는 data Parsing
            /// 
            /// </summary>
            public const int RECEIVE_SEND_FILE = TCP_MSG_BASE + 53;
            public const int RECEIVE_SEND_FILELIST = TCP_MSG_BASE + 54;
            public const int RECEIVE_SEND_STREAMING = TCP_MSG_BASE + 56;
            public const int RECEIVE_SHORT_MSG = TCP_MSG_BASE + 73;
            public const int RECEIVE_SEND_NEXT_FILE = TCP_MSG_BASE + 84;
            public const int RECEIVE_FILE_NOT_FOUND = TCP_MSG_BASE + 87;

            /// <summary>
            /// 0.150 보드/CP 수신한 파일을 정보전송
            /// </summary>
            public const int RECEIVE_CONTENT_THUMBNAIL = TCP_MSG_BASE + 66;

            public const int REQUEST_PLAY_MEDIA = TCP_MSG_BASE + 80;
            public const int REQUEST_CUR_POSITION = TCP_MSG_BASE + 81;
            public const int REQUEST_EXECUTE_ACTION = TCP_MSG_BASE + 82;
            public const int REQ_NEW_MEDIA_INFO = TCP_MSG_BASE + 83;
            public const int REQUEST_TRANSFER_CANCEL = TCP_MSG_BASE + 88;
            public const int REQUEST_FILE_DELETE = TCP_MSG_BASE + 89;
            public const int RECEIVE_SHARE_CANCEL = TCP_MSG_BASE + 96;

        }

        /// <summary>
        /// TCP 선언된 메시지에 의한 event처리메시지(TCP메시지는  TcpMsg메시지 상수 이용가능)
        /// </summary>
        public class TcpMsgEvent
        {
            /// <summary>
            /// Base 200, with offsets grouped: 1 to 12 for transfer steps, 20 to 23 for
            /// short-message events, 40 for busy, and 50 to 53 for errors and notices.
            /// </summary>
            private const int TCP_MSG_EVENT_BASE = 200;
            public const int REGISTER_SEND_FILE = TCP_MSG_EVENT_BASE + 1;
            public const int REGISTER_SEND_FILELIST = TCP_MSG_EVENT_BASE + 2;
            public const int START_SEND_FILE = TCP_MSG_EVENT_BASE + 3;
            public const int END_SEND_FILE = TCP_MSG_EVENT_BASE + 4;
            public const int GET_TRANSFERINFO = TCP_MSG_EVENT_BASE + 5;
            public const int REGISTER_RECEIVE_FILE = TCP_MSG_EVENT_BASE + 6;
            public const int REGISTER_RECEIVE_FILELIST = TCP_MSG_EVENT_BASE + 7;
            public const int START_RECEIVE_FILE = TCP_MSG_EVENT_BASE + 8;
            public const int END_RECEIVE_FILE_ITEM = TCP_MSG_EVENT_BASE + 9;
            public const int END_RECEIVE_FILE = TCP_MSG_EVENT_BASE + 10;
            public const int UPDATE_PROGRESS = TCP_MSG_EVENT_BASE + 11;
            public const int END_SEND_FILE_ITEM = TCP_MSG_EVENT_BASE + 12;

            public const int RECEIVE_STREMING = TCP_MSG_EVENT_BASE + 20;  //SHORT_MSG

            public const int TRANSFERING_CANCEL = TCP_MSG_EVENT_BASE + 21;  //CANCEL SHORT_MSG
            public const int RECEIVE_SHARE_CANCEL = TCP_MSG_EVENT_BASE + 22;  //CANCEL Receive SHORT_MSG
            public const int START_RECEIVE_IMAGE = TCP_MSG_EVENT_BASE + 23;

            public const int RECEIVER_IS_BUSY = TCP_MSG_EVENT_BASE + 40;  //RECEIVER CANNOT RECEIVING
            public const int ERROR_SEND_FILE = TCP_MSG_EVENT_BASE + 50;
            public const int ERROR_RECEIVE_FILE = TCP_MSG_EVENT_BASE + 51;
            public const int NOTICE_RECEIVING_DUPLICATE = TCP_MSG_EVENT_BASE + 52;  //진행중인 파일이 있습니다.
            public const int ERROR_STREAMING_MAX_SIZE = TCP_MSG_EVENT_BASE + 53; // 최대 2GB이내에서 공유가 가능합니다.
        }

        public class UiUpdateMsg
        {
            /// <summary>
            /// Codes 401 to 403; 403 also equals ThreadEvent.SEARCH_FILE_DONE.
            /// </summary>
            private const int UI_UPDATE_EVENT_BASE = 400;
            public const int UI_UPDATE_THUMB_DEVICE_ID = UI_UPDATE_EVENT_BASE + 1;
            public const int UI_UPDATE_NOFILE_FORM_COPY = UI_UPDATE_EVENT_BASE + 2;
            public const int UI_UPDATE_LOCAL_LIST_HOST_SELECT = UI_UPDATE_EVENT_BASE + 3;
        }

        public class Filter
        {
            /// <summary>
            /// Windows Forms filter syntax: description|pattern pairs joined by '|'. There are five
            /// pairs here (jpg, jpeg, gif, bmp, png), and a dialog's FilterIndex counts these pairs
            /// starting at 1.
            /// </summary>
            public const string THUMB_FILE_DIALOG   = "jpg 파일 (*.jpg)|*.jpg|jpeg 파일 (*.jpeg)|*.jpeg|gif 파일 (*.gif)|*.gif|bmp 파일 (*.bmp)|*.bmp|png 파일 (*.png)|*.png";
        }

        public class FontDpi
        {
            /// <summary>
            /// The LogPixels value under this path in HKEY_CURRENT_USER holds the desktop DPI.
            /// </summary>
            public const string SUB_KEY = @"Control Panel\Desktop";
            public const string NAME_VALUE = "LogPixels";
            /// <summary>
            /// 96 is the Windows DPI for 100% scaling; MIDIUM and LARGE are higher thresholds
            /// compared against LogPixels.
            /// </summary>
            public const int SMALL = 96;
            public const int MIDIUM = 116;
            public const int LARGE = 140;
            
            /// <summary>
            /// Mutable static set to HKEY_CURRENT_USER, under which SUB_KEY is opened.
            /// </summary>
            public static RegistryKey REGISTRY_KEY = Registry.CurrentUser;
        }
        
        // 미디어 리모콘 메시지 전달
        public class MediaRemoteMsg
        {
            /// <summary>
            /// Codes 1 to 6 for the media remote; 0 is not used.
            /// </summary>
            public const int PLAY_START = 1;
            public const int SHOW_NOT_REMOTE = 2;
            public const int MOVE_SEEKBAR = 3;

            public const int LOADING_REMOTE = 4;

            public const int UPDATE_INFO = 5;

            public const int SHOW_NOT_REMOTE_CURRENT_INFO = 6;// 타임슬라이드바 10배를 풀고마지막 현재 포지션에 대한 값이 동일할 경우, 타이밍으로 인해 전송이 안될 수 있어 조건없이 전송하는 메시지
        }

        //원격제어 media 상태 정의
        public class MediaState
        {
            /// <summary>
            /// There is no value 4; loading is 5 and the error state is 10, so these cannot be
            /// treated as a dense range.
            /// </summary>
            public const int READY_NON              = 0;
            public const int READY_IMAGE            = 1;
            public const int READY_AUDIO            = 2;
            public const int READY_VIDEO            = 3;
            public const int READY_LOADING          = 5; // 로딩중.. FilesTimeSlider 의 Enabled 를 false 로
            public const int READY_ERRFILE          = 10;
        }

        /// <summary>
        /// Zero-based counterpart of the category numbers, with MY_THUMB added as 5; e.g.
        /// CATEGORY_VIDEO 3 corresponds to VIDEO 2.
        /// </summary>
        public enum Preperence //preperence
        {
            PICTURE         = 0,
            MUSIC           = 1,
            VIDEO           = 2,
            DOCUMENT        = 3,
            ARCHIVE         = 4,
            MY_THUMB        = 5
        }

        /// <summary>
        /// ISO 639-3에서 3문자는 Lang을 대표하는 표기
        /// 1. 증가 가능
        /// 정확한 표기는 ISO 639-3 3letter 코드표 참고, 국가 코드표 참고.
        /// </summary>
        public class Lang3IsoCode
        {
            /// <summary>
            /// Lowercase three-letter codes, compared as plain strings.
            /// </summary>
            public const string KOR = "kor";
            public const string USA = "usa";
        }
    }
}
