/*
 * Exception that carries a caller-supplied text and returns it as Message in place of the base
 * message.
 */
using System;

namespace SolvoMex {
    [Serializable]
    public class MyErrorMessageException: Exception
    {
        private readonly string _message = string.Empty;
        public MyErrorMessageException(string message) { _message = message; }
        public override string Message { get { return _message; } }
    }
}
