using System;

namespace SolvoMex.Global
{
    /// <summary>
    /// A distinct type lets callers retry or back off separately from a timeout.
    /// </summary>
    [Serializable]
    public class LoginTooFastException : Exception
    {
        public LoginTooFastException ()
        {
        }
    }
}
