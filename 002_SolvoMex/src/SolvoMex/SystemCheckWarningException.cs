/*
 * Exception whose Message is the text given to its constructor, replacing the base message; it
 * holds no other data.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using System;

namespace SolvoMex {
    [Serializable]
    public class SystemCheckWarningException : Exception
    {
        private readonly string _message = string.Empty;
        public SystemCheckWarningException(string message)
        {
            _message = message;
        }
        public override string Message => _message;
    }
}
