/*
 * Serializable exception with no message or data; callers tell it apart only by its type.
 */
using System;

namespace SolvoMex
{
    [Serializable]
    public class LoginTimeoutException : Exception
    {
        public LoginTimeoutException()
        {

        }
    }
}
