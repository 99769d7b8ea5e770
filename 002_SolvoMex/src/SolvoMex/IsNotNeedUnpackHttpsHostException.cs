/*
 * Exception that carries the host name it was created with, exposed through the read-only Host
 * property.
 */
namespace SolvoMex
{
    [System.Serializable]
    public class IsNotNeedUnpackHttpsHostException : System.Exception
    {
        public string Host { get; private set; } = string.Empty;

        public IsNotNeedUnpackHttpsHostException(string host)
        {
            Host = host;
        }
    }
}
