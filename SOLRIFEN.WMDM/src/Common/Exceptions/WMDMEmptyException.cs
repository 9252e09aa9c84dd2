/*
 * Exception type derived from WMDMDataException, marked serializable, whose three constructors
 * each pass their arguments straight to the matching base constructor.
 */
using System;

namespace SOLRIFEN.WMDM.Common.Exceptions
{
	/// <summary>
	/// Summary description for WMDMEmptyException.
	/// </summary>
    [Serializable]
    public class WMDMEmptyException : WMDMDataException
	{
		public WMDMEmptyException() : base()
		{
		}
		
		public WMDMEmptyException(string message) : base(message)
		{
		}

		public WMDMEmptyException(string message, Exception innerException) : base (message, innerException)
		{
		}
	}
}
