/*
 * Serializable exception that adds no message or fields; its type is its only information.
 */
using System;

namespace SolvoMex
{
    [Serializable]
    public class LoginTooFastException : Exception
    {
        public LoginTooFastException()
        {

        }
    }
}
