/*
 * Parameterless serializable exception type that carries no message or extra data.
 */
using System;

namespace SolvoMex.Global;

[Serializable]
public class SystemTimeErrorException : Exception
{
    public SystemTimeErrorException() { }
}
