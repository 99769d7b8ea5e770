/*
 * Exception returning the constructor's text as Message, so a catcher can show it as given.
 */
using System;

namespace SolvoMex
{
    [Serializable]
    public class VersionTooOldException : Exception
    {
        private readonly string _message = string.Empty;
        public VersionTooOldException(string message) { _message = message; }
        public override string Message { get { return _message; } }
    }
}
