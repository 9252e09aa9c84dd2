/*
 * Wraps User32 calls so managed code can find a top-level window by class or title and send it
 * messages. GetWindowId supplies the int handle that the send methods and BringAppToFront take.
 * SendWindowsStringMessage packs a string into a WM_COPYDATA message and waits at most one second,
 * while SendWindowsMessage sends plain integer parameters with no timeout. Both send methods skip
 * the call and return 0 when the handle is not positive.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace SOLRIFEN.WMDM.Common.ProcessTools
{
    public class MessageHelper
    {
        public const int WM_USER = 0x00000400;
        public const int WM_COPYDATA = 0x0000004A;

        [DllImport("User32")]
        private static extern int RegisterWindowMessage(string lpString);

        /// <summary>
        /// Mirrors the Win32 COPYDATASTRUCT layout, with lpData marshaled as a pointer to a
        /// null-terminated ANSI string.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct COPYDATASTRUCT
        {
            public IntPtr dwData;
            public int cbData;
            [MarshalAs(UnmanagedType.LPStr)]
            public string lpData;
        }

        [DllImport("User32")]
        public static extern int FindWindow(string lpClassName, string lpWindowName);

        [DllImport("User32")]
        public static extern int SendMessage(int hWnd, int Msg, int wParam, ref COPYDATASTRUCT lParam);

        [DllImport("User32")]
        public static extern int PostMessage(int hWnd, int Msg, int wParam, ref COPYDATASTRUCT lParam);

        [DllImport("User32")]
        public static extern int SendMessage(int hWnd, int Msg, int wParam, int lParam);

        [DllImport("user32", CharSet = CharSet.Auto)]
        public static extern int SendMessageTimeout(
            int hwnd,
            uint wMsg,
            int wParam,
            ref COPYDATASTRUCT lParam,
            SendMessageTimeoutFlags flags,
            uint timeout,
            out IntPtr lpdwResult);

        [Flags]
        public enum SendMessageTimeoutFlags : uint
        {
            SMTO_NORMAL = 0x0,
            SMTO_BLOCK = 0x1,
            SMTO_ABORTIFHUNG = 0x2,
            SMTO_NOTIMEOUTIFNOTHUNG = 0x8
        }

        [DllImport("User32")]
        public static extern int PostMessage(int hWnd, int Msg, int wParam, int lParam);

        [DllImport("User32")]
        public static extern bool SetForegroundWindow(int hWnd);
        public bool BringAppToFront(int hWnd)
        {
            return SetForegroundWindow(hWnd);
        }
        public int SendWindowsStringMessage(int hWnd,
                                                int wParam,
                                                string msg)
        {
            int result = 0;

            if (hWnd > 0)
            {
                // The byte count in the default ANSI code page matches how lpData is marshaled.
                // cbData adds one for the terminating null, so "abc" gives 3 bytes and a cbData of
                // 4.
                byte[] sarr = System.Text.Encoding.Default.GetBytes(msg);
                int len = sarr.Length;
                COPYDATASTRUCT cds;
                // The receiver sees this fixed value in dwData.
                cds.dwData = (IntPtr)100;
                cds.lpData = msg;
                cds.cbData = len + 1;
                IntPtr msgResult;
                // With SMTO_ABORTIFHUNG and a 1000 ms timeout, the call returns early if the
                // target is hung or slow. The result is nonzero on success and 0 on failure or
                // timeout.
                result = SendMessageTimeout(
                              hWnd,
                              WM_COPYDATA,
                              0,
                              ref cds,
                              SendMessageTimeoutFlags.SMTO_ABORTIFHUNG,
                              1000,
                              out msgResult);
            }

            return result;
        }

        public int SendWindowsMessage(int hWnd,
                                        int Msg,
                                        int wParam,
                                        int lParam)
        {
            int result = 0;

            if (hWnd > 0)
            {
                result = SendMessage(hWnd, Msg, wParam, lParam);
            }

            return result;
        }
        public int GetWindowId(string className,
                                string windowName)
        {
            // FindWindow returns 0 when no window matches, and the send methods then treat that as
            // no target.
            return FindWindow(className, windowName);
        }
    }

}
