/*
 * Exception type carrying only a message, which is passed straight to System.Exception.
 */
using System;

namespace BriraDor.Unity.Elements.Runtime.Core.Exceptions
{
    public class AuthException : Exception
    {
        public AuthException(string message) : base(message)
        {
        }
    }
}
