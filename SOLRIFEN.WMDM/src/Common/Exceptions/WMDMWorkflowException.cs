/*
 * Exception for a workflow step that has no handler; by default it tells the user to contact
 * whoever designed the workflow, and the other constructors pass the message and cause through.
 */
using System;

namespace SOLRIFEN.WMDM.Common.Exceptions
{
   [Serializable]
    public class WMDMWorkflowException : WMDMException
    {
        public WMDMWorkflowException() : base
            ("This part of the workflow is not configured.  Please contact your consultant that created the workflow.")
        {
        }
        public WMDMWorkflowException(string message) : base(message)
        {
        }
        public WMDMWorkflowException(string message, Exception innerException) : base
            (message, innerException)
        {
        }
    
    }
   
}
