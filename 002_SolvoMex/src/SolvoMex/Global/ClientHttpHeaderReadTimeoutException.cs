using System;

namespace SolvoMex.Global
{
    /// <summary>
    /// Carries no message or inner exception, so callers can tell what failed only from the type.
    /// </summary>
    [Serializable]
    public class ClientHttpHeaderReadTimeoutException : Exception
    {
        public ClientHttpHeaderReadTimeoutException()
        {
        }
    }
}
