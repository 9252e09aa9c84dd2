using System;

namespace SOLRIFEN.WMDM.Common.Exceptions
{
    /// <summary>
    /// Data layer exception is thrown when any data related exception occurred
    /// </summary>
#if COMPACT_FRAMEWORK
#else
    [Serializable]
#endif
    public class WMDMDataException : WMDMException
    {
        /// <summary>
        /// The parameterless constructor. Default message will be set when exception is thrown
        /// </summary>
        public WMDMDataException()
        {
        }

        /// <summary>
        /// the paramterized constructor in which the message parameter will set to message
        /// </summary>
        /// <param name="message"></param>
        public WMDMDataException(string message): base(message)
        {
        }

        /// <summary>
        /// the paramterized constructor of WMDMDataException. It will set the message parameter to message
        /// and innerException to innerException
        /// </summary>
        /// <param name="message">value to be set on the message parameter</param>
        /// <param name="innerException">value to be set as the inner exception</param>
        public WMDMDataException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
