using System;

namespace VellaRio
{
    public class VELLATRA_FORM
    {
        public static void Fix(bool b,IntPtr hwnd)
        {
            // Only false starts a drag: releasing the capture and sending SC_MOVE with HTCAPTION
            // moves the window as if by its title bar.
            if (!b)
            {
                VELLATRA_WIN32API.ReleaseCapture();
                VELLATRA_WIN32API.SendMessage(hwnd, VELLATRA_WIN32API.WM_SYSCOMMAND, VELLATRA_WIN32API.SC_MOVE + VELLATRA_WIN32API.HTCAPTION, 0);
            }
        }
    }
}
