/*
 * Gives one set of Win32 window calls that work on both desktop Windows and Windows CE, and builds
 * control tweaks on top of them. Each public wrapper calls the user32 import unless the platform
 * reports WinCE, where it calls the coredll import. If the chosen library cannot be found, the
 * wrapper retries once through user32. SetInputMode, ShowBorder and MakeControlMultiLine use only
 * these wrappers, each working on a control's native handle.
 */
#region Using Directives

using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

#endregion

namespace SOLRIFEN.WMDM.Common.Controls
{
	/// <summary>
    /// Helper functions to cover differences in compact .NET/Thick .NET users.
	/// </summary>
	public static class ControlHelper
	{
		#region Private Constants

		/// <summary>
		/// Index passed to GetWindowLong and SetWindowLong to read or write the window style word.
		/// </summary>
		private const int GWL_STYLE = -16;
		/// <summary>
		/// Style bit that ShowBorder sets or clears; no other bits are touched.
		/// </summary>
		private const int WS_BORDER = 0x00800000;

		/// <summary>
		/// ShowBorder ORs these three flags (0x0023), so SetWindowPos keeps size, position and the
		/// zero coordinates have no effect; it only refreshes the frame for the changed style.
		/// </summary>
		private const int SWP_NOSIZE = 0x0001;
		private const int SWP_NOMOVE = 0x0002;
        private const int SWP_FRAMECHANGED = 0x0020;

        /// <summary>
        /// Style bit ORed in by MakeControlMultiLine.
        /// </summary>
        private const int BS_MULTILINE = 0x2000;

        /// <summary>
        /// GetWindow command that SetInputMode uses to reach the control's first child window.
        /// </summary>
        private const int GW_CHILD = 5;

        /// <summary>
        /// Message SetInputMode sends to that child, with the mode in lParam and wParam 0.
        /// </summary>
        private const uint EM_SETINPUTMODE = 0x00DE;

		#endregion

		#region PInvoke Signatures
		/// <summary>
		/// user32 imports are used when the platform is not WinCE, and as the fallback when a
		/// coredll call throws DllNotFoundException.
		/// </summary>
		[DllImport("user32.dll", EntryPoint = "GetCapture")]
        private static extern IntPtr GetCaptureThick();

		[DllImport("user32.dll", EntryPoint = "GetWindow")]
        private static extern IntPtr GetWindowThick(IntPtr hWnd, int uCmd);

		[DllImport("user32.dll", EntryPoint = "SendMessage")]
        private static extern uint SendMessageThick(IntPtr hWnd, uint msg, uint wParam, uint lParam);

		[DllImport("user32.dll", EntryPoint = "SetWindowLong")]
        private static extern void SetWindowLongThick(IntPtr hwnd, int nIndex, int dwNewLong);

		[DllImport("user32.dll", EntryPoint = "GetWindowLong")]
        private static extern int GetWindowLongThick(IntPtr hwnd, int nIndex);

		[DllImport("user32.dll", EntryPoint = "SetWindowPos")]
		private static extern bool SetWindowPosThick(IntPtr hwnd, IntPtr hWndInsertAfter, int x, int y, int cx, int cy, int uflags);


		/// <summary>
		/// coredll imports are called only when Environment.OSVersion reports WinCE.
		/// </summary>
		[DllImport("coredll.dll", EntryPoint = "GetCapture")]
        private static extern IntPtr GetCaptureCF();

        [DllImport("coredll.dll", EntryPoint = "GetWindow")]
        private static extern IntPtr GetWindowCF(IntPtr hWnd, int uCmd);

        [DllImport("coredll.dll", EntryPoint = "GetWindowLong")]
        private static extern int GetWindowLongCF(IntPtr hWnd, int nIndex);

        [DllImport("coredll.dll", EntryPoint = "SendMessage")]
        private static extern uint SendMessageCF(IntPtr hWnd, uint msg, uint wParam, uint lParam);

        [DllImport("coredll.dll", EntryPoint = "SetWindowLong")]
        private static extern void SetWindowLongCF(IntPtr hwnd, int nIndex, int dwNewLong);

        [DllImport("coredll.dll", EntryPoint = "SetWindowPos")]
        private static extern bool SetWindowPosCF(IntPtr hwnd, IntPtr hWndInsertAfter, int x, int y, int cx, int cy, int uflags);


		#endregion

		#region Private Helpers

		#region PInvoke Wrappers

		/// <summary>
		/// Returns the window holding mouse capture. If the user32 retry throws, that exception
		/// reaches the caller and nothing is returned.
		/// </summary>
		public static IntPtr GetCapture()
        {
            IntPtr ptr = IntPtr.Zero;

            try
            {
                if (Environment.OSVersion.Platform != PlatformID.WinCE)
                {
                    ptr = GetCaptureThick();
                }
                else
                {
                    ptr = GetCaptureCF();
                }
            }
            catch (DllNotFoundException)
            {
                // Runs only after the coredll import failed to load.
                ptr = GetCaptureThick();
            }

            return ptr;
		}

        public static IntPtr GetWindow(IntPtr hWnd, int uCmd)
		{
            IntPtr response = IntPtr.Zero;

            try
            {
                if (Environment.OSVersion.Platform != PlatformID.WinCE)
                {
                    response = GetWindowThick(hWnd, uCmd);
                }
                else
                {
                    response = GetWindowCF(hWnd, uCmd);
                }
            }
            catch (DllNotFoundException)
            {
                response = GetWindowThick(hWnd, uCmd);
            }

            return response;
        }

        public static bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int x, int y, int cx, int cy, int uflags)
		{
            bool response = false;

            try
            {
                if (Environment.OSVersion.Platform != PlatformID.WinCE)
                {
                    response = SetWindowPosThick(hWnd, hWndInsertAfter, x, y, cx, cy, uflags);
                }
                else
                {
                    response = SetWindowPosCF(hWnd, hWndInsertAfter, x, y, cx, cy, uflags);
                }
            }
            catch (DllNotFoundException)
            {
                response = SetWindowPosThick(hWnd, hWndInsertAfter, x, y, cx, cy, uflags);
            }

            return response;
        }

        public static void SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong)
		{
            try
            {
                if (Environment.OSVersion.Platform != PlatformID.WinCE)
                {
                    SetWindowLongThick(hWnd, nIndex, dwNewLong);
                }
                else
                {
                    SetWindowLongCF(hWnd, nIndex, dwNewLong);
                }
            }
            catch (DllNotFoundException)
            {
                SetWindowLongThick(hWnd, nIndex, dwNewLong);
            }
		}

        public static int GetWindowLong(IntPtr hWnd, int nIndex)
		{
            // The -1 is returned only if no call assigns it; every path that completes normally
            // overwrites it.
            int response = -1;

            try
            {
                if (Environment.OSVersion.Platform != PlatformID.WinCE)
                {
                    response = GetWindowLongThick(hWnd, nIndex);
                }
                else
                {
                    response = GetWindowLongCF(hWnd, nIndex);
                }
            }
            catch (DllNotFoundException)
            {
                response = GetWindowLongThick(hWnd, nIndex);
            }

            return response;
        }

        public static uint SendMessage(IntPtr hWnd, uint msg, uint wParam, uint lParam)
		{
            uint response = 0;

            try
            {
                if (Environment.OSVersion.Platform != PlatformID.WinCE)
                {
                    response = SendMessageThick(hWnd, msg, wParam, lParam);
                }
                else
                {
                    response = SendMessageCF(hWnd, msg, wParam, lParam);
                }
            }
            catch (DllNotFoundException)
            {
                response = SendMessageThick(hWnd, msg, wParam, lParam);
            }

            return response;
		}

		#endregion

		#endregion



        /// <summary>
        /// The capture order matters. Setting Capture makes the control's own window the capture
        /// window, so GetCapture yields its handle. Capture is then released before that handle is
        /// used. The returned SendMessage result is discarded.
        /// </summary>
        public static void SetInputMode(Control ctrl, InputMode mode)
        {
            // Mono on Unix has no user32 window functions; the setting only changes the look.
            if (Environment.OSVersion.Platform == PlatformID.Unix) return;
			ctrl.Capture = true;
            IntPtr myPtr = ControlHelper.GetCapture();
			ctrl.Capture = false;
            // The message goes to the first child window, not to the captured window itself.
            IntPtr childPtr = ControlHelper.GetWindow(myPtr, GW_CHILD);

            ControlHelper.SendMessage(childPtr, EM_SETINPUTMODE, 0, (uint)mode);
			
        }





        /// <summary>
        /// Reading Control.Handle creates the native window if it does not exist yet, so this
        /// overload works before the control is shown.
        /// </summary>
        public static void ShowBorder(Control control, bool showBorder)
        {
            ShowBorder(control.Handle, showBorder);
        }

        public static void ShowBorder(IntPtr handle, bool showBorder)
        {
            // The style is read, changed in one bit and written back, so all other style bits
            // survive.
            int style = GetWindowLong(handle, GWL_STYLE);

            if (showBorder)
            {
                style |= WS_BORDER;
            }
            else
            {
                // Clears only the border bit. For example, a style of 0x00802000 becomes
                // 0x00002000.
                style &= ~WS_BORDER;
            }
 
            SetWindowLong(handle, GWL_STYLE, style);
			// Without this call the style change may not be redrawn until the window is next moved
			// or resized.
			SetWindowPos(handle, IntPtr.Zero, 0, 0, 0, 0, SWP_NOSIZE | SWP_NOMOVE | SWP_FRAMECHANGED);
        }

		/// <summary>
		/// Method to make a control multi-line!
		/// </summary>
		/// <param name="inputControl"> Button control on which changes need to be done! </param>
        public static void MakeControlMultiLine(Control inputControl)
		{
            // Mono on Unix has no user32 window functions; the setting only changes the look.
            if (Environment.OSVersion.Platform == PlatformID.Unix) return;
			// Works on any control's handle, though the bit only means multi-line for buttons.
			IntPtr hWnd = inputControl.Handle;
			int style   = ControlHelper.GetWindowLong(hWnd, ControlHelper.GWL_STYLE);

			// ORs in the flag without removing any existing bit. For example, a style of
			// 0x10000000 becomes 0x10002000, and calling this again leaves it unchanged.
			ControlHelper.SetWindowLong(hWnd, ControlHelper.GWL_STYLE, style | ControlHelper.BS_MULTILINE);
		}
	}
}
