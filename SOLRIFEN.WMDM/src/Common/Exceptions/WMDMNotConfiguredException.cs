/*
 * Exception for a handheld with no configuration; the parameterless form supplies a message
 * telling the user how to configure it, and the others pass the message through.
 */
using System;

namespace SOLRIFEN.WMDM.Common.Exceptions
{
    [Serializable]
    public class WMDMNotConfiguredException : WMDMException
    {
        public WMDMNotConfiguredException() : base
            ("This handheld is not configured. Please " +
            "scan a configuration or use the configuration tool.")
        {
        }
        public WMDMNotConfiguredException(string message) : base(message)
        {
        }
        public WMDMNotConfiguredException(string message, Exception innerException) : base
            (message, innerException)
        {
        }
    
    }
   
}
