/*
 * Exception with no message or data; its type alone signals the condition.
 */
using System;

namespace SolvoMex {
    [Serializable]
    public class NeedValidateCodeException : Exception
    {
        public NeedValidateCodeException() { }
    }
}
