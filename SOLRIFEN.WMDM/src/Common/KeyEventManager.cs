/*
 * Turns keyboard input from a barcode scanner into BarcodeEntered events, in one of two modes
 * chosen by configuration in the constructor. In prefix mode, KeyPressEvent swallows every key
 * from the prefix character through the suffix character, and sendBarcode strips those two ends
 * and raises the event. In timed mode, printable keys collect in _buffer while a thread-pool work
 * item waits for a pause of KeyStrokeInterval milliseconds. sendBuffer then replays the buffer
 * through SendKeys, wrapped in '<' and '>' when it is longer than one character, so it comes back
 * through KeyPressEvent on the prefix path.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using SOLRIFEN.WMDM.Common;
using SOLRIFEN.WMDM.Common.MenuManagement;
using System.Diagnostics;

namespace SOLRIFEN.WMDM.Common
{

    public class KeyEventManager
    {
        #region Event Handling
        
        /// <summary>
        /// Raised with a null sender and the barcode text, without its prefix and suffix
        /// characters.
        /// </summary>
        public event BarcodeEnteredEventHandler BarcodeEntered;
        public event DiscardedKeyCharacter DiscardedKeyPressed;

        #endregion

        #region Member Variables

        /// <summary>
        /// Set by the prefix character and cleared by sendBarcode; while it is set, KeyPressEvent
        /// consumes every key and KeyDownEvent skips shortcut matching.
        /// </summary>
        private bool _bTrackingBarCode = false;
        /// <summary>
        /// Both hold the captured characters, prefix and suffix included, until sendBarcode trims
        /// and clears them.
        /// </summary>
        private string _barcode = "";
        private string _caseUnAlteredBarcode = "";
		private string _bufferToSend = "";

        /// <summary>
        /// Restarted on each buffered key, so ElapsedMilliseconds is the time since the latest key;
        /// the timer work item polls it from another thread.
        /// </summary>
        private Stopwatch _lastKeyPressStopWatch = new Stopwatch();
        /// <summary>
        /// True while a barcodetimer_tick work item is queued or running, so a burst of keys queues
        /// only one.
        /// </summary>
        private bool _timerExecuting = false;
        private string _buffer = "";
        /// <summary>
        /// Set once the pause has been detected, so keys arriving while the buffer is being sent
        /// are not added to it.
        /// </summary>
        private bool receivedFullBarcode = false;
        /// <summary>
        /// Set when a single buffered character is replayed, so that replayed key passes through
        /// KeyPressEvent as ordinary input instead of being buffered again.
        /// </summary>
        private bool sendSingleLetter = false;
        
        #endregion

        #region Member Properties

        public string LastScannedBarcode { get; set; }
        public string LastScannedBarcodeWithCase { get; set; }

        /// <summary>
        /// True between a barcode's prefix and its suffix, while the scanned keys are collected.
        /// </summary>
        public bool IsTrackingBarcode
        {
            get { return _bTrackingBarCode; }
        }
        /// <summary>
        /// The pause, in milliseconds, that ends a buffered burst; it is loaded only in timed mode.
        /// BufferKeyStrokes is cleared during a capture or a replay so those keys are not buffered.
        /// </summary>
        private long KeyStrokeInterval { get; set; }
        private bool BufferKeyStrokes { get; set; }
        private bool UsePrefix { get; set; }


        /// <summary>
        /// Timed mode keeps these defaults for wrapping replayed buffers; prefix mode replaces them
        /// with configured values.
        /// </summary>
        string barcodePrefix = "<";
        string barcodeSuffix = ">";
        #endregion

        #region Constructor

        public KeyEventManager()
        {
            ignoreNonPrintable = ConfigManager.Instance.GetIgnoreNonPrintableCharacters();
            UsePrefix = ConfigManager.Instance.GetUsePrefix();

            if (!UsePrefix)
            {
                KeyStrokeInterval = ConfigManager.Instance.GetKeystrokeInterval();
                BufferKeyStrokes = true;
            }
            else
            {
                barcodePrefix = ConfigManager.Instance.GetBarcodePrefix();
                barcodeSuffix = ConfigManager.Instance.GetBarcodeSuffix();
            }
        }
        #endregion

        #region Member Functions

        /// <summary>
        /// Called when an inherited class should inform subscribers that an barcode has been entered
        /// </summary>
        protected virtual void OnBarcodeEntered(string barcode)
        {
            if (null != BarcodeEntered)
                BarcodeEntered(null, barcode);
        }

        private void stopAndResetStopWatch()
        {
            _lastKeyPressStopWatch.Stop();
            _lastKeyPressStopWatch.Reset();
        }

        private void startStopWatch()
        {
            _lastKeyPressStopWatch.Start();
        }

        private void restartStopWatch()
        {
            _lastKeyPressStopWatch.Stop();
            _lastKeyPressStopWatch.Reset();
            _lastKeyPressStopWatch.Start();
        }
		
		/// <summary>
		/// SendKeys reads %, ^, + and ~ as Alt, Ctrl, Shift and Enter, and parentheses and braces as
		/// grouping; braces make them all literal characters.
		/// </summary>
		private string escapeSendKeyCharacters(string text)
		{
			// Example: "a+(b)" becomes "a{+}{(}b{)}".
			string result = "";
			foreach (char c in text)
			{
				if ("%+~^{}()".IndexOf(c) >= 0)
					result += "{" + c + "}";
				else
					result += c;
			}
			return result;
		}

        private void sendBuffer()
		{
			// Several characters are sent between the prefix and suffix so they re-enter as a
			// barcode; one character is sent bare and flagged. Example: buffer "123 " is sent as
			// "<123>", buffer "x" as "x". Buffering is paused during the send so the replayed keys
			// are not buffered again.
			if (_buffer.Length > 0)
			{
                BufferKeyStrokes = false;
				
				if (_buffer.Length > 1)
				{
					_bufferToSend = barcodePrefix + _buffer.Trim() + barcodeSuffix;
				}
				else
				{
					_bufferToSend = _buffer.Trim();
                    sendSingleLetter = true;
				}
				_buffer = "";
				if (!string.IsNullOrEmpty(_bufferToSend))
				{
					// On Windows CE, SendKeys.Send is called directly. Elsewhere the loaded
					// Windows Forms assembly is found by name among the AppDomain's assemblies,
					// and its static SendWait is invoked through reflection. If any lookup step
					// finds nothing, no keys are sent, but the buffer is still discarded.
					if (System.Environment.OSVersion.Platform == PlatformID.WinCE)
					{
						System.Windows.Forms.SendKeys.Send(escapeSendKeyCharacters(_bufferToSend));
					}
					else
					{
						Type type = AppDomain.CurrentDomain.GetType();
						MethodInfo[] methodInfos = type.GetMethods();
						Assembly[] assemblies = null;
						foreach (MethodInfo methodInfo in methodInfos)
						{
							if (methodInfo.Name.Equals("GetAssemblies", StringComparison.CurrentCultureIgnoreCase))
							{
								assemblies = (Assembly[])methodInfo.Invoke(AppDomain.CurrentDomain, null);
							}
						}
						Assembly windowsFormsAssembly = null;

						if (assemblies != null && assemblies.Length > 0)
						{
							foreach (Assembly assembly in assemblies)
							{
								if (assembly.FullName.Contains("System.Windows.Forms"))
								{
									windowsFormsAssembly = assembly;
									break;
								}
							}
						}
						if (windowsFormsAssembly != null)
						{
								Type sendKeysType = windowsFormsAssembly.GetType("System.Windows.Forms.SendKeys");
								if (sendKeysType != null)
								{
									MethodInfo methodInfo = sendKeysType.GetMethod("SendWait");
									if (methodInfo != null && methodInfo.IsStatic)
									{
										methodInfo.Invoke(null, new object[] { escapeSendKeyCharacters(_bufferToSend) });
									}
								}
						}
					}
					// Pumps messages and pauses briefly before buffering is re-enabled below.
					Application.DoEvents();
					System.Threading.Thread.Sleep(50);
					_bufferToSend = "";
				}
                BufferKeyStrokes = true;
			}
        }

        /// <summary>
        /// Because each buffered key restarts the stopwatch, the loop ends once ElapsedMilliseconds
        /// reaches KeyStrokeInterval with no newer key. Example: with an interval of 50 and keys 10
        /// ms apart, it proceeds about 50 ms after the last key. The finally block clears both
        /// flags even if sending throws, so a later key can queue a new work item.
        /// </summary>
        private void barcodetimer_tick(object objectValue)
        {
            try
            {
                DateTime secondTimer = DateTime.Now;
                long AccumulatedElaspedMilliseconds = _lastKeyPressStopWatch.ElapsedMilliseconds;

                long elapsedSinceLastKeyPress = _lastKeyPressStopWatch.ElapsedMilliseconds - AccumulatedElaspedMilliseconds;

                while (elapsedSinceLastKeyPress < KeyStrokeInterval)
                {
                    System.Threading.Thread.Sleep(1);
                    elapsedSinceLastKeyPress = _lastKeyPressStopWatch.ElapsedMilliseconds ;

                    if (DateTime.Now.Second - secondTimer.Second >= 120)
                    {
                        break;
                    }
                }
                receivedFullBarcode = true;
                stopAndResetStopWatch();

                SOLRIFEN.WMDM.Common.Loggy.Log.DebugFormat("[barcodetimer_tick] buffer: {0}", _buffer);
                Loggy.Log.DebugFormat("[barcodetimer_tick] elapsedSinceLastKeyPress: {0}", elapsedSinceLastKeyPress);

                sendBuffer();
            }
            finally
            {
                _timerExecuting = false;
                receivedFullBarcode = false;
            }
        }

        private void handleNonPrefixTracking(string genericChar)
        {
            // Keys are appended only until the pause is detected. A work item is queued only if
            // none is pending; a running one sees later keys through the restarted stopwatch.
            if (!receivedFullBarcode)
            {
                _buffer += genericChar;
                restartStopWatch();
            }

            if (!_timerExecuting)
            {
                _timerExecuting = true;
                System.Threading.ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(barcodetimer_tick));
            }
        }

        bool ignoreNonPrintable;
        public bool KeyPressEvent(object sender, KeyPressEventArgs e)
        {
            bool handled = false;
            string genericChar, keyboardOutput;
            genericChar = Convert.ToString(e.KeyChar);
            keyboardOutput = genericChar;

            // Control characters become empty strings, so they add nothing to a capture and are
            // never buffered.
            if (ignoreNonPrintable && e.KeyChar < 32)
            {
                genericChar = "";
                keyboardOutput = "";
            }

            // The prefix character starts tracking. From then until the suffix, every key is
            // swallowed and reported as handled, and any running keystroke timing is stopped and
            // reset.
            if (_bTrackingBarCode || keyboardOutput.Equals(barcodePrefix))
            {
                BufferKeyStrokes =false;
                if (_lastKeyPressStopWatch.IsRunning)
                {
                    stopAndResetStopWatch();
                }
                handled = true;
                _bTrackingBarCode = true;
                e.Handled = true;
                _barcode += keyboardOutput;
                _caseUnAlteredBarcode += genericChar;

                if (keyboardOutput.Equals(barcodeSuffix))
                {
                    sendBarcode();
                }
                if (null != DiscardedKeyPressed && !handled)
                    DiscardedKeyPressed(sender, e, e.KeyChar);
            }
            else
            {
                // Buffers only in timed mode, only printable keys, only while no capture or replay
                // is running, and not for the single letter just replayed. Every key reaching this
                // branch clears sendSingleLetter, so only one replayed key passes through.
                if (!UsePrefix && genericChar != "" && !_bTrackingBarCode && BufferKeyStrokes && !sendSingleLetter)
                {
                    handleNonPrefixTracking(genericChar);

                    handled = true;
                    e.Handled = handled;
                }
                sendSingleLetter = false;
            }
            return handled;
        }

        private void sendBarcode()
        {
            _bTrackingBarCode = false;
            // At least one character must sit between the two ends. Example: "<AB>" gives "AB";
            // "<>" has length 2 and is only logged. In both cases the capture is cleared and
            // buffering re-enabled.
            if (_barcode.Length > 2 && _caseUnAlteredBarcode.Length > 2)
            {
                LastScannedBarcode = _barcode.Substring(1, _barcode.Length - 2);
                LastScannedBarcodeWithCase = _caseUnAlteredBarcode.Substring(1, _caseUnAlteredBarcode.Length - 2);
                OnBarcodeEntered(LastScannedBarcode);
            }
            else
            {
                Loggy.Log.DebugFormat("Received invalid barcode [{0}]", _barcode);
            }
            _barcode = "";
            _buffer = "";
            _caseUnAlteredBarcode = "";
            BufferKeyStrokes = true;
        }

        public bool KeyDownEvent(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            bool handled = false;
            // Shortcut matching is skipped during a barcode capture or when the key is already
            // handled; the result is whatever CheckShortcut leaves in e.Handled.
            if (!_bTrackingBarCode && !e.Handled)
            {
                EnvironmentAwareForm form = EnvironmentAwareForm.LastKnownActiveForm;

                if (null != form)
                {
                    WMDMStandardFormBase wmdmForm = form as WMDMStandardFormBase;
                    //if we are a WMDM form use our WMDM menu manager to look for a shortcut menu match
                    if (null != wmdmForm)
                    {
                        MenuManager.CheckShortcut(e, form.Menu, wmdmForm);
                        handled = e.Handled;
                    }
                }
                EnvironmentAwareForm.LastKnownActiveForm = form; //put it back
            }
            return handled;
        }
        #endregion

        #region Static Functions

        /// <summary>
        /// Maps a main-row or numeric-keypad digit key to its value, and any other key to -1.
        /// Example: NumPad7 gives 7, D0 gives 0, Keys.A gives -1.
        /// </summary>
        public static int GetNumberFromKeyCode(KeyEventArgs e)
        {
            int ret = -1;
            if (e.KeyValue >= (int)Keys.NumPad0 && e.KeyValue <= (int)Keys.NumPad9)
            {
                ret = e.KeyValue - (int)Keys.NumPad0;
            }
            else if (e.KeyValue >= (int)Keys.D0 && e.KeyValue <= (int)Keys.D9)
            {
                ret = e.KeyValue - (int)Keys.D0;
            }
            return ret;
        }

        #endregion
    }
}
