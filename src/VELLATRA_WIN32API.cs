using System;
using System.Runtime.InteropServices;
using System.Text;

namespace VellaRio
{
    /// <summary>
    /// VELLATRA_FORM、VELLATRA_INI、VELLATRA_SYS 所用的 Win32 API 声明
    /// </summary>
    public class VELLATRA_WIN32API
    {
        #region kernel32

        /// <summary>
        /// With no CharSet these profile functions bind to the ANSI entry points, so strings are
        /// marshalled in the system code page.
        /// </summary>
        [DllImport("kernel32.dll")]
        public static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);

        [DllImport("kernel32.dll")]
        public static extern bool WritePrivateProfileString(string section, string key, string val, string filePath);

        /// <summary>
        /// The buffer receives section names separated by '\0' and ended by a second '\0'; the
        /// caller allocates nSize bytes, splits them and frees them.
        /// </summary>
        [DllImport("kernel32.dll")]
        public static extern int GetPrivateProfileSectionNames(IntPtr lpszReturnBuffer, int nSize, string lpFileName);

        /// <summary>
        /// Fills key=value entries separated by '\0' as ANSI bytes, which the caller decodes
        /// itself.
        /// </summary>
        [DllImport("kernel32.dll")]
        public static extern int GetPrivateProfileSection(string lpAppName, byte[] lpReturnedString, int nSize, string lpFileName);

        [DllImport("kernel32.dll")]
        public static extern uint WinExec(string lpCmdLine, uint uCmdShow);

        /// <summary>
        /// When longPathLength is too small, the result is the length needed, so the caller retries
        /// with a buffer of that size; 0 means failure.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        public static extern int GetLongPathName(string path, StringBuilder longPath, int longPathLength);

        #endregion

        #region user32

        [DllImport("user32.dll")]
        public static extern bool ReleaseCapture();

        [DllImport("user32.dll")]
        public static extern IntPtr SendMessage(IntPtr hWnd, int Msg, int wParam, int lParam);

        [DllImport("user32.dll")]
        public static extern IntPtr SendMessage(IntPtr hWnd, int Msg, int wParam, ref COPYDATASTRUCT lParam);

        //EM_SETCUEBANNER 需要宽字符串
        [DllImport("user32.dll", CharSet = CharSet.Unicode, EntryPoint = "SendMessageW")]
        public static extern IntPtr SendMessage(IntPtr hWnd, int Msg, int wParam, string lParam);

        [DllImport("user32.dll")]
        public static extern IntPtr SendMessage(IntPtr hWnd, int Msg, int wParam, ref PARAFORMAT2 lParam);

        [DllImport("user32.dll")]
        public static extern bool HideCaret(IntPtr hWnd);

        [DllImport("user32.dll")]
        public static extern bool GetWindowRect(IntPtr hWnd, out RECT lpRect);

        #endregion

        #region 常量

        /// <summary>
        /// After ReleaseCapture, WM_SYSCOMMAND with SC_MOVE + HTCAPTION = 0xF012 (61458) starts
        /// moving the window as if its caption were dragged.
        /// </summary>
        public const int WM_SYSCOMMAND = 0x0112;
        public const int SC_MOVE = 0xF010;
        public const int HTCAPTION = 0x0002;
        public const int WM_COPYDATA = 0x004A;
        public const int EM_SETCUEBANNER = 0x1501;
        public const int EM_SETPARAFORMAT = 0x0447;
        public const uint PFM_LINESPACING = 0x00000100;
        public const int EM_LINESCROLL = 0x00B6;

        #endregion

        #region 结构

        /// <summary>
        /// Structs are sequential by default, so this matches the native layout without an
        /// attribute; lpData goes as an ANSI string and cbData tells the receiver how many bytes to
        /// read.
        /// </summary>
        public struct COPYDATASTRUCT
        {
            public IntPtr dwData;
            public int cbData;
            [MarshalAs(UnmanagedType.LPStr)]
            public string lpData;
        }

        /// <summary>
        /// Field order and sizes must match the native struct exactly, and cbSize must hold
        /// Marshal.SizeOf of it; only members named in dwMask are read.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct PARAFORMAT2
        {
            public int cbSize;
            public uint dwMask;
            public short wNumbering;
            public short wReserved;
            public int dxStartIndent;
            public int dxRightIndent;
            public int dxOffset;
            public short wAlignment;
            public short cTabCount;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public int[] rgxTabs;
            public int dySpaceBefore;
            public int dySpaceAfter;
            public int dyLineSpacing;
            public short sStyle;
            public byte bLineSpacingRule;
            public byte bOutlineLevel;
            public short wShadingWeight;
            public short wShadingStyle;
            public short wNumberingStart;
            public short wNumberingStyle;
            public short wNumberingTab;
            public short wBorderSpace;
            public short wBorderWidth;
            public short wBorders;
        }

        /// <summary>
        /// Right and Bottom are edges, not sizes: a form at x 40 with width 320 has Right 360, and
        /// 360 - 40 = 320.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct RECT
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }

        #endregion
    }
}
