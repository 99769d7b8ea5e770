/*
 * Exception with no message or data; only its type signals the failure.
 */
using System;

namespace SolvoMex {
    [Serializable]
    public class SocketProxyCheckException : Exception
    {
        public SocketProxyCheckException() { }
    }
}
