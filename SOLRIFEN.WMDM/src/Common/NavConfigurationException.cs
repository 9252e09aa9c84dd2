/*
 * Exception type carrying a caller-supplied message for NAV configuration problems.
 */
using System;

namespace SOLRIFEN.WMDM.Common
{
    public class NavConfigurationException : Exception
    {
        public NavConfigurationException(string message): base(message)
        {

        }
    }
}
