using System;

namespace SOLRIFEN.WMDM.Common.Exceptions
{
    /// <summary>
    /// Root of the app's own exception types. Catching WMDMException also catches the configuration
    /// and workflow errors derived from it.
    /// </summary>
    [Serializable]
    public class WMDMException : Exception
    {
        public WMDMException()
        {
        }
        public WMDMException(string message) : base(message)
        {
        }
        public WMDMException(string message, Exception innerException) : base (message, innerException)
        {
        }
    }

    // notes about exceptions from msdn:

    // • Create exceptions only for conditions that must be handled using exceptions. 
    // The common language runtime throws exceptions when certain conditions are met. For example, if 
    // a method is passed a null argument, which is not allowed by the method, an ArgumentNullException 
    // exception is thrown.
    // 
    // • Use a standard exception type if a standard exception exists for the condition that you want 
    // to signal. For example, use ArgumentException instead of ArgumentNullException if a null argument 
    // is passed and the null argument does not represent a nonexistent argument.
    // 
    // • Make all exception types public. If an exception is internal, the code that throws the exception 
    // can determine only that something bad happened. Public exception types are required to provide more 
    // specific information
    // 
    // • Provide constructors with the following parameters:
    // 
    // • The error string that describes the exception.
    // 
    // • The error string that describes the exception and the exception that is the cause of the current 
    // exception.
    // 
    // • Derive custom exception classes from the Exception base class. In the .NET Framework version 1.1, 
    // the Exception class requires a default constructor.
    // 
    // • Return a useful exception message to the caller. The message should say that the exception occurred, 
    // what caused it, who is likely to have caused it, and where there is useful information available in 
    // additional files such as log files.
    // 
    // • If your application defines resources, return a string resource (ID) that refers to an exception. 
    // Do not return a hard-coded exception message string.
}
