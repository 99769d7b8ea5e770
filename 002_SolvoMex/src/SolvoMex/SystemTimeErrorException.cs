/*
 * Message-less exception whose type alone reports the condition to a catcher.
 */
using System;

namespace SolvoMex
{
    [Serializable]
    public class SystemTimeErrorException: Exception
    {
        public SystemTimeErrorException() { }
    }
}
