using System;

namespace SolvoMex.Global
{
    /// <summary>
    /// Carries no message, so the type alone distinguishes this from other login failures.
    /// </summary>
    [Serializable]
    public class LoginTimeoutException:Exception
    {
        public LoginTimeoutException()
        {
        }
    }
}
