using System;

namespace SolvoMex.Global
{
    /// <summary>
    /// Control-flow signal; the host travels with it so the catcher can act without parsing a
    /// message.
    /// </summary>
    [Serializable]
    public class IsNotNeedUnpackHttpsHostException:Exception
    {
        public string Host { get; private set; }

        public IsNotNeedUnpackHttpsHostException(string host)
        {
            Host = host;
        }
    }
}
