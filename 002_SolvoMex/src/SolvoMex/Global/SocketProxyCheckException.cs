using System;

namespace SolvoMex.Global
{
    /// <summary>
    /// Has no message or inner exception, so the failure's cause is not preserved.
    /// </summary>
    [Serializable]
    public class SocketProxyCheckException:Exception
    {
        public SocketProxyCheckException()
        {
        }
    }
}
